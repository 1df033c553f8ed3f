/*
 * Maps the TapSev entity onto the tap_sev table and registers a database sequence named
 * CTH_LOG_SEQ on the same ModelBuilder. As in the sibling mappings, the parameterless
 * ConfigureTapSev supplies "image" and the other overload forwards its argument.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class TapSevModelBuilderExtensions
    {
        public static void ConfigureTapSev(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureTapSev(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            // No HasKey call appears, so EF's convention picks TapSevId as the key, because its
            // name is the entity type name followed by Id.
            modelBuilder.Entity<TapSev>(entity =>
            {
                entity.ToTable("tap_sev");

                // numeric(18, 0) stores whole numbers of up to 18 digits, with no fractional part.
                entity.Property(e => e.TapSevId)
                    .HasColumnName("tap_sev_id")
                    .HasColumnType("numeric(18, 0)");

                entity.Property(e => e.TapSevAcao)
                    .HasColumnName("tap_sev_acao")
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false);

                // Five fixed characters, the same width as TAP_COD in the TAP table.
                entity.Property(e => e.TapSevTapCod)
                    .HasColumnName("tap_sev_tap_cod")
                    .IsFixedLength()
                    .HasMaxLength(5)
                    .IsUnicode(false);

                entity.Property(e => e.TapSevTipo)
                    .HasColumnName("tap_sev_tipo")
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false);
            });

            // HasSequence with only a name creates a sequence of type long that starts at 1 and
            // steps by 1; it sits outside the entity lambda and is not bound to any property in
            // this mapping.
            modelBuilder.HasSequence("CTH_LOG_SEQ");
        }
    }
}
