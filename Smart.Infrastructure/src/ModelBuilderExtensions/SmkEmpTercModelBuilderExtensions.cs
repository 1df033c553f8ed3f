/*
 * Maps SmkEmpTerc onto smk_emp_terc with a four-column composite key and sets the sizes of its
 * code columns. ConfigureSmkEmpTerc, with or without tipoBinario, calls Configure, and the shorter
 * overload passes "image".
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class SmkEmpTercModelBuilderExtensions
    {
        public static void ConfigureSmkEmpTerc(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureSmkEmpTerc(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<SmkEmpTerc>(entity =>
            {
                // No HasName is given, so the key constraint takes the EF Core conventional name,
                // PK_smk_emp_terc. A row is unique by the four values together, in the order
                // listed.
                entity.HasKey(e => new { e.SmkEtStrCod, e.SmkEtEmpCod, e.SmkEtSmkCod, e.SmkEtSmkTipo });

                entity.ToTable("smk_emp_terc");

                entity.Property(e => e.SmkEtStrCod)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("smk_et_str_cod");
                // Only the column name is set here, so the store type follows from the CLR type of
                // SmkEtEmpCod.
                entity.Property(e => e.SmkEtEmpCod).HasColumnName("smk_et_emp_cod");
                entity.Property(e => e.SmkEtSmkCod)
                    .IsFixedLength()
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .HasColumnName("smk_et_smk_cod");
                entity.Property(e => e.SmkEtSmkTipo)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("smk_et_smk_tipo");
            });
        }
    }
}
