/*
 * Maps the Rcl entity onto the RCL table for Entity Framework Core. One ModelBuilder extension
 * sets up the four-column primary key, twelve named secondary indexes, the column name and storage
 * type of each mapped property, and eight relationships to other entities. The two ConfigureRcl
 * overloads are the entry points. Both forward a string to Configure, and the parameterless one
 * supplies "image". Configure does all the work inside a single Entity<Rcl> call, so it only takes
 * effect if it runs while the model is being built, before that model is finalized.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    /// <summary>
    /// Static class that keeps no state; each call works only on the ModelBuilder it is given.
    /// </summary>
    public static class RclModelBuilderExtensions
    {
        /// <summary>
        /// Parameterless entry point that behaves exactly like ConfigureRcl(modelBuilder, "image"),
        /// so callers that need no other value get that string by default.
        /// </summary>
        public static void ConfigureRcl(this ModelBuilder modelBuilder)
        {
            modelBuilder.Configure("image");
        }

        /// <summary>
        /// Entry point for callers who pick the string themselves. It adds nothing of its own, so
        /// both ConfigureRcl overloads end in the same Configure call.
        /// </summary>
        public static void ConfigureRcl(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Configure(tipoBinario); // Executa a configuração com o tipo de binário passado
        }

        /// <summary>
        /// Configure is public, so calling it directly has the same effect as
        /// ConfigureRcl(modelBuilder, tipoBinario). Entity&lt;Rcl&gt; returns the one builder for
        /// that entity type, so these settings layer onto any made elsewhere for Rcl, and where the
        /// same aspect is set twice the later call wins.
        /// </summary>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            // Every setting below is scoped to Rcl through this builder. EF Core reads lambdas
            // such as e => e.RclPac as expressions rather than running them, so each one must name
            // a member of Rcl directly.
            modelBuilder.Entity<Rcl>(entity =>
            {
                // A row is identified by patient, type code, code and date-time together, in that
                // order. That order is also the column order of the rcl_pk index, so a lookup by
                // RclPac alone, or by RclPac and RclTpcod, can use the key. A lookup by code alone
                // needs the secondary indexes below.
                entity.HasKey(e => new { e.RclPac, e.RclTpcod, e.RclCod, e.RclDthr }).HasName("rcl_pk");

                // No schema is given, so the model's default schema applies if one is set;
                // otherwise the database's own default schema is used.
                entity.ToTable("RCL");

                // None of these indexes is unique, so they speed up lookups without limiting the
                // data. The second argument names each index in the database. A composite index
                // helps queries that filter on its leading columns, so this one serves a search by
                // RclCod, by RclCod and RclTpcod, or by both plus a range on RclDthr.
                entity.HasIndex(e => new { e.RclCod, e.RclTpcod, e.RclDthr }, "rcl_cod_dt_idx");

                // Has the same two leading columns as rcl_cod_dt_idx but ends in RclDthrAtual, so
                // the same code searches can be ranged on that other date-time.
                entity.HasIndex(e => new { e.RclCod, e.RclTpcod, e.RclDthrAtual }, "rcl_cod_dtatual_idx");

                // RclDthrAtual here and RclDthr just below each get an index of their own, so a
                // date-range scan that names no code or patient need not read the whole table.
                entity.HasIndex(e => e.RclDthrAtual, "rcl_dthr_atual_idx");

                entity.HasIndex(e => e.RclDthr, "rcl_dthr_idx");

                // Starts with RclTpcod and then RclCod, the reverse of rcl_cod_dt_idx. A query on
                // type, code and date can narrow further by series, order number and status from
                // the index alone. Renaming any index here changes what migrations create or drop.
                entity.HasIndex(e => new { e.RclTpcod, e.RclCod, e.RclDthr, e.RclOsmSerie, e.RclOsm, e.RclStat }, "rcl_dthr_idx2");

                // RclDthrImp and RclDthrLib each get a single-column index, like the two date
                // columns above.
                entity.HasIndex(e => e.RclDthrImp, "rcl_dthr_imp_idx");

                entity.HasIndex(e => e.RclDthrLib, "rcl_dthr_lib_idx");

                // RclFteSerie comes before RclFteNum, so a search by number alone cannot seek on
                // this index.
                entity.HasIndex(e => new { e.RclFteSerie, e.RclFteNum }, "rcl_fte_idx");

                // Finds rows for one RclMed within a time range. Because RclMed leads this index,
                // it also covers the rcl_psv_fk foreign key for joins on that column.
                entity.HasIndex(e => new { e.RclMed, e.RclDthr }, "rcl_med_idx");

                // Holds the same three columns, in the same order, as the rcl_osm_fk foreign key
                // and the first three columns of rcl_smm_fk further down, so joins on those keys
                // can use it.
                entity.HasIndex(e => new { e.RclOsmSerie, e.RclOsm, e.RclSmm }, "rcl_osm_idx");

                // The primary key also starts with RclPac, but it puts RclTpcod and RclCod before
                // RclDthr. This index lets a patient's rows be read in date order without knowing
                // their type or code.
                entity.HasIndex(e => new { e.RclPac, e.RclDthr }, "rcl_pac_dt_idx");

                // Leads with RclDthr and then RclStat, for date ranges filtered by status.
                entity.HasIndex(e => new { e.RclDthr, e.RclStat }, "rcl_stat_idx");

                // No type or length is given, so the provider picks the column type from the
                // property's CLR type. The same holds for every other property mapped with
                // HasColumnName alone.
                entity.Property(e => e.RclPac).HasColumnName("RCL_PAC");
                // IsFixedLength with HasMaxLength(1) and IsUnicode(false) gives a one-character,
                // non-Unicode, fixed-length column (char(1) on SQL Server). The same pattern
                // recurs below with other lengths.
                entity.Property(e => e.RclTpcod)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("RCL_TPCOD");
                // Fixed at 8 characters, so the database pads a shorter code with spaces: "AB12"
                // is stored and read back as "AB12" followed by four spaces. On SQL Server, =
                // comparisons ignore trailing spaces, but C# string comparisons do not.
                entity.Property(e => e.RclCod)
                    .IsFixedLength()
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .HasColumnName("RCL_COD");
                // HasColumnType("datetime") pins the column to datetime instead of the provider
                // default for DateTime (datetime2 on SQL Server). On SQL Server that type keeps
                // about 1/300-second precision and accepts no year before 1753, so
                // DateTime.MinValue cannot be saved. This is also the last primary key column.
                entity.Property(e => e.RclDthr)
                    .HasColumnType("datetime")
                    .HasColumnName("RCL_DTHR");
                // HasMaxLength(1) without IsFixedLength gives a variable-length column (varchar(1)
                // on SQL Server). Because of HasDefaultValue("N"), EF Core leaves the column out
                // of an INSERT when the property holds null, so the row gets "N" and an explicit
                // null cannot be inserted through EF Core.
                entity.Property(e => e.RclAguardandoAprovacao)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("N")
                    .HasColumnName("rcl_aguardando_aprovacao");
                entity.Property(e => e.RclAltura).HasColumnName("RCL_ALTURA");
                entity.Property(e => e.RclAmoCod)
                    .IsFixedLength()
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .HasColumnName("RCL_AMO_COD");
                entity.Property(e => e.RclApIndEspecial)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("rcl_ap_ind_especial");
                entity.Property(e => e.RclApIndMaligno)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("RCL_AP_IND_MALIGNO");
                // Variable length up to 5 characters. EF Core does not check the length before
                // saving, so on SQL Server a longer value makes the save fail rather than being
                // cut.
                entity.Property(e => e.RclAparelho)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .HasColumnName("RCL_APARELHO");
                entity.Property(e => e.RclAparelhoSeq).HasColumnName("RCL_APARELHO_SEQ");
                entity.Property(e => e.RclApm).HasColumnName("RCL_APM");
                entity.Property(e => e.RclAsoAuto)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("RCL_ASO_AUTO");
                entity.Property(e => e.RclAudioConcOd)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("RCL_AUDIO_CONC_OD");
                entity.Property(e => e.RclAudioConcOe)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("RCL_AUDIO_CONC_OE");
                entity.Property(e => e.RclAudioRef)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("RCL_AUDIO_REF");
                entity.Property(e => e.RclB2bIntegracao)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("rcl_b2b_integracao");
                entity.Property(e => e.RclBloqueio)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("RCL_BLOQUEIO");
                // Column names mix upper and lower case (RCL_... and rcl_...) and are used exactly
                // as written, so changing their case changes the identifier EF Core emits.
                entity.Property(e => e.RclCacheLaudoNumero).HasColumnName("rcl_cache_laudo_numero");
                entity.Property(e => e.RclCacheLaudoSerie).HasColumnName("rcl_cache_laudo_serie");
                // Fixed length with a database default of "N", so the null-on-insert rule
                // described for RclAguardandoAprovacao applies here too. It is also the foreign
                // key of rcl_str_fk further down, so its type and length of 3 must stay compatible
                // with the key it refers to.
                entity.Property(e => e.RclCcihIndCultura)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("N")
                    .HasColumnName("RCL_CCIH_IND_CULTURA");
                entity.Property(e => e.RclCcihStrCod)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("RCL_CCIH_STR_COD");
                entity.Property(e => e.RclCdgNum).HasColumnName("RCL_CDG_NUM");
                entity.Property(e => e.RclCdgNum2).HasColumnName("rcl_cdg_num_2");
                entity.Property(e => e.RclCdgNum3).HasColumnName("rcl_cdg_num_3");
                entity.Property(e => e.RclCdgSerie).HasColumnName("RCL_CDG_SERIE");
                entity.Property(e => e.RclCdgSerie2).HasColumnName("rcl_cdg_serie_2");
                entity.Property(e => e.RclCdgSerie3).HasColumnName("rcl_cdg_serie_3");
                entity.Property(e => e.RclChaveSapdb).HasColumnName("RCL_CHAVE_SAPDB");
                entity.Property(e => e.RclOrpNum).HasColumnName("RCL_ORP_NUM");
                entity.Property(e => e.RclCodIntegraNexodata).HasColumnName("rcl_cod_integra_nexodata");
                entity.Property(e => e.RclConclusao)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("RCL_CONCLUSAO");
                entity.Property(e => e.RclCopia)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("rcl_copia");
                entity.Property(e => e.RclCopiaDesc)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("rcl_copia_desc");
                entity.Property(e => e.RclCopiaJustif)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("rcl_copia_justif");
                entity.Property(e => e.RclDelDthr)
                    .HasColumnType("datetime")
                    .HasColumnName("RCL_DEL_DTHR");
                entity.Property(e => e.RclDelMotivo)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("RCL_DEL_MOTIVO");
                // Fixed at ten characters, like the login columns further down; a shorter login is
                // stored padded with spaces.
                entity.Property(e => e.RclDelUsrLogin)
                    .IsFixedLength()
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("RCL_DEL_USR_LOGIN");
                entity.Property(e => e.RclDestaque)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("RCL_DESTAQUE");
                entity.Property(e => e.RclDm5Solic)
                    .HasMaxLength(50)
                    .IsUnicode(false)
                    .HasColumnName("RCL_DM5_SOLIC");
                entity.Property(e => e.RclDscBase).HasColumnName("RCL_DSC_BASE");
                entity.Property(e => e.RclDtColeta)
                    .HasColumnType("datetime")
                    .HasColumnName("RCL_DT_COLETA");
                entity.Property(e => e.RclDthrAprovacao)
                    .HasColumnType("datetime")
                    .HasColumnName("rcl_dthr_aprovacao");
                entity.Property(e => e.RclDthrAtual)
                    .HasColumnType("datetime")
                    .HasColumnName("RCL_DTHR_ATUAL");
                entity.Property(e => e.RclDthrCoAss)
                    .HasColumnType("datetime")
                    .HasColumnName("RCL_DTHR_CO_ASS");
                entity.Property(e => e.RclDthrDigit)
                    .HasColumnType("datetime")
                    .HasColumnName("RCL_DTHR_DIGIT");
                entity.Property(e => e.RclDthrEnvWsErro)
                    .HasColumnType("datetime")
                    .HasColumnName("RCL_DTHR_ENV_WS_ERRO");
                entity.Property(e => e.RclDthrEnviadoWs)
                    .HasColumnType("datetime")
                    .HasColumnName("rcl_dthr_enviado_ws");
                entity.Property(e => e.RclDthrEnvioInterface)
                    .HasColumnType("datetime")
                    .HasColumnName("RCL_DTHR_ENVIO_INTERFACE");
                entity.Property(e => e.RclDthrImp)
                    .HasColumnType("datetime")
                    .HasColumnName("RCL_DTHR_IMP");
                entity.Property(e => e.RclDthrIntegrado)
                    .HasColumnType("datetime")
                    .HasColumnName("rcl_dthr_integrado");
                entity.Property(e => e.RclDthrLib)
                    .HasColumnType("datetime")
                    .HasColumnName("RCL_DTHR_LIB");
                entity.Property(e => e.RclDthrLib1)
                    .HasColumnType("datetime")
                    .HasColumnName("RCL_DTHR_LIB_1");
                entity.Property(e => e.RclDthrPconnect)
                    .HasColumnType("datetime")
                    .HasColumnName("RCL_DTHR_PCONNECT");
                entity.Property(e => e.RclDthrReg)
                    .HasColumnType("datetime")
                    .HasColumnName("rcl_dthr_reg");
                entity.Property(e => e.RclDthrRegIndVerao)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("rcl_dthr_reg_ind_verao");
                // Stored as text of up to 15 characters rather than as a number, like RclUtc,
                // RclUtcAprovacao and RclUtcDigit. Any value format fits as long as it stays
                // within that length.
                entity.Property(e => e.RclDthrRegUtc)
                    .HasMaxLength(15)
                    .IsUnicode(false)
                    .HasColumnName("rcl_dthr_reg_utc");
                entity.Property(e => e.RclDthrScan)
                    .HasColumnType("datetime")
                    .HasColumnName("RCL_DTHR_SCAN");
                entity.Property(e => e.RclDthrViewWeb)
                    .HasColumnType("datetime")
                    .HasColumnName("RCL_DTHR_VIEW_WEB");
                entity.Property(e => e.RclDthrWeb)
                    .HasColumnType("datetime")
                    .HasColumnName("RCL_DTHR_WEB");
                entity.Property(e => e.RclDtlibRemoto)
                    .HasColumnType("datetime")
                    .HasColumnName("rcl_dtlib_remoto");
                entity.Property(e => e.RclEnviadoCspar)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("rcl_enviado_cspar");
                entity.Property(e => e.RclFaDtFim)
                    .HasColumnType("datetime")
                    .HasColumnName("rcl_fa_dt_fim");
                entity.Property(e => e.RclFaDtIni)
                    .HasColumnType("datetime")
                    .HasColumnName("rcl_fa_dt_ini");
                entity.Property(e => e.RclFteNum).HasColumnName("RCL_FTE_NUM");
                entity.Property(e => e.RclFteSerie).HasColumnName("RCL_FTE_SERIE");
                // A maximum of 64 with no fixed length, so shorter values are stored as they are,
                // without padding.
                entity.Property(e => e.RclHashLaudo)
                    .HasMaxLength(64)
                    .IsUnicode(false)
                    .HasColumnName("rcl_hash_laudo");
                entity.Property(e => e.RclHemoReimpSesi)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("RCL_HEMO_REIMP_SESI");
                entity.Property(e => e.RclHsp).HasColumnName("RCL_HSP");
                entity.Property(e => e.RclId).HasColumnName("RCL_ID");
                entity.Property(e => e.RclIdAparelho)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("RCL_ID_APARELHO");
                entity.Property(e => e.RclIdade).HasColumnName("RCL_IDADE");
                entity.Property(e => e.RclIndAgendamentoFuturo)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("rcl_ind_agendamento_futuro");
                entity.Property(e => e.RclIndAparelho)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("RCL_IND_APARELHO");
                entity.Property(e => e.RclIndAss)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("RCL_IND_ASS");
                entity.Property(e => e.RclIndAvaliado)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("RCL_IND_AVALIADO");
                entity.Property(e => e.RclIndCat)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("RCL_IND_CAT");
                entity.Property(e => e.RclIndComplexidade)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("rcl_ind_complexidade");
                entity.Property(e => e.RclIndExterno)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("rcl_ind_externo");
                entity.Property(e => e.RclIndInterno)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("rcl_ind_interno");
                entity.Property(e => e.RclIndLab)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("RCL_IND_LAB");
                entity.Property(e => e.RclIndLaudoCarestream)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("RCL_IND_LAUDO_CARESTREAM");
                entity.Property(e => e.RclIndLibAuto)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("RCL_IND_LIB_AUTO");
                entity.Property(e => e.RclIndLiberar)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("rcl_ind_liberar");
                entity.Property(e => e.RclIndProvisorio)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("rcl_ind_provisorio");
                entity.Property(e => e.RclIndVerao)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("rcl_ind_verao");
                entity.Property(e => e.RclIndVeraoDigit)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("rcl_ind_verao_digit");
                entity.Property(e => e.RclIniDitado)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("rcl_ini_ditado");
                entity.Property(e => e.RclIniDitadoDthr)
                    .HasColumnType("datetime")
                    .HasColumnName("rcl_ini_ditado_dthr");
                entity.Property(e => e.RclIniDitadoGrSesId).HasColumnName("rcl_ini_ditado_gr_ses_id");
                entity.Property(e => e.RclIniDitadoUsr)
                    .IsFixedLength()
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("rcl_ini_ditado_usr");
                entity.Property(e => e.RclJustifLanc)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("rcl_justif_lanc");
                entity.Property(e => e.RclJustifRetroativa)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("rcl_justif_retroativa");
                // HasColumnType("text") picks the legacy large-text type, which needs no
                // HasMaxLength. On SQL Server, text columns cannot be compared with = or placed in
                // an index.
                entity.Property(e => e.RclLaudoRtf)
                    .HasColumnType("text")
                    .HasColumnName("RCL_LAUDO_RTF");
                // At 1000 characters, this is the widest bounded string after RclTxtFigura.
                entity.Property(e => e.RclLibRemoto)
                    .HasMaxLength(1000)
                    .IsUnicode(false)
                    .HasColumnName("rcl_lib_remoto");
                entity.Property(e => e.RclLinfocitos).HasColumnName("rcl_linfocitos");
                entity.Property(e => e.RclLocalAmostra)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("RCL_LOCAL_AMOSTRA");
                entity.Property(e => e.RclLocalAmostraCp)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("rcl_local_amostra_cp");
                entity.Property(e => e.RclMamoBiRads)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .HasColumnName("RCL_MAMO_BI_RADS");
                entity.Property(e => e.RclMed).HasColumnName("RCL_MED");
                entity.Property(e => e.RclMedTerc).HasColumnName("rcl_med_terc");
                entity.Property(e => e.RclMskCod).HasColumnName("rcl_msk_cod");
                entity.Property(e => e.RclObsAmostra)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("RCL_OBS_AMOSTRA");
                // numeric(10, 0) holds whole numbers of up to ten digits, so the largest value is
                // 9,999,999,999; the database rounds a fractional value on save.
                entity.Property(e => e.RclOrdem)
                    .HasColumnType("numeric(10, 0)")
                    .HasColumnName("RCL_ORDEM");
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
                    .HasColumnType("datetime")
                    .HasColumnName("RCL_PSV_PREV_CO_ASS_DTREG");
                entity.Property(e => e.RclPsvPrevCoAssUsreg)
                    .IsFixedLength()
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("RCL_PSV_PREV_CO_ASS_USREG");
                entity.Property(e => e.RclPsvVersao).HasColumnName("rcl_psv_versao");
                entity.Property(e => e.RclResult)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("RCL_RESULT");
                entity.Property(e => e.RclRetNum).HasColumnName("rcl_ret_num");
                entity.Property(e => e.RclSmm).HasColumnName("RCL_SMM");
                entity.Property(e => e.RclSpecimenDthr)
                    .HasColumnType("datetime")
                    .HasColumnName("rcl_specimen_dthr");
                entity.Property(e => e.RclSpecimenId)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("rcl_specimen_id");
                // RclStat is the last column of rcl_dthr_idx2 and the second of rcl_stat_idx, so a
                // status filter gets help from those indexes only when their leading columns are
                // also given.
                entity.Property(e => e.RclStat)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("RCL_STAT");
                entity.Property(e => e.RclTempoDiurese).HasColumnName("RCL_TEMPO_DIURESE");
                entity.Property(e => e.RclTxt)
                    .HasColumnType("text")
                    .HasColumnName("RCL_TXT");
                // Bounded at 4000 non-Unicode characters, unlike RclTxt just above, which uses the
                // unbounded text type.
                entity.Property(e => e.RclTxtFigura)
                    .HasMaxLength(4000)
                    .IsUnicode(false)
                    .HasColumnName("RCL_TXT_FIGURA");
                entity.Property(e => e.RclUsrAprovacao)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("rcl_usr_aprovacao");
                // The login columns from here to RclUsrWeb share the fixed ten-character layout of
                // RclDelUsrLogin. RclUsrAprovacao just above has the same limit but variable
                // length, so its values carry no trailing padding while these can.
                entity.Property(e => e.RclUsrLogin)
                    .IsFixedLength()
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("RCL_USR_LOGIN");
                entity.Property(e => e.RclUsrLoginDigit)
                    .IsFixedLength()
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("RCL_USR_LOGIN_DIGIT");
                entity.Property(e => e.RclUsrLoginLib)
                    .IsFixedLength()
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("RCL_USR_LOGIN_LIB");
                entity.Property(e => e.RclUsrLoginLibAuto)
                    .IsFixedLength()
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("RCL_USR_LOGIN_LIB_AUTO");
                entity.Property(e => e.RclUsrWeb)
                    .IsFixedLength()
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("RCL_USR_WEB");
                entity.Property(e => e.RclUtc)
                    .HasMaxLength(15)
                    .IsUnicode(false)
                    .HasColumnName("rcl_utc");
                entity.Property(e => e.RclUtcAprovacao)
                    .HasMaxLength(15)
                    .IsUnicode(false)
                    .HasColumnName("rcl_utc_aprovacao");
                // The database default is the literal "-03:00". As with the "N" defaults, a null
                // property value on insert is replaced by it, so null cannot be written to this
                // column through EF Core.
                entity.Property(e => e.RclUtcDigit)
                    .HasMaxLength(15)
                    .IsUnicode(false)
                    .HasDefaultValue("-03:00")
                    .HasColumnName("rcl_utc_digit");
                entity.Property(e => e.RclUtcIso)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("rcl_utc_iso");
                // numeric(8, 0) holds whole numbers up to 99,999,999.
                entity.Property(e => e.RclVias)
                    .HasColumnType("numeric(8, 0)")
                    .HasColumnName("RCL_VIAS");
                entity.Property(e => e.RclVlrResult)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("RCL_VLR_RESULT");
                // numeric(6, 2) allows six digits in total, two of them after the point, so the
                // range is -9999.99 to 9999.99. On SQL Server 12.345 is stored as 12.35, and 10000
                // is out of range, so the save fails.
                entity.Property(e => e.RclVolDiurese)
                    .HasColumnType("numeric(6, 2)")
                    .HasColumnName("RCL_VOL_DIURESE");
                entity.Property(e => e.RclWavId).HasColumnName("RCL_WAV_ID");

                // Links RclCcihStrCod to the principal's key, with Rcls as the inverse collection.
                // No OnDelete is set, so EF Core's convention applies, and that convention depends
                // on whether RclCcihStrCod allows null.
                entity.HasOne(d => d.RclCcihStrCodNavigation).WithMany(p => p.Rcls)
                    .HasForeignKey(d => d.RclCcihStrCod)
                    .HasConstraintName("rcl_str_fk");

                // With ClientSetNull, deleting a tracked principal makes EF Core set RclMed to
                // null on the Rcl rows it has loaded, but the database constraint gets no cascade.
                // Deleting that principal in the database while RCL rows still refer to it
                // therefore fails. Each of the two psv links names its own inverse collection, so
                // EF Core keeps them as separate relationships.
                entity.HasOne(d => d.RclMedNavigation).WithMany(p => p.RclRclMedNavigations)
                    .HasForeignKey(d => d.RclMed)
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("rcl_psv_fk");

                // A second link, through RclPsvPrevCoAss, with no OnDelete set. Its constraint
                // name differs from rcl_psv_fk by the trailing 2, because one constraint name
                // cannot serve two foreign keys.
                entity.HasOne(d => d.RclPsvPrevCoAssNavigation).WithMany(p => p.RclRclPsvPrevCoAssNavigations)
                    .HasForeignKey(d => d.RclPsvPrevCoAss)
                    .HasConstraintName("rcl_psv_fk2");

                // The foreign key is the fixed ten-character RclUsrLogin, so the principal key it
                // refers to must have a compatible type for the constraint to be created.
                entity.HasOne(d => d.RclUsrLoginNavigation).WithMany(p => p.Rcls)
                    .HasForeignKey(d => d.RclUsrLogin)
                    .HasConstraintName("rcl_usr_fk");

                // A two-column foreign key, RclTpcod then RclCod, matched in that order to the
                // principal's primary key. Both are also key columns of Rcl, and EF Core does not
                // allow changing key values on a tracked entity, so a row cannot be moved to
                // another Smk by editing these properties.
                entity.HasOne(d => d.Smk).WithMany(p => p.Rcls)
                    .HasForeignKey(d => new { d.RclTpcod, d.RclCod })
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("rcl_smk_fk");

                // No HasPrincipalKey is given, so the three columns are matched by position to the
                // principal's primary key. The order RclOsmSerie, RclOsm, RclSmm must follow that
                // key's order.
                entity.HasOne(d => d.Smm).WithMany(p => p.RclSmms)
                    .HasForeignKey(d => new { d.RclOsmSerie, d.RclOsm, d.RclSmm })
                    .HasConstraintName("rcl_osm_fk");

                // HasPrincipalKey makes the five listed columns an alternate key, which EF Core
                // backs with a unique constraint on the principal side. The columns pair by
                // position: RclOsmSerie to SmmOsmSerie, RclOsm to SmmOsm, RclSmm to SmmNum,
                // RclTpcod to SmmTpcod and RclCod to SmmCod. The first three are the same columns
                // as in rcl_osm_fk, so both links always share those values.
                entity.HasOne(d => d.SmmNavigation).WithMany(p => p.RclSmmNavigations)
                    .HasPrincipalKey(p => new { p.SmmOsmSerie, p.SmmOsm, p.SmmNum, p.SmmTpcod, p.SmmCod })
                    .HasForeignKey(d => new { d.RclOsmSerie, d.RclOsm, d.RclSmm, d.RclTpcod, d.RclCod })
                    .HasConstraintName("rcl_smm_fk");

                // The patient foreign key is named "rcl_pac_fk", apart from the primary key's
                // "rcl_pk", since some providers reject two constraints with one name.
                entity.HasOne(d => d.RclPacNavigation).WithMany(p => p.Rcls)
                    .HasForeignKey(d => d.RclPac)
                    .HasConstraintName("rcl_pac_fk");
            });
        }
    }
}
