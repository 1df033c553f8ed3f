/*
 * Maps Hab onto table hab with a three-column composite primary key, a secondary index and several
 * single-character flag columns, three of which have database defaults. Both ConfigureHab
 * overloads delegate to Configure, which builds the whole mapping in one Entity<Hab> call.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class HabModelBuilderExtensions
    {
        public static void ConfigureHab(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureHab(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Hab>(entity =>
            {
                // The key is ordered HabMed, HabTpctf, HabCtf, so it serves lookups that start
                // with HabMed. A search on the other two columns alone cannot seek on it, and the
                // index below covers that case.
                entity.HasKey(e => new { e.HabMed, e.HabTpctf, e.HabCtf })
                    .HasName("pk_hab");

                entity.ToTable("hab");

                // HasFillFactor is specific to SQL Server: when hab_ctf_idx is built, each leaf
                // page is filled to 80 percent, leaving 20 percent free for rows inserted later.
                entity.HasIndex(e => new { e.HabTpctf, e.HabCtf }, "hab_ctf_idx")
                    .HasFillFactor(80);

                entity.Property(e => e.HabMed)
                    .HasColumnName("hab_med");

                // IsFixedLength with HasMaxLength(1) and IsUnicode(false) yields char(1). The same
                // pattern with length 5 below yields char(5), which pads shorter codes with
                // spaces.
                entity.Property(e => e.HabTpctf)
                    .IsFixedLength()
                    .HasColumnName("hab_tpctf")
                    .HasMaxLength(1)
                    .IsUnicode(false);

                entity.Property(e => e.HabCtf)
                    .IsFixedLength()
                    .HasColumnName("hab_ctf")
                    .HasMaxLength(5)
                    .IsUnicode(false);

                // As with the other defaults here, EF omits a null value from the INSERT, so the
                // database stores "S". The "A" and "I" defaults below work the same way.
                entity.Property(e => e.HabIndAgdWeb)
                    .IsFixedLength()
                    .HasColumnName("hab_ind_agd_web")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("S");

                entity.Property(e => e.HabIndVerao)
                    .IsFixedLength()
                    .HasColumnName("hab_ind_verao")
                    .HasMaxLength(1)
                    .IsUnicode(false);

                // The three integer columns only get names; their store types and nullability come
                // from the CLR property types by convention.
                entity.Property(e => e.HabInt1)
                    .HasColumnName("hab_int1");

                entity.Property(e => e.HabInt2)
                    .HasColumnName("hab_int2");

                entity.Property(e => e.HabInt3)
                    .HasColumnName("hab_int3");

                entity.Property(e => e.HabListaEscopo)
                    .IsFixedLength()
                    .HasColumnName("hab_lista_escopo")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("A");

                entity.Property(e => e.HabMesclarSuperior)
                    .IsFixedLength()
                    .HasColumnName("hab_mesclar_superior")
                    .HasMaxLength(1)
                    .IsUnicode(false);

                entity.Property(e => e.HabTipo)
                    .IsFixedLength()
                    .HasColumnName("hab_tipo")
                    .HasMaxLength(1)
                    .IsUnicode(false);

                entity.Property(e => e.HabTipoGrade)
                    .IsFixedLength()
                    .HasColumnName("hab_tipo_grade")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("I");

                // Unlike the flag columns, hab_utc and hab_descr_grupo are variable-length
                // varchar, so values keep their exact length without padding.
                entity.Property(e => e.HabUtc)
                    .HasColumnName("hab_utc")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                entity.Property(e => e.HabDescrGrupo)
                    .HasColumnName("hab_descr_grupo")
                    .HasMaxLength(30)
                    .IsUnicode(false);
            });
        }
    }
}
