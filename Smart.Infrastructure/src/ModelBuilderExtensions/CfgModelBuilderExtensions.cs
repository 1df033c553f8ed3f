/*
 * Maps the Cfg entity onto the CFG table with the EF Core fluent API. It sets the primary key, the
 * exact column names, the string lengths and fixed-length or non-Unicode storage, the numeric
 * precisions, two database defaults and two foreign-key relationships. Both ConfigureCfg overloads
 * end up in Configure, and the parameterless one supplies "image" as the binary type name. The
 * only shared state is the ModelBuilder the caller passes in, so these methods must run while the
 * model is still being built, before it is finalized.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    /// <summary>
    /// Static holder for extension methods, so callers can write modelBuilder.ConfigureCfg() next
    /// to other per-entity configuration calls.
    /// </summary>
    public static class CfgModelBuilderExtensions
    {
        /// <summary>
        /// Convenience overload that forwards the fixed string "image" as tipoBinario. Calling it
        /// gives the same result as calling ConfigureCfg(modelBuilder, "image").
        /// </summary>
        public static void ConfigureCfg(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }
        /// <summary>
        /// Lets the caller pass its own tipoBinario and forwards it unchanged to Configure, adding
        /// no checks of its own.
        /// </summary>
        public static void ConfigureCfg(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }
        /// <summary>
        /// Holds all the Cfg mapping; both ConfigureCfg overloads delegate here. Because
        /// Entity&lt;Cfg&gt; returns the same builder on every call, running this twice gives the
        /// same settings, with later calls overriding earlier ones.
        /// </summary>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Cfg>(entity =>
            {
                // CfgEmp alone is the primary key, so each company value identifies exactly one
                // configuration row. "pk_cfg" fixes the constraint name that migrations generate.
                entity.HasKey(e => e.CfgEmp)
                    .HasName("pk_cfg");

                // Pins the table name so it does not fall back to EF's naming convention based on
                // the class or DbSet name.
                entity.ToTable("CFG");

                // Fixed length plus non-Unicode with a maximum length yields a padded character
                // column, such as char(40) on SQL Server. A key shorter than 40 characters comes
                // back padded with trailing spaces, so key comparisons made in memory must take
                // that padding into account.
                entity.Property(e => e.CfgEmp)
                    .HasColumnName("CFG_EMP")
                    .HasMaxLength(40)
                    .IsFixedLength()
                    .IsUnicode(false);

                // Variable-length, non-Unicode, at most 80 characters. EF Core does not check the
                // maximum length on save, so a longer value is rejected or truncated by the
                // database, not by the model.
                entity.Property(e => e.Cfg1)
                    .HasColumnName("CFG_1")
                    .HasMaxLength(80)
                    .IsUnicode(false);

                entity.Property(e => e.Cfg2)
                    .HasColumnName("CFG_2")
                    .HasMaxLength(80)
                    .IsUnicode(false);

                entity.Property(e => e.Cfg3)
                    .HasColumnName("CFG_3")
                    .HasMaxLength(80)
                    .IsUnicode(false);

                // The one-character fixed columns throughout this block hold single-character
                // flags, and the five-character fixed columns hold short codes of exactly that
                // width.
                entity.Property(e => e.CfgAbramgeZero) .HasColumnName("CFG_ABRAMGE_ZERO").HasMaxLength(1).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgCcArred) .HasColumnName("CFG_CC_ARRED").HasMaxLength(5).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgCcrNoRat) .HasColumnName("CFG_CCR_NO_RAT").HasMaxLength(5).IsFixedLength().IsUnicode(false);
                // numeric(6, 0) stores whole numbers of up to six digits, so 999999 is the largest
                // value and any fraction is lost.
                entity.Property(e => e.CfgCdeCod) .HasColumnName("CFG_CDE_COD").HasColumnType("numeric(6, 0)");

                // A nine-character fixed column; a shorter value such as "12345" reads back as
                // "12345" followed by four spaces.
                entity.Property(e => e.CfgCep)
                    .HasColumnName("CFG_CEP")
                    .HasMaxLength(9)
                    .IsFixedLength()
                    .IsUnicode(false);

                entity.Property(e => e.CfgCgc)
                    .HasColumnName("CFG_CGC")
                    .HasMaxLength(15)
                    .IsFixedLength()
                    .IsUnicode(false);

                entity.Property(e => e.CfgCid)
                    .HasColumnName("CFG_CID")
                    .HasMaxLength(20)
                    .IsFixedLength()
                    .IsUnicode(false);

                // Same six-digit integer precision as CfgCdeCod.
                entity.Property(e => e.CfgCltCodMw20) .HasColumnName("CFG_CLT_COD_MW20").HasColumnType("numeric(6, 0)");

                // Unlike most codes here this column is variable length, so values are stored
                // without trailing padding.
                entity.Property(e => e.CfgCnes)
                    .HasColumnName("CFG_CNES")
                    .HasMaxLength(10)
                    .IsUnicode(false);

                // CfgCnvSus also serves as the foreign key configured at the end of this method,
                // so its three-character fixed width has to match the referenced key column.
                entity.Property(e => e.CfgCnvPrt) .HasColumnName("CFG_CNV_PRT").HasMaxLength(3).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgCnvSus) .HasColumnName("CFG_CNV_SUS").HasMaxLength(3).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgCodUfSus) .HasColumnName("CFG_COD_UF_SUS").HasMaxLength(2).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgCodfon) .HasColumnName("CFG_CODFON").HasMaxLength(1).IsFixedLength().IsUnicode(false);

                entity.Property(e => e.CfgComp)
                    .HasColumnName("CFG_COMP")
                    .HasMaxLength(40)
                    .IsFixedLength()
                    .IsUnicode(false);

                entity.Property(e => e.CfgCons)
                    .HasColumnName("CFG_CONS")
                    .HasMaxLength(5)
                    .IsFixedLength()
                    .IsUnicode(false);

                entity.Property(e => e.CfgConvParticular) .HasColumnName("CFG_CONV_PARTICULAR").HasMaxLength(3).IsFixedLength().IsUnicode(false);

                entity.Property(e => e.CfgDdd)
                    .HasColumnName("CFG_DDD")
                    .HasMaxLength(3)
                    .IsFixedLength()
                    .IsUnicode(false);

                // Name-like fields are variable length with no padding, unlike the fixed-width
                // codes around them.
                entity.Property(e => e.CfgDiretor) .HasColumnName("CFG_DIRETOR").HasMaxLength(50).IsUnicode(false);
                entity.Property(e => e.CfgDiretorCns) .HasColumnName("CFG_DIRETOR_CNS").HasMaxLength(20).IsUnicode(false);
                
                entity.Property(e => e.CfgDiretorCpf)
                    .HasColumnName("CFG_DIRETOR_CPF")
                    .HasMaxLength(20)
                    .IsFixedLength()
                    .IsUnicode(false);

                // With only a column name, the store type comes from EF conventions for the
                // property's CLR type, which is declared on the Cfg entity. The same holds for
                // every property below that sets only HasColumnName.
                entity.Property(e => e.CfgDiretorCrm) .HasColumnName("CFG_DIRETOR_CRM");
                // Plain "datetime" keeps no time zone or offset; the value is stored as given.
                entity.Property(e => e.CfgDtBase) .HasColumnName("CFG_DT_BASE").HasColumnType("datetime");
                entity.Property(e => e.CfgDummyDate) .HasColumnName("CFG_DUMMY_DATE").HasColumnType("datetime");

                entity.Property(e => e.CfgEmail)
                    .HasColumnName("CFG_EMAIL")
                    .HasMaxLength(100)
                    .IsUnicode(false);

                // These column names are written in lower case exactly as given, which matters on
                // databases with case-sensitive identifiers. Each column allows up to 255
                // non-Unicode characters.
                entity.Property(e => e.CfgEmailGerente) .HasColumnName("cfg_email_gerente").HasMaxLength(255).IsUnicode(false);
                entity.Property(e => e.CfgEmailMinisterioSaude) .HasColumnName("cfg_email_ministerio_saude").HasMaxLength(255).IsUnicode(false);
                entity.Property(e => e.CfgEmailNotificacaoAgravo) .HasColumnName("cfg_email_notificacao_agravo").HasMaxLength(255).IsUnicode(false);
                entity.Property(e => e.CfgEmailSecretariaEstadual) .HasColumnName("cfg_email_secretaria_estadual").HasMaxLength(255).IsUnicode(false);
                entity.Property(e => e.CfgEmailTi) .HasColumnName("cfg_email_ti").HasMaxLength(255).IsUnicode(false);
                entity.Property(e => e.CfgEmpBaseTiss) .HasColumnName("CFG_EMP_BASE_TISS");

                entity.Property(e => e.CfgEmpCod) .HasColumnName("cfg_emp_cod");

                entity.Property(e => e.CfgEmpExtendido) .HasColumnName("CFG_EMP_EXTENDIDO").HasMaxLength(100).IsUnicode(false);

                // Fixed widths here (40, 14, 8) mean every stored value is padded to that length
                // on read.
                entity.Property(e => e.CfgEnd) .HasColumnName("CFG_END").HasMaxLength(40).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgFax) .HasColumnName("CFG_FAX").HasMaxLength(14).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgFilme) .HasColumnName("CFG_FILME").HasMaxLength(8).IsFixedLength().IsUnicode(false);
                // The CCR columns in this block are five-character fixed codes, and the CRPSV
                // columns are one-character fixed flags.
                entity.Property(e => e.CfgFinCoCcr) .HasColumnName("CFG_FIN_CO_CCR").HasMaxLength(5).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgFinCoCrpsv) .HasColumnName("CFG_FIN_CO_CRPSV").HasMaxLength(1).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgFinCofinsCcr) .HasColumnName("CFG_FIN_COFINS_CCR").HasMaxLength(5).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgFinCsllCcr) .HasColumnName("CFG_FIN_CSLL_CCR").HasMaxLength(5).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgFinDeCcr) .HasColumnName("CFG_FIN_DE_CCR").HasMaxLength(5).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgFinDeCrpsv) .HasColumnName("CFG_FIN_DE_CRPSV").HasMaxLength(1).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgFinGnCcr) .HasColumnName("CFG_FIN_GN_CCR").HasMaxLength(5).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgFinGnCrpsv) .HasColumnName("CFG_FIN_GN_CRPSV").HasMaxLength(1).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgFinIrCcr) .HasColumnName("CFG_FIN_IR_CCR").HasMaxLength(5).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgFinIsCcr) .HasColumnName("CFG_FIN_IS_CCR").HasMaxLength(5).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgFinMuCcr) .HasColumnName("CFG_FIN_MU_CCR").HasMaxLength(5).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgFinMuCrpsv) .HasColumnName("CFG_FIN_MU_CRPSV").HasMaxLength(1).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgFinPisCcr) .HasColumnName("CFG_FIN_PIS_CCR").HasMaxLength(5).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgFinRnCcr) .HasColumnName("CFG_FIN_RN_CCR").HasMaxLength(5).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgFinRnCrpsv) .HasColumnName("CFG_FIN_RN_CRPSV").HasMaxLength(1).IsFixedLength().IsUnicode(false);
                // Phone-style fields are fixed at 14 characters, matching CfgFax.
                entity.Property(e => e.CfgFone) .HasColumnName("CFG_FONE").HasMaxLength(14).IsFixedLength().IsUnicode(false);
                // A one-character fixed flag, like the other CfgInd and CfgGera columns in this
                // block.
                entity.Property(e => e.CfgGeraOsPdm).HasColumnName("CFG_GERA_OS_PDM").HasMaxLength(1).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgHomepage).HasColumnName("CFG_HOMEPAGE").HasMaxLength(100).IsUnicode(false);
                entity.Property(e => e.CfgHorEntregaResultFim).HasColumnName("CFG_HOR_ENTREGA_RESULT_FIM").HasMaxLength(5).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgHorEntregaResultIni).HasColumnName("CFG_HOR_ENTREGA_RESULT_INI").HasMaxLength(5).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgIndBaseTeste).HasColumnName("CFG_IND_BASE_TESTE").HasMaxLength(1).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgIndContab).HasColumnName("CFG_IND_CONTAB").HasMaxLength(1).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgIndDiariaLancDia).HasColumnName("CFG_IND_DIARIA_LANC_DIA").HasMaxLength(1).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgIndHomecare).HasColumnName("CFG_IND_HOMECARE").HasMaxLength(1).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgIndNefro).HasColumnName("CFG_IND_NEFRO").HasMaxLength(1).IsFixedLength().IsUnicode(false);

                // The database default "D" applies only when EF leaves the column out of the
                // INSERT. For a string property, EF does that when the value is null. An explicit
                // null therefore cannot be stored on insert: the row gets "D".
                entity.Property(e => e.CfgIndProduto)
                    .HasColumnName("CFG_IND_PRODUTO")
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasDefaultValue("D");

                entity.Property(e => e.CfgIndQuimio).HasColumnName("CFG_IND_QUIMIO").HasMaxLength(1).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgIndVerao).HasColumnName("cfg_ind_verao").HasMaxLength(1).IsFixedLength().IsUnicode(false);
                // numeric(2, 0) limits these values to the whole numbers 0 to 99, and the
                // negatives down to -99.
                entity.Property(e => e.CfgIniDiaria).HasColumnName("CFG_INI_DIARIA").HasColumnType("numeric(2, 0)");
                entity.Property(e => e.CfgIniPlantao).HasColumnName("CFG_INI_PLANTAO").HasColumnType("numeric(2, 0)");

                entity.Property(e => e.CfgInscEst)
                    .HasColumnName("CFG_INSC_EST")
                    .HasMaxLength(12)
                    .IsUnicode(false);

                // numeric(5, 3) keeps three decimal places and two integer digits, so 99.999 is
                // the largest value; 5.125 is stored exactly, while 5.1255 is rounded to three
                // places.
                entity.Property(e => e.CfgIss) .HasColumnName("CFG_ISS").HasColumnType("numeric(5, 3)");
                entity.Property(e => e.CfgLimiarOcupacao) .HasColumnName("cfg_limiar_ocupacao");
                entity.Property(e => e.CfgLimite).HasColumnName("CFG_LIMITE").HasMaxLength(15).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgMatriz).HasColumnName("CFG_MATRIZ").HasMaxLength(3).IsFixedLength().IsUnicode(false);
                // No maximum length is declared here, so the model sets no length limit on this
                // column.
                entity.Property(e => e.CfgModeloConsentimento).HasColumnName("cfg_modelo_consentimento").HasColumnType("text"); // text 
                entity.Property(e => e.CfgModuloMat).HasColumnName("CFG_MODULO_MAT").HasMaxLength(1).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgMoeda).HasColumnName("CFG_MOEDA").HasMaxLength(6).IsFixedLength().IsUnicode(false);
                // Variable length up to 60 characters, non-Unicode like nearly every string column
                // in this mapping.
                entity.Property(e => e.CfgPixeonid) .HasColumnName("cfg_pixeonid").HasMaxLength(60).IsUnicode(false);

                // The store type comes from convention, as the comment on CfgDiretorCrm explains.
                entity.Property(e => e.CfgPsvCodFarmac) .HasColumnName("CFG_PSV_COD_FARMAC");
                // The six CfgRotP columns share one shape: variable length, at most 15 characters.
                entity.Property(e => e.CfgRotP1).HasColumnName("CFG_ROT_P1").HasMaxLength(15).IsUnicode(false);
                entity.Property(e => e.CfgRotP2).HasColumnName("CFG_ROT_P2").HasMaxLength(15).IsUnicode(false);
                entity.Property(e => e.CfgRotP3).HasColumnName("CFG_ROT_P3").HasMaxLength(15).IsUnicode(false);
                entity.Property(e => e.CfgRotP4).HasColumnName("CFG_ROT_P4").HasMaxLength(15).IsUnicode(false);
                entity.Property(e => e.CfgRotP5).HasColumnName("CFG_ROT_P5").HasMaxLength(15).IsUnicode(false);
                entity.Property(e => e.CfgRotP6).HasColumnName("CFG_ROT_P6").HasMaxLength(15).IsUnicode(false); 
                entity.Property(e => e.CfgRsoc).HasColumnName("CFG_RSOC").HasMaxLength(40).IsUnicode(false);
                entity.Property(e => e.CfgSiningTime) .HasColumnName("cfg_sining_time").HasColumnType("datetime"); //datetime
                entity.Property(e => e.CfgSrtnFaseCred) .HasColumnName("CFG_SRTN_FASE_CRED");

                // The three-character fixed CfgSt columns follow the same pattern. CfgStarq is
                // also the foreign key for the second relationship below.
                entity.Property(e => e.CfgStamb)
                    .HasColumnName("CFG_STAMB")
                    .HasMaxLength(3)
                    .IsFixedLength()
                    .IsUnicode(false);

                entity.Property(e => e.CfgStarq)
                    .HasColumnName("CFG_STARQ")
                    .HasMaxLength(3)
                    .IsFixedLength()
                    .IsUnicode(false);

                entity.Property(e => e.CfgStmat)
                    .HasColumnName("CFG_STMAT")
                    .HasMaxLength(3)
                    .IsFixedLength()
                    .IsUnicode(false);

                // Another datetime column with no offset, like CfgDtBase.
                entity.Property(e => e.CfgSusDtCorteCompet) .HasColumnName("CFG_SUS_DT_CORTE_COMPET").HasColumnType("datetime");

                // Works like the CfgIndProduto default: when the value is null on insert, the
                // column is omitted and the database stores "N".
                entity.Property(e => e.CfgSusLongaUnif)
                    .HasColumnName("CFG_SUS_LONGA_UNIF")
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasDefaultValue("N");

                entity.Property(e => e.CfgTissExibeCid) .HasColumnName("CFG_TISS_EXIBE_CID").HasMaxLength(1).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgTissIndSadtAux) .HasColumnName("CFG_TISS_IND_SADT_AUX").HasMaxLength(1).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgTissUnidSolic) .HasColumnName("CFG_TISS_UNID_SOLIC").HasMaxLength(1).IsFixedLength().IsUnicode(false);
                // The tolerance columns share the two-digit integer precision, so each accepts at
                // most 99.
                entity.Property(e => e.CfgTolEntDiaria) .HasColumnName("CFG_TOL_ENT_DIARIA").HasColumnType("numeric(2, 0)");
                entity.Property(e => e.CfgTolEntPlantao) .HasColumnName("CFG_TOL_ENT_PLANTAO").HasColumnType("numeric(2, 0)");
                entity.Property(e => e.CfgTolHora) .HasColumnName("CFG_TOL_HORA").HasColumnType("numeric(2, 0)");
                // Has no explicit type, unlike its numeric(2, 0) neighbours, so its range depends
                // on the CLR property type.
                entity.Property(e => e.CfgTolMinHoraExcede) .HasColumnName("CFG_TOL_MIN_HORA_EXCEDE");
                entity.Property(e => e.CfgTolSaiDiaria) .HasColumnName("CFG_TOL_SAI_DIARIA").HasColumnType("numeric(2, 0)");
                entity.Property(e => e.CfgTolSaiPlantao) .HasColumnName("CFG_TOL_SAI_PLANTAO").HasColumnType("numeric(2, 0)");

                // A variable-length column of at most 10 characters, with no padding.
                entity.Property(e => e.CfgTt)
                    .HasColumnName("CFG_TT")
                    .HasMaxLength(10)
                    .IsUnicode(false);

                entity.Property(e => e.CfgUf)
                    .HasColumnName("CFG_UF")
                    .HasMaxLength(2)
                    .IsFixedLength()
                    .IsUnicode(false);

                // Fixed at eight characters, while the two SIHD variants that follow are variable
                // length up to 20.
                entity.Property(e => e.CfgUnidSus) .HasColumnName("CFG_UNID_SUS").HasMaxLength(8).IsFixedLength().IsUnicode(false);
                entity.Property(e => e.CfgUnidSusSihd) .HasColumnName("CFG_UNID_SUS_SIHD").HasMaxLength(20).IsUnicode(false);
                entity.Property(e => e.CfgUnidSusSihdAih) .HasColumnName("CFG_UNID_SUS_SIHD_AIH").HasMaxLength(20).IsUnicode(false);
                // One character but not fixed length, so an empty string is stored as empty rather
                // than padded to a space.
                entity.Property(e => e.CfgUsaEmpenho) .HasColumnName("CFG_USA_EMPENHO").HasMaxLength(1).IsUnicode(false);
                entity.Property(e => e.CfgUtc) .HasColumnName("cfg_utc").HasMaxLength(15).IsUnicode(false);
                entity.Property(e => e.CfgVersaoDb) .HasColumnName("CFG_VERSAO_DB");
                // numeric(8, 2) holds up to six integer digits and two decimal places, so
                // 999999.99 is the largest value.
                entity.Property(e => e.CfgVlrfilme) .HasColumnName("CFG_VLRFILME").HasColumnType("numeric(8, 2)");

                // Many Cfg rows can point to one principal row through CfgCnvSus, and that
                // principal exposes them in its Cfgs collection. Whether the link is required
                // follows from whether CfgCnvSus is nullable on the entity. "cfg_cnv_fk" fixes the
                // constraint name used in migrations.
                entity.HasOne(d => d.CfgCnvSusNavigation)
                    .WithMany(p => p.Cfgs)
                    .HasForeignKey(d => d.CfgCnvSus)
                    .HasConstraintName("cfg_cnv_fk");

                // A second many-to-one link through CfgStarq, whose principal also exposes a Cfgs
                // collection. "cfg_str_arq_fk" fixes the constraint name.
                entity.HasOne(d => d.CfgStarqNavigation)
                    .WithMany(p => p.Cfgs)
                    .HasForeignKey(d => d.CfgStarq)
                    .HasConstraintName("cfg_str_arq_fk");
            });
        }

    }
}
