/*
 * Maps HorarioConvenio onto table horario_convenio with a single-column key, required columns for
 * the link and its creation, and optional columns for cancellation. Both ConfigureHorarioConvenio
 * overloads delegate to Configure, which builds the mapping in one Entity call.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class HorarioConvenioModelBuilderExtensions
    {
        public static void ConfigureHorarioConvenio(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }
        public static void ConfigureHorarioConvenio(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<HorarioConvenio>(entity =>
            {
                // The table, key and property calls all apply to the same builder, so their order
                // does not matter; setting the key after ToTable gives the same result.
                entity.ToTable("horario_convenio");

                entity.HasKey(e => e.HorarioConvenioId)
                    .HasName("horario_convenio_pk");

                // IsRequired makes the column NOT NULL. EF does not check this before saving, so a
                // null in a required string is rejected by the database at SaveChanges.
                entity.Property(e => e.HorarioConvenioId)
                .HasColumnName("horario_convenio_id")
                .IsRequired();

                entity.Property(e => e.HorarioConvenioHorarioId)
                    .HasColumnName("horario_convenio_horario_id")
                    .IsRequired();

                entity.Property(e => e.HorarioConvenioCnv)
                    .HasColumnName("horario_convenio_cnv")
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsRequired();

                // Length 1 without IsFixedLength gives varchar(1), unlike the char(1) flags in the
                // other mappings.
                entity.Property(e => e.HorarioConvenioTipoAplicacao)
                    .HasColumnName("horario_convenio_tipo_aplicacao")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsRequired();

                entity.Property(e => e.HorarioUsrLogin)
                    .HasColumnName("horario_usr_login")
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsRequired();

                entity.Property(e => e.HorarioDthr)
                    .HasColumnName("horario_dthr")
                    .IsRequired();

                // These three cancellation columns have no IsRequired, so their nullability
                // follows the CLR property types.
                entity.Property(e => e.HorarioDthrCanc)
                    .HasColumnName("horario_dthr_canc");

                entity.Property(e => e.HorarioUsrLoginCanc)
                    .HasColumnName("horario_usr_login_canc")
                    .HasMaxLength(10)
                    .IsUnicode(false);

                entity.Property(e => e.HorarioMotivoCanc)
                    .HasColumnName("horario_motivo_canc")
                    .HasMaxLength(255)
                    .IsUnicode(false);
            });
        }
    }
}
