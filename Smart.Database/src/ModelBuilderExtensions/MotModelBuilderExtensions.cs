/*
 * Maps the Mot entity onto the MOT table for Entity Framework Core. It gives each property its
 * column name, its length, fixed or variable width and, for two flags, a database default.
 * ConfigureMot and ConfigureAud both delegate to Configure, which makes the single Entity<Mot>
 * registration; ConfigureMot supplies "image" for tipoBinario, while ConfigureAud forwards the
 * caller's value. The entity has a composite key, and no indexes or relationships are declared in
 * this configuration.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class MotModelBuilderExtensions
    {

        public static void ConfigureMot(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        /// <summary>
        /// Takes tipoBinario from the caller instead of the fixed "image", then follows the same
        /// path as ConfigureMot.
        /// </summary>
        public static void ConfigureAud(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
                {
                    modelBuilder.Entity<Mot>(entity =>
                    {
                        // Rows are identified by type plus code, so the same MotCod may repeat
                        // under different MotTipo values but not twice under one type.
                        entity.HasKey(e => new { e.MotTipo, e.MotCod })
                            .HasName("mot_pk");

                        entity.ToTable("MOT");

                        // Both key parts are fixed-width, so a two-character type is stored padded
                        // to three characters. Keys compared in code must account for the trailing
                        // space.
                        entity.Property(e => e.MotTipo)
                            .IsFixedLength()
                            .HasMaxLength(3)
                            .IsUnicode(false)
                            .HasColumnName("MOT_TIPO");

                        entity.Property(e => e.MotCod)
                            .IsFixedLength()
                            .HasMaxLength(5)
                            .IsUnicode(false)
                            .HasColumnName("MOT_COD");

                        entity.Property(e => e.MotAutoEdlCod)
                            .IsFixedLength()
                            .HasMaxLength(5)
                            .IsUnicode(false)
                            .HasColumnName("MOT_AUTO_EDL_COD");

                        // Without IsFixedLength this becomes a variable-width column, so unlike
                        // the fixed-width flags its value is not padded. Column names are used
                        // exactly as written, lowercase included.
                        entity.Property(e => e.MotCancExt)
                            .HasMaxLength(1)
                            .IsUnicode(false)
                            .HasColumnName("mot_canc_ext");

                        entity.Property(e => e.MotCodExterno)
                            .HasMaxLength(100)
                            .IsUnicode(false)
                            .HasColumnName("MOT_COD_EXTERNO");

                        entity.Property(e => e.MotDelLogica)
                            .IsFixedLength()
                            .HasMaxLength(1)
                            .IsUnicode(false)
                            .HasColumnName("MOT_DEL_LOGICA");

                        // A fixed width of 40 means a 12-character description is stored and read
                        // back with 28 trailing spaces.
                        entity.Property(e => e.MotDescr)
                            .IsFixedLength()
                            .HasMaxLength(40)
                            .IsUnicode(false)
                            .HasColumnName("MOT_DESCR");

                        entity.Property(e => e.MotEscopoRd)
                            .HasMaxLength(3)
                            .IsUnicode(false)
                            .HasColumnName("mot_escopo_rd");

                        entity.Property(e => e.MotIndCmlRpeFaturar)
                            .IsFixedLength()
                            .HasMaxLength(1)
                            .IsUnicode(false)
                            .HasColumnName("MOT_IND_CML_RPE_FATURAR");

                        entity.Property(e => e.MotIndEvolEnfBl)
                            .HasMaxLength(1)
                            .IsUnicode(false)
                            .HasColumnName("mot_ind_evol_enf_bl");

                        entity.Property(e => e.MotIndNotificacaoRd)
                            .HasMaxLength(1)
                            .IsUnicode(false)
                            .HasColumnName("mot_ind_notificacao_rd");

                        entity.Property(e => e.MotIndNovaAmostra)
                            .IsFixedLength()
                            .HasMaxLength(1)
                            .IsUnicode(false)
                            .HasColumnName("mot_ind_nova_amostra");

                        // HasDefaultValue makes EF leave this column out of the insert while the
                        // property still holds its CLR default, which is null for a string, so the
                        // database fills in "N". A value set in code, even an empty string, is
                        // sent as is.
                        entity.Property(e => e.MotIndObsObrig)
                            .IsFixedLength()
                            .HasMaxLength(1)
                            .IsUnicode(false)
                            .HasDefaultValue("N")
                            .HasColumnName("MOT_IND_OBS_OBRIG");

                        entity.Property(e => e.MotIndRemarc)
                            .IsFixedLength()
                            .HasMaxLength(1)
                            .IsUnicode(false)
                            .HasColumnName("mot_ind_remarc");

                        entity.Property(e => e.MotIndVerao)
                            .IsFixedLength()
                            .HasMaxLength(1)
                            .IsUnicode(false)
                            .HasColumnName("MOT_IND_VERAO");

                        entity.Property(e => e.MotMailCnv)
                            .IsFixedLength()
                            .HasMaxLength(1)
                            .IsUnicode(false)
                            .HasColumnName("mot_mail_cnv");

                        // MaxLength only shapes the column as variable-width text of up to 500
                        // characters. EF does not shorten a longer string before saving it.
                        entity.Property(e => e.MotMailList)
                            .HasMaxLength(500)
                            .IsUnicode(false)
                            .HasColumnName("mot_mail_list");

                        entity.Property(e => e.MotMailPac)
                            .IsFixedLength()
                            .HasMaxLength(1)
                            .IsUnicode(false)
                            .HasColumnName("mot_mail_pac");

                        entity.Property(e => e.MotMailRec)
                            .IsFixedLength()
                            .HasMaxLength(1)
                            .IsUnicode(false)
                            .HasColumnName("mot_mail_rec");

                        entity.Property(e => e.MotMailStr)
                            .IsFixedLength()
                            .HasMaxLength(1)
                            .IsUnicode(false)
                            .HasColumnName("mot_mail_str");

                        // Follows the same default rule as MOT_IND_OBS_OBRIG. Without
                        // IsFixedLength, though, this column is variable-width.
                        entity.Property(e => e.MotTrakDelCap)
                            .HasMaxLength(1)
                            .IsUnicode(false)
                            .HasDefaultValue("N")
                            .HasColumnName("MOT_TRAK_DEL_CAP");

                        // Stored as variable-width text of up to 20 characters, not as a date or
                        // time type, so any parsing of its content happens in code.
                        entity.Property(e => e.MotUtc)
                            .HasMaxLength(20)
                            .IsUnicode(false)
                            .HasColumnName("MOT_UTC");
                    });
                }

    }
}
