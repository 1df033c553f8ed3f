/*
 * Maps the Psc entity class onto the psc table for Entity Framework Core: the table name, a
 * four-column primary key, one secondary index, every column name, text length, fixed-length and
 * non-Unicode settings, decimal precisions, one database default and seven foreign-key
 * relationships. Both ConfigurePsc overloads end in Configure, so the whole mapping sits in a
 * single Entity<Psc> call. It has to run while the ModelBuilder is still being built, because EF
 * Core builds the model once and reuses it afterwards.
 */
using Microsoft.EntityFrameworkCore;

namespace Smart.Database.ModelBuilderExtensions;

/// <summary>
/// Extensões para configuração do modelo da entidade Psc
/// </summary>
public static class PscModelBuilderExtensions
{
    /// <summary>
    /// Configura a entidade Psc no ModelBuilder (overload com tipo padrão)
    /// </summary>
    /// <param name="modelBuilder">Construtor do modelo</param>
    public static void ConfigurePsc(this ModelBuilder modelBuilder)
    {
        // Forwards to Configure with the literal "image" as tipoBinario, so callers with no value
        // of their own get the same Psc mapping as the two-argument overload.
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Configura a entidade Psc no ModelBuilder com tipo específico
    /// </summary>
    /// <param name="modelBuilder">Construtor do modelo</param>
    /// <param name="tipoBinario">Tipo de binário</param>
    public static void ConfigurePsc(this ModelBuilder modelBuilder, string tipoBinario)
    {
        // Passes tipoBinario through unchanged; this overload and the one above differ only in
        // where that string comes from.
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Configura a entidade Psc no ModelBuilder
    /// </summary>
    /// <param name="modelBuilder">Construtor do modelo</param>
    /// <param name="tipoBinario">Tipo de binário</param>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        // Everything for Psc is registered inside this one builder callback. Calling
        // Entity<Models.Psc> again elsewhere would apply to the same entity type, and later
        // settings there would override these.
        modelBuilder.Entity<Models.Psc>(entity =>
        {
            // The key is the combination of four columns, in this order, with the constraint named
            // pk_psc. Rows that share PscPac, PscHsp and PscNum but have different PscAsc values
            // are distinct rows. Changing any one of the four properties changes the row's
            // identity, which EF Core does not allow on a tracked entity.
            entity.HasKey(e => new { e.PscPac, e.PscHsp, e.PscNum, e.PscAsc }).HasName("pk_psc");

            // Table name mapping; without it EF Core would derive the table name from the DbSet or
            // class name by convention.
            entity.ToTable("psc");

            // A non-unique index named psc_num_manut_idx, because IsUnique is not called. It
            // starts with the same two columns as the primary key, so it serves lookups by PscPac
            // and PscHsp together with PscNumManut.
            entity.HasIndex(e => new { e.PscPac, e.PscHsp, e.PscNumManut }, "psc_num_manut_idx");

            // The key columns only get names here; their store types come from the CLR property
            // types by the provider's conventions.
            entity.Property(e => e.PscPac).HasColumnName("psc_pac");
            entity.Property(e => e.PscHsp).HasColumnName("psc_hsp");
            entity.Property(e => e.PscNum).HasColumnName("psc_num");
            entity.Property(e => e.PscAsc).HasColumnName("psc_asc");
            // MaxLength with IsFixedLength and IsUnicode(false) gives a fixed-width, single-byte
            // column of 10 characters. In databases that pad fixed-width text, a shorter value
            // such as "abc" reads back with seven trailing spaces, so code comparing these values
            // must allow for the padding.
            entity.Property(e => e.PscAdmUsrLogin)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_adm_usr_login");
            entity.Property(e => e.PscAdp)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_adp");
            // With HasDefaultValue, EF Core leaves this property out of the INSERT when it holds
            // its CLR default (null for a string), and the database stores "N". So a new row saved
            // with null reads back as "N", not null. The column holds one character but is
            // variable-length, unlike the fixed-length single-character flags below.
            entity.Property(e => e.PscAguardandoAprovacao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasDefaultValue("N")
                .HasColumnName("psc_aguardando_aprovacao");
            entity.Property(e => e.PscAlergMtrId).HasColumnName("psc_alerg_mtr_id");
            entity.Property(e => e.PscApm).HasColumnName("psc_apm");
            entity.Property(e => e.PscApm2).HasColumnName("psc_apm2");
            entity.Property(e => e.PscBulDiluente)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_bul_diluente");
            // Variable-length, non-Unicode text of up to 255 characters, so no padding is added.
            entity.Property(e => e.PscCalendario)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("psc_calendario");
            entity.Property(e => e.PscCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_cod");
            entity.Property(e => e.PscCodIntegraNexodata).HasColumnName("psc_cod_integra_nexodata");
            // The start date is stored as three separate day, month and year columns; nothing here
            // ties them into a single date value.
            entity.Property(e => e.PscDataInicioDd).HasColumnName("psc_data_inicio_dd");
            entity.Property(e => e.PscDataInicioMm).HasColumnName("psc_data_inicio_mm");
            entity.Property(e => e.PscDataInicioYyyy).HasColumnName("psc_data_inicio_yyyy");
            entity.Property(e => e.PscDelLogica)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("psc_del_logica");
            entity.Property(e => e.PscDescr)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("psc_descr");
            entity.Property(e => e.PscDestaque)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_destaque");
            // No column type is given for these properties, so the store type follows from each
            // property's CLR type by convention.
            entity.Property(e => e.PscDhSuspenso).HasColumnName("psc_dh_suspenso");
            entity.Property(e => e.PscDhat).HasColumnName("psc_dhat");
            entity.Property(e => e.PscDhini).HasColumnName("psc_dhini");
            entity.Property(e => e.PscDhini0).HasColumnName("psc_dhini0");
            // Precision 8 with scale 0 allows only whole numbers of up to eight digits, so
            // 99,999,999 is the largest value that fits; fractional input does not survive a save.
            entity.Property(e => e.PscDiluenteQt)
                .HasColumnType("decimal(8, 0)")
                .HasColumnName("psc_diluente_qt");
            entity.Property(e => e.PscDiluenteUnid)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_diluente_unid");
            entity.Property(e => e.PscDose)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("psc_dose");
            entity.Property(e => e.PscDoseCalc)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("psc_dose_calc");
            entity.Property(e => e.PscDoseMtrId).HasColumnName("psc_dose_mtr_id");
            entity.Property(e => e.PscDthrAprovacao).HasColumnName("psc_dthr_aprovacao");
            entity.Property(e => e.PscDthrCancelamento).HasColumnName("psc_dthr_cancelamento");
            entity.Property(e => e.PscDuplicMtrId).HasColumnName("psc_duplic_mtr_id");
            entity.Property(e => e.PscDurTrat).HasColumnName("psc_dur_trat");
            entity.Property(e => e.PscDuracao).HasColumnName("psc_duracao");
            entity.Property(e => e.PscFormaFarmaceutica)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_forma_farmaceutica");
            entity.Property(e => e.PscHorAplic)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("psc_hor_aplic");
            entity.Property(e => e.PscHorAplicDthr)
                .HasColumnName("psc_hor_aplic_dthr");
            entity.Property(e => e.PscHorAplicForaPadrao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_hor_aplic_fora_padrao");
            entity.Property(e => e.PscHorAplicUsr)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_hor_aplic_usr");
            entity.Property(e => e.PscIndAdministrado)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_ind_administrado");
            entity.Property(e => e.PscIndLancUrg)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_ind_lanc_urg");
            entity.Property(e => e.PscIndProprio)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_ind_proprio");
            entity.Property(e => e.PscIndRelatAlta)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_ind_relat_alta");
            entity.Property(e => e.PscIndSma)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_ind_sma");
            entity.Property(e => e.PscIndUsoCont)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_ind_uso_cont");
            entity.Property(e => e.PscIndVerao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_ind_verao");
            entity.Property(e => e.PscInfMedicamentosUso)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_inf_medicamentos_uso");
            // Plain name mappings like this one rely on conventions for type, length and
            // nullability.
            entity.Property(e => e.PscInterMtrId).HasColumnName("psc_inter_mtr_id");
            entity.Property(e => e.PscJustifLanc)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("psc_justif_lanc");
            entity.Property(e => e.PscJustifLancUrg)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("psc_justif_lanc_urg");
            entity.Property(e => e.PscJustifRetroativa)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("psc_justif_retroativa");
            entity.Property(e => e.PscJustifSuspensao)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("psc_justif_suspensao");
            entity.Property(e => e.PscMed).HasColumnName("psc_med");
            entity.Property(e => e.PscMed2).HasColumnName("psc_med2");
            entity.Property(e => e.PscMedAss1).HasColumnName("psc_med_ass_1");
            entity.Property(e => e.PscMedAss2).HasColumnName("psc_med_ass_2");
            entity.Property(e => e.PscModo)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_modo");
            // With no HasMaxLength, the provider maps this text to its maximum-size non-Unicode
            // type, which has no fixed character limit.
            entity.Property(e => e.PscMotivoCancelamento)
                .IsUnicode(false)
                .HasColumnName("psc_motivo_cancelamento");
            // PscNumManut is also the third column of psc_num_manut_idx, so renaming this column
            // means changing that index as well.
            entity.Property(e => e.PscNumManut).HasColumnName("psc_num_manut");
            entity.Property(e => e.PscNumPai).HasColumnName("psc_num_pai");
            entity.Property(e => e.PscObs)
                .IsUnicode(false)
                .HasColumnName("psc_obs");
            entity.Property(e => e.PscObs2)
                .HasMaxLength(200)
                .IsUnicode(false)
                .HasColumnName("psc_obs2");
            entity.Property(e => e.PscObsRelatAlta)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("psc_obs_relat_alta");
            entity.Property(e => e.PscOrdem).HasColumnName("psc_ordem");
            entity.Property(e => e.PscPrazoUso)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_prazo_uso");
            // PscQCiclo gets only a column name, while PscQCiclos next to it has an explicit
            // decimal(6, 0) type; the two are separate columns with different store types.
            entity.Property(e => e.PscQCiclo).HasColumnName("psc_q_ciclo");
            // Precision 6 with scale 0 allows whole numbers up to 999,999; the same type is used
            // for PscQDuracao and PscQIntervalo.
            entity.Property(e => e.PscQCiclos)
                .HasColumnType("decimal(6, 0)")
                .HasColumnName("psc_q_ciclos");
            entity.Property(e => e.PscQCidCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_q_cid_cod");
            entity.Property(e => e.PscQCidCodSistema)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_q_cid_cod_sistema");
            entity.Property(e => e.PscQCidTip)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_q_cid_tip");
            entity.Property(e => e.PscQCidTipSistema)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_q_cid_tip_sistema");
            entity.Property(e => e.PscQCnvCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_q_cnv_cod");
            entity.Property(e => e.PscQDia).HasColumnName("psc_q_dia");
            entity.Property(e => e.PscQDtDiaBase).HasColumnName("psc_q_dt_dia_base");
            entity.Property(e => e.PscQDuracao)
                .HasColumnType("decimal(6, 0)")
                .HasColumnName("psc_q_duracao");
            entity.Property(e => e.PscQEcog)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_q_ecog");
            entity.Property(e => e.PscQEstadio)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_q_estadio");
            entity.Property(e => e.PscQIndEstadioProv)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_q_ind_estadio_prov");
            entity.Property(e => e.PscQIntervalo)
                .HasColumnType("decimal(6, 0)")
                .HasColumnName("psc_q_intervalo");
            entity.Property(e => e.PscQPsvAssist).HasColumnName("psc_q_psv_assist");
            entity.Property(e => e.PscQQmodCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_q_qmod_cod");
            entity.Property(e => e.PscQQobjCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_q_qobj_cod");
            entity.Property(e => e.PscQScoId).HasColumnName("psc_q_sco_id");
            entity.Property(e => e.PscQtd)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_qtd");
            entity.Property(e => e.PscQtdMtrId).HasColumnName("psc_qtd_mtr_id");
            // Precision 20 with scale 10 keeps ten digits before and ten after the decimal point.
            // For example, 1.2345678901 fits exactly, while an eleventh fractional digit is
            // rounded off by the database.
            entity.Property(e => e.PscResCreat)
                .HasColumnType("decimal(20, 10)")
                .HasColumnName("psc_res_creat");
            entity.Property(e => e.PscSmaNum).HasColumnName("psc_sma_num");
            entity.Property(e => e.PscSmaSerie).HasColumnName("psc_sma_serie");
            entity.Property(e => e.PscStat)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_stat");
            entity.Property(e => e.PscSupCorp)
                .HasColumnType("decimal(20, 10)")
                .HasColumnName("psc_sup_corp");
            entity.Property(e => e.PscTip)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_tip");
            // Like PscObs and PscMotivoCancelamento, this column has no length limit, so long free
            // text is not cut off at a fixed size.
            entity.Property(e => e.PscTxt)
                .IsUnicode(false)
                .HasColumnName("psc_txt");
            entity.Property(e => e.PscTxtResumido)
                .IsUnicode(false)
                .HasColumnName("psc_txt_resumido");
            entity.Property(e => e.PscUnid)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_unid");
            entity.Property(e => e.PscUnidqt)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_unidqt");
            entity.Property(e => e.PscUso)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_uso");
            // Unlike PscAdmUsrLogin and PscHorAplicUsr, which are fixed-length, this 10-character
            // column is variable-length, so the same login text is stored without trailing padding
            // here.
            entity.Property(e => e.PscUsrAprovacao)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("psc_usr_aprovacao");
            entity.Property(e => e.PscUsrCancelamento)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("psc_usr_cancelamento");
            entity.Property(e => e.PscUsrSuspensao)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("psc_usr_suspensao");
            // The UTC-named columns have different maximum lengths (20, 15, 30 and 30), so a value
            // that fits one may be too long for another.
            entity.Property(e => e.PscUtc)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("psc_utc");
            entity.Property(e => e.PscUtcAprovacao)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("psc_utc_aprovacao");
            entity.Property(e => e.PscUtcCancelamento)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("psc_utc_cancelamento");
            entity.Property(e => e.PscUtcSuspensao)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("psc_utc_suspensao");
            // The lengths of foreign-key columns such as PscVia, PscUso, PscUnid and PscCod must
            // stay compatible with the principal keys they reference in the relationships below.
            entity.Property(e => e.PscVia)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psc_via");

            // Each relationship ties a foreign-key property on Psc to a navigation and names the
            // constraint. Whether the relationship is required or optional follows from the
            // nullability of the foreign-key property, because IsRequired is not called.
            entity.HasOne(d => d.PscCodNavigation).WithMany(p => p.Pscs)
                .HasForeignKey(d => d.PscCod)
                .HasConstraintName("psc_bul_fk");

            // Each navigation is paired with its own inverse collection, so every foreign key is
            // bound to a specific collection instead of EF Core pairing navigations by convention.
            entity.HasOne(d => d.PscDiluenteUn).WithMany(p => p.PscPscDiluenteUns)
                .HasForeignKey(d => d.PscDiluenteUnid)
                .HasConstraintName("psc_bun_dil_fk");

            entity.HasOne(d => d.PscUn).WithMany(p => p.PscPscUns)
                .HasForeignKey(d => d.PscUnid)
                .HasConstraintName("psc_bun_fk");

            entity.HasOne(d => d.PscUnidqtNavigation).WithMany(p => p.PscPscUnidqtNavigations)
                .HasForeignKey(d => d.PscUnidqt)
                .HasConstraintName("psc_bun_fk_2");

            // Several relationships use the collection name Pscs, but on different navigation
            // types, so each principal has its own Pscs collection.
            entity.HasOne(d => d.PscUsoNavigation).WithMany(p => p.Pscs)
                .HasForeignKey(d => d.PscUso)
                .HasConstraintName("psc_bus_fk");

            entity.HasOne(d => d.PscViaNavigation).WithMany(p => p.Pscs)
                .HasForeignKey(d => d.PscVia)
                .HasConstraintName("psc_bvi_fk");

            // A three-part foreign key that reuses PscPac and PscHsp from the primary key. For
            // example, a row with PscPac 5, PscHsp 2 and PscApm 7 references the Apm whose key is
            // (5, 2, 7). Its properties must match that principal key in count, order and type.
            entity.HasOne(d => d.Apm).WithMany(p => p.Pscs)
                .HasForeignKey(d => new { d.PscPac, d.PscHsp, d.PscApm })
                .HasConstraintName("psc_apm_fk");
        });
    }
}
