using Microsoft.EntityFrameworkCore;
using Smart.Database.Models; // For SmkPsvFav model

namespace Smart.Database.ModelBuilderExtensions
{
    /// <summary>
    /// Maps smk_psv_fav; an entry is unique per provider code, item code and item type together, so
    /// the same item code may appear once per type.
    /// </summary>
    public static class SmkPsvFavBuilderExtensions
    {
        /// <summary>
        /// Configures the SmkPsvFav entity using the default binary type (image).
        /// </summary>
        public static void ConfigureSmkPsvFav(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        /// <summary>
        /// Configures the SmkPsvFav entity using a specified binary type.
        /// </summary>
        public static void ConfigureSmkPsvFav(this ModelBuilder modelBuilder, string tipoBinario)
        {
            // tipoBinario is passed through but Configure never reads it, so any value gives the
            // same mapping.
            Configure(modelBuilder, tipoBinario);
        }

        /// <summary>
        /// General configuration method for SmkPsvFav.
        /// </summary>
        /// <param name="modelBuilder">EF Core ModelBuilder instance.</param>
        /// <param name="tipoBinario">Binary type being processed.</param>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<SmkPsvFav>(entity =>
            {
                // Configuración de la clave primaria compuesta
                entity.HasKey(e => new { e.PsvCod, e.SmkCod, e.SmkTipo })
                    .HasName("PK__smk_psv___22E06AB19213ED4F");

                // Mapeo de la tabla y columnas
                entity.ToTable("smk_psv_fav");

                entity.Property(e => e.PsvCod).HasColumnName("psv_cod");
                // Fixed-length char(8): the database pads shorter codes with trailing spaces,
                // which callers may need to trim before comparing.
                entity.Property(e => e.SmkCod)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("smk_cod");
                // Single non-Unicode character; together with PsvCod and SmkCod it completes the
                // composite key.
                entity.Property(e => e.SmkTipo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("smk_tipo");
            });
        }
    }
}
