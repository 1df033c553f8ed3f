/*
 * Maps the Mte entity onto the mte table for Entity Framework Core, using the SQL Server
 * provider's fill-factor option. It sets a two-column primary key, ten named secondary indexes,
 * the column name and store type of each mapped property, three database defaults, and a
 * model-level sequence. Both ConfigureMte overloads funnel into Configure, and the parameterless
 * one supplies "image" as the binary-type argument. Configure works on the ModelBuilder a
 * DbContext receives while building its model. EF builds that model once per context type and
 * caches it, so edits here apply only when the model is built again.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class MteModelBuilderExtensions
{
    /// <summary>
    /// Passes the literal "image" as the binary-type argument, so a caller that gives none gets
    /// that value; otherwise it behaves the same as the overload below.
    /// </summary>
    public static void ConfigureMte(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Forwards the caller's string to Configure unchanged and unchecked, so null or empty values
    /// reach it as given.
    /// </summary>
    public static void ConfigureMte(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }
    
    /// <summary>
    /// Entity&lt;Mte&gt; returns the existing builder when Mte is already registered, so calling
    /// this twice on the same ModelBuilder reconfigures one entity rather than adding a second one.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Mte>(entity =>
        {
            // A row is identified by the series and sequence together, so the same MteSeq may
            // repeat under different series, and the change tracker treats two objects with equal
            // pairs as the same row. Fill factor 80 asks SQL Server to leave about 20% free space
            // in each leaf page when the index is built or rebuilt.
            entity.HasKey(e => new { e.MteSerie, e.MteSeq }).HasName("mte_pk")
                .HasFillFactor(80);

            // The index names below are passed explicitly, so renaming the table does not rename
            // them.
            entity.ToTable("mte");

            // Seeks on a composite index start from its leftmost column, so this one serves
            // lookups on MteMccSerieCaixa, or on MteMccSerieCaixa with MteMccLoteCaixa, but not on
            // MteMccLoteCaixa alone.
            entity.HasIndex(e => new { e.MteMccSerieCaixa, e.MteMccLoteCaixa }, "mte_caixa_idx")
                .HasFillFactor(80);

            entity.HasIndex(e => e.MteRhpDthrDesconto, "mte_desc_idx")
                .HasFillFactor(80);

            entity.HasIndex(e => e.MteDthr, "mte_dthr_idx")
                .HasFillFactor(80);

            entity.HasIndex(e => e.MteDthrLibPag, "mte_lib_pag_idx")
                .HasFillFactor(80);

            // Column order here is MteMteSerieRec then MteMteSeqRec, the same series-then-sequence
            // order as the primary key.
            entity.HasIndex(e => new { e.MteMteSerieRec, e.MteMteSeqRec }, "mte_mte_rec_idx")
                .HasFillFactor(80);

            // A lookup that gives only MteNfsSerie or MteNfsNumero cannot seek on this index,
            // because MteNfsTipo comes first.
            entity.HasIndex(e => new { e.MteNfsTipo, e.MteNfsSerie, e.MteNfsNumero }, "mte_nfs_idx")
                .HasFillFactor(80);

            // This is the only index here with no HasFillFactor call, so it takes the server's
            // default fill factor.
            entity.HasIndex(e => new { e.MteOsmSerie, e.MteOsm, e.MteMccLoteCaixa }, "mte_osm_lote_idx");

            entity.HasIndex(e => new { e.MtePacReg, e.MteHspNum, e.MteCthNum }, "mte_pac_idx")
                .HasFillFactor(80);

            entity.HasIndex(e => new { e.MteRecepcao, e.MteUsrLogin }, "mte_recep_idx")
                .HasFillFactor(80);

            // This indexes a one-character column, so each key value is shared by many rows.
            entity.HasIndex(e => e.MteStatus, "mte_status_idx")
                .HasFillFactor(80);

            // The key columns and the other properties given only a column name take their store
            // type from their CLR type by convention.
            entity.Property(e => e.MteSerie).HasColumnName("mte_serie");
            entity.Property(e => e.MteSeq).HasColumnName("mte_seq");

            // A non-Unicode, fixed-length string of length 10 becomes char(10), and shorter values
            // are stored and read back padded with spaces. For example, "abc" returns as "abc"
            // followed by seven spaces, which matters for equality checks in code.
            entity.Property(e => e.MteAprovaDescUsr)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mte_aprova_desc_usr");

            entity.Property(e => e.MteCancMotCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mte_canc_mot_cod");

            entity.Property(e => e.MteCancMotTipo)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mte_canc_mot_tipo");

            // numeric(8, 0) holds whole numbers of at most eight digits, from -99999999 to
            // 99999999.
            entity.Property(e => e.MteCdeCod)
                .HasColumnType("numeric(8, 0)")
                .HasColumnName("mte_cde_cod");
            entity.Property(e => e.MteCpgNumTroco).HasColumnName("mte_cpg_num_troco");
            entity.Property(e => e.MteCpgSerieTroco).HasColumnName("mte_cpg_serie_troco");
            entity.Property(e => e.MteCthNum).HasColumnName("mte_cth_num");

            entity.Property(e => e.MteDelLogica)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mte_del_logica");

            // numeric(12, 2) keeps ten digits before the point and two after, so the largest value
            // is 9999999999.99.
            entity.Property(e => e.MteDesconto)
                .HasColumnType("numeric(12, 2)")
                .HasColumnName("mte_desconto");

            // There is no IsFixedLength call here, so this becomes varchar(10) and values keep
            // their own length without padding.
            entity.Property(e => e.MteDescontoCateg)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("mte_desconto_categ");

            entity.Property(e => e.MteDescontoIdent)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mte_desconto_ident");

            entity.Property(e => e.MteDescontoJustific)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("mte_desconto_justific");

            // SQL Server datetime stores time in steps of about 1/300 second, so milliseconds read
            // back end in .000, .003 or .007.
            entity.Property(e => e.MteDtReg)
                .HasColumnType("datetime")
                .HasColumnName("mte_dt_reg");

            entity.Property(e => e.MteDthr)
                .HasColumnType("datetime")
                .HasColumnName("mte_dthr");

            entity.Property(e => e.MteDthrCancela)
                .HasColumnType("datetime")
                .HasColumnName("mte_dthr_cancela");

            entity.Property(e => e.MteDthrImport)
                .HasColumnType("datetime")
                .HasColumnName("mte_dthr_import");

            entity.Property(e => e.MteDthrLibPag)
                .HasColumnType("datetime")
                .HasColumnName("mte_dthr_lib_pag");

            // Like the other length-1 fixed columns here, this becomes char(1), which holds
            // exactly one non-Unicode character.
            entity.Property(e => e.MteEstorno)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mte_estorno");

            entity.Property(e => e.MteFisJur)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mte_fis_jur");

            entity.Property(e => e.MteHspNum).HasColumnName("mte_hsp_num");

            entity.Property(e => e.MteImportRef)
                .HasMaxLength(40)
                .IsUnicode(false)
                .HasColumnName("mte_import_ref");

            entity.Property(e => e.MteIndCopartic)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mte_ind_copartic");

            entity.Property(e => e.MteIndPacResp)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mte_ind_pac_resp");

            entity.Property(e => e.MteIndRecNf)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mte_ind_rec_nf");

            // With HasDefaultValue, EF leaves the column out of an INSERT when the property still
            // holds its CLR default. A null here therefore lets the database write "N", while any
            // set value is sent as given.
            entity.Property(e => e.MteIndTdcAuditado)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasDefaultValue("N")
                .IsFixedLength()
                .HasColumnName("mte_ind_tdc_auditado");

            entity.Property(e => e.MteInscEst)
                .HasMaxLength(20)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mte_insc_est");

            entity.Property(e => e.MteInscMun)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("mte_insc_mun");

            // This has the same numeric(12, 2) range as MteDesconto and MteValor.
            entity.Property(e => e.MteJuros)
                .HasColumnType("numeric(12, 2)")
                .HasColumnName("mte_juros");

            entity.Property(e => e.MteMccLoteCaixa).HasColumnName("mte_mcc_lote_caixa");
            entity.Property(e => e.MteMccSerieCaixa).HasColumnName("mte_mcc_serie_caixa");

            entity.Property(e => e.MteMotivoCancela)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("mte_motivo_cancela");

            entity.Property(e => e.MteMteSeqRec).HasColumnName("mte_mte_seq_rec");
            entity.Property(e => e.MteMteSerieRec).HasColumnName("mte_mte_serie_rec");
            entity.Property(e => e.MteNfsNumero).HasColumnName("mte_nfs_numero");

            // char(1) and char(2) in the mte_nfs_idx columns mean lookups must match the padded
            // stored form.
            entity.Property(e => e.MteNfsSerie)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mte_nfs_serie");

            entity.Property(e => e.MteNfsTipo)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mte_nfs_tipo");

            entity.Property(e => e.MteNumCgc)
                .HasMaxLength(16)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mte_num_cgc");

            entity.Property(e => e.MteNumCpf)
                .HasMaxLength(12)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mte_num_cpf");

            // The store type comes from the CLR type, as for the other plain mappings.
            entity.Property(e => e.MteNumRecibo).HasColumnName("mte_num_recibo");

            entity.Property(e => e.MteObs)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("mte_obs");

            entity.Property(e => e.MteObsDesconto)
                .HasMaxLength(40)
                .IsUnicode(false)
                .HasColumnName("mte_obs_desconto");
            entity.Property(e => e.MteOrpNum).HasColumnName("mte_orp_num");
            entity.Property(e => e.MteOsm).HasColumnName("mte_osm");
            entity.Property(e => e.MteOsmSerie).HasColumnName("mte_osm_serie");

            entity.Property(e => e.MteOutrosCcrReceita)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mte_outros_ccr_receita");

            entity.Property(e => e.MteOutrosCfoReceita)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mte_outros_cfo_receita");

            entity.Property(e => e.MtePacReg).HasColumnName("mte_pac_reg");

            // numeric(20, 10) keeps ten digits on each side of the point, so 12.5 is held as
            // 12.5000000000.
            entity.Property(e => e.MtePercDescIh)
                .HasColumnType("numeric(20, 10)")
                .HasColumnName("mte_perc_desc_ih");

            entity.Property(e => e.MtePpoCod).HasColumnName("mte_ppo_cod");

            // This follows the same rule as MteIndTdcAuditado: a null on insert lets the database
            // supply "N".
            entity.Property(e => e.MteProdRural)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasDefaultValue("N")
                .IsFixedLength()
                .HasColumnName("mte_prod_rural");

            entity.Property(e => e.MteRdiMteSeqDev).HasColumnName("mte_rdi_mte_seq_dev");

            entity.Property(e => e.MteRdiMteSerieDev).HasColumnName("mte_rdi_mte_serie_dev");
            entity.Property(e => e.MteRdiSeqDev).HasColumnName("mte_rdi_seq_dev");

            entity.Property(e => e.MteRecExtraEmitente)
                .HasMaxLength(40)
                .IsUnicode(false)
                .HasColumnName("mte_rec_extra_emitente");

            entity.Property(e => e.MteRecepcao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mte_recepcao");

            entity.Property(e => e.MteRespBairro)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("mte_resp_bairro");

            // This becomes char(9), so an eight-character value is stored with one trailing space.
            entity.Property(e => e.MteRespCep)
                .HasMaxLength(9)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mte_resp_cep");

            entity.Property(e => e.MteRespDtNasc)
                .HasColumnType("datetime")
                .HasColumnName("mte_resp_dt_nasc");

            entity.Property(e => e.MteRespEmail)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("mte_resp_email");

            entity.Property(e => e.MteRespEndLgr)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mte_resp_end_lgr");

            // numeric(18, 0) holds whole numbers of at most eighteen digits, with no fraction
            // part.
            entity.Property(e => e.MteRespEndNum)
                .HasColumnType("numeric(18, 0)")
                .HasColumnName("mte_resp_end_num");

            entity.Property(e => e.MteRespEnder)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("mte_resp_ender");

            // This column name is written in upper case, unlike the rest. Under a case-sensitive
            // collation it must match the stored name exactly, so keep its casing when editing.
            entity.Property(e => e.MteRespFinCompl)
                .HasMaxLength(40)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("MTE_RESP_FIN_COMPL");

            entity.Property(e => e.MteRespFone)
                .HasMaxLength(14)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mte_resp_fone");

            entity.Property(e => e.MteRespNome)
                .HasMaxLength(70)
                .IsUnicode(false)
                .HasColumnName("mte_resp_nome");
            entity.Property(e => e.MteRespPacReg).HasColumnName("mte_resp_pac_reg");

            entity.Property(e => e.MteRespRg)
                .HasMaxLength(15)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mte_resp_rg");

            // This is a one-character char(1) column, like MteFisJur and MteStatus.
            entity.Property(e => e.MteRespSexo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mte_resp_sexo");

            entity.Property(e => e.MteRhpDthrDesconto)
                .HasColumnType("datetime")
                .HasColumnName("mte_rhp_dthr_desconto");

            entity.Property(e => e.MteRpsNum).HasColumnName("mte_rps_num");

            entity.Property(e => e.MteRpsSerie)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mte_rps_serie");
            entity.Property(e => e.MteSerieRecibo).HasColumnName("mte_serie_recibo");

            // MteStatus is also the sole column of mte_status_idx.
            entity.Property(e => e.MteStatus)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mte_status");

            entity.Property(e => e.MteStrRecep)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mte_str_recep");

            entity.Property(e => e.MteTcaCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mte_tca_cod");
            // This uses the same datetime precision as the other date columns: milliseconds are
            // rounded to 1/300-second steps.
            entity.Property(e => e.MteTdcAuditDthr)
                .HasColumnType("datetime")
                .HasColumnName("mte_tdc_audit_dthr");

            entity.Property(e => e.MteTdcAuditUsr)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mte_tdc_audit_usr");

            entity.Property(e => e.MteTdcCod)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mte_tdc_cod");

            entity.Property(e => e.MteTdcExtraInfo)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("mte_tdc_extra_info");

            // This is a char(1) column; a value longer than one character fails the database's
            // length limit on save.
            entity.Property(e => e.MteTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mte_tipo");

            entity.Property(e => e.MteTipoDesconto)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mte_tipo_desconto");

            // If MteTipoIcms is a non-nullable number, its CLR default 0 counts as unset, so an
            // explicit 0 on insert is left out and the database writes 9 instead. A nullable
            // property avoids this, since then only null counts as unset.
            entity.Property(e => e.MteTipoIcms)
                .HasDefaultValue(9)
                .HasColumnName("mte_tipo_icms");

            // MteUsrLogin is also the second column of mte_recep_idx, behind MteRecepcao.
            entity.Property(e => e.MteUsrLogin)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mte_usr_login");

            entity.Property(e => e.MteUsrLoginCancela)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("mte_usr_login_cancela");

            // This is numeric(12, 2), up to 9999999999.99.
            entity.Property(e => e.MteValor)
                .HasColumnType("numeric(12, 2)")
                .HasColumnName("mte_valor");
        });
        
        // This sequence is declared on the model, outside the Mte lambda. With no further calls EF
        // gives it type long, start 1 and increment 1, and no property mapped above draws its
        // values from it.
        modelBuilder.HasSequence("CTH_LOG_SEQ");
    }
}
