/*
 * Maps the Grp entity onto table GRP, with a three-character fixed-width code as primary key and
 * several single-character flag columns, one of which has a database default. ConfigureGrp
 * forwards to Configure and passes "image" when no tipoBinario is given.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class GrpModelBuilderExtensions
    {
        public static void ConfigureGrp(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureGrp(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            // The key constraint is named pk_grp, unlike the gr_*_pk names used elsewhere, and two
            // column names below are lowercase. EF Core sends all these names to the database
            // exactly as written.
            modelBuilder.Entity<Grp>(entity =>
            {
                // --------------
                // CHAVE PRIMÁRIA
                // --------------
                entity.HasKey(e => e.GrpCod)
                      .HasName("pk_grp");

                // --------------
                // TABELA
                // --------------
                entity.ToTable("GRP");

                // --------------
                // PROPRIEDADES
                // --------------
                entity.Property(e => e.GrpCod)
                      .IsFixedLength()
                      .HasMaxLength(3)
                      .IsUnicode(false) // char não suporta Unicode no SQL Server
                      .HasColumnName("GRP_COD");

                // With a database default, EF Core leaves this column out of an INSERT when the
                // property holds its CLR default (null for a string), and SQL Server then stores
                // "N". Any non-null value is sent as given.
                entity.Property(e => e.GrpDelLogica)
                      .IsFixedLength()
                      .HasMaxLength(1)
                      .IsUnicode(false) // char não suporta Unicode no SQL Server
                      .HasDefaultValue("N") // Valor padrão "N"
                      .HasColumnName("GRP_DEL_LOGICA");

                // A fixed char(12) pads shorter text. For example, "ADMIN" is read back as "ADMIN"
                // followed by seven spaces, so .NET comparisons may need the value trimmed.
                entity.Property(e => e.GrpDescr)
                      .IsFixedLength()
                      .HasMaxLength(12)
                      .IsUnicode(false) // char não suporta Unicode no SQL Server
                      .HasColumnName("GRP_DESCR");

                // These one-character flags have no default here, and this mapping does not
                // restrict which characters they may hold.
                entity.Property(e => e.GrpIndAdm)
                      .IsFixedLength()
                      .HasMaxLength(1)
                      .IsUnicode(false) // char não suporta Unicode no SQL Server
                      .HasColumnName("grp_ind_adm");

                entity.Property(e => e.GrpIndDig)
                      .IsFixedLength()
                      .HasMaxLength(1)
                      .IsUnicode(false) // char não suporta Unicode no SQL Server
                      .HasColumnName("grp_ind_dig");
            });
        }

    }
}
