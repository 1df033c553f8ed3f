/*
 * Maps the Amg entity onto the lower-case amg table in an Entity Framework Core model. The two
 * ConfigureAmg overloads both end in Configure, and the parameterless one supplies "image" as
 * tipoBinario. Configure then declares the three-part primary key and the column name, type and
 * width of each listed property. Unlike the Ald mapping, it declares no secondary index and no
 * default value, so every non-key column is written exactly as the entity holds it.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class AmgModelBuilderExtensions
    {
        /// <summary>
        /// Parameterless form, equivalent to calling ConfigureAmg(modelBuilder, "image").
        /// </summary>
        public static void ConfigureAmg(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureAmg(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Models.Amg>(entity =>
            {
                // A row is unique per AmgPac, AmgDthrIni and AmgExt together, so one AmgPac can
                // have many rows that differ in start time or AmgExt; the constraint is named
                // amg_pk.
                entity.HasKey(e => new { e.AmgPac, e.AmgDthrIni, e.AmgExt }).HasName("amg_pk");

                // The table name is lower case here, while the Ald mapping uses upper case; on a
                // case-sensitive database the spelling must match exactly.
                entity.ToTable("amg");

                entity.Property(e => e.AmgPac).HasColumnName("amg_pac");
                entity.Property(e => e.AmgDthrIni).HasColumnType("datetime").HasColumnName("amg_dthr_ini");
                entity.Property(e => e.AmgExt).HasColumnName("amg_ext");
                entity.Property(e => e.AmgBloqDthr).HasColumnType("datetime").HasColumnName("amg_bloq_dthr");
                entity.Property(e => e.AmgConfirmDthr).HasColumnType("datetime").HasColumnName("amg_confirm_dthr");
                // Combining IsFixedLength, HasMaxLength(3) and IsUnicode(false) gives a
                // fixed-width three-character non-Unicode column; the same pattern below sets the
                // widths of the other code, status and login fields.
                entity.Property(e => e.AmgConfirmMoc).IsFixedLength().HasMaxLength(3).IsUnicode(false).HasColumnName("amg_confirm_moc");
                entity.Property(e => e.AmgConfirmObs).HasMaxLength(255).IsUnicode(false).HasColumnName("amg_confirm_obs");
                entity.Property(e => e.AmgConfirmStat).IsFixedLength().HasMaxLength(1).IsUnicode(false).HasColumnName("amg_confirm_stat");
                entity.Property(e => e.AmgConfirmUsr).IsFixedLength().HasMaxLength(10).IsUnicode(false).HasColumnName("amg_confirm_usr");
                entity.Property(e => e.AmgDthr).HasColumnType("datetime").HasColumnName("amg_dthr");
                entity.Property(e => e.AmgDthrCanc).HasColumnType("datetime").HasColumnName("amg_dthr_canc");
                entity.Property(e => e.AmgDthrFim).HasColumnType("datetime").HasColumnName("amg_dthr_fim");
                entity.Property(e => e.AmgEmailDthr).HasColumnType("datetime").HasColumnName("amg_email_dthr");
                entity.Property(e => e.AmgEmailUsrLogin).IsFixedLength().HasMaxLength(10).IsUnicode(false).HasColumnName("amg_email_usr_login");
                entity.Property(e => e.AmgLocCod).IsFixedLength().HasMaxLength(3).IsUnicode(false).HasColumnName("amg_loc_cod");
                entity.Property(e => e.AmgMotCodCanc).IsFixedLength().HasMaxLength(5).IsUnicode(false).HasColumnName("amg_mot_cod_canc");
                entity.Property(e => e.AmgMotTipoCanc).IsFixedLength().HasMaxLength(3).IsUnicode(false).HasColumnName("amg_mot_tipo_canc");
                entity.Property(e => e.AmgObs).HasMaxLength(255).IsUnicode(false).HasColumnName("amg_obs");
                entity.Property(e => e.AmgObsCanc).HasMaxLength(255).IsUnicode(false).HasColumnName("amg_obs_canc");
                // Mapped by name only, so EF derives the column type from the property's CLR type
                // by convention.
                entity.Property(e => e.AmgOsmNum).HasColumnName("amg_osm_num");
                entity.Property(e => e.AmgOsmSerie).HasColumnName("amg_osm_serie");
                entity.Property(e => e.AmgPsvBloq).HasColumnName("amg_psv_bloq");
                entity.Property(e => e.AmgSmmNum).HasColumnName("amg_smm_num");
                entity.Property(e => e.AmgStatus).IsFixedLength().HasMaxLength(1).IsUnicode(false).HasColumnName("amg_status");
                entity.Property(e => e.AmgTrpNum).HasColumnName("amg_trp_num");
                entity.Property(e => e.AmgUsrLogin).IsFixedLength().HasMaxLength(10).IsUnicode(false).HasColumnName("amg_usr_login");
                // Ten fixed characters, the same width as AmgUsrLogin and AmgConfirmUsr.
                entity.Property(e => e.AmgUsrLoginCanc).IsFixedLength().HasMaxLength(10).IsUnicode(false).HasColumnName("amg_usr_login_canc");
            });
        }
    }
}
