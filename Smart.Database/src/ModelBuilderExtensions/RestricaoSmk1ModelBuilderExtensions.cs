using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    /// <summary>
    /// Classe de extensão de RestricaoSmk1ModelBuilder.
    /// </summary>
    public static class RestricaoSmk1ModelBuilderExtensions
    {
        /// <summary>
        /// Método de configuração de RestricaoSmk1ModelBuilder com tipo de binário padrão.
        /// </summary>
        public static void ConfigureRestricaoSmk1(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        /// <summary>
        /// Método de configuração de RestricaoSmk1ModelBuilder.
        /// </summary>
        public static void ConfigureRestricaoSmk1(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        /// <summary>
        /// Método de configuração de RestricaoSmk1ModelBuilder.
        /// </summary>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<RestricaoSmk1>(entity =>
            {
                // The constraint name matches the generated name already in the database; changing
                // it makes migrations drop and recreate the key.
                entity.HasKey(e => e.RtcConjuSmkId).HasName("PK__restrica__5B5BA569F81CD96D");

                entity.ToTable("restricao_smk1");

                // The id is supplied by the caller because the database does not generate it.
                entity.Property(e => e.RtcConjuSmkId)
                    .ValueGeneratedNever()
                    .HasColumnName("rtc_conju_smk_id");
                entity.Property(e => e.RtcConjuId)
                    .HasColumnName("rtc_conju_id");
                // Fixed at 8 non-Unicode characters, so shorter codes come back padded with
                // trailing spaces.
                entity.Property(e => e.RtcConjuSmk)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("rtc_conju_smk");
            });
        }
    }
}
