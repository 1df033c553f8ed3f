/*
 * Maps the Tap entity onto the TAP table, keyed by a five-character code. The parameterless
 * ConfigureTap passes "image" to Configure, the other overload forwards its argument, and
 * Configure sets the key and a column for each property it lists. Column names mix upper and lower
 * case and are passed to the database exactly as written. Most columns are fixed-width
 * one-character flags, while a few numeric properties carry only a column name and take their
 * store type from their CLR types.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class TapModelBuilderExtensions
    {
        public static void ConfigureTap(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureTap(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Tap>(entity =>
            {
                // The single-column key on TapCod means each five-character code identifies one
                // row; tap_sev_tap_cod in tap_sev has the same five-character fixed shape.
                entity.HasKey(e => e.TapCod)
                    .HasName("tap_pk");

                entity.ToTable("TAP");

                // Fixed width of five, so a three-character code is stored with two trailing
                // spaces.
                entity.Property(e => e.TapCod)
                    .HasColumnName("TAP_COD")
                    .IsFixedLength()
                    .HasMaxLength(5)
                    .IsUnicode(false);

                // Variable length, so abbreviations of up to 50 characters are kept without
                // trailing padding, unlike the fixed-width code above.
                entity.Property(e => e.TapAbrev)
                    .HasColumnName("TAP_ABREV")
                    .HasMaxLength(50)
                    .IsUnicode(false);

                entity.Property(e => e.TapAcao)
                    .HasColumnName("tap_acao")
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false);

                // Eight fixed characters; a six-character value is stored with two trailing
                // spaces.
                entity.Property(e => e.TapAdpCod)
                    .HasColumnName("tap_adp_cod")
                    .IsFixedLength()
                    .HasMaxLength(8)
                    .IsUnicode(false);

                entity.Property(e => e.TapAdpTipo)
                    .HasColumnName("tap_adp_tipo")
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false);

                // No length or type is set for TAP_COR or for the other name-only mappings below,
                // so EF derives each store type from the property's CLR type.
                entity.Property(e => e.TapCor).HasColumnName("TAP_COR");

                entity.Property(e => e.TapDelLogica)
                    .HasColumnName("TAP_DEL_LOGICA")
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false);

                // Description is variable length, holding up to 100 characters.
                entity.Property(e => e.TapDescr)
                    .HasColumnName("TAP_DESCR")
                    .HasMaxLength(100)
                    .IsUnicode(false);

                entity.Property(e => e.TapDuracaoPrevistaH)
                    .HasColumnName("TAP_DURACAO_PREVISTA_H");

                // Same five-character fixed width as TAP_COD.
                entity.Property(e => e.TapIcon)
                    .HasColumnName("TAP_ICON")
                    .IsFixedLength()
                    .HasMaxLength(5)
                    .IsUnicode(false);

                // tap_idade_max and tap_idade_min are separate name-only columns whose types come
                // from their CLR properties.
                entity.Property(e => e.TapIdadeMax).HasColumnName("tap_idade_max");

                entity.Property(e => e.TapIdadeMin).HasColumnName("tap_idade_min");

                entity.Property(e => e.TapIndDefinitivo)
                    .HasColumnName("TAP_IND_DEFINITIVO")
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false);

                entity.Property(e => e.TapIndVerao)
                    .HasColumnName("tap_ind_verao")
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false);

                entity.Property(e => e.TapIntervalo)
                    .HasColumnName("tap_intervalo")
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false);

                entity.Property(e => e.TapOrdem).HasColumnName("TAP_ORDEM");

                entity.Property(e => e.TapPeriodo)
                    .HasColumnName("tap_periodo")
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false);

                entity.Property(e => e.TapSexo)
                    .HasColumnName("tap_sexo")
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false);

                entity.Property(e => e.TapTemPat)
                    .HasColumnName("tap_tem_pat")
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false);

                entity.Property(e => e.TapTipo)
                    .HasColumnName("TAP_TIPO")
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false);

                // Variable length up to 20 characters, so it is not padded like the one-character
                // flag columns.
                entity.Property(e => e.TapUtc)
                    .HasColumnName("tap_utc")
                    .HasMaxLength(20)
                    .IsUnicode(false);
            });
        }
    }
}
