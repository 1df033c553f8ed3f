/*
 * Maps CrCor onto CR_COR, keyed by a 16-character non-Unicode code under the constraint name
 * cr_cor_pk, with a name of up to 100 characters and three other columns mapped by name only.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class CrCorModelBuilderExtensions
    {
        public static void ConfigureCrCor(this ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<CrCor>(entity =>
            {
                entity.HasKey(e => e.CrCorCod)
                    .HasName("cr_cor_pk");

                entity.ToTable("CR_COR");

                // Unlike the fixed-length codes in other tables, this key is variable-length, so
                // the database adds no trailing padding.
                entity.Property(e => e.CrCorCod)
                    .IsUnicode(false)
                    .HasMaxLength(16)
                    .HasColumnName("CR_COR_COD");

                entity.Property(e => e.CrCorNome)
                    .IsUnicode(false)
                    .HasMaxLength(100)
                    .HasColumnName("CR_COR_NOME");

                entity.Property(e => e.CrCorPrioridade).HasColumnName("CR_COR_PRIORIDADE");

                entity.Property(e => e.CrCorValor).HasColumnName("CR_COR_VALOR");

                entity.Property(e => e.CrCorTempoMaxEspera).HasColumnName("CR_COR_TEMPO_MAX_ESPERA");
            });
        }
    }
}
