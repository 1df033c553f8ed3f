/*
 * Maps the Psc entity onto the psc table for Entity Framework Core. The mapping covers one
 * four-part primary key, one non-unique index, column names, text lengths, fixed-length and
 * non-Unicode flags, decimal precisions, one database default, one ignored member and seven
 * foreign-key relationships. Both ConfigurePsc overloads and a direct Configure call end in the
 * same Entity<Psc> lambda. The calls inside that lambda only record settings on the builder. Their
 * order therefore does not change the resulting model, and a later setting for the same property
 * replaces an earlier one.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class PscModelBuilderExtensions
{
    /// <summary>
    /// Parameterless overload: it passes the literal "image" as tipoBinario, so
    /// modelBuilder.ConfigurePsc() is the same as Configure(modelBuilder, "image").
    /// </summary>
    public static void ConfigurePsc(this ModelBuilder modelBuilder)
        => Configure(modelBuilder, "image");
    /// <summary>
    /// Passes a caller-chosen tipoBinario to Configure instead of the "image" literal; otherwise it
    /// behaves like the parameterless overload.
    /// </summary>
    public static void ConfigurePsc(this ModelBuilder modelBuilder,
        string tipoBinario)
        => Configure(modelBuilder, tipoBinario);

    /// <summary>
    /// Configure is also public and an extension method, so callers can use it directly. Calling it
    /// again on the same builder reapplies settings to the single Psc entity type that
    /// Entity&lt;Psc&gt; returns rather than creating a second mapping.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        // -- Table Psc mapping --
        modelBuilder.Entity<Psc>(entity =>
        {
            // The primary key is composite, and its column order is PscPac, PscHsp, PscNum,
            // PscAsc. Lookups by key, such as Find, must supply the four values in this order. Two
            // rows may share any three of these values but not all four, and the database
            // constraint is named pk_psc.
            entity.HasKey(e => new { e.PscPac, e.PscHsp, e.PscNum, e.PscAsc }).HasName("pk_psc");
            // This block of properties gets upper-case column names, while most of the table uses
            // lower case. EF Core writes each name exactly as given into SQL and migrations, so
            // whether an upper-case and a lower-case spelling reach the same column depends on the
            // database's identifier rules.
            entity.Property(e => e.PscPsv).HasColumnName("PSC_PSV");
            entity.Property(e => e.PscConc).HasColumnName("PSC_CONC");
            entity.Property(e => e.PscUnconc).HasColumnName("PSC_UNCONC");
            entity.Property(e => e.PscPoolDiluente).HasColumnName("PSC_POOL_DILUENTE");
            entity.Property(e => e.PscTesq).HasColumnName("PSC_TESQ");
            entity.Property(e => e.PscIntgts).HasColumnName("PSC_INTGTS");
            entity.Property(e => e.PscTinf).HasColumnName("PSC_TINF");
            entity.Property(e => e.PscVia2).HasColumnName("PSC_VIA2");
            entity.Property(e => e.PscDoseInf).HasColumnName("PSC_DOSE_INF");
            entity.Property(e => e.PscPsn).HasColumnName("PSC_PSN");
            entity.Property(e => e.PscObs1).HasColumnName("PSC_OBS1");
            entity.Property(e => e.PscOridOrg).HasColumnName("PSC_ORID_ORG");
            entity.Property(e => e.PscOridNum).HasColumnName("PSC_ORID_NUM");
            entity.Property(e => e.PscOridIte).HasColumnName("PSC_ORID_ITE");
            entity.Property(e => e.PscCodPsc).HasColumnName("PSC_COD_PSC");
            entity.Property(e => e.PscDesc).HasColumnName("PSC_DESC");
            entity.Property(e => e.PscApres).HasColumnName("PSC_APRES");
            entity.Property(e => e.PscUsoNaoPadronizado).HasColumnName("PSC_USO_NAO_PADRONIZADO");
            entity.Property(e => e.PscDvdCp).HasColumnName("PSC_DVD_CP");
            entity.Property(e => e.PscMatPadronizado).HasColumnName("PSC_MAT_PADRONIZADO");
            entity.Property(e => e.PscSoliNom).HasColumnName("PSC_SOLI_NOM");
            entity.Property(e => e.IsPrescrFeitaFarmacia).HasColumnName("IS_PRESCR_FEITA_FARMACIA");
            entity.Property(e => e.PscDataInt).HasColumnName("PSC_DATA_INT");
            // Composicoes is left out of the model entirely. EF Core neither reads nor writes it,
            // no column or relationship is created for it, and its value after a query is whatever
            // the entity class itself sets.
            entity.Ignore(e => e.Composicoes);
            entity.Property(e => e.PscDth).HasColumnName("PSC_DTH");
            entity.Property(e => e.PscNumRef).HasColumnName("PSC_NUM_REF");
            entity.Property(e => e.PscUsoVia).HasColumnName("PSC_USO_VIA");

            // ToTable sits in the middle of the lambda, which is harmless because the builder
            // applies table and column settings as one configuration regardless of call order.
            entity.ToTable("psc");

            // This index is not unique because IsUnique is not called, so several rows may share
            // the same PscPac, PscHsp and PscNumManut. Its first two columns repeat the leading
            // key columns, so queries filtering on those two plus PscNumManut can use it.
            entity.HasIndex(e => new { e.PscPac, e.PscHsp, e.PscNumManut }, "psc_num_manut_idx");

            // The four key properties get their column names here, after HasKey. This works
            // because HasKey only fixes which properties form the key, not their column names.
            entity.Property(e => e.PscPac).HasColumnName("psc_pac");
            entity.Property(e => e.PscHsp).HasColumnName("psc_hsp");
            entity.Property(e => e.PscNum).HasColumnName("psc_num");
            entity.Property(e => e.PscAsc).HasColumnName("psc_asc");
            // IsFixedLength together with HasMaxLength(10) and IsUnicode(false) produces a
            // fixed-width, single-byte text column of exactly 10 characters. On databases that pad
            // such columns, such as SQL Server, a stored "abc" comes back as "abc" followed by
            // seven spaces. Comparisons in code may then need trimming, and values longer than 10
            // characters fail on save.
            entity.Property(e => e.PscAdmUsrLogin)
                .IsFixedLength()
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("psc_adm_usr_login");
            entity.Property(e => e.PscAdp)
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("psc_adp");
            // HasDefaultValue("N") makes "N" a database default. When a new Psc is inserted with
            // PscAguardandoAprovacao left null, which is the CLR default for a string, EF Core
            // leaves the column out of the INSERT. The row then receives "N", and EF Core reads
            // that value back into the entity. An explicit value such as "S" is sent as given.
            // This column has no IsFixedLength, so it holds up to one character and may hold an
            // empty string without padding.
            entity.Property(e => e.PscAguardandoAprovacao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasDefaultValue("N")
                .HasColumnName("psc_aguardando_aprovacao");
            // Properties configured only with HasColumnName take their column type and nullability
            // from their CLR type by convention. Changing the property's type in the entity class
            // therefore changes the expected column type.
            entity.Property(e => e.PscAlergMtrId).HasColumnName("psc_alerg_mtr_id");
            entity.Property(e => e.PscApm).HasColumnName("psc_apm");
            entity.Property(e => e.PscApm2).HasColumnName("psc_apm2");
            entity.Property(e => e.PscBulDiluente)
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("psc_bul_diluente");
            // HasMaxLength(255) without IsFixedLength gives a variable-length text column. Values
            // keep their own length up to 255 characters and are not padded.
            entity.Property(e => e.PscCalendario)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("psc_calendario");
            entity.Property(e => e.PscCod)
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("psc_cod");
            entity.Property(e => e.PscCodIntegraNexodata)
                .HasColumnName("psc_cod_integra_nexodata");
            entity.Property(e => e.PscDataInicioDd).HasColumnName("psc_data_inicio_dd");
            entity.Property(e => e.PscDataInicioMm).HasColumnName("psc_data_inicio_mm");
            entity.Property(e => e.PscDataInicioYyyy)
                .HasColumnName("psc_data_inicio_yyyy");
            // PscDelLogica is variable length with a maximum of one character, unlike the
            // fixed-length one-character flags such as PscDestaque below. An empty string stays
            // empty here, but it may be padded to one space in those fixed-length columns.
            entity.Property(e => e.PscDelLogica)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("psc_del_logica");
            entity.Property(e => e.PscDescr)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("psc_descr");
            entity.Property(e => e.PscDestaque)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("psc_destaque");
            entity.Property(e => e.PscDhSuspenso).HasColumnName("psc_dh_suspenso");
            entity.Property(e => e.PscDhat).HasColumnName("psc_dhat");
            entity.Property(e => e.PscDhini).HasColumnName("psc_dhini");
            entity.Property(e => e.PscDhini0).HasColumnName("psc_dhini0");
            // decimal(8, 0) allows up to eight digits and no fractional part, so the largest
            // storable magnitude is 99999999. A value with a fraction, such as 12.5, is not stored
            // with that fraction: the database keeps zero decimal places.
            entity.Property(e => e.PscDiluenteQt)
                .HasColumnType("decimal(8, 0)")
                .HasColumnName("psc_diluente_qt");
            entity.Property(e => e.PscDiluenteUnid)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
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
            entity.Property(e => e.PscDthrAprovacao)
                .HasColumnName("psc_dthr_aprovacao");
            entity.Property(e => e.PscDthrCancelamento)
                .HasColumnName("psc_dthr_cancelamento");
            entity.Property(e => e.PscDuplicMtrId).HasColumnName("psc_duplic_mtr_id");
            entity.Property(e => e.PscDurTrat).HasColumnName("psc_dur_trat");
            entity.Property(e => e.PscDuracao).HasColumnName("psc_duracao");
            entity.Property(e => e.PscFormaFarmaceutica)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("psc_forma_farmaceutica");
            entity.Property(e => e.PscHorAplic)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("psc_hor_aplic");
            entity.Property(e => e.PscHorAplicDthr)
                .HasColumnName("psc_hor_aplic_dthr");
            entity.Property(e => e.PscHorAplicForaPadrao)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("psc_hor_aplic_fora_padrao");
            entity.Property(e => e.PscHorAplicUsr)
                .IsFixedLength()
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("psc_hor_aplic_usr");
            entity.Property(e => e.PscIndAdministrado)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("psc_ind_administrado");
            entity.Property(e => e.PscIndLancUrg)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("psc_ind_lanc_urg");
            entity.Property(e => e.PscIndProprio)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("psc_ind_proprio");
            entity.Property(e => e.PscIndRelatAlta)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("psc_ind_relat_alta");
            entity.Property(e => e.PscIndSma)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("psc_ind_sma");
            entity.Property(e => e.PscIndUsoCont)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("psc_ind_uso_cont");
            entity.Property(e => e.PscIndVerao)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("psc_ind_verao");
            entity.Property(e => e.PscInfMedicamentosUso)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("psc_inf_medicamentos_uso");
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
            // The PscModo, PscUso and PscVia columns below are fixed-width five-character codes.
            // PscUso and PscVia also serve as foreign keys further down, so their width must match
            // the key columns they reference.
            entity.Property(e => e.PscModo)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("psc_modo");
            // IsUnicode(false) with no HasMaxLength leaves the length unbounded. The provider
            // picks its largest non-Unicode text type, and long free text is not cut off by the
            // model. PscObs, PscTxt and PscTxtResumido use the same pattern.
            entity.Property(e => e.PscMotivoCancelamento)
                .IsUnicode(false)
                .HasColumnName("psc_motivo_cancelamento");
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
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("psc_prazo_uso");
            entity.Property(e => e.PscQCiclo).HasColumnName("psc_q_ciclo");
            // decimal(6, 0) holds whole numbers of up to six digits, from -999999 to 999999.
            // PscQDuracao and PscQIntervalo use the same precision, so values copied between these
            // three always fit.
            entity.Property(e => e.PscQCiclos)
                .HasColumnType("decimal(6, 0)")
                .HasColumnName("psc_q_ciclos");
            entity.Property(e => e.PscQCidCod)
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("psc_q_cid_cod");
            entity.Property(e => e.PscQCidCodSistema)
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("psc_q_cid_cod_sistema");
            entity.Property(e => e.PscQCidTip)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("psc_q_cid_tip");
            entity.Property(e => e.PscQCidTipSistema)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("psc_q_cid_tip_sistema");
            entity.Property(e => e.PscQCnvCod)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("psc_q_cnv_cod");
            entity.Property(e => e.PscQDia).HasColumnName("psc_q_dia");
            entity.Property(e => e.PscQDtDiaBase).HasColumnName("psc_q_dt_dia_base");
            entity.Property(e => e.PscQDuracao)
                .HasColumnType("decimal(6, 0)")
                .HasColumnName("psc_q_duracao");
            entity.Property(e => e.PscQEcog)
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("psc_q_ecog");
            entity.Property(e => e.PscQEstadio)
                .IsFixedLength()
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("psc_q_estadio");
            entity.Property(e => e.PscQIndEstadioProv)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("psc_q_ind_estadio_prov");
            entity.Property(e => e.PscQIntervalo)
                .HasColumnType("decimal(6, 0)")
                .HasColumnName("psc_q_intervalo");
            entity.Property(e => e.PscQPsvAssist).HasColumnName("psc_q_psv_assist");
            entity.Property(e => e.PscQQmodCod)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("psc_q_qmod_cod");
            entity.Property(e => e.PscQQobjCod)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("psc_q_qobj_cod");
            entity.Property(e => e.PscQScoId).HasColumnName("psc_q_sco_id");
            entity.Property(e => e.PscQtd)
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("psc_qtd");
            entity.Property(e => e.PscQtdMtrId).HasColumnName("psc_qtd_mtr_id");
            // decimal(20, 10) keeps ten digits on each side of the decimal point. For example,
            // 1.73 is stored as 1.7300000000, and the largest integer part is 9999999999. Any
            // further fractional digits do not survive the save. PscSupCorp uses the same
            // precision.
            entity.Property(e => e.PscResCreat)
                .HasColumnType("decimal(20, 10)")
                .HasColumnName("psc_res_creat");
            entity.Property(e => e.PscSmaNum).HasColumnName("psc_sma_num");
            entity.Property(e => e.PscSmaSerie).HasColumnName("psc_sma_serie");
            entity.Property(e => e.PscStat)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("psc_stat");
            entity.Property(e => e.PscSupCorp)
                .HasColumnType("decimal(20, 10)")
                .HasColumnName("psc_sup_corp");
            entity.Property(e => e.PscTip)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("psc_tip");
            entity.Property(e => e.PscTxt)
                .IsUnicode(false)
                .HasColumnName("psc_txt");
            entity.Property(e => e.PscTxtResumido)
                .IsUnicode(false)
                .HasColumnName("psc_txt_resumido");
            entity.Property(e => e.PscUnid)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("psc_unid");
            entity.Property(e => e.PscUnidqt)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("psc_unidqt");
            entity.Property(e => e.PscUso)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("psc_uso");
            // The user columns for approval, cancellation and suspension are variable length with
            // a maximum of 10 characters. PscAdmUsrLogin and PscHorAplicUsr are fixed length with
            // the same maximum. The same login stored in both kinds may therefore read back
            // differently if the database pads fixed-length values.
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
            entity.Property(e => e.PscUtc)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("psc_utc");
            // PscUtcAprovacao allows 15 characters, PscUtc allows 20, and the cancellation and
            // suspension counterparts allow 30. A value that fits one of these columns may be too
            // long for another.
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
            entity.Property(e => e.PscVia)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("psc_via");

            // Each HasOne/WithMany pair makes Psc the dependent side, with the listed property as
            // its foreign key. HasConstraintName only names the database constraint. No OnDelete
            // call appears, so EF Core's conventional delete behavior applies. The foreign-key
            // property's type must match the principal's key, and here PscCod is an
            // eight-character fixed-length column.
            entity.HasOne(d => d.PscCodNavigation).WithMany(p => p.Pscs)
                .HasForeignKey(d => d.PscCod)
                .HasConstraintName("psc_bul_fk");

            // The three relationships on PscDiluenteUnid, PscUnid and PscUnidqt each name their
            // own inverse collection. EF Core therefore keeps them as three separate
            // relationships, each backed by its own foreign-key column, rather than trying to pair
            // navigations on its own.
            entity.HasOne(d => d.PscDiluenteUn).WithMany(p => p.PscPscDiluenteUns)
                .HasForeignKey(d => d.PscDiluenteUnid)
                .HasConstraintName("psc_bun_dil_fk");

            entity.HasOne(d => d.PscUn).WithMany(p => p.PscPscUns)
                .HasForeignKey(d => d.PscUnid)
                .HasConstraintName("psc_bun_fk");

            entity.HasOne(d => d.PscUnidqtNavigation).WithMany(p => p.PscPscUnidqtNavigations)
                .HasForeignKey(d => d.PscUnidqt)
                .HasConstraintName("psc_bun_fk_2");

            // PscUso and PscVia reference their principals through the five-character fixed-length
            // columns configured above. A code shorter than five characters may be stored padded,
            // and matching against the principal key then depends on how the database compares
            // padded text.
            entity.HasOne(d => d.PscUsoNavigation).WithMany(p => p.Pscs)
                .HasForeignKey(d => d.PscUso)
                .HasConstraintName("psc_bus_fk");

            entity.HasOne(d => d.PscViaNavigation).WithMany(p => p.Pscs)
                .HasForeignKey(d => d.PscVia)
                .HasConstraintName("psc_bvi_fk");

            // This foreign key is composite: PscPac, PscHsp and PscApm must together match the
            // principal's three-part key in the same order and with compatible types. PscPac and
            // PscHsp are also part of Psc's own primary key, so a Psc row can only reference an
            // Apm that shares its first two key values. A Psc whose PscApm is set must have a
            // matching Apm row under those same two values.
            entity.HasOne(d => d.Apm).WithMany(p => p.Pscs)
                .HasForeignKey(d => new { d.PscPac, d.PscHsp, d.PscApm })
                .HasConstraintName("psc_apm_fk");
        });
    }
}
