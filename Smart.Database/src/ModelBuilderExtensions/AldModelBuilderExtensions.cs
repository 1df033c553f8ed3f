/*
 * Maps the Ald entity onto the ALD table in an Entity Framework Core model. Both ConfigureAld
 * overloads end in Configure, with the parameterless one supplying "image" as tipoBinario.
 * Configure declares the composite key, an index on the timestamp, and the column name and storage
 * shape of each listed property.
 */
using Microsoft.EntityFrameworkCore;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class AldModelBuilderExtensions
    {
        /// <summary>
        /// Default entry point, equivalent to calling ConfigureAld(modelBuilder, "image").
        /// </summary>
        public static void ConfigureAld(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureAld(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Models.Ald>(entity =>
            {
                // A row is unique only across all four values taken together, so two rows may
                // share any three of them; the primary key constraint is named ald_pk.
                entity.HasKey(e => new { e.AldOsmSerie, e.AldOsmNum, e.AldSmmNum, e.AldDthr }).HasName("ald_pk");

                entity.ToTable("ALD");

                // ALD_DTHR is the last of the four key columns, so this separate index,
                // ald_dthr_idx, is what serves lookups by timestamp alone.
                entity.HasIndex(e => e.AldDthr, "ald_dthr_idx"); 

                entity.Property(e => e.AldOsmSerie).HasColumnName("ALD_OSM_SERIE");
                entity.Property(e => e.AldOsmNum).HasColumnName("ALD_OSM_NUM");
                entity.Property(e => e.AldSmmNum).HasColumnName("ALD_SMM_NUM");
                entity.Property(e => e.AldDthr).HasColumnType("datetime").HasColumnName("ALD_DTHR");
                entity.Property(e => e.AldDtColPrev).HasColumnType("datetime").HasColumnName("ALD_DT_COL_PREV");
                entity.Property(e => e.AldGrSesId).HasColumnName("ALD_GR_SES_ID");
                // One fixed-width non-Unicode character; if the property is null on insert, EF
                // leaves it out of the statement and the database default N is stored.
                entity.Property(e => e.AldIndVerao).IsFixedLength().HasMaxLength(1).IsUnicode(false).HasDefaultValue("N").HasColumnName("ALD_IND_VERAO");
                entity.Property(e => e.AldInfoLibAuto).HasColumnType("text").HasColumnName("ALD_INFO_LIB_AUTO");
                entity.Property(e => e.AldMotCod).IsFixedLength().HasMaxLength(5).IsUnicode(false).HasColumnName("ALD_MOT_COD");
                entity.Property(e => e.AldMotTipo).IsFixedLength().HasMaxLength(3).IsUnicode(false).HasColumnName("ALD_MOT_TIPO");
                entity.Property(e => e.AldObs).HasMaxLength(255).IsUnicode(false).HasColumnName("ALD_OBS");
                entity.Property(e => e.AldStat).IsFixedLength().HasMaxLength(1).IsUnicode(false).HasColumnName("ALD_STAT");
                // Mapped to the text column type with no maximum length, unlike ALD_OBS, which is
                // capped at 255 characters.
                entity.Property(e => e.AldTxt).HasColumnType("text").HasColumnName("ALD_TXT");
                entity.Property(e => e.AldUsrLogin).IsFixedLength().HasMaxLength(10).IsUnicode(false).HasColumnName("ALD_USR_LOGIN");
                entity.Property(e => e.AldUtc).HasMaxLength(15).IsUnicode(false).HasColumnName("ALD_UTC");
                entity.Property(e => e.AldVlrResult).HasMaxLength(20).IsUnicode(false).HasColumnName("ALD_VLR_RESULT");
            });
        }
    }
}
