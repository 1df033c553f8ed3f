/*
 * Configures the Mot entity on the MOT table with a composite key of MotTipo and MotCod, exact
 * column names, and a size and encoding for each column. ConfigureMot and ConfigureAud both
 * forward to Configure, so all three build the same mapping. Calling more than one of them on the
 * same ModelBuilder configures the same entity again rather than adding a second one.
 */
using Microsoft.EntityFrameworkCore;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class MotModelBuilderExtensions {
    public static void ConfigureMot(this ModelBuilder modelBuilder) {
        // ConfigureMot supplies "image" as tipoBinario, while ConfigureAud lets the caller pass
        // it.
        Configure(modelBuilder, "image");
    }
    public static void ConfigureAud(this ModelBuilder modelBuilder, string tipoBinario) {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario) {
        modelBuilder.Entity<Domain.Entities.Mot>(entity => {
            // Key order matters here: DbSet.Find takes the key values in the order MotTipo,
            // MotCod, and the key is created under the constraint name mot_pk.
            entity.HasKey(e => new {
                e.MotTipo,
                e.MotCod
            }).HasName("mot_pk");

            entity.ToTable("MOT");

            // HasMaxLength together with IsUnicode(false) and IsFixedLength maps to a non-Unicode
            // fixed-size column, such as char(3) on SQL Server, so a shorter value is padded with
            // trailing spaces. For example, "AB" is read back as "AB ", so trim it before
            // comparing in C#.
            entity.Property(e => e.MotTipo)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("MOT_TIPO");
            entity.Property(e => e.MotCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("MOT_COD");
            entity.Property(e => e.MotAutoEdlCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("MOT_AUTO_EDL_COD");
            // Columns without IsFixedLength, like this one, map to variable-length non-Unicode
            // strings and keep each value at its own length without padding.
            entity.Property(e => e.MotCancExt)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("mot_canc_ext");
            entity.Property(e => e.MotCodExterno)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("MOT_COD_EXTERNO");
            entity.Property(e => e.MotDelLogica)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("MOT_DEL_LOGICA");
            entity.Property(e => e.MotDescr)
                .HasMaxLength(40)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("MOT_DESCR");
            entity.Property(e => e.MotEscopoRd)
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("mot_escopo_rd");
            entity.Property(e => e.MotIndCmlRpeFaturar)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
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
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mot_ind_nova_amostra");
            // When an inserted Mot leaves MotIndObsObrig null, EF Core leaves the column out of
            // the INSERT and the database default N is stored. An explicit value, even an empty
            // string, is sent as it is.
            entity.Property(e => e.MotIndObsObrig)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("MOT_IND_OBS_OBRIG");
            entity.Property(e => e.MotIndRemarc)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mot_ind_remarc");
            entity.Property(e => e.MotIndVerao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("MOT_IND_VERAO");
            entity.Property(e => e.MotMailCnv)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mot_mail_cnv");
            // At 500 characters this is the widest column in the mapping. The other
            // variable-length strings stop at 100 or fewer.
            entity.Property(e => e.MotMailList)
                .HasMaxLength(500)
                .IsUnicode(false)
                .HasColumnName("mot_mail_list");
            entity.Property(e => e.MotMailPac)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mot_mail_pac");
            entity.Property(e => e.MotMailRec)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mot_mail_rec");
            entity.Property(e => e.MotMailStr)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mot_mail_str");
            // The same default rule as MotIndObsObrig applies here, but this column is variable
            // length, so the stored N carries no padding.
            entity.Property(e => e.MotTrakDelCap)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasDefaultValue("N")
                .HasColumnName("MOT_TRAK_DEL_CAP");
            entity.Property(e => e.MotUtc)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("MOT_UTC");
        });
    }
}
