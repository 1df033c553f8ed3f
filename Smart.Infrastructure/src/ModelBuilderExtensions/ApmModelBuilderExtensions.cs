/*
 * Maps the Apm entity to the "apm" table for Entity Framework Core, with a composite key, one
 * named index and a column name, length and type for each property. Both ConfigureApm overloads
 * forward to Configure, and the parameterless one passes the string "image". Callers run one of
 * these on the ModelBuilder while the model is being built, and the settings are gathered per
 * property, so the order of the calls inside the lambda does not change the result.
 */
using Microsoft.EntityFrameworkCore;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class ApmModelBuilderExtensions
{
    /// <summary>
    /// Forwards to Configure with "image" as tipoBinario, for callers that have no value of their
    /// own to supply.
    /// </summary>
    public static void ConfigureApm(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureApm(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Registers every Apm mapping in one Entity call. Calling it twice on the same builder
    /// reapplies the same settings to the same entity.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Domain.Entities.Apm>(entity =>
        {
            // The key columns follow the order of the anonymous type: ApmPac, then ApmHsp, then
            // ApmNum. HasName gives the primary key constraint the name pk_apm.
            entity.HasKey(e => new { e.ApmPac, e.ApmHsp, e.ApmNum })
                .HasName("pk_apm");
            // These column names are upper case, while the mappings from ApmPac onward are lower
            // case. Each string is used as the column name exactly as written.
            entity.Property(e => e.ApmCnv).HasColumnName("APM_CNV");
            entity.Property(e => e.ApmUsu).HasColumnName("APM_USU");
            entity.Property(e => e.ApmCod).HasColumnName("APM_COD");
            entity.Property(e => e.ApmBmo).HasColumnName("APM_BMO");
            entity.Property(e => e.ApmDthrSaida).HasColumnName("APM_DTHR_SAIDA");
            entity.Property(e => e.ApmPsvCod).HasColumnName("APM_PSV_COD");
            entity.Property(e => e.ApmStatus).HasColumnName("APM_STATUS");
            entity.Property(e => e.ApmStatusLib).HasColumnName("APM_STATUS_LIB");
            entity.Property(e => e.ApmExibir).HasColumnName("APM_EXIBIR");
            entity.Property(e => e.ApmForma).HasColumnName("APM_FORMA");
            entity.Property(e => e.ApmProtocolo).HasColumnName("APM_PROTOCOLO");
            entity.Property(e => e.ApmIP).HasColumnName("APM_IP");
            entity.Property(e => e.ApmTipoIntervencao).HasColumnName("APM_TIPO_INTERVENCAO");
            entity.Property(e => e.ApmPsv).HasColumnName("APM_PSV");
            entity.Property(e => e.ApmPcr).HasColumnName("APM_PCR");

            // Placing ToTable after the property mappings is fine, because the builder applies
            // table and column settings together when the model is finalized.
            entity.ToTable("apm");

            // The index is not unique and is named apm_pac_dt_idx. Its columns are ordered ApmPac
            // first, then ApmDthr.
            entity.HasIndex(e => new { e.ApmPac, e.ApmDthr }, "apm_pac_dt_idx");

            // These three properties form the key set above. Their column names are given here,
            // separately from the HasKey call.
            entity.Property(e => e.ApmPac).HasColumnName("apm_pac");
            entity.Property(e => e.ApmHsp).HasColumnName("apm_hsp");
            entity.Property(e => e.ApmNum).HasColumnName("apm_num");
            // When an inserted row leaves this string at null, its CLR default, EF Core omits the
            // column from the insert and the database default "N" fills it.
            entity.Property(e => e.ApmAguardandoAprovacao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasDefaultValue("N")
                .HasColumnName("apm_aguardando_aprovacao");
            // The pattern here (max length 1, non-Unicode, fixed length) maps to a single-byte
            // fixed char column rather than a national or variable type.
            entity.Property(e => e.ApmArea)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("apm_area");
            entity.Property(e => e.ApmCdgNum).HasColumnName("apm_cdg_num");
            entity.Property(e => e.ApmCdgSerie).HasColumnName("apm_cdg_serie");
            entity.Property(e => e.ApmCodIntegraNexodata).HasColumnName("apm_cod_integra_nexodata");
            // Unlike the apm_area mapping above, this column has no IsFixedLength, so it maps to a
            // variable-length non-Unicode column of at most 1 character.
            entity.Property(e => e.ApmDelLogica)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("apm_del_logica");
            entity.Property(e => e.ApmDestaque)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("apm_destaque");
            entity.Property(e => e.ApmDthr).HasColumnName("apm_dthr");
            entity.Property(e => e.ApmDthrAprovacao).HasColumnName("apm_dthr_aprovacao");
            entity.Property(e => e.ApmDthrAtual).HasColumnName("apm_dthr_atual");
            entity.Property(e => e.ApmDthrDigit).HasColumnName("apm_dthr_digit");
            entity.Property(e => e.ApmDthrRegIndVerao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("apm_dthr_reg_ind_verao");
            // The UTC text columns (apm_dthr_reg_utc, apm_utc, apm_utc_aprovacao, apm_utc_digit)
            // each allow up to 15 non-Unicode characters.
            entity.Property(e => e.ApmDthrRegUtc)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("apm_dthr_reg_utc");
            entity.Property(e => e.ApmIdNexodata)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("apm_id_nexodata");
            entity.Property(e => e.ApmIndAss)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("apm_ind_ass");
            entity.Property(e => e.ApmIndImp)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("apm_ind_imp");
            entity.Property(e => e.ApmIndVerao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("apm_ind_verao");
            entity.Property(e => e.ApmIndVeraoDigit)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("apm_ind_verao_digit");
            entity.Property(e => e.ApmInfMedicamentosUso)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("apm_inf_medicamentos_uso");
            entity.Property(e => e.ApmMed).HasColumnName("apm_med");
            entity.Property(e => e.ApmMedAss).HasColumnName("apm_med_ass");
            entity.Property(e => e.ApmObs)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("apm_obs");
            entity.Property(e => e.ApmPacVersao).HasColumnName("apm_pac_versao");
            entity.Property(e => e.ApmPsvVersao).HasColumnName("apm_psv_versao");
            // decimal(6, 0) holds whole numbers only, up to six digits, so at most 999999 in
            // either sign.
            entity.Property(e => e.ApmQtDias)
                .HasColumnType("decimal(6, 0)")
                .HasColumnName("apm_qt_dias");
            entity.Property(e => e.ApmSmaNum).HasColumnName("apm_sma_num");
            entity.Property(e => e.ApmSmaNumIni).HasColumnName("apm_sma_num_ini");
            entity.Property(e => e.ApmSmaSerie).HasColumnName("apm_sma_serie");
            entity.Property(e => e.ApmSmaSerieIni).HasColumnName("apm_sma_serie_ini");
            entity.Property(e => e.ApmTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("apm_tipo");
            // This column is variable length, at most 10 characters, while the login column below
            // is fixed length.
            entity.Property(e => e.ApmUsrAprovacao)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("apm_usr_aprovacao");
            // As a fixed-length column of 10, a 3-character login is stored padded with 7 trailing
            // spaces on databases that pad char columns.
            entity.Property(e => e.ApmUsrLogin)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("apm_usr_login");
            entity.Property(e => e.ApmUtc)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("apm_utc");
            entity.Property(e => e.ApmUtcAprovacao)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("apm_utc_aprovacao");
            entity.Property(e => e.ApmUtcDigit)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("apm_utc_digit");
            // This column is the longest of the UTC text columns, allowing up to 30 non-Unicode
            // characters.
            entity.Property(e => e.ApmUtcIso)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("apm_utc_iso");
        });
    }
}
