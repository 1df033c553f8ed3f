/*
 * Maps the Cap entity onto the "cap" table in an EF Core model. It sets a composite primary key, a
 * declared trigger and one index, and gives each property its column name plus, where needed, a
 * store type, a length, fixed-length ANSI storage or a database default. Both ConfigureCap
 * overloads forward to Configure, which holds every setting in a single modelBuilder.Entity<Cap>
 * call and then registers a sequence on the model as a whole. Nothing here reads or writes data;
 * the settings take effect only when the built model is used for queries, saves and migrations.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

/// <summary>
/// Static holder for extension methods on ModelBuilder. It keeps no state, so each call only adds
/// configuration to the builder passed in.
/// </summary>
public static class CapModelBuilderExtensions
{
    /// <summary>
    /// Parameterless entry point that passes the literal "image" as tipoBinario, so
    /// modelBuilder.ConfigureCap() builds the same model as ConfigureCap("image").
    /// </summary>
    public static void ConfigureCap(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Lets the caller choose tipoBinario and otherwise matches the parameterless overload; it does
    /// nothing before or after the forwarded call.
    /// </summary>
    public static void ConfigureCap(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Does all the mapping. Because it is public and an extension method itself, calling
    /// modelBuilder.Configure(value) directly gives the same model as either ConfigureCap overload.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        // Every per-column setting sits inside this one lambda, so adding a column means adding a
        // Property call here. A public read-write property of Cap that is left out is still mapped
        // by EF Core convention, to a column named after the property.
        modelBuilder.Entity<Cap>(entity =>
        {
            // The key is the pair (CapPacReg, CapNum), so two rows may share a CapPacReg as long
            // as CapNum differs. EF Core identifies a tracked instance by both values, and
            // changing a key value on a tracked entity throws. The constraint is named cap_pk.
            // Fill factor 80 asks SQL Server to leave about 20% of each index leaf page free when
            // the index is built or rebuilt.
            entity.HasKey(e => new { e.CapPacReg, e.CapNum })
                .HasName("cap_pk")
                .HasFillFactor(80);

            // Declaring the trigger tells EF Core the table has one, so on SQL Server it does not
            // use a bare OUTPUT clause when saving. SQL Server rejects that clause on tables with
            // enabled triggers, so removing this declaration while the trigger exists would make
            // saves fail.
            entity.ToTable("cap", tb => tb.HasTrigger("tg_trak_cap_fms"));

            // The index is non-unique because IsUnique is not called, and it uses the same 80%
            // fill factor as the key. Queries that filter or sort on CapDthrIni can use it.
            entity.HasIndex(e => e.CapDthrIni, "cap_dthr_idx")
                .HasFillFactor(80);

            // The key columns get only a name here; their store type follows from the CLR type of
            // each property by convention.
            entity.Property(e => e.CapPacReg)
                .HasColumnName("cap_pac_reg");

            entity.Property(e => e.CapNum)
                .HasColumnName("cap_num");

            // numeric(4, 2) allows two digits before the point and two after, so the largest value
            // is 99.99 and a value of 100 does not fit.
            entity.Property(e => e.CapAltura)
                .HasColumnName("cap_altura")
                .HasColumnType("numeric(4, 2)");

            entity.Property(e => e.CapAplicMegavoltagem)
                .HasColumnName("cap_aplic_megavoltagem");

            // MaxLength(1) combined with IsUnicode(false) and IsFixedLength() gives a char(1)
            // column on SQL Server. The many one-character columns below use the same three calls,
            // so each stores exactly one single-byte character.
            entity.Property(e => e.CapAutCuidador)
                .HasColumnName("cap_aut_cuidador")
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength();

            // Without IsFixedLength this column is varchar(255). Values keep their own length, are
            // not padded, and can be up to 255 characters.
            entity.Property(e => e.CapBraquiterapia)
                .HasColumnName("cap_braquiterapia")
                .HasMaxLength(255)
                .IsUnicode(false);

            // The four CapCidCod columns share one shape, char(8), and each pairs with a char(1)
            // CapCidTip column further down. A 5-character code comes back padded with 3 trailing
            // spaces, so comparing it in C# against an unpadded string fails even though SQL
            // Server's = ignores trailing spaces.
            entity.Property(e => e.CapCidCod)
                .HasColumnName("cap_cid_cod")
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength();

            entity.Property(e => e.CapCidCod2)
                .HasColumnName("cap_cid_cod_2")
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength();

            entity.Property(e => e.CapCidCod3)
                .HasColumnName("cap_cid_cod_3")
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength();

            entity.Property(e => e.CapCidCod4)
                .HasColumnName("cap_cid_cod_4")
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength();

            // Its _2, _3 and _4 counterparts below repeat this char(1) mapping, one for each
            // CapCidCod column.
            entity.Property(e => e.CapCidTip)
                .HasColumnName("cap_cid_tip")
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength();

            entity.Property(e => e.CapCidTip2)
                .HasColumnName("cap_cid_tip_2")
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength();

            entity.Property(e => e.CapCidTip3)
                .HasColumnName("cap_cid_tip_3")
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength();

            entity.Property(e => e.CapCidTip4)
                .HasColumnName("cap_cid_tip_4")
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength();

            entity.Property(e => e.CapCnvCod)
                .HasColumnName("cap_cnv_cod")
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength();

            entity.Property(e => e.CapCompLinfonodo)
                .HasColumnName("cap_comp_linfonodo")
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength();

            // This name is written in upper case, unlike most names here. EF Core uses the string
            // exactly as given in generated SQL and migrations.
            entity.Property(e => e.CapCshLoca)
                .HasColumnName("CAP_CSH_LOCA")
                .HasMaxLength(2)
                .IsUnicode(false);

            // SQL Server datetime rounds to roughly 3 ms steps and cannot hold years before 1753.
            // As a result, DateTime.MinValue or a value with sub-millisecond detail will not
            // round-trip unchanged. The same applies to every datetime column below.
            entity.Property(e => e.CapDataSolic)
                .HasColumnName("cap_data_solic")
                .HasColumnType("datetime");

            entity.Property(e => e.CapDthrFim)
                .HasColumnName("cap_dthr_fim")
                .HasColumnType("datetime");

            entity.Property(e => e.CapDthrFimReg)
                .HasColumnName("cap_dthr_fim_reg")
                .HasColumnType("datetime");

            entity.Property(e => e.CapDthrIni)
                .HasColumnName("cap_dthr_ini")
                .HasColumnType("datetime");

            entity.Property(e => e.CapDthrIniReg)
                .HasColumnName("cap_dthr_ini_reg")
                .HasColumnType("datetime");

            entity.Property(e => e.CapDthrLib)
                .HasColumnName("cap_dthr_lib")
                .HasColumnType("datetime");

            entity.Property(e => e.CapEmpCodHosp)
                .HasColumnName("cap_emp_cod_hosp");

            entity.Property(e => e.CapEspGuia)
                .HasColumnName("cap_esp_guia");

            entity.Property(e => e.CapGccCod)
                .HasColumnName("cap_gcc_cod")
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength();

            // This is the second upper-case column name; the string is used as written, here for a
            // varchar(40) column.
            entity.Property(e => e.CapGerintCondicao)
                .HasColumnName("CAP_GERINT_CONDICAO")
                .HasMaxLength(40)
                .IsUnicode(false);

            entity.Property(e => e.CapGrauHispatologico)
                .HasColumnName("cap_grau_hispatologico")
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength();

            entity.Property(e => e.CapHspNum)
                .HasColumnName("cap_hsp_num");

            entity.Property(e => e.CapHspProcedCod)
                .HasColumnName("cap_hsp_proced_cod");

            entity.Property(e => e.CapIndCuidador)
                .HasColumnName("cap_ind_cuidador")
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength();

            entity.Property(e => e.CapIndElegivel)
                .HasColumnName("cap_ind_elegivel")
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength();

            // HasDefaultValue("A") puts a default of 'A' on the column in migrations. For a string
            // property, EF Core leaves the column out of the INSERT while the property still holds
            // null, and the database fills in "A". A new Cap saved with CapIndLiberado = null
            // therefore ends up with "A", not null.
            entity.Property(e => e.CapIndLiberado)
                .HasColumnName("cap_ind_liberado")
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("A");

            entity.Property(e => e.CapIndOpme)
                .HasColumnName("cap_ind_opme")
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength();

            // This column uses the same default mechanism with "N". A new entity whose
            // CapIndPrevQuimio is left null is stored with "N", while any non-null value is sent
            // as is.
            entity.Property(e => e.CapIndPrevQuimio)
                .HasColumnName("cap_ind_prev_quimio")
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N");

            entity.Property(e => e.CapIndVerao)
                .HasColumnName("cap_ind_verao")
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength();

            entity.Property(e => e.CapIndicador)
                .HasColumnName("cap_indicador")
                .HasMaxLength(50)
                .IsUnicode(false);

            entity.Property(e => e.CapIntCarater)
                .HasColumnName("cap_int_carater")
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength();

            entity.Property(e => e.CapIntClincCir)
                .HasColumnName("cap_int_clinc_cir")
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength();

            entity.Property(e => e.CapIntHosp)
                .HasColumnName("cap_int_hosp")
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength();

            entity.Property(e => e.CapLesaoSecundaria)
                .HasColumnName("cap_lesao_secundaria")
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength();

            entity.Property(e => e.CapLesaoSecundariaEspec)
                .HasColumnName("cap_lesao_secundaria_espec")
                .HasMaxLength(255)
                .IsUnicode(false);

            entity.Property(e => e.CapLocalApto)
                .HasColumnName("cap_local_apto")
                .HasMaxLength(20)
                .IsUnicode(false);

            // text is SQL Server's legacy large-text type and has no length limit set here. SQL
            // Server rejects = comparisons and ORDER BY on text, so LINQ queries that sort on this
            // property or test it for equality fail at the database.
            entity.Property(e => e.CapManutTrocaMed)
                .HasColumnName("cap_manut_troca_med")
                .HasColumnType("text");

            entity.Property(e => e.CapMascBlColi)
                .HasColumnName("cap_masc_bl_coli");

            // numeric(20, 10) keeps 10 digits before the point and 10 after, so the largest value
            // is 9999999999.9999999999. The next two columns use the same shape.
            entity.Property(e => e.CapMedCalcioSerico)
                .HasColumnName("cap_med_calcio_serico")
                .HasColumnType("numeric(20, 10)");

            entity.Property(e => e.CapMedCreatinina)
                .HasColumnName("cap_med_creatinina")
                .HasColumnType("numeric(20, 10)");

            entity.Property(e => e.CapMedHemoglobina)
                .HasColumnName("cap_med_hemoglobina")
                .HasColumnType("numeric(20, 10)");

            entity.Property(e => e.CapMpeCod)
                .HasColumnName("cap_mpe_cod");

            // This is another text column, with the same query limits as CapManutTrocaMed.
            entity.Property(e => e.CapObs)
                .HasColumnName("cap_obs")
                .HasColumnType("text");

            entity.Property(e => e.CapObsCuidador)
                .HasColumnName("cap_obs_cuidador")
                .HasMaxLength(255)
                .IsUnicode(false);

            // numeric(6, 3) keeps three digits on each side of the point, so 72.5 is stored as
            // 72.500 and the largest value is 999.999.
            entity.Property(e => e.CapPeso)
                .HasColumnName("cap_peso")
                .HasColumnType("numeric(6, 3)");

            entity.Property(e => e.CapPortocath)
                .HasColumnName("cap_portocath")
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength();

            entity.Property(e => e.CapPrioridadeCustom)
                .HasColumnName("cap_prioridade_custom")
                .HasMaxLength(3)
                .IsUnicode(false);

            entity.Property(e => e.CapPsvAssist)
                .HasColumnName("cap_psv_assist");

            entity.Property(e => e.CapPsvEncaminhador)
                .HasColumnName("cap_psv_encaminhador");

            entity.Property(e => e.CapPsvFarmClion)
                .HasColumnName("cap_psv_farm_clion")
                .HasMaxLength(50)
                .IsUnicode(false);

            entity.Property(e => e.CapPsvFarmaceutico)
                .HasColumnName("cap_psv_farmaceutico");

            // This is char(8) like the CapCidCod columns, so shorter codes also come back
            // space-padded to 8 characters.
            entity.Property(e => e.CapQAdpCod)
                .HasColumnName("cap_q_adp_cod")
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength();

            entity.Property(e => e.CapQAdpTipo)
                .HasColumnName("cap_q_adp_tipo")
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength();

            entity.Property(e => e.CapQAntCirurgia)
                .HasColumnName("cap_q_ant_cirurgia")
                .HasMaxLength(255)
                .IsUnicode(false);

            entity.Property(e => e.CapQAntDtCirurgia)
                .HasColumnName("cap_q_ant_dt_cirurgia")
                .HasColumnType("datetime");

            entity.Property(e => e.CapQAntDtQt)
                .HasColumnName("cap_q_ant_dt_qt")
                .HasColumnType("datetime");

            entity.Property(e => e.CapQAntDtTransplante)
                .HasColumnName("cap_q_ant_dt_transplante")
                .HasColumnType("datetime");

            entity.Property(e => e.CapQAntIndQt)
                .HasColumnName("cap_q_ant_ind_qt")
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength();

            entity.Property(e => e.CapQAntIndTransplante)
                .HasColumnName("cap_q_ant_ind_transplante")
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength();

            entity.Property(e => e.CapQAntRadioAreaIrrad)
                .HasColumnName("cap_q_ant_radio_area_irrad")
                .HasMaxLength(40)
                .IsUnicode(false);

            entity.Property(e => e.CapQCiclo)
                .HasColumnName("cap_q_ciclo");

            entity.Property(e => e.CapQCiclos)
                .HasColumnName("cap_q_ciclos");

            entity.Property(e => e.CapQDthrDiag)
                .HasColumnName("cap_q_dthr_diag")
                .HasColumnType("datetime");

            entity.Property(e => e.CapQEcog)
                .HasColumnName("cap_q_ecog")
                .HasMaxLength(20)
                .IsUnicode(false);

            entity.Property(e => e.CapQEstadio)
                .HasColumnName("cap_q_estadio")
                .HasMaxLength(20)
                .IsUnicode(false);

            entity.Property(e => e.CapQEstadioM)
                .HasColumnName("cap_q_estadio_m")
                .HasMaxLength(20)
                .IsUnicode(false);

            entity.Property(e => e.CapQEstadioN)
                .HasColumnName("cap_q_estadio_n")
                .HasMaxLength(20)
                .IsUnicode(false);

            entity.Property(e => e.CapQEstadioT)
                .HasColumnName("cap_q_estadio_t")
                .HasMaxLength(20)
                .IsUnicode(false);

            entity.Property(e => e.CapQIntervalo)
                .HasColumnName("cap_q_intervalo");

            entity.Property(e => e.CapQLocMetastase)
                .HasColumnName("cap_q_loc_metastase")
                .HasMaxLength(100)
                .IsUnicode(false);

            entity.Property(e => e.CapQLocTumor)
                .HasColumnName("cap_q_loc_tumor")
                .HasMaxLength(100)
                .IsUnicode(false);

            entity.Property(e => e.CapQPscHsp)
                .HasColumnName("cap_q_psc_hsp");

            entity.Property(e => e.CapQPscNum)
                .HasColumnName("cap_q_psc_num");

            // The four codes in this group are char(5); a 3-character value reads back as those 3
            // characters plus 2 spaces.
            entity.Property(e => e.CapQQclasCod)
                .HasColumnName("cap_q_qclas_cod")
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength();

            entity.Property(e => e.CapQQmodCod)
                .HasColumnName("cap_q_qmod_cod")
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength();

            entity.Property(e => e.CapQQobjCod)
                .HasColumnName("cap_q_qobj_cod")
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength();

            entity.Property(e => e.CapQQplanCod)
                .HasColumnName("cap_q_qplan_cod")
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength();

            entity.Property(e => e.CapQTratAnt)
                .HasColumnName("cap_q_trat_ant")
                .HasMaxLength(255)
                .IsUnicode(false);

            entity.Property(e => e.CapRegimeInt)
                .HasColumnName("cap_regime_int")
                .HasMaxLength(20)
                .IsUnicode(false);

            entity.Property(e => e.CapRespTratamento)
                .HasColumnName("cap_resp_tratamento")
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength();

            entity.Property(e => e.CapSatCod)
                .HasColumnName("cap_sat_cod")
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength();

            entity.Property(e => e.CapSolicTipo)
                .HasColumnName("cap_solic_tipo")
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength();

            entity.Property(e => e.CapStrSolic)
                .HasColumnName("cap_str_solic")
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength();

            // numeric(10, 4) gives six integer digits and four decimals, so 1.7345 fits exactly
            // but a fifth decimal place cannot be kept.
            entity.Property(e => e.CapSupCorp)
                .HasColumnName("cap_sup_corp")
                .HasColumnType("numeric(10, 4)");

            entity.Property(e => e.CapTempoDuracaoTrat)
                .HasColumnName("cap_tempo_duracao_trat")
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength();

            entity.Property(e => e.CapTissEscalaDoenca)
                .HasColumnName("cap_tiss_escala_doenca")
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength();

            // This is a further text column, with the same equality and sorting limits as the
            // other text columns.
            entity.Property(e => e.CapTissIndicClinica)
                .HasColumnName("cap_tiss_indic_clinica")
                .HasColumnType("text");

            entity.Property(e => e.CapTissTempoDoenca)
                .HasColumnName("cap_tiss_tempo_doenca");

            entity.Property(e => e.CapTissTipoAcidente)
                .HasColumnName("cap_tiss_tipo_acidente");

            entity.Property(e => e.CapTissTipoDoenca)
                .HasColumnName("cap_tiss_tipo_doenca")
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength();

            entity.Property(e => e.CapTrakPassagem)
                .HasColumnName("cap_trak_passagem")
                .HasMaxLength(100)
                .IsUnicode(false);

            // The three login columns are char(10), so a 6-character login reads back with 4
            // trailing spaces. In-memory comparisons must trim that padding, whereas SQL Server's
            // = ignores it.
            entity.Property(e => e.CapUsrLoginFim)
                .HasColumnName("cap_usr_login_fim")
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength();

            entity.Property(e => e.CapUsrLoginIni)
                .HasColumnName("cap_usr_login_ini")
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength();

            entity.Property(e => e.CapUsrLoginResp)
                .HasColumnName("cap_usr_login_resp")
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength();

            entity.Property(e => e.CapUtc)
                .HasColumnName("cap_utc")
                .HasMaxLength(20)
                .IsUnicode(false);
        });

        // This sequence is registered on the model rather than on Cap, so migrations create it
        // with EF Core's defaults: a bigint sequence starting at 1 and stepping by 1. No property
        // in this mapping takes its values from the sequence, and its position after the Entity
        // call has no effect on the result.
        modelBuilder.HasSequence("CTH_LOG_SEQ");
    }
}
