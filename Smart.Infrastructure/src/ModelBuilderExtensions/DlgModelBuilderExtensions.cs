/*
 * Maps the Dlg entity onto the dlg table for Entity Framework Core on SQL Server, setting a
 * four-column composite primary key, four secondary indexes, a column name and store type for each
 * property, and a model-level sequence. Both ConfigureDlg overloads forward to Configure.
 * Configure does all of this in one Entity<Dlg> call and then registers the sequence, so it has to
 * run while the model is being built.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;
using Dlg = Smart.Domain.Entities.Dlg;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class DlgModelBuilderExtensions
{
    /// <summary>
    /// Default entry point, which passes "image" as tipoBinario to Configure.
    /// </summary>
    public static void ConfigureDlg(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureDlg(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Has the same extension signature as DllModelBuilderExtensions.Configure in the same
    /// namespace, so calling modelBuilder.Configure(...) is ambiguous; reach it through
    /// ConfigureDlg or the class name instead.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Smart.Domain.Entities.Dlg>(entity =>
        {
            // Uniqueness covers all four parts together. Two rows with the same DlgPacReg,
            // DlgHspNum and DlgCthNum must still differ in DlgDthr after datetime rounding (steps
            // of about 3 ms), or the insert fails on dlg_pk. A fill factor of 80 leaves a fifth of
            // each index page free for later inserts.
            entity.HasKey(e => new { e.DlgPacReg, e.DlgHspNum, e.DlgCthNum, e.DlgDthr })
                  .HasName("dlg_pk")
                  .HasFillFactor(80);

            entity.ToTable("dlg");

            // Column order matters here: this index serves filters on DlgIndCiente alone, or on
            // DlgIndCiente plus a DlgDthr range, but not on DlgDthr alone.
            entity.HasIndex(e => new { e.DlgIndCiente, e.DlgDthr }, "dlg_ciente_idx").HasFillFactor(80);
            // A separate index is needed because DlgDthr comes last in the primary key and second
            // in dlg_ciente_idx, so neither of those helps a search by time only.
            entity.HasIndex(e => e.DlgDthr, "dlg_dthr_idx").HasFillFactor(80);
            entity.HasIndex(e => e.DlgGihId, "dlg_gih_id_idx").HasFillFactor(80);
            entity.HasIndex(e => new { e.DlgOsmSerie, e.DlgOsmNum }, "dlg_osm_idx").HasFillFactor(80);

            entity.Property(e => e.DlgPacReg)
                  .HasColumnName("dlg_pac_reg");

            entity.Property(e => e.DlgHspNum)
                  .HasColumnName("dlg_hsp_num");

            entity.Property(e => e.DlgCthNum)
                  .HasColumnName("dlg_cth_num");

            entity.Property(e => e.DlgDthr)
                  .HasColumnType("datetime")
                  .HasColumnName("dlg_dthr");

            entity.Property(e => e.DlgCapNum)
                  .HasColumnName("dlg_cap_num");

            entity.Property(e => e.DlgCrpNum)
                  .HasColumnName("dlg_crp_num");

            entity.Property(e => e.DlgCrpSerie)
                  .HasColumnName("dlg_crp_serie");

            // HasMaxLength with IsFixedLength and IsUnicode(false) gives char(5), and SQL Server
            // pads shorter values, so "AB" reads back as "AB   ".
            entity.Property(e => e.DlgDchCod)
                  .HasMaxLength(5)
                  .IsUnicode(false)
                  .IsFixedLength()
                  .HasColumnName("dlg_dch_cod");

            entity.Property(e => e.DlgDthrCiente)
                  .HasColumnType("datetime")
                  .HasColumnName("dlg_dthr_ciente");

            entity.Property(e => e.DlgDthrPrazoRetorno)
                  .HasColumnType("datetime")
                  .HasColumnName("dlg_dthr_prazo_retorno");

            entity.Property(e => e.DlgDthrUltReqTiss)
                  .HasColumnType("datetime")
                  .HasColumnName("dlg_dthr_ult_req_tiss");

            entity.Property(e => e.DlgEdlCod)
                  .HasMaxLength(5)
                  .IsUnicode(false)
                  .IsFixedLength()
                  .HasColumnName("dlg_edl_cod");

            entity.Property(e => e.DlgGerintDthrUltReq)
                  .HasColumnType("datetime")
                  .HasColumnName("dlg_gerint_dthr_ult_req");

            entity.Property(e => e.DlgGihId)
                  .HasColumnName("dlg_gih_id");

            entity.Property(e => e.DlgGrSesId)
                  .HasColumnName("dlg_gr_ses_id");

            entity.Property(e => e.DlgIndCiente)
                  .HasMaxLength(1)
                  .IsUnicode(false)
                  .IsFixedLength()
                  .HasColumnName("dlg_ind_ciente");

            entity.Property(e => e.DlgIndVerao)
                  .HasMaxLength(1)
                  .IsUnicode(false)
                  .IsFixedLength()
                  .HasColumnName("dlg_ind_verao");

            // Without IsFixedLength this becomes varchar(255), so values keep their own length.
            entity.Property(e => e.DlgListaEmail)
                  .HasMaxLength(255)
                  .IsUnicode(false)
                  .HasColumnName("dlg_lista_email");

            entity.Property(e => e.DlgMnsNumGlosa)
                  .HasColumnName("dlg_mns_num_glosa");

            entity.Property(e => e.DlgMnsSerieGlosa)
                  .HasColumnName("dlg_mns_serie_glosa");

            // Uses the legacy text type, which has no length cap here but cannot be compared with
            // = or indexed.
            entity.Property(e => e.DlgObs)
                  .HasColumnType("text")
                  .HasColumnName("dlg_obs");

            entity.Property(e => e.DlgOsmNum)
                  .HasColumnName("dlg_osm_num");

            entity.Property(e => e.DlgOsmSerie)
                  .HasColumnName("dlg_osm_serie");

            entity.Property(e => e.DlgSatCod)
                  .HasMaxLength(5)
                  .IsUnicode(false)
                  .IsFixedLength()
                  .HasColumnName("dlg_sat_cod");

            entity.Property(e => e.DlgStatus)
                  .HasMaxLength(1)
                  .IsUnicode(false)
                  .IsFixedLength()
                  .HasColumnName("dlg_status");

            entity.Property(e => e.DlgUsrLogin)
                  .HasMaxLength(10)
                  .IsUnicode(false)
                  .IsFixedLength()
                  .HasColumnName("dlg_usr_login");

            entity.Property(e => e.DlgUsrLoginDestino)
                  .HasMaxLength(10)
                  .IsUnicode(false)
                  .IsFixedLength()
                  .HasColumnName("dlg_usr_login_destino");

            entity.Property(e => e.DlgUtc)
                  .HasMaxLength(20)
                  .IsUnicode(false)
                  .HasColumnName("dlg_utc");
        });

        // Declared on the model, outside the entity lambda, so the sequence enters the schema
        // whenever Configure runs; no dlg column is bound to it here.
        modelBuilder.HasSequence("CTH_LOG_SEQ");
    }
}
