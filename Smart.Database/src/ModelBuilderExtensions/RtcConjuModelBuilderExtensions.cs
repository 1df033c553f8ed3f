/*
 * Maps the RtcConju entity to the rtc_conju table for Entity Framework Core, with a single
 * caller-assigned key and one-character non-Unicode flag columns. Both ConfigureRtcConju overloads
 * route to Configure, and the parameterless one passes "image" as the binary type name.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    /// <summary>
    /// Classe de extensão de RtcConjuModelBuilder.
    /// </summary>
    public static class RtcConjuModelBuilderExtensions
    {
        /// <summary>
        /// Método de configuração de RtcConjuModelBuilder com tipo de binário padrão.
        /// </summary>
        public static void ConfigureRtcConju(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        /// <summary>
        /// Método de configuração de RtcConjuModelBuilder.
        /// </summary>
        public static void ConfigureRtcConju(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        /// <summary>
        /// Método de configuração de RtcConjuModelBuilder.
        /// </summary>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<RtcConju>(entity =>
            {
                // Naming the primary key constraint here makes migrations use exactly this name
                // instead of EF Core's generated PK_ name.
                entity.HasKey(e => e.RtcConjuId).HasName("PK__rtc_conj__BAA7D37DD8EB157D");

                entity.ToTable("rtc_conju");

                // ValueGeneratedNever: RtcConjuId must be assigned before insert, and EF Core does
                // not expect the database to generate it.
                entity.Property(e => e.RtcConjuId)
                    .ValueGeneratedNever()
                    .HasColumnName("rtc_conju_id");
                entity.Property(e => e.RtcConjuArcada)
                    .HasColumnName("rtc_conju_arcada");
                // These one-character flags set a maximum length but not IsFixedLength. They map
                // to a variable-length non-Unicode column of at most one character rather than a
                // space-padded fixed-width one.
                entity.Property(e => e.RtcConjuAtivo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("rtc_conju_ativo");
                entity.Property(e => e.RtcConjuBloq)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("rtc_conju_bloq");
                entity.Property(e => e.RtcConjuDentes)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("rtc_conju_dentes");
                // Columns without length or Unicode settings take their database type from the
                // model property's CLR type alone.
                entity.Property(e => e.RtcConjuHemiarco)
                    .HasColumnName("rtc_conju_hemiarco");
                entity.Property(e => e.RtcConjuProfissional)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("rtc_conju_profissional");
                entity.Property(e => e.RtcConjuSextante)
                    .HasColumnName("rtc_conju_sextante");
                entity.Property(e => e.RtcConjuLocal)
                    .HasColumnName("rtc_conju_local");
            });
        }
    }
}
