/*
 * Maps the Pac entity onto the PAC table for Entity Framework Core, setting its key, its indexes,
 * each column's name and SQL type, and its foreign-key relationships. Both ConfigurePac overloads
 * lead to Configure; the parameterless one passes "image" as the binary type string. Configure
 * registers everything inside one Entity<Pac> callback. The calls have to run while the model is
 * being built, because EF Core reads this configuration only when it finalizes the model. Inside
 * the callback the order of the fluent calls does not matter, since keys, indexes and properties
 * are resolved together when the model is completed.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

/// <summary>
/// Static extension methods on ModelBuilder with no fields of their own, so every call with the
/// same arguments produces the same mapping.
/// </summary>
public static class PacModelBuilderExtensions
{
    /// <summary>
    /// Default entry point, which supplies "image" as the binary type and otherwise behaves like
    /// the overload that takes the string.
    /// </summary>
    public static void ConfigurePac(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Lets the caller choose the binary type string, which is forwarded unchanged to Configure.
    /// </summary>
    public static void ConfigurePac(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Holds the whole mapping. Because it is a public extension method,
    /// modelBuilder.Configure(...) gives the same result as ConfigurePac. Entity&lt;Pac&gt; returns
    /// the existing configuration when Pac is already registered, so a repeated call reapplies
    /// settings to that entity type rather than creating a second one.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Pac>(entity =>
        {
            // The primary key on PacReg is declared nonclustered because SQL Server allows only
            // one clustered index per table, and that slot goes to pac_nome_idx further down.
            // Making this key clustered as well would conflict with IsClustered() on the name
            // index.
            entity.HasKey(e => e.PacReg).HasName("PK_pac").IsClustered(false);
            // No length or type is given for these two columns, so their SQL types come from EF
            // Core's conventions for the CLR property types.
            entity.Property(e => e.PacGrupoProc).HasColumnName("PAC_GRUPO_PROC");
            entity.Property(e => e.PacRioId).HasColumnName("PAC_RIO_ID");
            // All column names below are literal and must match the existing PAC table exactly,
            // because EF Core uses them verbatim in generated SQL.
            entity.ToTable("PAC");
            // None of these indexes calls IsUnique, so duplicate values are allowed in every
            // indexed column. The index names are fixed strings, so renaming one here would make a
            // migration drop and recreate that index.
            entity.HasIndex(e => e.PacCartaoSus, "pac_cns_idx");
            entity.HasIndex(e => e.PacCnv2, "pac_cnv2_idx");

            // Column order matters in this composite index: it helps queries that filter on PacCnv
            // alone or on PacCnv plus PacLtaCod, but not queries that filter only on PacLtaCod or
            // PacGfcNum.
            entity.HasIndex(e => new { e.PacCnv, e.PacLtaCod, e.PacGfcNum }, "pac_cnv_idx");

            entity.HasIndex(e => e.PacCodFonB, "pac_cod_fon_b_idx");
            entity.HasIndex(e => e.PacCodFon, "pac_cod_fon_idx");
            entity.HasIndex(e => e.PacNumcpf, "pac_cpf_idx");
            entity.HasIndex(e => e.PacMcnv, "pac_mcnv_idx");
            entity.HasIndex(e => e.PacNit, "pac_nit_idx");
            // This is the table's single clustered index, so rows are physically ordered by
            // PacNome and not by the PacReg key.
            entity.HasIndex(e => e.PacNome, "pac_nome_idx").IsClustered();
            entity.HasIndex(e => e.PacProntExterno, "pac_pront_externo_idx");
            entity.HasIndex(e => e.PacPront, "pac_pront_idx");
            // These three indexes end in "_ix" while most others end in "_idx". The names are used
            // as written and must stay that way to match the database.
            entity.HasIndex(e => e.PacRegExterno1, "pac_reg_externo1_ix");
            entity.HasIndex(e => e.PacRegExterno2, "pac_reg_externo2_ix");
            entity.HasIndex(e => e.PacRegExterno3, "pac_reg_externo3_ix");
            entity.HasIndex(e => e.PacRegKorus, "pac_reg_korus_idx");
            entity.HasIndex(e => e.PacNumrg, "pac_rg_ix");

            // Same layout as pac_cnv_idx but led by PacSoCnvCod, so each of the two contract-code
            // columns has its own index with the same trailing columns PacLtaCod and PacGfcNum.
            entity.HasIndex(e => new { e.PacSoCnvCod, e.PacLtaCod, e.PacGfcNum }, "pac_so_cnv_idx");
            // ValueGeneratedNever means EF Core neither expects nor reads back a
            // database-generated key. The caller must set PacReg before inserting, and a value
            // that already exists fails the insert with a primary key violation.
            entity.Property(e => e.PacReg)
                .ValueGeneratedNever()
                .HasColumnName("PAC_REG");

            // IsFixedLength with a max length of 3 and non-Unicode gives char(3). Shorter values
            // are padded with spaces, so "A+" is stored and read back as "A+ ".
            entity.Property(e => e.PacAborh)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("PAC_ABORH");

            // Mapped to the SQL Server text type, which has no length limit set here.
            entity.Property(e => e.PacAlerta)
                .HasColumnType("text")
                .HasColumnName("PAC_ALERTA");

            // datetime columns accept dates from 1753 onward at roughly 3 ms precision, so
            // DateTime.MinValue cannot be saved into this or any other datetime column below.
            entity.Property(e => e.PacAlertaDthr)
                .HasColumnType("datetime")
                .HasColumnName("PAC_ALERTA_DTHR");

            // Login columns such as this one are char(10), so a shorter login comes back with
            // trailing spaces up to 10 characters.
            entity.Property(e => e.PacAlertaUsrLogin)
                .IsFixedLength()
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("PAC_ALERTA_USR_LOGIN");

            // numeric(4, 2) holds at most two digits before and two after the decimal point, so
            // 99.99 is the largest value. 100 overflows and the save fails in the database.
            entity.Property(e => e.PacAlt)
                .HasColumnType("numeric(4, 2)")
                .HasColumnName("PAC_ALT");

            // Without IsFixedLength the column is varchar(5): values keep their own length and are
            // not padded.
            entity.Property(e => e.PacAltUnid)
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("PAC_ALT_UNID");

            entity.Property(e => e.PacBlankCpfJustific)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("PAC_BLANK_CPF_JUSTIFIC");

            // varchar(1), unlike the char(1) flags elsewhere, so an empty string stays empty
            // instead of being stored as a single space.
            entity.Property(e => e.PacBloqFms)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("PAC_BLOQ_FMS");

            // Only the column name is set, so the SQL type follows the property's CLR type by
            // convention.
            entity.Property(e => e.PacCargaHor)
                .HasColumnName("pac_carga_hor");

            entity.Property(e => e.PacCargo)
                .HasMaxLength(150)
                .IsUnicode(false)
                .HasColumnName("PAC_CARGO");

            // char(255) pads every stored value to 255 characters, so a short value is read back
            // with many trailing spaces.
            entity.Property(e => e.PacCartaoMagnetico)
                .IsFixedLength()
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("PAC_CARTAO_MAGNETICO");
            entity.Property(e => e.PacCartaoMagneticoDthr)
                .HasColumnType("datetime")
                .HasColumnName("PAC_CARTAO_MAGNETICO_DTHR");
            // varchar(20) and indexed by pac_cns_idx, so lookups by this value can use that index.
            entity.Property(e => e.PacCartaoSus)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("PAC_CARTAO_SUS");
            entity.Property(e => e.PacCateg)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("pac_categ");

            // Type and nullability of this and similar name-only mappings come from the entity
            // property itself.
            entity.Property(e => e.PacCceNum).HasColumnName("PAC_CCE_NUM");
            // numeric(6, 0) stores whole numbers with up to six digits, so values run from -999999
            // to 999999.
            entity.Property(e => e.PacCdeCod)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("PAC_CDE_COD");
            entity.Property(e => e.PacCelular)
                .HasMaxLength(14)
                .IsUnicode(false)
                .HasColumnName("PAC_CELULAR");
            // char(9), so an eight-character value is padded to nine with one trailing space.
            entity.Property(e => e.PacCep)
                .IsFixedLength()
                .HasMaxLength(9)
                .IsUnicode(false)
                .HasColumnName("PAC_CEP");

            entity.Property(e => e.PacCepIndGenerico)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("pac_cep_ind_generico");

            entity.Property(e => e.PacCid)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("PAC_CID");
            // numeric(2, 0) limits the value to two digits, from -99 to 99.
            entity.Property(e => e.PacCimpPrioridade)
                .HasColumnType("numeric(2, 0)")
                .HasColumnName("PAC_CIMP_PRIORIDADE");
            entity.Property(e => e.PacCleCod)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("PAC_CLE_COD");

            entity.Property(e => e.PacCnesOrigem)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("PAC_CNES_ORIGEM");

            // char(3) foreign key for the pac_cnv_fk relationship and the leading column of
            // pac_cnv_idx. A two-character code is padded to three before comparison with the
            // principal's key.
            entity.Property(e => e.PacCnv)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("PAC_CNV");
            // Same char(3) shape as PacCnv, with its own index pac_cnv2_idx and its own
            // relationship pac_cnv1_fk.
            entity.Property(e => e.PacCnv2)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("PAC_CNV2");

            entity.Property(e => e.PacCnv2Cod)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("PAC_CNV2_COD");

            entity.Property(e => e.PacCnvCartaoTrilha1)
                .HasMaxLength(150)
                .IsUnicode(false)
                .HasColumnName("PAC_CNV_CARTAO_TRILHA1");

            entity.Property(e => e.PacCnvCartaoTrilha2)
                .HasMaxLength(150)
                .IsUnicode(false)
                .HasColumnName("PAC_CNV_CARTAO_TRILHA2");

            entity.Property(e => e.PacCnvCartaoTrilhaUnica)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("pac_cnv_cartao_trilha_unica");

            entity.Property(e => e.PacCnvCobertura)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("pac_cnv_cobertura");

            entity.Property(e => e.PacCnvCod)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("PAC_CNV_COD");

            entity.Property(e => e.PacCodDepcnv)
                .IsFixedLength()
                .HasMaxLength(2)
                .IsUnicode(false)
                .HasColumnName("PAC_COD_DEPCNV");

            entity.Property(e => e.PacCodDepcnv2)
                .IsFixedLength()
                .HasMaxLength(2)
                .IsUnicode(false)
                .HasColumnName("PAC_COD_DEPCNV2");
            // PacCodFon is char(15) and is padded, while PacCodFonB below is varchar(15) and keeps
            // its length. Both are indexed. SQL Server ignores trailing spaces in equality
            // comparisons, so "ABC" matches in either column.
            entity.Property(e => e.PacCodFon)
                .IsFixedLength()
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("PAC_COD_FON");
            entity.Property(e => e.PacCodFonB)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("PAC_COD_FON_B");
            entity.Property(e => e.PacComp)
                .IsFixedLength()
                .HasMaxLength(40)
                .IsUnicode(false)
                .HasColumnName("PAC_COMP");

            entity.Property(e => e.PacCompExtra)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("PAC_COMP_EXTRA");

            entity.Property(e => e.PacContatoDia)
                .HasMaxLength(7)
                .IsUnicode(false)
                .HasColumnName("PAC_CONTATO_DIA");

            entity.Property(e => e.PacContatoObs)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("PAC_CONTATO_OBS");

            entity.Property(e => e.PacContatoTurno)
                .HasMaxLength(2)
                .IsUnicode(false)
                .HasColumnName("PAC_CONTATO_TURNO");

            entity.Property(e => e.PacConverAltura)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("pac_conver_altura");

            entity.Property(e => e.PacConverPeso)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("pac_conver_peso");

            entity.Property(e => e.PacCripto)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("pac_cripto");

            entity.Property(e => e.PacCtps)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("PAC_CTPS");

            entity.Property(e => e.PacCtpsDtEmissao)
                .HasColumnType("datetime")
                .HasColumnName("PAC_CTPS_DT_EMISSAO");

            entity.Property(e => e.PacCtpsSerie)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("PAC_CTPS_SERIE");
            entity.Property(e => e.PacCtpsUf)
                .IsFixedLength()
                .HasMaxLength(2)
                .IsUnicode(false)
                .HasColumnName("PAC_CTPS_UF");

            entity.Property(e => e.PacDayhFreqEscola)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("PAC_DAYH_FREQ_ESCOLA");

            entity.Property(e => e.PacDayhRendaFamiliar)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("PAC_DAYH_RENDA_FAMILIAR");

            entity.Property(e => e.PacDiagCid)
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("PAC_DIAG_CID");

            entity.Property(e => e.PacDiagTpcid)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("PAC_DIAG_TPCID");
            // Like the other datetime columns, this one is mapped without a default value, so a
            // value is whatever the application assigns.
            entity.Property(e => e.PacDreg)
                .HasColumnType("datetime")
                .HasColumnName("PAC_DREG");

            entity.Property(e => e.PacDtObito)
                .HasColumnType("datetime")
                .HasColumnName("PAC_DT_OBITO");
            entity.Property(e => e.PacDtUltFalta)
                .HasColumnType("datetime")
                .HasColumnName("PAC_DT_ULT_FALTA");

            entity.Property(e => e.PacDtValid)
                .HasColumnType("datetime")
                .HasColumnName("PAC_DT_VALID");

            entity.Property(e => e.PacDtValid2)
                .HasColumnType("datetime")
                .HasColumnName("PAC_DT_VALID2");

            entity.Property(e => e.PacDtcnvPag)
                .HasColumnType("datetime")
                .HasColumnName("PAC_DTCNV_PAG");

            entity.Property(e => e.PacDtcnvVal)
                .HasColumnType("datetime")
                .HasColumnName("PAC_DTCNV_VAL");

            entity.Property(e => e.PacDthrClariped)
                .HasColumnType("datetime")
                .HasColumnName("pac_dthr_clariped");

            entity.Property(e => e.PacDthrObito)
                .HasColumnType("datetime")
                .HasColumnName("pac_dthr_obito");

            // This column is text of up to 20 characters, not a date type, so EF Core does no date
            // conversion and stores whatever string the caller sets.
            entity.Property(e => e.PacDthrObitoUtc)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("pac_dthr_obito_utc");

            entity.Property(e => e.PacDthrSocial)
                .HasColumnType("datetime")
                .HasColumnName("pac_dthr_social");
            entity.Property(e => e.PacDult)
                .HasColumnType("datetime")
                .HasColumnName("PAC_DULT");

            entity.Property(e => e.PacEmail)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("PAC_EMAIL");

            entity.Property(e => e.PacEnd)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("PAC_END");

            entity.Property(e => e.PacEndCepTit)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("PAC_END_CEP_TIT");

            // numeric(10, 0) accepts whole numbers up to 9,999,999,999.
            entity.Property(e => e.PacEndNum)
                .HasColumnType("numeric(10, 0)")
                .HasColumnName("PAC_END_NUM");
            entity.Property(e => e.PacEstCivil)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("PAC_EST_CIVIL");

            entity.Property(e => e.PacExportaResultadoAso)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("pac_exporta_resultado_aso");

            entity.Property(e => e.PacFalta).HasColumnName("PAC_FALTA");

            entity.Property(e => e.PacFlagMaeDesconhecida)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("pac_flag_mae_desconhecida");

            entity.Property(e => e.PacFlagSocial)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("pac_flag_social");
            entity.Property(e => e.PacFone)
                .IsFixedLength()
                .HasMaxLength(14)
                .IsUnicode(false)
                .HasColumnName("PAC_FONE");
            entity.Property(e => e.PacFone2)
                .IsFixedLength()
                .HasMaxLength(14)
                .IsUnicode(false)
                .HasColumnName("PAC_FONE2");

            // This column is the last key column of both pac_cnv_idx and pac_so_cnv_idx.
            entity.Property(e => e.PacGfcNum).HasColumnName("PAC_GFC_NUM");
            entity.Property(e => e.PacIdAnom).HasColumnName("pac_id_anom");

            entity.Property(e => e.PacIdMaida)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("pac_id_maida");

            entity.Property(e => e.PacIdProdutoMaida)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("pac_id_produto_maida");
            // numeric(8, 0), up to 99,999,999, and also the foreign key of the pac_img_fk
            // relationship configured at the end.
            entity.Property(e => e.PacImgCodFoto)
                .HasColumnType("numeric(8, 0)")
                .HasColumnName("PAC_IMG_COD_FOTO");
            entity.Property(e => e.PacIndAceitaSms)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("PAC_IND_ACEITA_SMS");

            entity.Property(e => e.PacIndAceiteTermo)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("pac_ind_aceite_termo");

            entity.Property(e => e.PacIndCnsProprio)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("PAC_IND_CNS_PROPRIO");

            entity.Property(e => e.PacIndCpfProprio)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("PAC_IND_CPF_PROPRIO");

            entity.Property(e => e.PacIndSigiloso)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("PAC_IND_SIGILOSO");

            entity.Property(e => e.PacIndVerao)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("pac_ind_verao");

            entity.Property(e => e.PacIndVip)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("PAC_IND_VIP");

            entity.Property(e => e.PacIndWhatsapp)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("pac_ind_whatsapp");

            entity.Property(e => e.PacInscEst)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("pac_insc_est");

            entity.Property(e => e.PacInscMun)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("pac_insc_mun");
            entity.Property(e => e.PacLasId).HasColumnName("pac_las_id");

            entity.Property(e => e.PacLclTrbCod).HasColumnName("PAC_LCL_TRB_COD");
            entity.Property(e => e.PacLgrCod).HasColumnName("PAC_LGR_COD");

            entity.Property(e => e.PacLocalTrab)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("pac_local_trab");

            entity.Property(e => e.PacLotacao)
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("PAC_LOTACAO");
            // char(8) and the middle column of both composite indexes, so values shorter than
            // eight characters are padded before indexing.
            entity.Property(e => e.PacLtaCod)
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("PAC_LTA_COD");

            entity.Property(e => e.PacLtaCod2)
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("PAC_LTA_COD2");

            entity.Property(e => e.PacMaeCodFon)
                .IsFixedLength()
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("pac_mae_cod_fon");
            entity.Property(e => e.PacMatrEmp)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("PAC_MATR_EMP");
            entity.Property(e => e.PacMatrEmp2)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("PAC_MATR_EMP2");
            entity.Property(e => e.PacMcnv)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("PAC_MCNV");
            entity.Property(e => e.PacMcnv2)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("PAC_MCNV2");

            entity.Property(e => e.PacMcnvAntiga)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("pac_mcnv_antiga");

            entity.Property(e => e.PacMedico).HasColumnName("PAC_MEDICO");

            entity.Property(e => e.PacMotBioCod)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("pac_mot_bio_cod");
            entity.Property(e => e.PacNasc)
                .HasColumnType("datetime")
                .HasColumnName("PAC_NASC");
            entity.Property(e => e.PacNit)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("PAC_NIT");
            // char(50) and the clustered index key. Names shorter than 50 characters are stored
            // padded with spaces, and names longer than 50 do not fit the column.
            entity.Property(e => e.PacNome)
                .IsFixedLength()
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("PAC_NOME");
            entity.Property(e => e.PacNomeMae)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("PAC_NOME_MAE");

            entity.Property(e => e.PacNomeSocial)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("pac_nome_social");

            entity.Property(e => e.PacNumDnv)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("PAC_NUM_DNV");
            // char(12) indexed by pac_cpf_idx, so an 11-character value is stored and read back
            // with one trailing space.
            entity.Property(e => e.PacNumcpf)
                .IsFixedLength()
                .HasMaxLength(12)
                .IsUnicode(false)
                .HasColumnName("PAC_NUMCPF");
            entity.Property(e => e.PacNumrg)
                .IsFixedLength()
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("PAC_NUMRG");
            entity.Property(e => e.PacNumrgDtexp)
                .HasColumnType("datetime")
                .HasColumnName("PAC_NUMRG_DTEXP");
            entity.Property(e => e.PacNumrgOrg)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("PAC_NUMRG_ORG");
            entity.Property(e => e.PacNumrgUf)
                .IsFixedLength()
                .HasMaxLength(2)
                .IsUnicode(false)
                .HasColumnName("PAC_NUMRG_UF");
            entity.Property(e => e.PacObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("PAC_OBS");
            entity.Property(e => e.PacObs2)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("PAC_OBS2");

            // With IsUnicode(false) and no max length, this column maps to varchar(max) rather
            // than a bounded varchar.
            entity.Property(e => e.PacObsObito)
                .IsUnicode(false)
                .HasColumnName("pac_obs_obito");

            entity.Property(e => e.PacOcupVinc)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("PAC_OCUP_VINC");
            // Only the column name is set here; the relationship that uses this value as a foreign
            // key is configured with pac_pac_fk below.
            entity.Property(e => e.PacPacReg)
                .HasColumnName("PAC_PAC_REG");

            entity.Property(e => e.PacPaiEnd)
                .IsFixedLength()
                .HasMaxLength(4)
                .IsUnicode(false)
                .HasColumnName("pac_pai_end");

            // numeric(6, 3) holds three digits before and three after the decimal point, so the
            // largest value is 999.999.
            entity.Property(e => e.PacPeso)
                .HasColumnType("numeric(6, 3)")
                .HasColumnName("PAC_PESO");
            entity.Property(e => e.PacPesoUnid)
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("PAC_PESO_UNID");
            entity.Property(e => e.PacPessoa)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("PAC_PESSOA");
            entity.Property(e => e.PacPln2Cod)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("PAC_PLN2_COD");
            entity.Property(e => e.PacPlnCod)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("PAC_PLN_COD");
            entity.Property(e => e.PacProCod)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("PAC_PRO_COD");
            entity.Property(e => e.PacProCodOcup)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("PAC_PRO_COD_OCUP");
            entity.Property(e => e.PacProdRural)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("pac_prod_rural");

            // Indexed by pac_pront_idx; the type comes from the property by convention.
            entity.Property(e => e.PacPront)
                .HasColumnName("PAC_PRONT");
            entity.Property(e => e.PacProntDthr)
                .HasColumnType("datetime")
                .HasColumnName("PAC_PRONT_DTHR");
            entity.Property(e => e.PacProntExterno)
                .HasColumnName("PAC_PRONT_EXTERNO");
            entity.Property(e => e.PacProntIndGera)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("PAC_PRONT_IND_GERA");

            entity.Property(e => e.PacProntLoc)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("PAC_PRONT_LOC");

            entity.Property(e => e.PacProntStatus)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("PAC_PRONT_STATUS");

            entity.Property(e => e.PacProntUsrLogin)
                .IsFixedLength()
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("PAC_PRONT_USR_LOGIN");

            entity.Property(e => e.PacQuimioPrescAcesso)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("PAC_QUIMIO_PRESC_ACESSO");
            entity.Property(e => e.PacRamal)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("PAC_RAMAL");

            // The first three external register columns are indexed by pac_reg_externo1_ix to
            // pac_reg_externo3_ix.
            entity.Property(e => e.PacRegExterno1)
                .HasColumnName("PAC_REG_EXTERNO1");
            entity.Property(e => e.PacRegExterno2)
                .HasColumnName("PAC_REG_EXTERNO2");
            entity.Property(e => e.PacRegExterno3)
                .HasColumnName("PAC_REG_EXTERNO3");
            // Unlike the first three external register columns, PacRegExterno4 has no index
            // declared in this mapping.
            entity.Property(e => e.PacRegExterno4)
                .HasColumnName("PAC_REG_EXTERNO4");

            entity.Property(e => e.PacRegKorus)
                .HasColumnName("pac_reg_korus");

            entity.Property(e => e.PacRegStrCod)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("PAC_REG_STR_COD");

            entity.Property(e => e.PacRegXclinic)
                .HasColumnName("pac_reg_xclinic");

            entity.Property(e => e.PacRgComplemento)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("pac_rg_complemento");

            entity.Property(e => e.PacSexo)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("PAC_SEXO");
            entity.Property(e => e.PacSoBrpdh)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("PAC_SO_BRPDH");
            // char(3) foreign key of pac_cnv_fk3 and the leading column of pac_so_cnv_idx.
            entity.Property(e => e.PacSoCnvCod)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("PAC_SO_CNV_COD");

            entity.Property(e => e.PacSoCritConv)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("PAC_SO_CRIT_CONV");

            entity.Property(e => e.PacSoDtAdm)
                .HasColumnType("datetime")
                .HasColumnName("PAC_SO_DT_ADM");

            entity.Property(e => e.PacSoDtIniFunc)
                .HasColumnType("datetime")
                .HasColumnName("PAC_SO_DT_INI_FUNC");

            // numeric(2, 0), so values above 99 overflow and fail when saved.
            entity.Property(e => e.PacSoMesPer)
                .HasColumnType("numeric(2, 0)")
                .HasColumnName("PAC_SO_MES_PER");
            entity.Property(e => e.PacSoStatus)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("PAC_SO_STATUS");

            entity.Property(e => e.PacSoStatusMotivo)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("PAC_SO_STATUS_MOTIVO");

            entity.Property(e => e.PacSusSiscel)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("PAC_SUS_SISCEL");

            entity.Property(e => e.PacTit)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("PAC_TIT");
            entity.Property(e => e.PacTit2)
                .HasMaxLength(40)
                .IsUnicode(false)
                .HasColumnName("PAC_TIT2");

            // varchar(32), so a string longer than 32 characters does not fit the column.
            entity.Property(e => e.PacTokenHash)
                .HasMaxLength(32)
                .IsUnicode(false)
                .HasColumnName("pac_token_hash");

            entity.Property(e => e.PacTokenHora)
                .HasColumnType("datetime")
                .HasColumnName("pac_token_hora");

            entity.Property(e => e.PacTrat)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("PAC_TRAT");
            entity.Property(e => e.PacUf)
                .IsFixedLength()
                .HasMaxLength(2)
                .IsUnicode(false)
                .HasColumnName("PAC_UF");

            entity.Property(e => e.PacUnidPeso)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("pac_unid_peso");

            entity.Property(e => e.PacUsrLoginCad)
                .IsFixedLength()
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("PAC_USR_LOGIN_CAD");

            // Kept as a 20-character string, like pac_dthr_obito_utc, rather than a date or number
            // type.
            entity.Property(e => e.PacUtc)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("pac_utc");

            entity.Property(e => e.PacValid)
                .IsFixedLength()
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("PAC_VALID");

            entity.Property(e => e.PacVersaoDtHr)
                .HasColumnType("datetime")
                .HasColumnName("pac_versao_dt_hr");

            entity.Property(e => e.PacVinCCod)
                .IsFixedLength()
                .HasMaxLength(2)
                .IsUnicode(false)
                .HasColumnName("pac_vin_c_cod");

            entity.Property(e => e.PacVinSCod)
                .IsFixedLength()
                .HasMaxLength(2)
                .IsUnicode(false)
                .HasColumnName("pac_vin_s_cod");

            entity.Property(e => e.PacVinTCod)
                .IsFixedLength()
                .HasMaxLength(2)
                .IsUnicode(false)
                .HasColumnName("pac_vin_t_cod");
            entity.Property(e => e.PacWLogin)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("PAC_W_LOGIN");
            entity.Property(e => e.PacWSenha)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("PAC_W_SENHA");

            entity.Property(e => e.PacZona)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("PAC_ZONA");

            // ClientSetNull makes EF Core set PacCnv to null on tracked Pac rows when their
            // principal is deleted. The database constraint gets no cascade action, so deleting a
            // principal that untracked rows still reference fails in the database.
            entity.HasOne(d => d.PacCnvNavigation).WithMany(p => p.PacPacCnvNavigations)
                .HasForeignKey(d => d.PacCnv)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("pac_cnv_fk");

            // No OnDelete is given here or in the relationships below, so EF Core's default
            // applies: ClientSetNull when the foreign key property is nullable and Cascade when it
            // is required. Each navigation is paired with its own inverse collection so each
            // foreign key maps to exactly one relationship.
            entity.HasOne(d => d.PacCnv2Navigation).WithMany(p => p.PacPacCnv2Navigations)
                .HasForeignKey(d => d.PacCnv2)
                .HasConstraintName("pac_cnv1_fk");

            // Links PacImgCodFoto to its principal, whose key has to match the numeric(8, 0)
            // column type.
            entity.HasOne(d => d.PacImgCodFotoNavigation).WithMany(p => p.Pacs)
                .HasForeignKey(d => d.PacImgCodFoto)
                .HasConstraintName("pac_img_fk");

            entity.HasOne(d => d.PacMedicoNavigation).WithMany(p => p.Pacs)
                .HasForeignKey(d => d.PacMedico)
                .HasConstraintName("pac_psv_fk");

            // Uses PacPacReg as the foreign key toward the principal reached through
            // PacPacRegNavigation, with InversePacPacRegNavigation as the collection on the other
            // side.
            entity.HasOne(d => d.PacPacRegNavigation).WithMany(p => p.InversePacPacRegNavigation)
                .HasForeignKey(d => d.PacPacReg)
                .HasConstraintName("pac_pac_fk");

            entity.HasOne(d => d.PacProntLocNavigation).WithMany(p => p.Pacs)
                .HasForeignKey(d => d.PacProntLoc)
                .HasConstraintName("pac_loc_fk");

            entity.HasOne(d => d.PacRegStrCodNavigation).WithMany(p => p.Pacs)
                .HasForeignKey(d => d.PacRegStrCod)
                .HasConstraintName("pac_reg_str_fk");

            // Third relationship for a contract-style code, using PacSoCnvCod and its own inverse
            // collection. The constraint names pac_cnv_fk, pac_cnv1_fk and pac_cnv_fk3 are literal
            // and must match the database.
            entity.HasOne(d => d.PacSoCnvCodNavigation).WithMany(p => p.PacPacSoCnvCodNavigations)
                .HasForeignKey(d => d.PacSoCnvCod)
                .HasConstraintName("pac_cnv_fk3");
        });
    }
}
