/*
 * Maps the Orp entity onto the "orp" table for Entity Framework Core. It configures the primary
 * key, one index, and each property's column name, plus its SQL type, length, Unicode flag, fixed
 * length and default where these are set. Both ConfigureOrp overloads forward to Configure, and
 * the parameterless one supplies "image" as tipoBinario. Configure has to run while the model is
 * being built, usually from OnModelCreating, because EF Core caches the finished model after the
 * context is first used.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class OrpModelBuilderExtensions
{
    /// <summary>
    /// Passes "image" as tipoBinario, so this call is the same as ConfigureOrp(modelBuilder,
    /// "image").
    /// </summary>
    public static void ConfigureOrp(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void ConfigureOrp(this ModelBuilder modelBuilder, string tipoBinario) => Configure(modelBuilder, tipoBinario);

    /// <summary>
    /// All mappings are registered in one Entity&lt;Orp&gt; callback. Calling this again on the
    /// same ModelBuilder reapplies the settings to the same entity type instead of adding a second
    /// one.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Orp>(entity =>
        {
            // OrpNum is the primary key, and its constraint is named orp_pk. Because the key is
            // marked ValueGeneratedNever below, each new Orp must carry its number before
            // SaveChanges, and a number already in the table makes the insert fail at the
            // database.
            entity.HasKey(e => e.OrpNum).HasName("orp_pk");
            // These seven properties set only a column name, so their SQL types come from the
            // provider's default mapping for their CLR types. Builder settings are cumulative, so
            // placing these lines before ToTable changes nothing.
            entity.Property(e => e.OrpQtdMedAprov).HasColumnName("ORP_QTD_MED_APROV");
            entity.Property(e => e.OrpQtdMedProgr).HasColumnName("ORP_QTD_MED_PROGR");
            entity.Property(e => e.OrpPropDthr).HasColumnName("ORP_PROP_DTHR");
            entity.Property(e => e.OrpCsCod).HasColumnName("ORP_CS_COD");
            entity.Property(e => e.OrpRestEsperaCod).HasColumnName("ORP_REST_ESPERA_COD");
            entity.Property(e => e.OrpPlanoCod).HasColumnName("ORP_PLANO_COD");
            entity.Property(e => e.OrpPlano).HasColumnName("ORP_PLANO");

            entity.ToTable("orp");

            // Creates a non-unique index on orp_pac_reg named orp_pac_reg_idx. Fill factor 80 is a
            // SQL Server option that fills leaf pages to 80 percent when the index is built or
            // rebuilt, leaving 20 percent free for later inserts.
            entity.HasIndex(e => e.OrpPacReg, "orp_pac_reg_idx")
                .HasFillFactor(80);

            // ValueGeneratedNever turns off EF's convention of expecting the database to produce
            // key values, so the OrpNum set on the entity is sent in every insert.
            entity.Property(e => e.OrpNum)
                .ValueGeneratedNever()
                .HasColumnName("orp_num");
            entity.Property(e => e.OrpAgmId).HasColumnName("orp_agm_id");
            // Length 1 with IsFixedLength and IsUnicode(false) maps to char(1). For wider char
            // columns such as orp_atend, char(3), a stored "AB" comes back as "AB " because the
            // database pads with spaces.
            entity.Property(e => e.OrpAppOrigem)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("orp_app_origem");
            entity.Property(e => e.OrpAtend)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("orp_atend");
            // SQL Server datetime starts at 1753 and has about 3 ms precision, so a DateTime read
            // back can differ from the written value in its last milliseconds.
            entity.Property(e => e.OrpCalcPrecoDthrFim)
                .HasColumnType("datetime")
                .HasColumnName("orp_calc_preco_dthr_fim");
            entity.Property(e => e.OrpCalcPrecoDthrIni)
                .HasColumnType("datetime")
                .HasColumnName("orp_calc_preco_dthr_ini");
            entity.Property(e => e.OrpCalcPrecoHspNum).HasColumnName("orp_calc_preco_hsp_num");
            entity.Property(e => e.OrpCidCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("orp_cid_cod");
            entity.Property(e => e.OrpCnaId).HasColumnName("orp_cna_id");
            entity.Property(e => e.OrpCnvCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("orp_cnv_cod");
            // numeric(14, 4) holds 14 digits with 4 after the point, so the largest value is
            // 9999999999.9999. A decimal with more fractional digits loses everything past the
            // fourth when stored.
            entity.Property(e => e.OrpDesconto)
                .HasColumnType("numeric(14, 4)")
                .HasColumnName("orp_desconto");
            entity.Property(e => e.OrpValDesc)
                .HasColumnType("numeric(14, 4)")
                .HasColumnName("orp_val_desc");
            entity.Property(e => e.OrpDtSolic)
                .HasColumnType("datetime")
                .HasColumnName("orp_dt_solic");
            entity.Property(e => e.OrpDtSolic2)
                .HasColumnType("datetime")
                .HasColumnName("orp_dt_solic_2");
            entity.Property(e => e.OrpDtSolic3)
                .HasColumnType("datetime")
                .HasColumnName("orp_dt_solic_3");
            entity.Property(e => e.OrpDthr)
                .HasColumnType("datetime")
                .HasColumnName("orp_dthr");
            entity.Property(e => e.OrpDthrAlter)
                .HasColumnType("datetime")
                .HasColumnName("orp_dthr_alter");
            entity.Property(e => e.OrpDthrReg)
                .HasColumnType("datetime")
                .HasColumnName("orp_dthr_reg");
            entity.Property(e => e.OrpIdFilaSolicitacaoRd).HasColumnName("orp_id_fila_solicitacao_rd");
            entity.Property(e => e.OrpIdade).HasColumnName("orp_idade");
            entity.Property(e => e.OrpIndCalcPreco)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("orp_ind_calc_preco");
            entity.Property(e => e.OrpIndColetaDom)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("orp_ind_coleta_dom");
            entity.Property(e => e.OrpIndUrg)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("orp_ind_urg");
            entity.Property(e => e.OrpIndVacina)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("orp_ind_vacina");
            entity.Property(e => e.OrpIndVoucherGerado)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("orp_ind_voucher_gerado");
            entity.Property(e => e.OrpLegCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("orp_leg_cod");
            entity.Property(e => e.OrpLtaCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("orp_lta_cod");
            entity.Property(e => e.OrpMcnv)
                .HasMaxLength(30)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("orp_mcnv");
            // Without IsFixedLength this column is varchar(255), so values keep their own length
            // with no padding. orp_pac_nome at 100 and the two TISS guide columns at 30 work the
            // same way.
            entity.Property(e => e.OrpNumExternoAlfa)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("orp_num_externo_alfa");
            entity.Property(e => e.OrpNumPre).HasColumnName("orp_num_pre");
            // Mapped to the text type, and no maximum length is configured here.
            entity.Property(e => e.OrpObs)
                .HasColumnType("text")
                .HasColumnName("orp_obs");
            entity.Property(e => e.OrpOsmNum).HasColumnName("orp_osm_num");
            entity.Property(e => e.OrpOsmSerie).HasColumnName("orp_osm_serie");
            entity.Property(e => e.OrpPacNome)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("orp_pac_nome");
            entity.Property(e => e.OrpPacReg).HasColumnName("orp_pac_reg");
            entity.Property(e => e.OrpPacSexo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("orp_pac_sexo");
            entity.Property(e => e.OrpPlnCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("orp_pln_cod");
            entity.Property(e => e.OrpPsvSolic).HasColumnName("orp_psv_solic");
            entity.Property(e => e.OrpPsvSolic2).HasColumnName("orp_psv_solic_2");
            entity.Property(e => e.OrpPsvSolic3).HasColumnName("orp_psv_solic_3");
            // numeric(6, 0) accepts whole numbers only, up to 999999.
            entity.Property(e => e.OrpQtdDias)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("orp_qtd_dias");
            entity.Property(e => e.OrpStatus)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("orp_status");
            entity.Property(e => e.OrpStrSolic)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("orp_str_solic");
            entity.Property(e => e.OrpTdcCod)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("orp_tdc_cod");
            // Sets a database default of "O". When OrpTipo is null at insert, EF leaves the column
            // out, the database writes "O", and EF reads that value back into the entity.
            entity.Property(e => e.OrpTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("O")
                .HasColumnName("orp_tipo");
            entity.Property(e => e.OrpTissGuiaConvenio)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("orp_tiss_guia_convenio");
            entity.Property(e => e.OrpTissGuiaPrincipal)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("orp_tiss_guia_principal");
            entity.Property(e => e.OrpUsrLogin)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("orp_usr_login");
            entity.Property(e => e.OrpUsrLoginLanc)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("orp_usr_login_lanc");
            entity.Property(e => e.OrpDthrVal)
                .HasColumnType("datetime")
                .HasColumnName("orp_dthr_val");
            // This column name is used exactly as given, without the orp_ prefix the other columns
            // carry.
            entity.Property(e => e.SincronizadoSigop)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("sincronizado_sigop");
            entity.Property(e => e.OrpTdcMtvCod).HasColumnName("orp_tdc_mtv_cod");
            // Mapped to char(200), so a short observation comes back padded with spaces to 200
            // characters.
            entity.Property(e => e.OrpTdcObs)
                .HasMaxLength(200)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("orp_tdc_obs");
            entity.Property(e => e.OrpRespFin)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("orp_resp_fin");
            entity.Property(e => e.OrpPrecoEmp)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("orp_preco_emp");
            entity.Property(e => e.OrpNumOrcPag)
                .HasMaxLength(25)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("orp_num_orc_pag");
            entity.Property(e => e.OrpEmpCodCtr).HasColumnName("orp_emp_cod_ctr");
            entity.Property(e => e.OrpFat)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("orp_fat");
            entity.Property(e => e.OrpDthrVenc)
                .HasColumnType("datetime")
                .HasColumnName("orp_dthr_venc");
            // Mapped to varchar(10) rather than char(10), so status codes are stored and read
            // without trailing padding.
            entity.Property(e => e.OrpPgtCodStatus)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("orp_pgt_cod_status");
            entity.Property(e => e.OrpLoginCanc)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("orp_login_canc");
            entity.Property(e => e.OrpCancDt)
                .HasColumnType("datetime")
                .HasColumnName("orp_canc_dt");
            // Like the other properties without a column type, orp_hsp takes its SQL type from the
            // CLR type of OrpHsp.
            entity.Property(e => e.OrpHsp).HasColumnName("orp_hsp");
        });
    }
}
