/*
 * Maps the Pex entity onto the PEX table through the Entity Framework Core fluent API: table name,
 * a two-column primary key, one named index, and the column name, store type, length, Unicode
 * setting and default of each mapped property. Both ConfigurePex overloads forward to Configure,
 * which registers everything inside a single Entity<Pex> callback, so a caller needs only one of
 * them while the context builds its model. The calls inside the callback all target the same
 * builder and can appear in any order. Nothing touches the database until the model is used for
 * queries, saves or migrations.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

/// <summary>
/// Métodos de extensão para configuração do model do Entity Framework.
/// </summary>
public static class PexModelBuilderExtensions
{
    /// <summary>
    /// Parameterless entry point: it supplies the fixed text "image" as the tipoBinario argument
    /// and leaves all mapping to Configure.
    /// </summary>
    public static void ConfigurePex(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Passes the caller's tipoBinario string through unchanged. Routing both overloads to
    /// Configure keeps a single copy of the mapping, so a column change made there reaches callers
    /// of either overload.
    /// </summary>
    public static void ConfigurePex(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Registers the whole Pex mapping on the given builder. Calling it twice on the same builder
    /// reapplies the same settings to the one Pex entity type rather than adding a second one,
    /// because Entity&lt;Pex&gt; returns the existing configuration for that type.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        // EF Core builds the model once per context type and caches it, so edits here take effect
        // only after the application restarts. Migrations pick them up as schema differences.
        modelBuilder.Entity<Pex>(entity =>
        {
            // The key is composite, so a row is identified by PexPac and PexDthr together. For
            // example, PexPac 10 at 08:00 and PexPac 10 at 09:00 can coexist, but a second row for
            // PexPac 10 at 08:00 violates pk_pex. Find and other key lookups need both values, in
            // this order.
            entity.HasKey(e => new { e.PexPac, e.PexDthr }).HasName("pk_pex");
            // Only the column name is set for properties like these. Their store type and
            // nullability come from the CLR property type through EF Core conventions.
            entity.Property(e => e.PexCnvCod).HasColumnName("PEX_CNV_COD");
            entity.Property(e => e.PexPathPsv).HasColumnName("PEX_PATH_PSV");
            entity.Property(e => e.PexSolic).HasColumnName("PEX_SOLIC");
            entity.Property(e => e.PexTpatd).HasColumnName("PEX_TPATD");
            entity.Property(e => e.PexPrior).HasColumnName("PEX_PRIOR");
            entity.Property(e => e.PexLocInternacao).HasColumnName("PEX_LOC_INTERNACAO");
            entity.Property(e => e.PexSetorSol).HasColumnName("PEX_SETOR_SOL");

            // Explicit table name. Without it, EF Core would derive the table name from the DbSet
            // property or the entity class, which need not be PEX.
            entity.ToTable("PEX");

            // Non-unique index named pex_osm_idx over PexOsmSerie and then PexOsmNum. Because
            // IsUnique is not called, several rows may share the same pair. Column order matters
            // to the database: a filter on PexOsmSerie alone can use this index, but one on
            // PexOsmNum alone generally cannot.
            entity.HasIndex(e => new { e.PexOsmSerie, e.PexOsmNum }, "pex_osm_idx");

            entity.Property(e => e.PexPac).HasColumnName("PEX_PAC");
            // This key column is pinned to the datetime store type instead of the provider's
            // default date-time type, so migrations emit exactly this column type.
            entity.Property(e => e.PexDthr)
                .HasColumnType("datetime")
                .HasColumnName("PEX_DTHR");
            entity.Property(e => e.PexAgmPrxId).HasColumnName("PEX_AGM_PRX_ID");
            // HasDefaultValue sets a database default of "N". When the property is null on insert,
            // EF Core omits the column and the database fills in "N"; any non-null value set in
            // code is sent as it is. Length 1 with IsUnicode(false) gives a one-character,
            // non-Unicode, variable-length column.
            entity.Property(e => e.PexAguardandoAprovacao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasDefaultValue("N")
                .HasColumnName("pex_aguardando_aprovacao");
            entity.Property(e => e.PexApm).HasColumnName("PEX_APM");
            entity.Property(e => e.PexCdgNum).HasColumnName("PEX_CDG_NUM");
            entity.Property(e => e.PexCdgSerie).HasColumnName("PEX_CDG_SERIE");
            // The four Cid columns share one shape: fixed length 8 and non-Unicode. A fixed-length
            // column pads shorter values with trailing spaces, so a five-character value is stored
            // as five characters plus three spaces and may come back padded, which matters for
            // equality checks in code.
            entity.Property(e => e.PexCid)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PEX_CID");
            entity.Property(e => e.PexCid2)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PEX_CID_2");
            entity.Property(e => e.PexCid3)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PEX_CID_3");
            // This has the same shape as the other Cid columns, but the name is lowercase with no
            // underscore before the digit, unlike PEX_CID_2 and PEX_CID_3. Names here are passed
            // verbatim, so each must match the table's column exactly as spelled.
            entity.Property(e => e.PexCid4)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pex_cid4");
            // Variable-length, non-Unicode column capped at 40 characters. EF Core does not check
            // MaxLength before saving, so a longer string is sent as it is and any enforcement of
            // the limit happens in the database.
            entity.Property(e => e.PexCirurgia)
                .HasMaxLength(40)
                .IsUnicode(false)
                .HasColumnName("pex_cirurgia");
            entity.Property(e => e.PexCodExterno)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("PEX_COD_EXTERNO");
            entity.Property(e => e.PexCodIntegraNexodata).HasColumnName("pex_cod_integra_nexodata");
            entity.Property(e => e.PexContador).HasColumnName("pex_contador");
            entity.Property(e => e.PexCvcNum).HasColumnName("PEX_CVC_NUM");
            entity.Property(e => e.PexCvcSerie).HasColumnName("PEX_CVC_SERIE");
            entity.Property(e => e.PexDataDagnosticoRadio)
                .HasColumnType("datetime")
                .HasColumnName("pex_data_dagnostico_radio");
            entity.Property(e => e.PexDataUltimAplic)
                .HasColumnType("datetime")
                .HasColumnName("pex_data_ultim_aplic");
            entity.Property(e => e.PexDataUltimCirurg)
                .HasColumnType("datetime")
                .HasColumnName("pex_data_ultim_cirurg");
            entity.Property(e => e.PexDelDthr)
                .HasColumnType("datetime")
                .HasColumnName("PEX_DEL_DTHR");
            // This column combines the "N" default with fixed length 1. The mapping adds no query
            // filter on it, so the mapping by itself does not hide rows whose value differs from
            // "N".
            entity.Property(e => e.PexDelLogica)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("PEX_DEL_LOGICA");
            entity.Property(e => e.PexDelMotivo)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("PEX_DEL_MOTIVO");
            // Fixed length 10, so logins shorter than 10 characters are space-padded.
            // PexUsrAprovacao below has the same length but is variable-length, so the same login
            // can be stored differently in the two columns.
            entity.Property(e => e.PexDelUsrLogin)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PEX_DEL_USR_LOGIN");
            entity.Property(e => e.PexDiagImagem)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pex_diag_imagem");
            entity.Property(e => e.PexDoseDiaria).HasColumnName("pex_dose_diaria");
            entity.Property(e => e.PexDoseTotal).HasColumnName("pex_dose_total");
            entity.Property(e => e.PexDtProvAdd)
                .HasColumnType("datetime")
                .HasColumnName("PEX_DT_PROV_ADD");
            entity.Property(e => e.PexDthrAgdRadio)
                .HasColumnType("datetime")
                .HasColumnName("pex_dthr_agd_radio");
            entity.Property(e => e.PexDthrAgenda)
                .HasColumnType("datetime")
                .HasColumnName("PEX_DTHR_AGENDA");
            entity.Property(e => e.PexDthrAgendamento)
                .HasColumnType("datetime")
                .HasColumnName("pex_dthr_agendamento");
            entity.Property(e => e.PexDthrAprovacao)
                .HasColumnType("datetime")
                .HasColumnName("pex_dthr_aprovacao");
            entity.Property(e => e.PexDthrDigit)
                .HasColumnType("datetime")
                .HasColumnName("PEX_DTHR_DIGIT");
            entity.Property(e => e.PexDthrRegIndVerao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("PEX_DTHR_REG_IND_VERAO");
            // Stored as 15-character, variable-length, non-Unicode text rather than a date type.
            // The mapping imposes no format, so whatever text the application writes is kept as it
            // is, up to 15 characters.
            entity.Property(e => e.PexDthrRegUtc)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("PEX_DTHR_REG_UTC");
            entity.Property(e => e.PexEcog)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pex_ecog");
            entity.Property(e => e.PexEmpcodoperExec)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("PEX_EMPCODOPER_EXEC");
            entity.Property(e => e.PexEmpnomeExec)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("PEX_EMPNOME_EXEC");
            entity.Property(e => e.PexEmpnomeSolic)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("PEX_EMPNOME_SOLIC");
            entity.Property(e => e.PexEscalaDoenca)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PEX_ESCALA_DOENCA");
            entity.Property(e => e.PexEspPref)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pex_esp_pref");
            entity.Property(e => e.PexEstadiamento)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pex_estadiamento");
            entity.Property(e => e.PexFinalidade)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pex_finalidade");
            // Uses the explicit text column type instead of a length-limited string, so no
            // MaxLength cap applies in the model. PexObs and PexTissObs use the same type.
            entity.Property(e => e.PexForaRondaJustific)
                .HasColumnType("text")
                .HasColumnName("PEX_FORA_RONDA_JUSTIFIC");
            entity.Property(e => e.PexFundamentoNeo)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("pex_fundamento_neo");
            entity.Property(e => e.PexHipoteseNeo)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("pex_hipotese_neo");
            entity.Property(e => e.PexHsp).HasColumnName("PEX_HSP");
            entity.Property(e => e.PexId).HasColumnName("PEX_ID");
            entity.Property(e => e.PexImportUsiLogin)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("PEX_IMPORT_USI_LOGIN");
            entity.Property(e => e.PexIndAss)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PEX_IND_ASS");
            entity.Property(e => e.PexIndCirurgia)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("PEX_IND_CIRURGIA");
            entity.Property(e => e.PexIndLea)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("PEX_IND_LEA");
            entity.Property(e => e.PexIndUrg)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pex_ind_urg");
            entity.Property(e => e.PexIndVerao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pex_ind_verao");
            entity.Property(e => e.PexIndVeraoDigit)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("PEX_IND_VERAO_DIGIT");
            // No HasMaxLength here, so with IsUnicode(false) the provider chooses its unbounded
            // non-Unicode string type. The other PexIpsemg columns without a length follow the
            // same rule, while those with HasMaxLength(1) are one-character columns.
            entity.Property(e => e.PexIpsemgExamesRealizados)
                .IsUnicode(false)
                .HasColumnName("PEX_IPSEMG_EXAMES_REALIZADOS");
            entity.Property(e => e.PexIpsemgFinalidade)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("PEX_IPSEMG_FINALIDADE");
            entity.Property(e => e.PexIpsemgFundamento)
                .IsUnicode(false)
                .HasColumnName("PEX_IPSEMG_FUNDAMENTO");
            entity.Property(e => e.PexIpsemgHipoteseDiag)
                .IsUnicode(false)
                .HasColumnName("PEX_IPSEMG_HIPOTESE_DIAG");
            entity.Property(e => e.PexIpsemgJustificativa)
                .IsUnicode(false)
                .HasColumnName("PEX_IPSEMG_JUSTIFICATIVA");
            entity.Property(e => e.PexIpsemgPsv)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("PEX_IPSEMG_PSV");
            entity.Property(e => e.PexIpsemgTipoExame)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("PEX_IPSEMG_TIPO_EXAME");
            entity.Property(e => e.PexJustifRetroativa)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("pex_justif_retroativa");
            entity.Property(e => e.PexJustificativaNeo)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("pex_justificativa_neo");
            entity.Property(e => e.PexMed).HasColumnName("PEX_MED");
            entity.Property(e => e.PexMedicoQuadroNeo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pex_medico_quadro_neo");
            entity.Property(e => e.PexNumCampos).HasColumnName("pex_num_campos");
            entity.Property(e => e.PexNumDias).HasColumnName("pex_num_dias");
            entity.Property(e => e.PexObs)
                .HasColumnType("text")
                .HasColumnName("PEX_OBS");
            entity.Property(e => e.PexOsmNum).HasColumnName("PEX_OSM_NUM");
            entity.Property(e => e.PexOsmSerie).HasColumnName("PEX_OSM_SERIE");
            entity.Property(e => e.PexPacVersao).HasColumnName("pex_pac_versao");
            entity.Property(e => e.PexPsvPref).HasColumnName("pex_psv_pref");
            entity.Property(e => e.PexPsvVersao).HasColumnName("pex_psv_versao");
            entity.Property(e => e.PexQuimioterapia)
                .HasMaxLength(40)
                .IsUnicode(false)
                .HasColumnName("pex_quimioterapia");
            entity.Property(e => e.PexRealizadosNeo)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("pex_realizados_neo");
            // Fixed length 5, so a code shorter than five characters is padded to five when
            // stored.
            entity.Property(e => e.PexTapCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pex_tap_cod");
            entity.Property(e => e.PexTempoDoenca).HasColumnName("PEX_TEMPO_DOENCA");
            entity.Property(e => e.PexTipoAcidente).HasColumnName("PEX_TIPO_ACIDENTE");
            entity.Property(e => e.PexTipoDoenca)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PEX_TIPO_DOENCA");
            entity.Property(e => e.PexTipoExameNeo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pex_tipo_exame_neo");
            entity.Property(e => e.PexTipoSaida)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PEX_TIPO_SAIDA");
            // This is the only default in the mapping that is not "N": rows inserted with this
            // property null get "E" from the database. An explicit value or a C# initializer on
            // the entity overrides it, because EF Core sends any non-null value.
            entity.Property(e => e.PexTissCarater)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("E")
                .HasColumnName("PEX_TISS_CARATER");
            entity.Property(e => e.PexTissGuia)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("PEX_TISS_GUIA");
            entity.Property(e => e.PexTissGuiaPrincipal)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("PEX_TISS_GUIA_PRINCIPAL");
            entity.Property(e => e.PexTissIntClincCir)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PEX_TISS_INT_CLINC_CIR");
            entity.Property(e => e.PexTissIntHosp)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PEX_TISS_INT_HOSP");
            entity.Property(e => e.PexTissObs)
                .HasColumnType("text")
                .HasColumnName("PEX_TISS_OBS");
            entity.Property(e => e.PexTissQtdDiarias).HasColumnName("PEX_TISS_QTD_DIARIAS");
            // Two-character fixed-length column, like PexTipoSaida, so a one-character value gains
            // one trailing space.
            entity.Property(e => e.PexTissTipoAtende)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PEX_TISS_TIPO_ATENDE");
            entity.Property(e => e.PexUltimaCirurgia)
                .HasColumnType("datetime")
                .HasColumnName("pex_ultima_cirurgia");
            entity.Property(e => e.PexUsoQuimio)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PEX_USO_QUIMIO");
            entity.Property(e => e.PexUsrAprovacao)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("pex_usr_aprovacao");
            entity.Property(e => e.PexUsrLogin)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PEX_USR_LOGIN");
            entity.Property(e => e.PexUtc)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("pex_utc");
            entity.Property(e => e.PexUtcAprovacao)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("pex_utc_aprovacao");
            entity.Property(e => e.PexUtcDigit)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("PEX_UTC_DIGIT");
            // This column allows 30 characters while the other Utc columns allow 15, so a value
            // copied from here into one of them can exceed the shorter limit.
            entity.Property(e => e.PexUtcIso)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("pex_utc_iso");
            // New Pex properties need an entry inside this callback whenever their column name or
            // store type differs from what EF Core conventions produce. Otherwise the convention's
            // name and type are used.
            entity.Property(e => e.PexPedMarc)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("pex_ped_marc");
        });
    }
}
