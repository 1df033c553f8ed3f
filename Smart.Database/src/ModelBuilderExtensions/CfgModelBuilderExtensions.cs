/*
 * Maps the Cfg entity onto the CFG table for Entity Framework Core by setting its primary key,
 * each column's name, storage type, length and character encoding, two database defaults, and two
 * foreign-key relationships. The two ConfigureCfg overloads and Configure all lead into the same
 * single call to modelBuilder.Entity<Cfg>. All the configuration is held inside that one lambda.
 * The methods only record metadata on the ModelBuilder they receive and keep no state of their
 * own, so they must run while that builder's model is still being built.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

/// <summary>
/// Static extension class, so callers apply the CFG mapping directly on a ModelBuilder, for example
/// modelBuilder.ConfigureCfg().
/// </summary>
public static class CfgModelBuilderExtensions
{
    /// <summary>
    /// Parameterless entry point that supplies the fixed value "image" for tipoBinario and then
    /// defers to Configure, so it produces the same mapping as the other two methods.
    /// </summary>
    public static void ConfigureCfg(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Overload that passes the caller's tipoBinario through to Configure without changing it,
    /// including null or an empty string.
    /// </summary>
    public static void ConfigureCfg(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Builds the whole Cfg mapping in one Entity&lt;Cfg&gt; lambda. The fluent calls add to any
    /// Cfg configuration already on this builder, and a facet set here replaces a value set earlier
    /// for the same property. Calling it twice therefore leaves the same model in place.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Cfg>(entity =>
        {
            // The key is the single column CfgEmp, and its constraint gets the fixed name pk_cfg
            // instead of a convention-generated name. Any migration or SQL that refers to the
            // constraint by name depends on this string.
            entity.HasKey(e => e.CfgEmp).HasName("pk_cfg");

            // Maps to the table named CFG exactly as written, overriding the name EF would
            // otherwise take from the DbSet or the class name.
            entity.ToTable("CFG");

            // IsFixedLength with HasMaxLength(40) and IsUnicode(false) makes a non-Unicode
            // fixed-length column, char(40) on SQL Server. The database pads shorter values with
            // trailing spaces, so a key read back can be longer than the string that was saved,
            // and in-memory comparisons must allow for that padding.
            entity.Property(e => e.CfgEmp)
                .IsFixedLength()
                .HasMaxLength(40)
                .IsUnicode(false)
                .HasColumnName("CFG_EMP");
            // Without IsFixedLength, this column is variable-length and non-Unicode (varchar(80)
            // on SQL Server), so values are stored without padding. A string longer than 80
            // characters is rejected or truncated by the database, not by this mapping.
            entity.Property(e => e.Cfg1)
                .HasMaxLength(80)
                .IsUnicode(false)
                .HasColumnName("CFG_1");
            entity.Property(e => e.Cfg2)
                .HasMaxLength(80)
                .IsUnicode(false)
                .HasColumnName("CFG_2");
            entity.Property(e => e.Cfg3)
                .HasMaxLength(80)
                .IsUnicode(false)
                .HasColumnName("CFG_3");
            // A one-character fixed, non-Unicode column. The same shape recurs for many
            // single-character columns below, so each holds exactly one character, padded to a
            // space when empty.
            entity.Property(e => e.CfgAbramgeZero)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("CFG_ABRAMGE_ZERO");
            entity.Property(e => e.CfgCcArred)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("CFG_CC_ARRED");
            entity.Property(e => e.CfgCcrNoRat)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("CFG_CCR_NO_RAT");
            // numeric(6, 0) allows up to six digits with no fractional part. For example, 123456
            // fits, but 1234567 exceeds the precision and the database rejects it, and any
            // fraction is dropped to scale 0.
            entity.Property(e => e.CfgCdeCod)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("CFG_CDE_COD");
            // Fixed width of 9 non-Unicode characters, so a shorter value comes back space-padded
            // to 9.
            entity.Property(e => e.CfgCep)
                .IsFixedLength()
                .HasMaxLength(9)
                .IsUnicode(false)
                .HasColumnName("CFG_CEP");
            entity.Property(e => e.CfgCgc)
                .IsFixedLength()
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("CFG_CGC");
            entity.Property(e => e.CfgCid)
                .IsFixedLength()
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("CFG_CID");
            entity.Property(e => e.CfgCltCodMw20)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("CFG_CLT_COD_MW20");
            // Variable-length, unlike its fixed-length neighbours, so up to 10 characters are
            // stored as given, with no padding.
            entity.Property(e => e.CfgCnes)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("CFG_CNES");
            entity.Property(e => e.CfgCnvPrt)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("CFG_CNV_PRT");
            entity.Property(e => e.CfgCnvSus)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("CFG_CNV_SUS");
            // Two-character fixed column. A one-character value is stored and returned with one
            // trailing space.
            entity.Property(e => e.CfgCodUfSus)
                .IsFixedLength()
                .HasMaxLength(2)
                .IsUnicode(false)
                .HasColumnName("CFG_COD_UF_SUS");
            entity.Property(e => e.CfgCodfon)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("CFG_CODFON");
            entity.Property(e => e.CfgComp)
                .IsFixedLength()
                .HasMaxLength(40)
                .IsUnicode(false)
                .HasColumnName("CFG_COMP");
            entity.Property(e => e.CfgCons)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("CFG_CONS");
            entity.Property(e => e.CfgConvParticular)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("CFG_CONV_PARTICULAR");
            entity.Property(e => e.CfgDdd)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("CFG_DDD");
            entity.Property(e => e.CfgDiretor)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("CFG_DIRETOR");
            entity.Property(e => e.CfgDiretorCns)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("CFG_DIRETOR_CNS");
            entity.Property(e => e.CfgDiretorCpf)
                .IsFixedLength()
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("CFG_DIRETOR_CPF");
            // Only the column name is set here. The database type comes from the property's CLR
            // type and the provider's conventions, and the same holds for the other properties
            // below that set nothing but HasColumnName.
            entity.Property(e => e.CfgDiretorCrm)
                .HasColumnName("CFG_DIRETOR_CRM");
            // The explicit datetime type (not datetime2) means SQL Server stores values rounded to
            // about 1/300 of a second and only from the year 1753 onward. A DateTime.MinValue
            // written here is out of range.
            entity.Property(e => e.CfgDtBase)
                .HasColumnType("datetime")
                .HasColumnName("CFG_DT_BASE");
            entity.Property(e => e.CfgDummyDate)
                .HasColumnType("datetime")
                .HasColumnName("CFG_DUMMY_DATE");
            entity.Property(e => e.CfgEmail)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("CFG_EMAIL");
            // Column names in lower case are mapped exactly as written, and EF emits them quoted
            // as identifiers, so the case of each name string is what appears in generated SQL.
            entity.Property(e => e.CfgEmailGerente)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("cfg_email_gerente");
            entity.Property(e => e.CfgEmailMinisterioSaude)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("cfg_email_ministerio_saude");
            entity.Property(e => e.CfgEmailNotificacaoAgravo)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("cfg_email_notificacao_agravo");
            entity.Property(e => e.CfgEmailSecretariaEstadual)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("cfg_email_secretaria_estadual");
            entity.Property(e => e.CfgEmailTi)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("cfg_email_ti");
            // No length or type facets are set, so storage follows convention for the property's
            // CLR type.
            entity.Property(e => e.CfgEmpBaseTiss)
                .HasColumnName("CFG_EMP_BASE_TISS");
            entity.Property(e => e.CfgEmpCod)
                .HasColumnName("cfg_emp_cod");
            // Up to 100 non-Unicode characters, variable-length, in contrast to the fixed
            // 40-character CfgEmp key.
            entity.Property(e => e.CfgEmpExtendido)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("CFG_EMP_EXTENDIDO");
            entity.Property(e => e.CfgEnd)
                .IsFixedLength()
                .HasMaxLength(40)
                .IsUnicode(false)
                .HasColumnName("CFG_END");
            // Fixed 14-character, non-Unicode column. Values shorter than 14 are padded with
            // spaces by the database.
            entity.Property(e => e.CfgFax)
                .IsFixedLength()
                .HasMaxLength(14)
                .IsUnicode(false)
                .HasColumnName("CFG_FAX");
            entity.Property(e => e.CfgFilme)
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("CFG_FILME");
            entity.Property(e => e.CfgFinCoCcr)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("CFG_FIN_CO_CCR");
            entity.Property(e => e.CfgFinCoCrpsv)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("CFG_FIN_CO_CRPSV");
            entity.Property(e => e.CfgFinCofinsCcr)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("CFG_FIN_COFINS_CCR");
            entity.Property(e => e.CfgFinCsllCcr)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("CFG_FIN_CSLL_CCR");
            entity.Property(e => e.CfgFinDeCcr)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("CFG_FIN_DE_CCR");
            entity.Property(e => e.CfgFinDeCrpsv)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("CFG_FIN_DE_CRPSV");
            entity.Property(e => e.CfgFinGnCcr)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("CFG_FIN_GN_CCR");
            entity.Property(e => e.CfgFinGnCrpsv)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("CFG_FIN_GN_CRPSV");
            entity.Property(e => e.CfgFinIrCcr)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("CFG_FIN_IR_CCR");
            entity.Property(e => e.CfgFinIsCcr)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("CFG_FIN_IS_CCR");
            entity.Property(e => e.CfgFinMuCcr)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("CFG_FIN_MU_CCR");
            entity.Property(e => e.CfgFinMuCrpsv)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("CFG_FIN_MU_CRPSV");
            entity.Property(e => e.CfgFinPisCcr)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("CFG_FIN_PIS_CCR");
            entity.Property(e => e.CfgFinRnCcr)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("CFG_FIN_RN_CCR");
            entity.Property(e => e.CfgFinRnCrpsv)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("CFG_FIN_RN_CRPSV");
            entity.Property(e => e.CfgFone)
                .IsFixedLength()
                .HasMaxLength(14)
                .IsUnicode(false)
                .HasColumnName("CFG_FONE");
            entity.Property(e => e.CfgGeraOsPdm)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("CFG_GERA_OS_PDM");
            entity.Property(e => e.CfgHomepage)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("CFG_HOMEPAGE");
            entity.Property(e => e.CfgHorEntregaResultFim)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("CFG_HOR_ENTREGA_RESULT_FIM");
            entity.Property(e => e.CfgHorEntregaResultIni)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("CFG_HOR_ENTREGA_RESULT_INI");
            entity.Property(e => e.CfgIndBaseTeste)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("CFG_IND_BASE_TESTE");
            entity.Property(e => e.CfgIndContab)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("CFG_IND_CONTAB");
            entity.Property(e => e.CfgIndDiariaLancDia)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("CFG_IND_DIARIA_LANC_DIA");
            entity.Property(e => e.CfgIndHomecare)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("CFG_IND_HOMECARE");
            entity.Property(e => e.CfgIndNefro)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("CFG_IND_NEFRO");
            // HasDefaultValue("D") adds a database default and marks the property as generated on
            // add. When a new Cfg is saved with CfgIndProduto still null, EF omits the column from
            // the INSERT and the row gets "D". Because null cannot be told apart from "not set",
            // EF cannot insert an explicit null through this property.
            entity.Property(e => e.CfgIndProduto)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasDefaultValue("D")
                .HasColumnName("CFG_IND_PRODUTO");
            entity.Property(e => e.CfgIndQuimio)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("CFG_IND_QUIMIO");
            entity.Property(e => e.CfgIndVerao)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("cfg_ind_verao");
            // numeric(2, 0) holds whole numbers from -99 to 99. A value of 100 exceeds the
            // precision and fails on save. The other numeric(2, 0) columns below have the same
            // range.
            entity.Property(e => e.CfgIniDiaria)
                .HasColumnType("numeric(2, 0)")
                .HasColumnName("CFG_INI_DIARIA");
            entity.Property(e => e.CfgIniPlantao)
                .HasColumnType("numeric(2, 0)")
                .HasColumnName("CFG_INI_PLANTAO");
            entity.Property(e => e.CfgInscEst)
                .HasMaxLength(12)
                .IsUnicode(false)
                .HasColumnName("CFG_INSC_EST");
            // numeric(5, 3) leaves two digits before the decimal point and three after, so the
            // largest value is 99.999. A value with more decimals, such as 12.3456, is rounded by
            // SQL Server to 12.346.
            entity.Property(e => e.CfgIss)
                .HasColumnType("numeric(5, 3)")
                .HasColumnName("CFG_ISS");
            entity.Property(e => e.CfgLimiarOcupacao)
                .HasColumnName("cfg_limiar_ocupacao");
            entity.Property(e => e.CfgLimite)
                .IsFixedLength()
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("CFG_LIMITE");
            entity.Property(e => e.CfgMatriz)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("CFG_MATRIZ");
            // The legacy text type holds large non-Unicode text without a length limit set here,
            // unlike the varchar columns around it.
            entity.Property(e => e.CfgModeloConsentimento)
                .HasColumnType("text")
                .HasColumnName("cfg_modelo_consentimento");
            entity.Property(e => e.CfgModuloMat)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("CFG_MODULO_MAT");
            // Six-character fixed column, space-padded like the other IsFixedLength mappings.
            entity.Property(e => e.CfgMoeda)
                .IsFixedLength()
                .HasMaxLength(6)
                .IsUnicode(false)
                .HasColumnName("CFG_MOEDA");
            entity.Property(e => e.CfgPixeonid)
                .HasMaxLength(60)
                .IsUnicode(false)
                .HasColumnName("cfg_pixeonid");
            entity.Property(e => e.CfgPsvCodFarmac)
                .HasColumnName("CFG_PSV_COD_FARMAC");
            entity.Property(e => e.CfgRotP1)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("CFG_ROT_P1");
            entity.Property(e => e.CfgRotP2)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("CFG_ROT_P2");
            entity.Property(e => e.CfgRotP3)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("CFG_ROT_P3");
            entity.Property(e => e.CfgRotP4)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("CFG_ROT_P4");
            entity.Property(e => e.CfgRotP5)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("CFG_ROT_P5");
            entity.Property(e => e.CfgRotP6)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("CFG_ROT_P6");
            entity.Property(e => e.CfgRsoc)
                .HasMaxLength(40)
                .IsUnicode(false)
                .HasColumnName("CFG_RSOC");
            // Another column pinned to datetime, so the same precision and range limits apply as
            // for CfgDtBase.
            entity.Property(e => e.CfgSiningTime)
                .HasColumnType("datetime")
                .HasColumnName("cfg_sining_time");
            entity.Property(e => e.CfgSrtnFaseCred)
                .HasColumnName("CFG_SRTN_FASE_CRED");
            // A three-character fixed column that also serves as the foreign key to the
            // relationship configured at the end of this method, so its width must match the
            // principal key it references.
            entity.Property(e => e.CfgStamb)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("CFG_STAMB");
            entity.Property(e => e.CfgStarq)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("CFG_STARQ");
            // Same three-character fixed shape as CfgStamb and CfgStarq.
            entity.Property(e => e.CfgStmat)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("CFG_STMAT");
            entity.Property(e => e.CfgSusDtCorteCompet)
                .HasColumnType("datetime")
                .HasColumnName("CFG_SUS_DT_CORTE_COMPET");
            // Works the same way as CfgIndProduto's default: a new row saved with this property
            // null receives "N" from the database instead.
            entity.Property(e => e.CfgSusLongaUnif)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasDefaultValue("N")
                .HasColumnName("CFG_SUS_LONGA_UNIF");
            entity.Property(e => e.CfgTissExibeCid)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("CFG_TISS_EXIBE_CID");
            entity.Property(e => e.CfgTissIndSadtAux)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("CFG_TISS_IND_SADT_AUX");
            entity.Property(e => e.CfgTissUnidSolic)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("CFG_TISS_UNID_SOLIC");
            // Whole numbers from -99 to 99, like the other numeric(2, 0) columns in this group.
            entity.Property(e => e.CfgTolEntDiaria)
                .HasColumnType("numeric(2, 0)")
                .HasColumnName("CFG_TOL_ENT_DIARIA");
            entity.Property(e => e.CfgTolEntPlantao)
                .HasColumnType("numeric(2, 0)")
                .HasColumnName("CFG_TOL_ENT_PLANTAO");
            entity.Property(e => e.CfgTolHora)
                .HasColumnType("numeric(2, 0)")
                .HasColumnName("CFG_TOL_HORA");
            // Only the column name is mapped, so, unlike its numeric(2, 0) neighbours, its type is
            // left to convention.
            entity.Property(e => e.CfgTolMinHoraExcede)
                .HasColumnName("CFG_TOL_MIN_HORA_EXCEDE");
            entity.Property(e => e.CfgTolSaiDiaria)
                .HasColumnType("numeric(2, 0)")
                .HasColumnName("CFG_TOL_SAI_DIARIA");
            entity.Property(e => e.CfgTolSaiPlantao)
                .HasColumnType("numeric(2, 0)")
                .HasColumnName("CFG_TOL_SAI_PLANTAO");
            entity.Property(e => e.CfgTt)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("CFG_TT");
            entity.Property(e => e.CfgUf)
                .IsFixedLength()
                .HasMaxLength(2)
                .IsUnicode(false)
                .HasColumnName("CFG_UF");
            // Eight-character fixed column, space-padded on storage.
            entity.Property(e => e.CfgUnidSus)
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("CFG_UNID_SUS");
            entity.Property(e => e.CfgUnidSusSihd)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("CFG_UNID_SUS_SIHD");
            entity.Property(e => e.CfgUnidSusSihdAih)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("CFG_UNID_SUS_SIHD_AIH");
            // Single character but variable-length, unlike the fixed one-character columns above,
            // so an empty string is stored as empty, not as a space.
            entity.Property(e => e.CfgUsaEmpenho)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("CFG_USA_EMPENHO");
            entity.Property(e => e.CfgUtc)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("cfg_utc");
            entity.Property(e => e.CfgVersaoDb)
                .HasColumnName("CFG_VERSAO_DB");
            // numeric(8, 2) gives six integer digits and two decimals, so the largest value is
            // 999999.99. A value like 10.005 is rounded to two places.
            entity.Property(e => e.CfgVlrfilme)
                .HasColumnType("numeric(8, 2)")
                .HasColumnName("CFG_VLRFILME");

            // Each Cfg points to at most one principal through CfgCnvSus, and that principal lists
            // its Cfg rows in Cfgs. No principal key is named, so the FK targets the principal's
            // primary key, and the constraint is named cfg_cnv_fk in migrations.
            entity.HasOne(d => d.CfgCnvSusNavigation).WithMany(p => p.Cfgs)
                .HasForeignKey(d => d.CfgCnvSus)
                .HasConstraintName("cfg_cnv_fk");

            // Same pattern as the previous relationship, using CfgStarq as the foreign key and
            // cfg_str_arq_fk as the constraint name. Both navigations must exist on Cfg and both
            // principals must expose a Cfgs collection, or model building fails.
            entity.HasOne(d => d.CfgStarqNavigation).WithMany(p => p.Cfgs)
                .HasForeignKey(d => d.CfgStarq)
                .HasConstraintName("cfg_str_arq_fk");
        });
    }
}
