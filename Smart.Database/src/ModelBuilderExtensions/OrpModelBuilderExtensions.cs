/*
 * Maps the Orp entity onto the "orp" table for Entity Framework Core: its key, one secondary index
 * and the column name, type, length and encoding of each property. Both ConfigureOrp overloads
 * forward to Configure, which does all the work inside a single Entity<Orp> callback. The mapping
 * must be applied while the model is being built, before the context first runs a query or save,
 * because the model is fixed once built. Calling it again on the same builder reapplies the same
 * settings to the same entity.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class OrpModelBuilderExtensions
{
    /// <summary>
    /// Overload for callers with no binary type of their own; it passes "image" as tipoBinario.
    /// </summary>
    public static void ConfigureOrp(this ModelBuilder modelBuilder)
    {
        OrpModelBuilderExtensions.Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Forwards the caller's tipoBinario unchanged, so both overloads produce the same Orp mapping
    /// apart from that argument.
    /// </summary>
    public static void ConfigureOrp(this ModelBuilder modelBuilder, string tipoBinario)
    {
        OrpModelBuilderExtensions.Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Also an extension method, so callers can invoke it directly; all of the table, key, index
    /// and column setup happens in the lambda below.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Orp>(entity =>
        {
            // OrpNum is the primary key, and the constraint is named "orp_pk" so the model's name
            // matches the existing database constraint.
            entity.HasKey(e => e.OrpNum).HasName("orp_pk");

            entity.ToTable("orp");

            // Non-unique index on OrpPacReg; a fill factor of 80 leaves about a fifth of each
            // index page free when the index is built, which makes room for later inserts before
            // pages split.
            entity.HasIndex(e => e.OrpPacReg, "orp_pac_reg_idx").HasFillFactor(80);

            // ValueGeneratedNever turns off key generation by the database, so every new Orp must
            // have OrpNum set before saving; otherwise each insert sends the type's default value
            // and a second such insert breaks the key.
            entity.Property(e => e.OrpNum)
                .ValueGeneratedNever()
                .HasColumnName("orp_num");
            // Properties that only get a column name take their store type and nullability from
            // the CLR property type by convention.
            entity.Property(e => e.OrpAgmId).HasColumnName("orp_agm_id");
            // The combination of fixed length, a maximum length and IsUnicode(false) maps to a
            // non-Unicode char(n) column; shorter values come back space-padded, so "A" in a
            // char(3) column reads back as "A  ".
            entity.Property(e => e.OrpAppOrigem)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("orp_app_origem");
            entity.Property(e => e.OrpAtend)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("orp_atend");
            // The legacy datetime type rounds fractional seconds to steps of about 3 ms, so a
            // DateTime that is saved and read back may not compare equal to the value that was
            // written.
            entity.Property(e => e.OrpCalcPrecoDthrFim)
                .HasColumnType("datetime")
                .HasColumnName("orp_calc_preco_dthr_fim");
            entity.Property(e => e.OrpCalcPrecoDthrIni)
                .HasColumnType("datetime")
                .HasColumnName("orp_calc_preco_dthr_ini");
            entity.Property(e => e.OrpCalcPrecoHspNum).HasColumnName("orp_calc_preco_hsp_num");
            entity.Property(e => e.OrpCidCod)
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("orp_cid_cod");
            entity.Property(e => e.OrpCnaId).HasColumnName("orp_cna_id");
            entity.Property(e => e.OrpCnvCod)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("orp_cnv_cod");
            // numeric(14, 4) holds 10 digits before the point and 4 after, so the largest value is
            // 9999999999.9999; extra decimal places are rounded by the server.
            entity.Property(e => e.OrpDesconto)
                .HasColumnType("numeric(14, 4)")
                .HasColumnName("orp_desconto");
            entity.Property(e => e.OrpValDesc)
                .HasColumnType("numeric(14, 4)")
                .HasColumnName("orp_val_desc");
            entity.Property(e => e.OrpDtSolic)
                .HasColumnType("datetime")
                .HasColumnName("orp_dt_solic");
            // Names such as orp_dt_solic_2 have an underscore before the digit, which the property
            // name OrpDtSolic2 does not give, so each column is named explicitly.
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
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("orp_ind_calc_preco");
            entity.Property(e => e.OrpIndColetaDom)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("orp_ind_coleta_dom");
            entity.Property(e => e.OrpIndUrg)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("orp_ind_urg");
            entity.Property(e => e.OrpIndVacina)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("orp_ind_vacina");
            entity.Property(e => e.OrpIndVoucherGerado)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("orp_ind_voucher_gerado");
            entity.Property(e => e.OrpLegCod)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("orp_leg_cod");
            entity.Property(e => e.OrpLtaCod)
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("orp_lta_cod");
            entity.Property(e => e.OrpMcnv)
                .IsFixedLength()
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("orp_mcnv");
            // Unlike the char(n) codes above, this is variable-length varchar(255), so values are
            // stored without trailing padding.
            entity.Property(e => e.OrpNumExternoAlfa)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("orp_num_externo_alfa");
            entity.Property(e => e.OrpNumPre).HasColumnName("orp_num_pre");
            // The text type has no length limit set in the model, so observations of any size are
            // accepted.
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
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("orp_pac_sexo");
            entity.Property(e => e.OrpPlnCod)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("orp_pln_cod");
            entity.Property(e => e.OrpPsvSolic).HasColumnName("orp_psv_solic");
            entity.Property(e => e.OrpPsvSolic2).HasColumnName("orp_psv_solic_2");
            entity.Property(e => e.OrpPsvSolic3).HasColumnName("orp_psv_solic_3");
            // numeric(6, 0) stores whole numbers only, up to 999999 in magnitude; any fractional
            // part is rounded away by the server.
            entity.Property(e => e.OrpQtdDias)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("orp_qtd_dias");
            entity.Property(e => e.OrpStatus)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("orp_status");
            entity.Property(e => e.OrpStrSolic)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("orp_str_solic");
            entity.Property(e => e.OrpTdcCod)
                .IsFixedLength()
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("orp_tdc_cod");
            // "O" is a database default: when OrpTipo is still null at insert, EF Core leaves the
            // column out of the INSERT and the database stores "O", so a null set explicitly is
            // also saved as "O".
            entity.Property(e => e.OrpTipo)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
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
                .IsFixedLength()
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("orp_usr_login");
            entity.Property(e => e.OrpUsrLoginLanc)
                .IsFixedLength()
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("orp_usr_login_lanc");
            entity.Property(e => e.OrpDthrVal)
                .HasColumnType("datetime")
                .HasColumnName("orp_dthr_val");
            // The only column here without the orp_ prefix, so its name must stay exactly as the
            // table defines it.
            entity.Property(e => e.SincronizadoSigop)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("sincronizado_sigop");
            entity.Property(e => e.OrpTdcMtvCod).HasColumnName("orp_tdc_mtv_cod");
            // A fixed char(200) column, so every stored observation is padded to 200 characters on
            // read.
            entity.Property(e => e.OrpTdcObs)
                .IsFixedLength()
                .HasMaxLength(200)
                .IsUnicode(false)
                .HasColumnName("orp_tdc_obs");
            entity.Property(e => e.OrpRespFin)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("orp_resp_fin");
            entity.Property(e => e.OrpPrecoEmp)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("orp_preco_emp");
            entity.Property(e => e.OrpNumOrcPag)
                .IsFixedLength()
                .HasMaxLength(25)
                .IsUnicode(false)
                .HasColumnName("orp_num_orc_pag");
            entity.Property(e => e.OrpEmpCodCtr).HasColumnName("orp_emp_cod_ctr");
            entity.Property(e => e.OrpFat)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("orp_fat");
            entity.Property(e => e.OrpDthrVenc)
                .HasColumnType("datetime")
                .HasColumnName("orp_dthr_venc");
            // Variable-length varchar(10), unlike the space-padded char(10) login columns around
            // it.
            entity.Property(e => e.OrpPgtCodStatus)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("orp_pgt_cod_status");
            entity.Property(e => e.OrpLoginCanc)
                .IsFixedLength()
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("orp_login_canc");
            entity.Property(e => e.OrpCancDt)
                .HasColumnType("datetime")
                .HasColumnName("orp_canc_dt");
            // Last mapped property; a new column on the table needs a matching Property call in
            // this callback to be read or written.
            entity.Property(e => e.OrpHsp).HasColumnName("orp_hsp");
        });
    }
}
