/*
 * Maps the Rcl entity onto the RCL table for Entity Framework Core. The mapping covers its
 * four-part primary key, a set of named indexes, the column name, store type, length and default
 * of each property, and the foreign-key relationships to other entities. Callers use either
 * ConfigureRcl overload, and both forward to Configure; the overload without arguments supplies
 * "image" as the binary type. Configure puts everything in one Entity<Rcl> callback on the
 * ModelBuilder passed in, so it has to be called while that builder is still building the model.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    /// <summary>
    /// Holds no state of its own; every method works only on the ModelBuilder it is handed.
    /// </summary>
    public static class RclModelBuilderExtensions
    {

        /// <summary>
        /// Default entry point: forwards to Configure with "image" as the binary type, so it gives
        /// the same mapping as calling ConfigureRcl(modelBuilder, "image").
        /// </summary>
        public static void ConfigureRcl(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        /// <summary>
        /// Lets the caller choose the binary type string; the value goes to Configure unchanged,
        /// with no check for null or empty.
        /// </summary>
        public static void ConfigureRcl(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        /// <summary>
        /// Also a public extension method, so it can be called directly, and both ConfigureRcl
        /// overloads end here. Every Rcl setting sits in the single Entity&lt;Rcl&gt; callback
        /// below.
        /// </summary>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            // EF Core runs this callback right away and records each setting on the Rcl entity
            // type. The order of calls inside does not matter to the finished model, so an index
            // may name a property whose column is configured further down.
            modelBuilder.Entity<Rcl>(entity =>
            {
                // A row is unique only on all four parts together, so two rows with the same
                // RclPac, RclTpcod and RclCod must differ in RclDthr. The order given here is also
                // the column order of the key, so a query that does not supply RclPac cannot seek
                // on this key.
                entity.HasKey(e => new { e.RclPac, e.RclTpcod, e.RclCod, e.RclDthr })
                    .HasName("rcl_pk");
                // These columns take their store type from the CLR type of each property by
                // convention; only the column name is set here.
                entity.Property(e => e.RclAss).HasColumnName("RCL_ASS");
                entity.Property(e => e.RclStatus).HasColumnName("RCL_STATUS");
                entity.Property(e => e.RclRap).HasColumnName("RCL_RAP");
                entity.Property(e => e.RclExmCod).HasColumnName("RCL_EXM_COD");
                // SmmNum is a separate column, SMM_NUM; it is not one of the foreign-key columns
                // of rcl_smm_fk, which uses RclSmm in that position.
                entity.Property(e => e.SmmNum).HasColumnName("SMM_NUM");
                entity.Property(e => e.RclDelLogica).HasColumnName("RCL_DEL_LOGICA");
                entity.Property(e => e.RclEsts).HasColumnName("RCL_ESTS");
                entity.Property(e => e.RclReq).HasColumnName("RCL_REQ");
                entity.Property(e => e.RclDestino).HasColumnName("RCL_DESTINO");

                // Without this call EF would name the table by convention from the context or the
                // entity type rather than RCL.
                entity.ToTable("RCL");

                // Each HasIndex here passes a name, so migrations and the database use that name.
                // This index leads with RclCod and RclTpcod, so lookups by code that give no
                // RclPac can seek, which the primary key cannot because it starts with RclPac.
                entity.HasIndex(e => new { e.RclCod, e.RclTpcod, e.RclDthr }, "rcl_cod_dt_idx");

                // Same leading pair as rcl_cod_dt_idx but ending on RclDthrAtual, so a range
                // filter on that column for one code can be answered from the index.
                entity.HasIndex(e => new { e.RclCod, e.RclTpcod, e.RclDthrAtual }, "rcl_cod_dtatual_idx");

                // A single-column index lets a range on RclDthrAtual alone seek; the composite
                // index above helps only once RclCod and RclTpcod are given.
                entity.HasIndex(e => e.RclDthrAtual, "rcl_dthr_atual_idx");

                entity.HasIndex(e => e.RclDthr, "rcl_dthr_idx");

                // Six key columns in this order: after type, code and RclDthr it carries
                // RclOsmSerie, RclOsm and RclStat. A query that filters on those as well can
                // therefore test them inside the index instead of in the table rows.
                entity.HasIndex(e => new { e.RclTpcod, e.RclCod, e.RclDthr, e.RclOsmSerie, e.RclOsm, e.RclStat }, "rcl_dthr_idx2");

                entity.HasIndex(e => e.RclDthrImp, "rcl_dthr_imp_idx");

                entity.HasIndex(e => e.RclDthrLib, "rcl_dthr_lib_idx");

                // Series before number, so a lookup by RclFteSerie alone or by both columns can
                // seek.
                entity.HasIndex(e => new { e.RclFteSerie, e.RclFteNum }, "rcl_fte_idx");

                // Leads with RclMed, the foreign key of rcl_psv_fk, then RclDthr, so a query for
                // one RclMed over a date range can seek.
                entity.HasIndex(e => new { e.RclMed, e.RclDthr }, "rcl_med_idx");

                // Same three columns in the same order as the rcl_osm_fk foreign key, so joins on
                // that relationship and the constraint's checks when an Smm row is deleted can use
                // it.
                entity.HasIndex(e => new { e.RclOsmSerie, e.RclOsm, e.RclSmm }, "rcl_osm_idx");

                // The key puts RclTpcod and RclCod between RclPac and RclDthr. This index instead
                // lets a query for one RclPac range over RclDthr directly.
                entity.HasIndex(e => new { e.RclPac, e.RclDthr }, "rcl_pac_dt_idx");

                // Leads with RclDthr, so a date range is sought first and RclStat is then tested
                // within the index.
                entity.HasIndex(e => new { e.RclDthr, e.RclStat }, "rcl_stat_idx");

                // No store type is given, so the type follows the CLR type. RclPac is both the
                // first key column and the foreign key of rcl_pac_fk, so a change here affects
                // both.
                entity.Property(e => e.RclPac).HasColumnName("RCL_PAC");

                // IsUnicode(false) together with IsFixedLength gives a fixed-length, non-Unicode
                // character column of the given length. An empty string stored here comes back as
                // one space, because the database pads fixed-length values.
                entity.Property(e => e.RclTpcod)
                    .HasColumnName("RCL_TPCOD")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                // RclCod is fixed at eight characters. "AB12" is stored and read back as "AB12"
                // followed by four spaces. It is part of the key and of rcl_smk_fk and rcl_smm_fk,
                // so .NET code that compares it has to allow for that padding.
                entity.Property(e => e.RclCod)
                    .HasColumnName("RCL_COD")
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength();

                // The last key column is stored as datetime. Its store type decides how finely the
                // time is kept, so changing the type changes which values count as the same key.
                entity.Property(e => e.RclDthr)
                    .HasColumnName("RCL_DTHR")
                    .HasColumnType("datetime");

                // HasDefaultValue makes "N" a database default. When the property still holds its
                // CLR default (null for a string) at insert, EF leaves the column out and the
                // database fills in "N". Any other value, including an empty string, is sent as
                // is.
                entity.Property(e => e.RclAguardandoAprovacao)
                    .HasColumnName("rcl_aguardando_aprovacao")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("N");

                entity.Property(e => e.RclAltura).HasColumnName("RCL_ALTURA");

                // Fixed at five characters, so a three-character value reads back with two
                // trailing spaces.
                entity.Property(e => e.RclAmoCod)
                    .HasColumnName("RCL_AMO_COD")
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.RclApIndEspecial)
                    .HasColumnName("rcl_ap_ind_especial")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.RclApIndMaligno)
                    .HasColumnName("RCL_AP_IND_MALIGNO")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                // HasMaxLength without IsFixedLength gives a variable-length column, so "AB" stays
                // two characters instead of being padded to five. EF does not check the length
                // before saving; the database handles longer values.
                entity.Property(e => e.RclAparelho)
                    .HasColumnName("RCL_APARELHO")
                    .HasMaxLength(5)
                    .IsUnicode(false);

                entity.Property(e => e.RclAparelhoSeq).HasColumnName("RCL_APARELHO_SEQ");

                entity.Property(e => e.RclApm).HasColumnName("RCL_APM");

                entity.Property(e => e.RclAsoAuto)
                    .HasColumnName("RCL_ASO_AUTO")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                // Both audio columns hold up to 100 non-Unicode characters each, variable length,
                // with no default.
                entity.Property(e => e.RclAudioConcOd)
                    .HasColumnName("RCL_AUDIO_CONC_OD")
                    .HasMaxLength(100)
                    .IsUnicode(false);

                entity.Property(e => e.RclAudioConcOe)
                    .HasColumnName("RCL_AUDIO_CONC_OE")
                    .HasMaxLength(100)
                    .IsUnicode(false);

                entity.Property(e => e.RclAudioRef)
                    .HasColumnName("RCL_AUDIO_REF")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.RclB2bIntegracao)
                    .HasColumnName("rcl_b2b_integracao")
                    .HasMaxLength(30)
                    .IsUnicode(false);

                entity.Property(e => e.RclBloqueio)
                    .HasColumnName("RCL_BLOQUEIO")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.RclCacheLaudoNumero).HasColumnName("rcl_cache_laudo_numero");

                entity.Property(e => e.RclCacheLaudoSerie).HasColumnName("rcl_cache_laudo_serie");

                // Fixed at one character with a database default of "N". As with
                // rcl_aguardando_aprovacao, only an insert that leaves the property null gets the
                // default.
                entity.Property(e => e.RclCcihIndCultura)
                    .HasColumnName("RCL_CCIH_IND_CULTURA")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("N");

                entity.Property(e => e.RclCcihStrCod)
                    .HasColumnName("RCL_CCIH_STR_COD")
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength();

                // The first RclCdgNum/RclCdgSerie pair has column names without a suffix; the
                // second and third pairs end in _2 and _3.
                entity.Property(e => e.RclCdgNum).HasColumnName("RCL_CDG_NUM");

                entity.Property(e => e.RclCdgNum2).HasColumnName("rcl_cdg_num_2");

                entity.Property(e => e.RclCdgNum3).HasColumnName("rcl_cdg_num_3");

                entity.Property(e => e.RclCdgSerie).HasColumnName("RCL_CDG_SERIE");

                entity.Property(e => e.RclCdgSerie2).HasColumnName("rcl_cdg_serie_2");

                entity.Property(e => e.RclCdgSerie3).HasColumnName("rcl_cdg_serie_3");

                entity.Property(e => e.RclChaveSapdb).HasColumnName("RCL_CHAVE_SAPDB");

                // This group sets only column names; type, length and nullability come from the
                // entity's CLR types.
                entity.Property(e => e.RclOrpNum).HasColumnName("RCL_ORP_NUM");
                entity.Property(e => e.RclCad).HasColumnName("RCL_CAD");
                entity.Property(e => e.RclCli).HasColumnName("RCL_CLI");
                entity.Property(e => e.RclSals).HasColumnName("RCL_SALS");
                entity.Property(e => e.RclMst).HasColumnName("RCL_MST");
                entity.Property(e => e.RclHumd).HasColumnName("RCL_HUMD");
                entity.Property(e => e.RclTemp).HasColumnName("RCL_TEMP");
                entity.Property(e => e.RclPres).HasColumnName("RCL_PRES");
                entity.Property(e => e.RclPrecUn).HasColumnName("RCL_PREC_UN");

                entity.Property(e => e.RclCodIntegraNexodata).HasColumnName("rcl_cod_integra_nexodata");

                entity.Property(e => e.RclConclusao)
                    .HasColumnName("RCL_CONCLUSAO")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.RclCopia)
                    .HasColumnName("rcl_copia")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                // Here HasColumnName follows the length settings. Each fluent call sets its own
                // facet, so the order within the chain makes no difference.
                entity.Property(e => e.RclCopiaDesc)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("rcl_copia_desc");

                entity.Property(e => e.RclCopiaJustif)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("rcl_copia_justif");

                // Each datetime property from here on sets HasColumnType("datetime") explicitly,
                // which overrides the store type EF would otherwise choose for the CLR type.
                entity.Property(e => e.RclDelDthr)
                    .HasColumnName("RCL_DEL_DTHR")
                    .HasColumnType("datetime");

                entity.Property(e => e.RclDelMotivo)
                    .HasColumnName("RCL_DEL_MOTIVO")
                    .HasMaxLength(255)
                    .IsUnicode(false);

                // Ten fixed characters, the same width as RclUsrLogin and the other login columns
                // below, so a shorter login reads back padded with spaces.
                entity.Property(e => e.RclDelUsrLogin)
                    .HasColumnName("RCL_DEL_USR_LOGIN")
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.RclDestaque)
                    .HasColumnName("RCL_DESTAQUE")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.RclDm5Solic)
                    .HasColumnName("RCL_DM5_SOLIC")
                    .HasMaxLength(50)
                    .IsUnicode(false);

                entity.Property(e => e.RclDscBase).HasColumnName("RCL_DSC_BASE");

                entity.Property(e => e.RclDtColeta)
                    .HasColumnName("RCL_DT_COLETA")
                    .HasColumnType("datetime");

                entity.Property(e => e.RclDthrAprovacao)
                    .HasColumnName("rcl_dthr_aprovacao")
                    .HasColumnType("datetime");

                entity.Property(e => e.RclDthrAtual)
                    .HasColumnName("RCL_DTHR_ATUAL")
                    .HasColumnType("datetime");

                entity.Property(e => e.RclDthrCoAss)
                    .HasColumnName("RCL_DTHR_CO_ASS")
                    .HasColumnType("datetime");

                entity.Property(e => e.RclDthrDigit)
                    .HasColumnName("RCL_DTHR_DIGIT")
                    .HasColumnType("datetime");

                entity.Property(e => e.RclDthrEnvWsErro)
                    .HasColumnName("RCL_DTHR_ENV_WS_ERRO")
                    .HasColumnType("datetime");

                entity.Property(e => e.RclDthrEnviadoWs)
                    .HasColumnName("rcl_dthr_enviado_ws")
                    .HasColumnType("datetime");

                entity.Property(e => e.RclDthrEnvioInterface)
                    .HasColumnName("RCL_DTHR_ENVIO_INTERFACE")
                    .HasColumnType("datetime");

                entity.Property(e => e.RclDthrImp)
                    .HasColumnName("RCL_DTHR_IMP")
                    .HasColumnType("datetime");

                entity.Property(e => e.RclDthrIntegrado)
                    .HasColumnName("rcl_dthr_integrado")
                    .HasColumnType("datetime");

                entity.Property(e => e.RclDthrLib)
                    .HasColumnName("RCL_DTHR_LIB")
                    .HasColumnType("datetime");

                entity.Property(e => e.RclDthrLib1)
                    .HasColumnName("RCL_DTHR_LIB_1")
                    .HasColumnType("datetime");

                entity.Property(e => e.RclDthrPconnect)
                    .HasColumnName("RCL_DTHR_PCONNECT")
                    .HasColumnType("datetime");

                entity.Property(e => e.RclDthrReg)
                    .HasColumnName("rcl_dthr_reg")
                    .HasColumnType("datetime");

                // A one-character variable-length column, unlike the many fixed-length indicators
                // here. An empty string therefore stays empty instead of becoming one space.
                entity.Property(e => e.RclDthrRegIndVerao)
                    .HasColumnName("rcl_dthr_reg_ind_verao")
                    .HasMaxLength(1)
                    .IsUnicode(false);

                // Kept as text of up to 15 characters rather than as a date or number. The same
                // width is used for rcl_utc, rcl_utc_aprovacao and rcl_utc_digit.
                entity.Property(e => e.RclDthrRegUtc)
                    .HasColumnName("rcl_dthr_reg_utc")
                    .HasMaxLength(15)
                    .IsUnicode(false);

                entity.Property(e => e.RclDthrScan)
                    .HasColumnName("RCL_DTHR_SCAN")
                    .HasColumnType("datetime");

                entity.Property(e => e.RclDthrViewWeb)
                    .HasColumnName("RCL_DTHR_VIEW_WEB")
                    .HasColumnType("datetime");

                entity.Property(e => e.RclDthrWeb)
                    .HasColumnName("RCL_DTHR_WEB")
                    .HasColumnType("datetime");

                entity.Property(e => e.RclDtlibRemoto)
                    .HasColumnName("rcl_dtlib_remoto")
                    .HasColumnType("datetime");

                entity.Property(e => e.RclEnviadoCspar)
                    .HasColumnName("rcl_enviado_cspar")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.RclFaDtFim)
                    .HasColumnName("rcl_fa_dt_fim")
                    .HasColumnType("datetime");

                entity.Property(e => e.RclFaDtIni)
                    .HasColumnName("rcl_fa_dt_ini")
                    .HasColumnType("datetime");

                entity.Property(e => e.RclFteNum).HasColumnName("RCL_FTE_NUM");

                entity.Property(e => e.RclFteSerie).HasColumnName("RCL_FTE_SERIE");

                entity.Property(e => e.RclHashLaudo)
                    .HasColumnName("rcl_hash_laudo")
                    .HasMaxLength(64)
                    .IsUnicode(false);

                entity.Property(e => e.RclHemoReimpSesi)
                    .HasColumnName("RCL_HEMO_REIMP_SESI")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.RclHsp).HasColumnName("RCL_HSP");

                entity.Property(e => e.RclId).HasColumnName("RCL_ID");

                entity.Property(e => e.RclIdAparelho)
                    .HasColumnName("RCL_ID_APARELHO")
                    .HasMaxLength(30)
                    .IsUnicode(false);

                entity.Property(e => e.RclIdade).HasColumnName("RCL_IDADE");

                entity.Property(e => e.RclIndAgendamentoFuturo)
                    .HasColumnName("rcl_ind_agendamento_futuro")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.RclIndAparelho)
                    .HasColumnName("RCL_IND_APARELHO")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.RclIndAss)
                    .HasColumnName("RCL_IND_ASS")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.RclIndAvaliado)
                    .HasColumnName("RCL_IND_AVALIADO")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.RclIndCat)
                    .HasColumnName("RCL_IND_CAT")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.RclIndComplexidade)
                    .HasColumnName("rcl_ind_complexidade")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.RclIndExterno)
                    .HasColumnName("rcl_ind_externo")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.RclIndInterno)
                    .HasColumnName("rcl_ind_interno")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.RclIndLab)
                    .HasColumnName("RCL_IND_LAB")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.RclIndLaudoCarestream)
                    .HasColumnName("RCL_IND_LAUDO_CARESTREAM")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.RclIndLibAuto)
                    .HasColumnName("RCL_IND_LIB_AUTO")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.RclIndLiberar)
                    .HasColumnName("rcl_ind_liberar")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.RclIndProvisorio)
                    .HasColumnName("rcl_ind_provisorio")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.RclIndVerao)
                    .HasColumnName("rcl_ind_verao")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                // Variable length, while rcl_ind_verao just above is fixed at one character, so
                // the two read back differently for an empty string.
                entity.Property(e => e.RclIndVeraoDigit)
                    .HasColumnName("rcl_ind_verao_digit")
                    .HasMaxLength(1)
                    .IsUnicode(false);

                entity.Property(e => e.RclIniDitado)
                    .HasColumnName("rcl_ini_ditado")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.RclIniDitadoDthr)
                    .HasColumnName("rcl_ini_ditado_dthr")
                    .HasColumnType("datetime");

                entity.Property(e => e.RclIniDitadoGrSesId).HasColumnName("rcl_ini_ditado_gr_ses_id");

                entity.Property(e => e.RclIniDitadoUsr)
                    .HasColumnName("rcl_ini_ditado_usr")
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.RclJustifLanc)
                    .HasColumnName("rcl_justif_lanc")
                    .HasMaxLength(255)
                    .IsUnicode(false);

                entity.Property(e => e.RclJustifRetroativa)
                    .HasColumnName("rcl_justif_retroativa")
                    .HasMaxLength(255)
                    .IsUnicode(false);

                // The explicit text store type takes the place of a length, so no HasMaxLength
                // applies and EF does not size this column from the CLR type.
                entity.Property(e => e.RclLaudoRtf)
                    .HasColumnName("RCL_LAUDO_RTF")
                    .HasColumnType("text");

                // Variable length up to 1000 non-Unicode characters; Unicode text sent here is
                // stored in a non-Unicode column.
                entity.Property(e => e.RclLibRemoto)
                    .HasColumnName("rcl_lib_remoto")
                    .HasMaxLength(1000)
                    .IsUnicode(false);

                entity.Property(e => e.RclLinfocitos).HasColumnName("rcl_linfocitos");

                entity.Property(e => e.RclLocalAmostra)
                    .HasColumnName("RCL_LOCAL_AMOSTRA")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.RclLocalAmostraCp)
                    .HasColumnName("rcl_local_amostra_cp")
                    .HasMaxLength(1)
                    .IsUnicode(false);

                entity.Property(e => e.RclMamoBiRads)
                    .HasColumnName("RCL_MAMO_BI_RADS")
                    .HasMaxLength(5)
                    .IsUnicode(false);

                entity.Property(e => e.RclMed).HasColumnName("RCL_MED");

                entity.Property(e => e.RclMedTerc).HasColumnName("rcl_med_terc");

                entity.Property(e => e.RclMskCod).HasColumnName("rcl_msk_cod");

                entity.Property(e => e.RclObsAmostra)
                    .HasColumnName("RCL_OBS_AMOSTRA")
                    .HasMaxLength(100)
                    .IsUnicode(false);

                // numeric(10, 0) holds whole numbers up to 9,999,999,999; with a scale of 0 there
                // is no room for a fraction.
                entity.Property(e => e.RclOrdem)
                    .HasColumnName("RCL_ORDEM")
                    .HasColumnType("numeric(10, 0)");

                entity.Property(e => e.RclOsm).HasColumnName("RCL_OSM");

                entity.Property(e => e.RclOsmSerie).HasColumnName("RCL_OSM_SERIE");

                entity.Property(e => e.RclPOsm).HasColumnName("RCL_P_OSM");

                entity.Property(e => e.RclPOsmSerie).HasColumnName("RCL_P_OSM_SERIE");

                entity.Property(e => e.RclPSmm).HasColumnName("RCL_P_SMM");

                entity.Property(e => e.RclPacVersao).HasColumnName("rcl_pac_versao");

                entity.Property(e => e.RclPdeNum).HasColumnName("rcl_pde_num");

                entity.Property(e => e.RclPeso).HasColumnName("RCL_PESO");

                entity.Property(e => e.RclPexContador).HasColumnName("rcl_pex_contador");

                entity.Property(e => e.RclPsvPrevCoAss).HasColumnName("RCL_PSV_PREV_CO_ASS");

                entity.Property(e => e.RclPsvPrevCoAssDtreg)
                    .HasColumnName("RCL_PSV_PREV_CO_ASS_DTREG")
                    .HasColumnType("datetime");

                entity.Property(e => e.RclPsvPrevCoAssUsreg)
                    .HasColumnName("RCL_PSV_PREV_CO_ASS_USREG")
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.RclPsvVersao).HasColumnName("rcl_psv_versao");

                // Unlike RclStat and most other one-character flags, this column is variable
                // length, so no padding is added.
                entity.Property(e => e.RclResult)
                    .HasColumnName("RCL_RESULT")
                    .HasMaxLength(1)
                    .IsUnicode(false);

                entity.Property(e => e.RclRetNum).HasColumnName("rcl_ret_num");

                entity.Property(e => e.RclSmm).HasColumnName("RCL_SMM");

                entity.Property(e => e.RclSpecimenDthr)
                    .HasColumnName("rcl_specimen_dthr")
                    .HasColumnType("datetime");

                entity.Property(e => e.RclSpecimenId)
                    .HasColumnName("rcl_specimen_id")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                // RclStat is fixed at one character and appears in rcl_dthr_idx2 and rcl_stat_idx,
                // so its values are compared inside those indexes.
                entity.Property(e => e.RclStat)
                    .HasColumnName("RCL_STAT")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.RclTempoDiurese).HasColumnName("RCL_TEMPO_DIURESE");

                entity.Property(e => e.RclTxt)
                    .HasColumnName("RCL_TXT")
                    .HasColumnType("text");

                entity.Property(e => e.RclTxtFigura)
                    .HasColumnName("RCL_TXT_FIGURA")
                    .HasMaxLength(4000)
                    .IsUnicode(false);

                entity.Property(e => e.RclUsrAprovacao)
                    .HasColumnName("rcl_usr_aprovacao")
                    .HasMaxLength(10)
                    .IsUnicode(false);

                // RclUsrLogin is char(10) and also the foreign key of rcl_usr_fk. Its length and
                // fixed-length setting should match the column it refers to, and a shorter login
                // comes back padded to ten characters.
                entity.Property(e => e.RclUsrLogin)
                    .HasColumnName("RCL_USR_LOGIN")
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.RclUsrLoginDigit)
                    .HasColumnName("RCL_USR_LOGIN_DIGIT")
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.RclUsrLoginLib)
                    .HasColumnName("RCL_USR_LOGIN_LIB")
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.RclUsrLoginLibAuto)
                    .HasColumnName("RCL_USR_LOGIN_LIB_AUTO")
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.RclUsrWeb)
                    .HasColumnName("RCL_USR_WEB")
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.RclUtc)
                    .HasColumnName("rcl_utc")
                    .HasMaxLength(15)
                    .IsUnicode(false);

                entity.Property(e => e.RclUtcAprovacao)
                    .HasColumnName("rcl_utc_aprovacao")
                    .HasMaxLength(15)
                    .IsUnicode(false);

                // Gets "-03:00" from the database when an insert leaves the property null. Of the
                // four 15-character offset columns, this is the only one with a default.
                entity.Property(e => e.RclUtcDigit)
                    .HasColumnName("rcl_utc_digit")
                    .HasMaxLength(15)
                    .IsUnicode(false)
                    .HasDefaultValue("-03:00");

                entity.Property(e => e.RclUtcIso)
                    .HasColumnName("rcl_utc_iso")
                    .HasMaxLength(30)
                    .IsUnicode(false);

                // numeric(8, 0) holds whole numbers up to 99,999,999.
                entity.Property(e => e.RclVias)
                    .HasColumnName("RCL_VIAS")
                    .HasColumnType("numeric(8, 0)");

                entity.Property(e => e.RclVlrResult)
                    .HasColumnName("RCL_VLR_RESULT")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                // numeric(6, 2) holds six digits in all, two of them after the point, so the
                // largest value is 9999.99; a value such as 12.345 has a third decimal the column
                // cannot keep.
                entity.Property(e => e.RclVolDiurese)
                    .HasColumnName("RCL_VOL_DIURESE")
                    .HasColumnType("numeric(6, 2)");

                entity.Property(e => e.RclWavId).HasColumnName("RCL_WAV_ID");

                // Each HasOne/WithMany below names the navigation on both ends, the foreign-key
                // properties and the constraint name. Where no OnDelete is given, EF applies its
                // default from the foreign key's nullability: cascade when the key is required,
                // ClientSetNull when it is optional.
                entity.HasOne(d => d.RclCcihStrCodNavigation)
                    .WithMany(p => p.Rcls)
                    .HasForeignKey(d => d.RclCcihStrCod)
                    .HasConstraintName("rcl_str_fk");

                // With ClientSetNull, deleting the principal makes EF null out RclMed on the Rcl
                // entities it is tracking. The constraint itself does not cascade, so rows that
                // are not tracked and still point at the principal make the delete fail.
                entity.HasOne(d => d.RclMedNavigation)
                    .WithMany(p => p.RclRclMedNavigations)
                    .HasForeignKey(d => d.RclMed)
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("rcl_psv_fk");

                // Has its own inverse collection, RclRclPsvPrevCoAssNavigations. Because each
                // inverse is named, EF pairs this relationship with that collection and not with
                // the one used by rcl_psv_fk.
                entity.HasOne(d => d.RclPsvPrevCoAssNavigation)
                    .WithMany(p => p.RclRclPsvPrevCoAssNavigations)
                    .HasForeignKey(d => d.RclPsvPrevCoAss)
                    .HasConstraintName("rcl_psv_fk2");

                entity.HasOne(d => d.RclUsrLoginNavigation)
                    .WithMany(p => p.Rcls)
                    .HasForeignKey(d => d.RclUsrLogin)
                    .HasConstraintName("rcl_usr_fk");

                // The foreign key is two of the four primary-key columns, RclTpcod then RclCod.
                // With no HasPrincipalKey it refers to the principal's primary key, which must
                // therefore have two parts of matching types in that order.
                entity.HasOne(d => d.Smk)
                    .WithMany(p => p.Rcls)
                    .HasForeignKey(d => new { d.RclTpcod, d.RclCod })
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("rcl_smk_fk");

                // Three columns, RclOsmSerie, RclOsm and RclSmm, referring to the principal's
                // primary key in that order.
                entity.HasOne(d => d.Smm)
                    .WithMany(p => p.RclSmms)
                    .HasForeignKey(d => new { d.RclOsmSerie, d.RclOsm, d.RclSmm })
                    .HasConstraintName("rcl_osm_fk");

                // Reuses the three rcl_osm_fk columns and adds RclTpcod and RclCod.
                // HasPrincipalKey makes EF treat the five Smm properties as an alternate key,
                // unique on their own, and pairs the columns by position: RclOsmSerie to
                // SmmOsmSerie, RclOsm to SmmOsm, RclSmm to SmmNum, RclTpcod to SmmTpcod and RclCod
                // to SmmCod. Changing any shared column therefore moves this reference along with
                // rcl_osm_fk or rcl_smk_fk.
                entity.HasOne(d => d.SmmNavigation)
                    .WithMany(p => p.RclSmmNavigations)
                    .HasPrincipalKey(p => new { p.SmmOsmSerie, p.SmmOsm, p.SmmNum, p.SmmTpcod, p.SmmCod })
                    .HasForeignKey(d => new { d.RclOsmSerie, d.RclOsm, d.RclSmm, d.RclTpcod, d.RclCod })
                    .HasConstraintName("rcl_smm_fk");

                // The constraint name "rcl_pac_fk" is kept apart from the primary key name from the
                // HasKey call, since a database may keep key and constraint names in one namespace.
                entity.HasOne(d => d.RclPacNavigation)
                    .WithMany(p => p.Rcls)
                    .HasForeignKey(d => d.RclPac)
                    .HasConstraintName("rcl_pac_fk");
            });
        }
    }
}
