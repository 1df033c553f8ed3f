/*
 * Maps two domain entities to their database tables for Entity Framework Core: the Ctl record with
 * its composite key, column names, SQL types, lengths and a default, plus the CadPosAltRes lookup
 * table. The ConfigureCtl overloads only forward to Configure, which applies all mappings to the
 * ModelBuilder it is given. It is meant to be called while a context builds its model, typically
 * from OnModelCreating, before the model is used.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class CtlModelBuilderExtensions
{
    /// <summary>
    /// Forwards the value "image" as tipoBinario to Configure, so callers that pass nothing get the
    /// same mappings as ConfigureCtl(modelBuilder, "image").
    /// </summary>
    public static void ConfigureCtl(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Passes tipoBinario through to Configure unchanged.
    /// </summary>
    public static void ConfigureCtl(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }
    /// <summary>
    /// Calls Entity&lt;T&gt; once for Ctl and once for CadPosAltRes. A second call for the same
    /// entity edits the same configuration, so later settings for a facet replace earlier ones
    /// rather than failing.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Ctl>(entity =>
        {
            // A row is identified by the pair CtlPac and CtlHsp plus CtlDthr. Two inserts with the
            // same three values conflict even if every other column differs.
            entity.HasKey(e => new { e.CtlPac, e.CtlHsp, e.CtlDthr }).HasName("pk_ctl");

            entity.ToTable("CTL");

            entity.Property(e => e.CtlPac).HasColumnName("CTL_PAC");
            entity.Property(e => e.CtlHsp).HasColumnName("CTL_HSP");
            // A datetime column keeps no offset, so a stored value carries no time-zone
            // information of its own.
            entity.Property(e => e.CtlDthr)
                .HasColumnName("CTL_DTHR")
                .HasColumnType("datetime");
            // numeric(4, 2) allows two integer digits and two decimals, so values range up to
            // 99.99. A value such as 1.755 is rounded to 1.76.
            entity.Property(e => e.CtlAltura)
                .HasColumnName("CTL_ALTURA")
                .HasColumnType("numeric(4, 2)");
            entity.Property(e => e.CtlCdgNum)
                .HasColumnName("ctl_cdg_num");
            entity.Property(e => e.CtlCdgSerie).HasColumnName("ctl_cdg_serie");
            entity.Property(e => e.CtlCirAbdominal)
                .HasColumnName("CTL_CIR_ABDOMINAL")
                .HasColumnType("numeric(5, 3)");
            // With IsUnicode(false) the column maps to varchar rather than nvarchar.
            // HasMaxLength(10) caps the value at 10 characters.
            entity.Property(e => e.CtlConverPeso)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("ctl_conver_peso");
            entity.Property(e => e.CtlConverPressao)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("ctl_conver_pressao");
            entity.Property(e => e.CtlDc)
                .HasColumnName("CTL_DC")
                .HasColumnType("numeric(4, 0)");
            // IsFixedLength with length 3 maps to char(3). A shorter value such as "AB" is padded
            // with a trailing space when stored and read back.
            entity.Property(e => e.CtlDecubito)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("CTL_DECUBITO");
            entity.Property(e => e.CtlDelDthr)
                .HasColumnName("CTL_DEL_DTHR")
                .HasColumnType("datetime");
            // When this property is null at insert, EF Core leaves the column out, so the database
            // fills in "N". An explicit value is sent as given.
            entity.Property(e => e.CtlDelLogica)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasDefaultValue("N")
                .HasColumnName("CTL_DEL_LOGICA");
            entity.Property(e => e.CtlDelUsrLogin)
                .IsFixedLength()
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("CTL_DEL_USR_LOGIN");
            entity.Property(e => e.CtlDensUri)
                .HasColumnName("CTL_DENS_URI")
                .HasColumnType("numeric(5, 0)");
            // numeric(18, 0) stores whole numbers of up to 18 digits. A fractional value is
            // rounded to an integer.
            entity.Property(e => e.CtlDis)
                .HasColumnName("ctl_dis")
                .HasColumnType("numeric(18, 0)");
            entity.Property(e => e.CtlDor)
                .HasColumnName("CTL_DOR")
                .HasColumnType("numeric(5, 0)");
            entity.Property(e => e.CtlDthrReg)
                .HasColumnName("CTL_DTHR_REG")
                .HasColumnType("datetime");
            entity.Property(e => e.CtlFc)
                .HasColumnName("CTL_FC")
                .HasColumnType("numeric(5, 0)");
            entity.Property(e => e.CtlGliSinal)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("CTL_GLI_SINAL");
            entity.Property(e => e.CtlGlic)
                .HasColumnName("CTL_GLIC")
                .HasColumnType("numeric(4, 0)");
            entity.Property(e => e.CtlGlm)
                .HasColumnName("CTL_GLM")
                .HasColumnType("numeric(4, 0)");
            entity.Property(e => e.CtlImc)
                .HasColumnName("CTL_IMC")
                .HasColumnType("numeric(6, 2)");
            entity.Property(e => e.CtlIndAss)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("ctl_ind_ass");
            entity.Property(e => e.CtlIndVerao)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("ctl_ind_verao");
            entity.Property(e => e.CtlMotivoDel)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("ctl_motivo_del");
            entity.Property(e => e.CtlNivelConsciencia)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("CTL_NIVEL_CONSCIENCIA");
            // At 2000 non-Unicode characters this is the widest text column in the Ctl mapping.
            entity.Property(e => e.CtlObsSh)
                .HasMaxLength(2000)
                .IsUnicode(false)
                .HasColumnName("CTL_OBS_SH");
            entity.Property(e => e.CtlPae)
                .HasColumnName("CTL_PAE")
                .HasColumnType("numeric(5, 0)");
            entity.Property(e => e.CtlPam)
                .HasColumnName("CTL_PAM")
                .HasColumnType("numeric(3, 0)");
            entity.Property(e => e.CtlPc)
                .HasColumnName("CTL_PC")
                .HasColumnType("numeric(5, 3)");
            entity.Property(e => e.CtlPcp)
                .HasColumnName("CTL_PCP")
                .HasColumnType("numeric(3, 0)");
            // numeric(6, 3) allows three integer digits and three decimals, for values up to
            // 999.999.
            entity.Property(e => e.CtlPeso)
                .HasColumnName("CTL_PESO")
                .HasColumnType("numeric(6, 3)");
            entity.Property(e => e.CtlPhUri)
                .HasColumnName("CTL_PH_URI")
                .HasColumnType("numeric(5, 3)");
            entity.Property(e => e.CtlPic)
                .HasColumnName("CTL_PIC")
                .HasColumnType("numeric(5, 3)");
            // numeric(2, 0) holds at most 99, so any value of 100 or more is out of range for the
            // column.
            entity.Property(e => e.CtlPni)
                .HasColumnName("CTL_PNI")
                .HasColumnType("numeric(2, 0)");
            // Only the column name is set here. No navigation or foreign key to CadPosAltRes is
            // configured in this call.
            entity.Property(e => e.CtlPosAltResCod).HasColumnName("CTL_POS_ALT_RES_COD");
            entity.Property(e => e.CtlPr)
                .HasColumnName("CTL_PR")
                .HasColumnType("numeric(3, 0)");
            entity.Property(e => e.CtlPvc)
                .HasColumnName("CTL_PVC")
                .HasColumnType("numeric(2, 0)");
            entity.Property(e => e.CtlRc)
                .HasColumnName("CTL_RC")
                .HasColumnType("numeric(5, 0)");
            entity.Property(e => e.CtlResp)
                .HasColumnName("CTL_RESP")
                .HasColumnType("numeric(2, 0)");
            entity.Property(e => e.CtlSato2)
                .HasColumnName("CTL_SATO2")
                .HasColumnType("numeric(4, 0)");
            entity.Property(e => e.CtlSis)
                .HasColumnName("ctl_sis")
                .HasColumnType("numeric(18, 0)");
            entity.Property(e => e.CtlTad)
                .HasColumnName("CTL_TAD")
                .HasColumnType("numeric(3, 0)");
            entity.Property(e => e.CtlTas)
                .HasColumnName("CTL_TAS")
                .HasColumnType("numeric(3, 0)");
            // No column type is given, so the provider's default for the property's CLR type
            // applies.
            entity.Property(e => e.CtlTemp).HasColumnName("CTL_TEMP");
            entity.Property(e => e.CtlUsrLogin)
                .IsFixedLength()
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("CTL_USR_LOGIN");
            // Non-Unicode text of up to 20 characters. No fixed length is set, so the value is not
            // padded.
            entity.Property(e => e.CtlUtc)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("ctl_utc");


        });

        // Lookup table keyed by a single code. Its two name columns share the same 20-character
        // non-Unicode limit.
        modelBuilder.Entity<CadPosAltRes>(entity =>
        {
            entity.HasKey(e => e.CadPosAltResCod).HasName("pk_cad_pos_alt_res");

            entity.ToTable("CAD_POS_ALT_RES");

            entity.Property(e => e.CadPosAltResCod).HasColumnName("CAD_POS_ALT_RES_COD");
            entity.Property(e => e.CadPosAltResNmInt)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("CAD_POS_ALT_RES_NM_INT");
            entity.Property(e => e.CadPosAltResNmExi)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("CAD_POS_ALT_RES_NM_EXI");
        });
    }
}
