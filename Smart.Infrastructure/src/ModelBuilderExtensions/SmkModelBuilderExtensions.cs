/*
 * Maps the Smk entity onto the SMK table for Entity Framework Core. The mapping covers a composite
 * primary key of SmkTipo and SmkCod, the column name of each listed property, string lengths,
 * fixed-length and non-Unicode storage, decimal and date store types, database defaults, three
 * named indexes and five foreign-key relationships. Both ConfigureSmk overloads forward to
 * Configure, which does all the work inside a single modelBuilder.Entity<Smk> callback; the
 * parameterless overload supplies "image" as the string argument. The calls have to run on a
 * ModelBuilder that is still building its model, such as from OnModelCreating. Inside the
 * callback, settings on the same entity builder accumulate, so the order of properties, indexes
 * and relationships does not change the result, except that a later call on the same facet would
 * override an earlier one.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    /// <summary>
    /// Static holder for ModelBuilder extension methods; it keeps no state of its own, so each call
    /// reads only its arguments and writes only into the ModelBuilder passed in.
    /// </summary>
    public static class SmkModelBuilderExtensions
    {
        /// <summary>
        /// Default entry point: calls Configure with the string "image", so a caller with no value
        /// of its own gets the same Smk mapping as one that passes that string explicitly.
        /// </summary>
        public static void ConfigureSmk(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        /// <summary>
        /// Overload for callers that supply their own string; it is forwarded unchanged to
        /// Configure, and nothing else differs from the parameterless overload.
        /// </summary>
        public static void ConfigureSmk(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        /// <summary>
        /// Does all of the mapping. Because it is public and an extension on ModelBuilder, it can
        /// also be called directly as modelBuilder.Configure(...), which gives the same result as
        /// either ConfigureSmk overload.
        /// </summary>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            // Every setting that follows lives in this one callback on the Smk entity builder,
            // including the five HasOne chains at the bottom; the lambda closes after the last of
            // them, despite their shallower indentation.
            modelBuilder.Entity<Smk>(entity =>
            {
                // Composite primary key in the order (SmkTipo, SmkCod); both parts become
                // required, and a row is identified only by the pair, so the same SmkCod under two
                // different SmkTipo values is two separate rows. The composite foreign keys at the
                // end list their parts tipo first and code second, matching a key in this order.
                // HasName fixes the constraint name pk_smk for schema creation instead of the name
                // EF Core would generate.
                entity.HasKey(e => new { e.SmkTipo, e.SmkCod })
                    .HasName("pk_smk");
                // The properties from here through SmkSmkTipo get only a column name; with no
                // length, Unicode or type setting, their store type falls to the provider's
                // default for each property's CLR type, and their nullability follows that CLR
                // type.
                entity.Property(e => e.SmkOsmHsp).HasColumnName("SMK_OSM_HSP");
                entity.Property(e => e.SmkExibLs).HasColumnName("SMK_EXIB_LS");
                // QuadranteSq, FaceSf and the three Raiz columns after it are mapped by name
                // alone; no relation among them, or to DenteSu and ArcadaCod further on, is
                // configured.
                entity.Property(e => e.QuadranteSq).HasColumnName("QUADRANTE_SQ");
                entity.Property(e => e.FaceSf).HasColumnName("FACE_SF");
                entity.Property(e => e.RaizMesial).HasColumnName("RAIZ_MESIAL");
                entity.Property(e => e.RaizPalatinaLingual).HasColumnName("RAIZ_PALATINA_LINGUAL");
                entity.Property(e => e.RaizDistal).HasColumnName("RAIZ_DISTAL");
                // The three Quant columns get no range, default or type override, so any value
                // their CLR types can hold is sent to the database as is.
                entity.Property(e => e.QuantArcadaAr).HasColumnName("QUANT_ARCADA_AR");
                entity.Property(e => e.QuantDenteDe).HasColumnName("QUANT_DENTE_DE");
                entity.Property(e => e.QuantRaizRa).HasColumnName("QUANT_RAIZ_RA");
                entity.Property(e => e.SmkOsmOri).HasColumnName("SMK_OSM_ORI");
                entity.Property(e => e.DenteSu).HasColumnName("DENTE_SU");
                entity.Property(e => e.ArcadaCod).HasColumnName("ARCADA_COD");
                entity.Property(e => e.HemiarcoHa).HasColumnName("HEMIARCO_HA");
                entity.Property(e => e.SextanteSt).HasColumnName("SEXTANTE_ST");
                // SmkOsmNum and SmkOsmSerie are separate plain columns; unlike SmkTipo and SmkCod
                // they form no key or index together in this mapping.
                entity.Property(e => e.SmkOsmNum).HasColumnName("SMK_OSM_NUM");
                entity.Property(e => e.SmkOsmSerie).HasColumnName("SMK_OSM_SERIE");
                entity.Property(e => e.SmkCnvCod).HasColumnName("SMK_CNV_COD");
                entity.Property(e => e.SmkExsCod).HasColumnName("SMK_EXS_COD");
                entity.Property(e => e.SmkExsPpcCod).HasColumnName("SMK_EXS_PPC_COD");
                // The three SmkCodAmb columns, and likewise the three SIA and three SIH code
                // columns after them, are mapped independently; nothing here links them or
                // requires the second or third to be filled only when the first is.
                entity.Property(e => e.SmkCodAmb).HasColumnName("SMK_COD_AMB");
                entity.Property(e => e.SmkCodAmb2).HasColumnName("SMK_COD_AMB2");
                entity.Property(e => e.SmkCodAmb3).HasColumnName("SMK_COD_AMB3");
                entity.Property(e => e.SmkCodSiaSus).HasColumnName("SMK_COD_SIA_SUS");
                entity.Property(e => e.SmkCodSiaSus2).HasColumnName("SMK_COD_SIA_SUS2");
                entity.Property(e => e.SmkCodSiaSus3).HasColumnName("SMK_COD_SIA_SUS3");
                entity.Property(e => e.SmkCodSihSus).HasColumnName("SMK_COD_SIH_SUS");
                entity.Property(e => e.SmkCodSihSus2).HasColumnName("SMK_COD_SIH_SUS2");
                entity.Property(e => e.SmkCodSihSus3).HasColumnName("SMK_COD_SIH_SUS3");
                entity.Property(e => e.SmkCodPro).HasColumnName("SMK_COD_PRO");
                entity.Property(e => e.SmkCodFabr).HasColumnName("SMK_COD_FABR");
                // SmkSmk and SmkSmkTipo are mapped only as columns; unlike the SmkSmkIndiv and
                // SmkVdfSmk pairs, they take part in no relationship configured in this method.
                entity.Property(e => e.SmkSmk).HasColumnName("SMK_SMK");
                entity.Property(e => e.SmkSmkTipo).HasColumnName("SMK_SMK_TIPO");

                // Without ToTable, EF Core would name the table after the DbSet property or the
                // entity type; this pins it to SMK regardless of either.
                entity.ToTable("SMK");

                // Non-unique index named smk_cod_externo_idx (IsUnique is not called), so several
                // rows may share one SmkCodExterno. The property itself is configured further
                // down; because builder calls accumulate, naming it here first makes no
                // difference.
                entity.HasIndex(e => e.SmkCodExterno, "smk_cod_externo_idx");

                // Index whose first two columns are the primary key pair, followed by SmkLd and
                // SmkSrtnPatologia. Filters on SmkTipo and SmkCod can use its leading columns,
                // while a filter on SmkLd or SmkSrtnPatologia alone cannot seek on it. Because the
                // key pair is already unique, the index holds one entry per row even though it is
                // not declared unique.
                entity.HasIndex(e => new { e.SmkTipo, e.SmkCod, e.SmkLd, e.SmkSrtnPatologia }, "smk_strn_patologia_idx");

                // Non-unique index on SmkSusCodUnico; nothing in this mapping forces its values to
                // be distinct.
                entity.HasIndex(e => e.SmkSusCodUnico, "smk_sus_cod_unico_idx");

                {
                    // The bare braces around each group of Property calls are ordinary C# blocks;
                    // they scope nothing and have no effect on the model. HasMaxLength with
                    // IsFixedLength gives char rather than varchar, and IsUnicode(false) avoids
                    // the national character types, so SmkTipo holds exactly one non-Unicode
                    // character per key.
                    entity.Property(e => e.SmkTipo)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_TIPO");

                    // SmkCod is char(8). A shorter code is padded with trailing spaces in the
                    // column, so a value saved as "123" reads back as "123" followed by five
                    // spaces; C# string equality then differs from the database comparison, which
                    // ignores trailing spaces. EF Core does not check the length itself, so a
                    // nine-character code is refused by the database on SaveChanges rather than
                    // earlier.
                    entity.Property(e => e.SmkCod)
                        .HasMaxLength(8)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_COD");
                }

                {
                    // SmkAbrev has no IsFixedLength, so it is varchar(6): values keep their own
                    // length with no padding, up to six characters.
                    entity.Property(e => e.SmkAbrev)
                        .HasMaxLength(6)
                        .IsUnicode(false)
                        .HasColumnName("SMK_ABREV");
                }

                {
                    // Some column names in this mapping are given in lower case; they are passed
                    // to the database exactly as written, so whether smk_acao_quest_pend and an
                    // upper-case spelling name the same column depends on the database's
                    // identifier rules, not on this code.
                    entity.Property(e => e.SmkAcaoQuestPend)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("smk_acao_quest_pend");
                }

                {
                    // Properties such as SmkAgd that set only a column name inherit their store
                    // type from the CLR type by provider convention, the same as the group near
                    // the top of the callback.
                    entity.Property(e => e.SmkAgd)
                        .HasColumnName("SMK_AGD");
                }

                {
                    // SmkAgdTempoPreparo has no unit, range or type configured; the number is
                    // stored exactly as the CLR property holds it.
                    entity.Property(e => e.SmkAgdTempoPreparo)
                        .HasColumnName("SMK_AGD_TEMPO_PREPARO");
                }

                {
                    // varchar(100) without padding; EF Core does not trim or check longer text, so
                    // anything over the limit is refused by the database when saved.
                    entity.Property(e => e.SmkAlvDescricao)
                        .HasMaxLength(100)
                        .IsUnicode(false)
                        .HasColumnName("SMK_ALV_DESCRICAO");
                }

                {
                    // HasColumnType("text") overrides any length-based mapping. This column and
                    // the other text columns (SmkAmQtde, SmkAmRecipiente, SmkInst,
                    // SmkInstOperador) carry no HasMaxLength, so the model sets no length limit
                    // for them.
                    entity.Property(e => e.SmkAmPreserv)
                        .HasColumnType("text")
                        .HasColumnName("SMK_AM_PRESERV");
                }

                {
                    entity.Property(e => e.SmkAmQtde)
                        .HasColumnType("text")
                        .HasColumnName("SMK_AM_QTDE");
                }

                {
                    entity.Property(e => e.SmkAmRecipiente)
                        .HasColumnType("text")
                        .HasColumnName("SMK_AM_RECIPIENTE");
                }

                {
                    // SmkAmb is char(11), padded to eleven characters on storage like the key
                    // columns.
                    entity.Property(e => e.SmkAmb)
                        .HasMaxLength(11)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_AMB");
                }

                {
                    entity.Property(e => e.SmkAmostraTempoDescarte)
                        .HasColumnName("SMK_AMOSTRA_TEMPO_DESCARTE");
                }

                {
                    // One-character fixed-length flags like this one, when no default is given,
                    // have no allowed-value list here either; whatever one-character string the
                    // entity carries, or null if the property allows it, is written as is.
                    entity.Property(e => e.SmkApac)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_APAC");
                }

                {
                    // SmkApacCids allows up to 200 characters as a single varchar value; this
                    // mapping describes no structure inside it.
                    entity.Property(e => e.SmkApacCids)
                        .HasMaxLength(200)
                        .IsUnicode(false)
                        .HasColumnName("SMK_APAC_CIDS");
                }

                {
                    // SmkApacCsf and SmkApacSrv are varchar(3), not char, so a two-character value
                    // is stored without the trailing space a fixed-length column of the same size
                    // would add.
                    entity.Property(e => e.SmkApacCsf)
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnName("SMK_APAC_CSF");
                }

                {
                    entity.Property(e => e.SmkApacFinalidade)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_APAC_FINALIDADE");
                }

                {
                    entity.Property(e => e.SmkApacMorf)
                        .HasMaxLength(100)
                        .IsUnicode(false)
                        .HasColumnName("SMK_APAC_MORF");
                }

                {
                    entity.Property(e => e.SmkApacProcAux)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_APAC_PROC_AUX");
                }

                {
                    // Another lower-case column name within an upper-case run; the mapping is set
                    // per property, so mixing spellings changes nothing for EF Core itself.
                    entity.Property(e => e.SmkApacSapTipo)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("smk_apac_sap_tipo");
                }

                {
                    entity.Property(e => e.SmkApacSrv)
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnName("SMK_APAC_SRV");
                }

                {
                    entity.Property(e => e.SmkApacTempo)
                        .HasColumnName("SMK_APAC_TEMPO");
                }

                {
                    entity.Property(e => e.SmkApacTipoPeriodo)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_APAC_TIPO_PERIODO");
                }

                {
                    // HasDefaultValueSql hands the expression ((0)) to the database as the column
                    // default. When SmkAtualizaVa is null at insert, EF Core omits the column, the
                    // database evaluates the expression, and EF Core reads the stored value back
                    // into the entity; a non-null value is inserted as given. Unlike most flags
                    // here it is varchar(1), not char(1).
                    entity.Property(e => e.SmkAtualizaVa)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .HasDefaultValueSql("((0))")
                        .HasColumnName("SMK_ATUALIZA_VA");
                }

                {
                    entity.Property(e => e.SmkAtvCod)
                        .HasMaxLength(10)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("smk_atv_cod");
                }

                {
                    // SmkB2bImportaCrlf is varchar(1) with no default, so unlike the char(1) flags
                    // it keeps an empty string empty instead of padding it to one space.
                    entity.Property(e => e.SmkB2bImportaCrlf)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .HasColumnName("SMK_B2B_IMPORTA_CRLF");
                }

                {
                    // decimal(4, 2) holds at most two digits before the point and two after, so
                    // 99.99 is the largest value and 100.5 does not fit.
                    entity.Property(e => e.SmkBcsAlturaMax)
                        .HasColumnType("decimal(4, 2)")
                        .HasColumnName("SMK_BCS_ALTURA_MAX");
                }

                {
                    // Same decimal(4, 2) range as SmkBcsAlturaMax; nothing here requires the
                    // minimum to be below the maximum.
                    entity.Property(e => e.SmkBcsAlturaMin)
                        .HasColumnType("decimal(4, 2)")
                        .HasColumnName("SMK_BCS_ALTURA_MIN");
                }

                {
                    // HasDefaultValue("N") makes the column store-generated on add: if
                    // SmkBcsIndAgendavel is null when a new row is inserted, EF Core leaves it out
                    // of the INSERT, the database fills in "N", and that value is read back into
                    // the entity. An explicit value is sent unchanged, and updates send whatever
                    // the property holds; the default applies only on insert.
                    entity.Property(e => e.SmkBcsIndAgendavel)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("N")
                        .HasColumnName("smk_bcs_ind_agendavel");
                }

                {
                    entity.Property(e => e.SmkBcsIndAplicVac)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("smk_bcs_ind_aplic_vac");
                }

                {
                    // decimal(6, 3) allows three digits before the point and three after, so
                    // 999.999 is the largest storable value; SmkBcsPesoMin below shares the range
                    // with no ordering check between them.
                    entity.Property(e => e.SmkBcsPesoMax)
                        .HasColumnType("decimal(6, 3)")
                        .HasColumnName("SMK_BCS_PESO_MAX");
                }

                {
                    entity.Property(e => e.SmkBcsPesoMin)
                        .HasColumnType("decimal(6, 3)")
                        .HasColumnName("SMK_BCS_PESO_MIN");
                }

                {
                    // char(25) pads names to twenty-five characters, so a ten-character value
                    // reads back with fifteen trailing spaces.
                    entity.Property(e => e.SmkCabNome)
                        .HasMaxLength(25)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_CAB_NOME");
                }

                {
                    // Same insert-only "N" default rule as SmkBcsIndAgendavel: it applies only
                    // when the property is null at insert.
                    entity.Property(e => e.SmkCapta)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("N")
                        .HasColumnName("SMK_CAPTA");
                }

                {
                    // SmkCcih, like SmkB2bImportaCrlf, is a one-character varchar rather than
                    // char(1), so it is not padded.
                    entity.Property(e => e.SmkCcih)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .HasColumnName("SMK_CCIH");
                }

                {
                    // smk_cfo_cod is char(5); codes shorter than five characters come back
                    // space-padded.
                    entity.Property(e => e.SmkCfoCod)
                        .HasMaxLength(5)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("smk_cfo_cod");
                }

                {
                    entity.Property(e => e.SmkCihaRegra)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_CIHA_REGRA");
                }

                {
                    entity.Property(e => e.SmkCmp)
                        .HasColumnName("SMK_CMP");
                }

                {
                    // SmkCodExterno is varchar(11) rather than char, so external codes are stored
                    // without padding in the column behind smk_cod_externo_idx.
                    entity.Property(e => e.SmkCodExterno)
                        .HasMaxLength(11)
                        .IsUnicode(false)
                        .HasColumnName("SMK_COD_EXTERNO");
                }

                {
                    entity.Property(e => e.SmkCodNcm)
                        .HasMaxLength(10)
                        .IsUnicode(false)
                        .HasColumnName("SMK_COD_NCM");
                }

                {
                    entity.Property(e => e.SmkCodSimpro)
                        .HasMaxLength(10)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_COD_SIMPRO");
                }

                {
                    // SmkCodTuss is varchar(10) while the code column just above it is char(10);
                    // the same code read from the two columns can differ by trailing spaces.
                    entity.Property(e => e.SmkCodTuss)
                        .HasMaxLength(10)
                        .IsUnicode(false)
                        .HasColumnName("SMK_COD_TUSS");
                }

                {
                    entity.Property(e => e.SmkCrgComplementar)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("N")
                        .HasColumnName("SMK_CRG_COMPLEMENTAR");
                }

                {
                    entity.Property(e => e.SmkCrgTempoPadrao)
                        .HasColumnName("SMK_CRG_TEMPO_PADRAO");
                }

                {
                    entity.Property(e => e.SmkCsparGatilho)
                        .HasMaxLength(15)
                        .IsUnicode(false)
                        .HasColumnName("smk_cspar_gatilho");
                }

                {
                    entity.Property(e => e.SmkCtf)
                        .HasMaxLength(5)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_CTF");
                }

                {
                    // This column has no length or type override and is an ordinary column here,
                    // not part of any relationship configured in this method.
                    entity.Property(e => e.SmkCvitaTipoExameId)
                        .HasColumnName("smk_cvita_tipo_exame_id");
                }

                {
                    // HasColumnType("datetime") fixes the store type instead of letting the
                    // provider pick its default date-time type; datetime keeps less precision than
                    // a .NET DateTime, so a value saved and reloaded may differ in its fraction of
                    // a second.
                    entity.Property(e => e.SmkDatAtuTabPad)
                        .HasColumnType("datetime")
                        .HasColumnName("SMK_DAT_ATU_TAB_PAD");
                }

                {
                    // varchar(255) is the longest bounded string length in this mapping apart from
                    // the text columns, shared with SmkIctTitulo and smk_inst_rd.
                    entity.Property(e => e.SmkDescExtendida)
                        .HasMaxLength(255)
                        .IsUnicode(false)
                        .HasColumnName("SMK_DESC_EXTENDIDA");
                }

                {
                    entity.Property(e => e.SmkDicomStationAetitle)
                        .HasMaxLength(40)
                        .IsUnicode(false)
                        .HasColumnName("SMK_DICOM_STATION_AETITLE");
                }

                {
                    // Nothing here sets smk_dthr_alter automatically when a row changes; it is an
                    // ordinary datetime column holding whatever the entity carries when saved.
                    entity.Property(e => e.SmkDthrAlter)
                        .HasColumnType("datetime")
                        .HasColumnName("smk_dthr_alter");
                }

                {
                    entity.Property(e => e.SmkDthrEnvioBoaconsulta)
                        .HasColumnType("datetime")
                        .HasColumnName("smk_dthr_envio_boaconsulta");
                }

                {
                    entity.Property(e => e.SmkDzsetPrestador)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_DZSET_PRESTADOR");
                }

                {
                    entity.Property(e => e.SmkESocial)
                        .HasMaxLength(7)
                        .IsUnicode(false)
                        .HasColumnName("smk_e_social");
                }

                {
                    // numeric(8, 2) allows six digits before the point, up to 999999.99.
                    entity.Property(e => e.SmkEld)
                        .HasColumnType("numeric(8, 2)")
                        .HasColumnName("SMK_ELD");
                }

                {
                    // numeric(6, 0) stores whole numbers only, up to 999999; there is no room for
                    // a fractional part.
                    entity.Property(e => e.SmkEldHoras)
                        .HasColumnType("numeric(6, 0)")
                        .HasColumnName("SMK_ELD_HORAS");
                }

                {
                    entity.Property(e => e.SmkEspCod)
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_ESP_COD");
                }

                {
                    entity.Property(e => e.SmkEtiCod)
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_ETI_COD");
                }

                {
                    entity.Property(e => e.SmkEtiQtdeDef)
                        .HasColumnName("SMK_ETI_QTDE_DEF");
                }

                {
                    // SmkExameDiaExec is a ten-character varchar, not a date type, so no date
                    // format is enforced by this mapping.
                    entity.Property(e => e.SmkExameDiaExec)
                        .HasMaxLength(10)
                        .IsUnicode(false)
                        .HasColumnName("SMK_EXAME_DIA_EXEC");
                }

                {
                    entity.Property(e => e.SmkExmCentroCir)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_EXM_CENTRO_CIR");
                }

                {
                    entity.Property(e => e.SmkExpRtf)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("N")
                        .HasColumnName("smk_exp_rtf");
                }

                {
                    // numeric(10, 4) gives six integer digits and four decimals, so 999999.9999 is
                    // the top value.
                    entity.Property(e => e.SmkExpUnimedSolQtFator)
                        .HasColumnType("numeric(10, 4)")
                        .HasColumnName("SMK_EXP_UNIMED_SOL_QT_FATOR");
                }

                {
                    // numeric(20, 10) splits its twenty digits evenly, ten before and ten after
                    // the point, the widest scale in this mapping.
                    entity.Property(e => e.SmkFatorBrasindice)
                        .HasColumnType("numeric(20, 10)")
                        .HasColumnName("SMK_FATOR_BRASINDICE");
                }

                {
                    entity.Property(e => e.SmkFichaClinica)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_FICHA_CLINICA");
                }

                {
                    entity.Property(e => e.SmkFornecedor)
                        .HasMaxLength(40)
                        .IsUnicode(false)
                        .HasColumnName("SMK_FORNECEDOR");
                }

                {
                    // SmkGenericoCod (char(8)) and SmkGenericoTipo (char(1)) just after it are the
                    // two parts of the smk_gen_smk_fk foreign key; their sizes match SmkCod and
                    // SmkTipo.
                    entity.Property(e => e.SmkGenericoCod)
                        .HasMaxLength(8)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_GENERICO_COD");
                }

                {
                    entity.Property(e => e.SmkGenericoTipo)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_GENERICO_TIPO");
                }

                {
                    entity.Property(e => e.SmkGihEdlDefault)
                        .HasMaxLength(5)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_GIH_EDL_DEFAULT");
                }

                {
                    entity.Property(e => e.SmkGmmCod)
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_GMM_COD");
                }

                {
                    entity.Property(e => e.SmkGssCod)
                        .HasMaxLength(4)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_GSS_COD");
                }

                {
                    entity.Property(e => e.SmkIctCitoColoracao)
                        .HasMaxLength(100)
                        .IsUnicode(false)
                        .HasColumnName("SMK_ICT_CITO_COLORACAO");
                }

                {
                    entity.Property(e => e.SmkIctCitoLamina)
                        .HasMaxLength(100)
                        .IsUnicode(false)
                        .HasColumnName("SMK_ICT_CITO_LAMINA");
                }

                {
                    entity.Property(e => e.SmkIctTipoDef)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_ICT_TIPO_DEF");
                }

                {
                    entity.Property(e => e.SmkIctTitulo)
                        .HasMaxLength(255)
                        .IsUnicode(false)
                        .HasColumnName("SMK_ICT_TITULO");
                }

                {
                    // numeric(3, 0) caps SmkIdadeMax at 999 whole units. The separate
                    // SmkIdadeMaxDias column is mapped independently, and this code does not keep
                    // the two consistent.
                    entity.Property(e => e.SmkIdadeMax)
                        .HasColumnType("numeric(3, 0)")
                        .HasColumnName("SMK_IDADE_MAX");
                }

                {
                    // SmkIdadeMaxDias and SmkIdadeMinDias take their types from convention, so
                    // they are not bound to numeric(3, 0) like SmkIdadeMax and SmkIdadeMin.
                    entity.Property(e => e.SmkIdadeMaxDias)
                        .HasColumnName("SMK_IDADE_MAX_DIAS");
                }

                {
                    // Same numeric(3, 0) range for the minimum; no check relates it to
                    // SmkIdadeMax.
                    entity.Property(e => e.SmkIdadeMin)
                        .HasColumnType("numeric(3, 0)")
                        .HasColumnName("SMK_IDADE_MIN");
                }

                {
                    entity.Property(e => e.SmkIdadeMinDias)
                        .HasColumnName("SMK_IDADE_MIN_DIAS");
                }

                {
                    entity.Property(e => e.SmkIndAcrescimoSap)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_ACRESCIMO_SAP");
                }

                {
                    // Default "S" instead of "N": a row inserted while smk_ind_agd_mail_final is
                    // null gets "S" from the database. Defaults are split between "S" and "N"
                    // across these flags, so each column has to be checked on its own before
                    // assuming what a new row will hold.
                    entity.Property(e => e.SmkIndAgdMailFinal)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("S")
                        .HasColumnName("smk_ind_agd_mail_final");
                }

                {
                    entity.Property(e => e.SmkIndAgdSessoes)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_AGD_SESSOES");
                }

                {
                    entity.Property(e => e.SmkIndAlertaAlterado)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("N")
                        .HasColumnName("SMK_IND_ALERTA_ALTERADO");
                }

                {
                    entity.Property(e => e.SmkIndAmostra)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_AMOSTRA");
                }

                {
                    entity.Property(e => e.SmkIndAssinar)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_ASSINAR");
                }

                {
                    // The "S" default applies only to inserts where SmkIndAtende is null; a new
                    // entity with "N" set explicitly is stored with "N".
                    entity.Property(e => e.SmkIndAtende)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("S")
                        .HasColumnName("SMK_IND_ATENDE");
                }

                {
                    entity.Property(e => e.SmkIndAvisoResult)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .HasDefaultValue("N")
                        .HasColumnName("SMK_IND_AVISO_RESULT");
                }

                {
                    entity.Property(e => e.SmkIndBcsTabPadVld)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_BCS_TAB_PAD_VLD");
                }

                {
                    entity.Property(e => e.SmkIndBloqLibRes)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("N")
                        .HasColumnName("SMK_IND_BLOQ_LIB_RES");
                }

                {
                    entity.Property(e => e.SmkIndBloqOsFat)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("S")
                        .HasColumnName("smk_ind_bloq_os_fat");
                }

                {
                    entity.Property(e => e.SmkIndBoaconsulta)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .HasColumnName("smk_ind_boaconsulta");
                }

                {
                    entity.Property(e => e.SmkIndBoaconsultaWl)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_BOACONSULTA_WL");
                }

                {
                    entity.Property(e => e.SmkIndCheckPlanoTerap)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("smk_ind_check_plano_terap");
                }

                {
                    entity.Property(e => e.SmkIndClinkLibAuto)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("S")
                        .HasColumnName("SMK_IND_CLINK_LIB_AUTO");
                }

                {
                    entity.Property(e => e.SmkIndCoAss)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("S")
                        .HasColumnName("SMK_IND_CO_ASS");
                }

                {
                    entity.Property(e => e.SmkIndCofins)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("N")
                        .HasColumnName("SMK_IND_COFINS");
                }

                {
                    entity.Property(e => e.SmkIndColDom)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("smk_ind_col_dom");
                }

                {
                    entity.Property(e => e.SmkIndColetadeira)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_COLETADEIRA");
                }

                {
                    entity.Property(e => e.SmkIndConfirmAgm)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("S")
                        .HasColumnName("SMK_IND_CONFIRM_AGM");
                }

                {
                    entity.Property(e => e.SmkIndCqe)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_CQE");
                }

                {
                    // SmkIndCurva is numeric(4, 0), a whole number up to 9999, not a one-character
                    // flag like its SmkInd-prefixed neighbours.
                    entity.Property(e => e.SmkIndCurva)
                        .HasColumnType("numeric(4, 0)")
                        .HasColumnName("SMK_IND_CURVA");
                }

                {
                    // Also not a single-character flag: SmkIndDicom is char(10), padded to ten
                    // characters.
                    entity.Property(e => e.SmkIndDicom)
                        .HasMaxLength(10)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_DICOM");
                }

                {
                    entity.Property(e => e.SmkIndExibResProv)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("S")
                        .HasColumnName("SMK_IND_EXIB_RES_PROV");
                }

                {
                    entity.Property(e => e.SmkIndExibePcmso)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_EXIBE_PCMSO");
                }

                {
                    entity.Property(e => e.SmkIndFilaOs)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_FILA_OS");
                }

                {
                    entity.Property(e => e.SmkIndFrac)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("N")
                        .HasColumnName("SMK_IND_FRAC");
                }

                {
                    entity.Property(e => e.SmkIndFratura)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_FRATURA");
                }

                {
                    entity.Property(e => e.SmkIndGenerico)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_GENERICO");
                }

                {
                    entity.Property(e => e.SmkIndGeraLaudo)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("S")
                        .HasColumnName("SMK_IND_GERA_LAUDO");
                }

                {
                    entity.Property(e => e.SmkIndGeraOsRcl)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_GERA_OS_RCL");
                }

                {
                    entity.Property(e => e.SmkIndInfoMedico)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_INFO_MEDICO");
                }

                {
                    // char(3) rather than char(1), so this column holds up to three characters
                    // even though it shares the SmkInd prefix with one-character flags;
                    // SmkIndPexLea further down is likewise char(2).
                    entity.Property(e => e.SmkIndLabDuplaDigit)
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_LAB_DUPLA_DIGIT");
                }

                {
                    entity.Property(e => e.SmkIndLabQuebraPag)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_LAB_QUEBRA_PAG");
                }

                {
                    entity.Property(e => e.SmkIndLaudoSemOs)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("S")
                        .HasColumnName("SMK_IND_LAUDO_SEM_OS");
                }

                {
                    entity.Property(e => e.SmkIndLdRev)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_LD_REV");
                }

                {
                    entity.Property(e => e.SmkIndLibAuto)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_LIB_AUTO");
                }

                {
                    entity.Property(e => e.SmkIndLibEspecial)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_LIB_ESPECIAL");
                }

                {
                    entity.Property(e => e.SmkIndLiberaLeuco)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_LIBERA_LEUCO");
                }

                {
                    entity.Property(e => e.SmkIndListaRegClinGeral)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_LISTA_REG_CLIN_GERAL");
                }

                {
                    entity.Property(e => e.SmkIndMarcMult)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_MARC_MULT");
                }

                {
                    entity.Property(e => e.SmkIndMed)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("N")
                        .HasColumnName("SMK_IND_MED");
                }

                {
                    entity.Property(e => e.SmkIndMsgRetPend)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_MSG_RET_PEND");
                }

                {
                    entity.Property(e => e.SmkIndOftOlho)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_OFT_OLHO");
                }

                {
                    entity.Property(e => e.SmkIndOpme)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("N")
                        .HasColumnName("SMK_IND_OPME");
                }

                {
                    entity.Property(e => e.SmkIndPacoteMatmed)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("N")
                        .HasColumnName("SMK_IND_PACOTE_MATMED");
                }

                {
                    entity.Property(e => e.SmkIndPendDefault)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_PEND_DEFAULT");
                }

                {
                    entity.Property(e => e.SmkIndPepResumo)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_PEP_RESUMO");
                }

                {
                    entity.Property(e => e.SmkIndPexLea)
                        .HasMaxLength(2)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_PEX_LEA");
                }

                {
                    entity.Property(e => e.SmkIndPrecoConv)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_PRECO_CONV");
                }

                {
                    entity.Property(e => e.SmkIndPrintResProv)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_PRINT_RES_PROV");
                }

                {
                    entity.Property(e => e.SmkIndPsvExeFromSolic)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_PSV_EXE_FROM_SOLIC");
                }

                {
                    entity.Property(e => e.SmkIndReducPreco)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("S")
                        .HasColumnName("SMK_IND_REDUC_PRECO");
                }

                {
                    entity.Property(e => e.SmkIndRefPrazo)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_REF_PRAZO");
                }

                {
                    entity.Property(e => e.SmkIndRefreshApac)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("S")
                        .HasColumnName("smk_ind_refresh_apac");
                }

                {
                    entity.Property(e => e.SmkIndResult03Comb)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_RESULT_03_COMB");
                }

                {
                    entity.Property(e => e.SmkIndSigiloso)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_SIGILOSO");
                }

                {
                    entity.Property(e => e.SmkIndSus)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_SUS");
                }

                {
                    entity.Property(e => e.SmkIndSusAihExibeDoc)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("S")
                        .HasColumnName("SMK_IND_SUS_AIH_EXIBE_DOC");
                }

                {
                    entity.Property(e => e.SmkIndSusCnes)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("smk_ind_sus_cnes");
                }

                {
                    entity.Property(e => e.SmkIndSusEquipe)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("smk_ind_sus_equipe");
                }

                {
                    entity.Property(e => e.SmkIndTeleconsulta)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("N")
                        .HasColumnName("smk_ind_teleconsulta");
                }

                {
                    entity.Property(e => e.SmkIndTercViaWs)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("S")
                        .HasColumnName("smk_ind_terc_via_ws");
                }

                {
                    entity.Property(e => e.SmkIndTox)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("N")
                        .HasColumnName("SMK_IND_TOX");
                }

                {
                    entity.Property(e => e.SmkIndUsual)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_USUAL");
                }

                {
                    entity.Property(e => e.SmkIndVacina)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_VACINA");
                }

                {
                    entity.Property(e => e.SmkIndVdf)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_VDF");
                }

                {
                    entity.Property(e => e.SmkIndWebLaudo)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("S")
                        .HasColumnName("SMK_IND_WEB_LAUDO");
                }

                {
                    entity.Property(e => e.SmkIndWebLaudoAgd)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_IND_WEB_LAUDO_AGD");
                }

                {
                    entity.Property(e => e.SmkInst)
                        .HasColumnType("text")
                        .HasColumnName("SMK_INST");
                }

                {
                    // SmkInstAgdPopup defaults to "N" on insert; the datetime SmkInstAgdPopupPrazo
                    // right after it gets no database default.
                    entity.Property(e => e.SmkInstAgdPopup)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("N")
                        .HasColumnName("SMK_INST_AGD_POPUP");
                }

                {
                    // Stored separately from SmkInstAgdPopup; nothing here requires one to be set
                    // when the other is.
                    entity.Property(e => e.SmkInstAgdPopupPrazo)
                        .HasColumnType("datetime")
                        .HasColumnName("SMK_INST_AGD_POPUP_PRAZO");
                }

                {
                    entity.Property(e => e.SmkInstIniPopup)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_INST_INI_POPUP");
                }

                {
                    entity.Property(e => e.SmkInstOpeAgdPopup)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("smk_inst_ope_agd_popup");
                }

                {
                    entity.Property(e => e.SmkInstOpeIniPopup)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("smk_inst_ope_ini_popup");
                }

                {
                    entity.Property(e => e.SmkInstOperador)
                        .HasColumnType("text")
                        .HasColumnName("SMK_INST_OPERADOR");
                }

                {
                    entity.Property(e => e.SmkInstPopupPrazo)
                        .HasColumnType("datetime")
                        .HasColumnName("SMK_INST_POPUP_PRAZO");
                }

                {
                    // smk_inst_rd is varchar(255), so its text keeps its own length with no
                    // padding.
                    entity.Property(e => e.SmkInstRd)
                        .HasMaxLength(255)
                        .IsUnicode(false)
                        .HasColumnName("smk_inst_rd");
                }

                {
                    entity.Property(e => e.SmkIntern)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .HasColumnName("smk_intern");
                }

                {
                    entity.Property(e => e.SmkIpsemgIndBilateral)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("N")
                        .HasColumnName("SMK_IPSEMG_IND_BILATERAL");
                }

                {
                    entity.Property(e => e.SmkLacFormPadrao)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_LAC_FORM_PADRAO");
                }

                {
                    entity.Property(e => e.SmkLacSessaoTempo)
                        .HasColumnName("SMK_LAC_SESSAO_TEMPO");
                }

                {
                    // SmkLd is char(2) and the third column of smk_strn_patologia_idx; a
                    // one-character value is stored with one trailing space, which matters when it
                    // is compared in C# after reading.
                    entity.Property(e => e.SmkLd)
                        .HasMaxLength(2)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_LD");
                }

                {
                    // SmkLdTipo is char(3) and separate from SmkLd; only SmkLd is part of an
                    // index.
                    entity.Property(e => e.SmkLdTipo)
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_LD_TIPO");
                }

                {
                    entity.Property(e => e.SmkLdwRlsCodPrt)
                        .HasColumnName("SMK_LDW_RLS_COD_PRT");
                }

                {
                    // SmkNome is char(60), so every stored name is padded to sixty characters; a
                    // twenty-character name reads back with forty trailing spaces.
                    entity.Property(e => e.SmkNome)
                        .HasMaxLength(60)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_NOME");
                }

                {
                    // SmkOrdem and SmkOrdemFila are plain columns with no index declared on them,
                    // so ordering by either is not backed by an index from this mapping.
                    entity.Property(e => e.SmkOrdem)
                        .HasColumnName("SMK_ORDEM");
                }

                {
                    entity.Property(e => e.SmkOrdemFila)
                        .HasColumnName("SMK_ORDEM_FILA");
                }

                {
                    entity.Property(e => e.SmkPacote)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .HasColumnName("SMK_PACOTE");
                }

                {
                    entity.Property(e => e.SmkPepResumoAtrNum)
                        .HasColumnName("SMK_PEP_RESUMO_ATR_NUM");
                }

                {
                    entity.Property(e => e.SmkPepResumoDscCod)
                        .HasColumnName("SMK_PEP_RESUMO_DSC_COD");
                }

                {
                    // numeric(5, 2) tops out at 999.99, while the neighbouring SmkPercLibEspecial
                    // uses numeric(6, 2), up to 9999.99, so the two columns have different ranges.
                    entity.Property(e => e.SmkPercLibAuto)
                        .HasColumnType("numeric(5, 2)")
                        .HasColumnName("SMK_PERC_LIB_AUTO");
                }

                {
                    entity.Property(e => e.SmkPercLibEspecial)
                        .HasColumnType("numeric(6, 2)")
                        .HasColumnName("SMK_PERC_LIB_ESPECIAL");
                }

                {
                    // numeric(4, 0): whole numbers up to 9999.
                    entity.Property(e => e.SmkPexIntervMin)
                        .HasColumnType("numeric(4, 0)")
                        .HasColumnName("SMK_PEX_INTERV_MIN");
                }

                {
                    entity.Property(e => e.SmkPnPatologia)
                        .HasMaxLength(40)
                        .IsUnicode(false)
                        .HasColumnName("SMK_PN_PATOLOGIA");
                }

                {
                    entity.Property(e => e.SmkPrazo)
                        .HasColumnName("SMK_PRAZO");
                }

                {
                    // numeric(14, 4) keeps four decimal places and ten integer digits, while
                    // SmkPrecoCustoDireto uses numeric(14, 2) with two decimals and twelve integer
                    // digits, so the two prices round differently.
                    entity.Property(e => e.SmkPrecoCusto)
                        .HasColumnType("numeric(14, 4)")
                        .HasColumnName("SMK_PRECO_CUSTO");
                }

                {
                    entity.Property(e => e.SmkPrecoCustoDireto)
                        .HasColumnType("numeric(14, 2)")
                        .HasColumnName("SMK_PRECO_CUSTO_DIRETO");
                }

                {
                    entity.Property(e => e.SmkPsvAgdBase)
                        .HasColumnName("smk_psv_agd_base");
                }

                {
                    entity.Property(e => e.SmkPsvAuxDefault)
                        .HasColumnName("smk_psv_aux_default");
                }

                {
                    // SmkPsvExeDefault is also the foreign key of the smk_psv_fk relationship at
                    // the end of the callback; its convention-based type has to match the key of
                    // the principal it points to.
                    entity.Property(e => e.SmkPsvExeDefault)
                        .HasColumnName("SMK_PSV_EXE_DEFAULT");
                }

                {
                    // HasDefaultValue(1m) gives SmkQtdeDefault a database default of 1 in
                    // numeric(6, 0). EF Core omits the column on insert when the property holds
                    // its CLR default, that is null for a nullable decimal or 0 for a non-nullable
                    // one, and reads back the 1; in the non-nullable case a 0 set before insert
                    // therefore becomes 1.
                    entity.Property(e => e.SmkQtdeDefault)
                        .HasDefaultValue(1m)
                        .HasColumnType("numeric(6, 0)")
                        .HasColumnName("SMK_QTDE_DEFAULT");
                }

                {
                    entity.Property(e => e.SmkResultComp)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_RESULT_COMP");
                }

                {
                    // SmkRot is char(20), padded to twenty characters.
                    entity.Property(e => e.SmkRot)
                        .HasMaxLength(20)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_ROT");
                }

                {
                    // SmkSexo is a single fixed-length character with no default; its allowed
                    // values are not restricted here.
                    entity.Property(e => e.SmkSexo)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_SEXO");
                }

                {
                    // Same insert-time default of 1 as SmkQtdeDefault, stored as numeric(14, 4),
                    // so factors with up to four decimals such as 1.2500 are kept.
                    entity.Property(e => e.SmkSimproFator)
                        .HasDefaultValue(1m)
                        .HasColumnType("numeric(14, 4)")
                        .HasColumnName("SMK_SIMPRO_FATOR");
                }

                {
                    // SmkSmkIndivCod (char(8)) and SmkSmkIndivTipo (char(1)) mirror the sizes of
                    // SmkCod and SmkTipo; together they form the composite foreign key of the
                    // smk_smk_fk relationship.
                    entity.Property(e => e.SmkSmkIndivCod)
                        .HasMaxLength(8)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_SMK_INDIV_COD");
                }

                {
                    // numeric(10, 4) factor stored next to the SmkSmkIndiv pair; it is a plain
                    // column and takes no part in that relationship.
                    entity.Property(e => e.SmkSmkIndivFator)
                        .HasColumnType("numeric(10, 4)")
                        .HasColumnName("SMK_SMK_INDIV_FATOR");
                }

                {
                    // The type half of the SmkSmkIndiv foreign key pair, char(1) like SmkTipo.
                    entity.Property(e => e.SmkSmkIndivTipo)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_SMK_INDIV_TIPO");
                }

                {
                    entity.Property(e => e.SmkSoValidAdm)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("S")
                        .HasColumnName("SMK_SO_VALID_ADM");
                }

                {
                    entity.Property(e => e.SmkSrtnFase)
                        .HasColumnName("SMK_SRTN_FASE");
                }

                {
                    // SmkSrtnPatologia is varchar(40), the last column of smk_strn_patologia_idx;
                    // SmkPnPatologia has the same length but is not indexed.
                    entity.Property(e => e.SmkSrtnPatologia)
                        .HasMaxLength(40)
                        .IsUnicode(false)
                        .HasColumnName("SMK_SRTN_PATOLOGIA");
                }

                {
                    entity.Property(e => e.SmkStatus)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_STATUS");
                }

                {
                    // SmkStr is char(3) and is the foreign key of smk_str_fk; its length has to
                    // agree with the key of the principal type.
                    entity.Property(e => e.SmkStr)
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_STR");
                }

                {
                    entity.Property(e => e.SmkSus)
                        .HasMaxLength(8)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_SUS");
                }

                {
                    // SmkSusAihAto and SmkSusAihVinculo are char(2), so a one-character value is
                    // padded to two.
                    entity.Property(e => e.SmkSusAihAto)
                        .HasMaxLength(2)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_SUS_AIH_ATO");
                }

                {
                    entity.Property(e => e.SmkSusAihAtoCpf)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_SUS_AIH_ATO_CPF");
                }

                {
                    entity.Property(e => e.SmkSusAihVinculo)
                        .HasMaxLength(2)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_SUS_AIH_VINCULO");
                }

                {
                    entity.Property(e => e.SmkSusBpaCobranca)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_SUS_BPA_COBRANCA");
                }

                {
                    entity.Property(e => e.SmkSusBpaGra)
                        .HasMaxLength(4)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_SUS_BPA_GRA");
                }

                {
                    entity.Property(e => e.SmkSusBpaTpa)
                        .HasMaxLength(4)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_SUS_BPA_TPA");
                }

                {
                    entity.Property(e => e.SmkSusCampoValor)
                        .HasMaxLength(5)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_SUS_CAMPO_VALOR");
                }

                {
                    entity.Property(e => e.SmkSusCodAih)
                        .HasMaxLength(8)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_SUS_COD_AIH");
                }

                {
                    entity.Property(e => e.SmkSusCodSipac)
                        .HasMaxLength(10)
                        .IsUnicode(false)
                        .HasColumnName("SMK_SUS_COD_SIPAC");
                }

                {
                    // varchar(15) column behind the non-unique smk_sus_cod_unico_idx index
                    // declared near the top of the callback.
                    entity.Property(e => e.SmkSusCodUnico)
                        .HasMaxLength(15)
                        .IsUnicode(false)
                        .HasColumnName("SMK_SUS_COD_UNICO");
                }

                {
                    entity.Property(e => e.SmkSusEscopo)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_SUS_ESCOPO");
                }

                {
                    entity.Property(e => e.SmkSusExpSaudeMov)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("S")
                        .HasColumnName("SMK_SUS_EXP_SAUDE_MOV");
                }

                {
                    entity.Property(e => e.SmkSusFaixaEtaria)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_SUS_FAIXA_ETARIA");
                }

                {
                    // char(30) is the second widest fixed-length column after SmkNome; shorter
                    // values are padded to thirty characters.
                    entity.Property(e => e.SmkSusGlaucomaLinha)
                        .HasMaxLength(30)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_SUS_GLAUCOMA_LINHA");
                }

                {
                    entity.Property(e => e.SmkSusIndProcEspecial)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("N")
                        .HasColumnName("SMK_SUS_IND_PROC_ESPECIAL");
                }

                {
                    // The SmkSus points columns share numeric(6, 0), whole numbers up to 999999.
                    entity.Property(e => e.SmkSusPontosAnest)
                        .HasColumnType("numeric(6, 0)")
                        .HasColumnName("SMK_SUS_PONTOS_ANEST");
                }

                {
                    entity.Property(e => e.SmkSusPontosAto)
                        .HasColumnType("numeric(6, 0)")
                        .HasColumnName("SMK_SUS_PONTOS_ATO");
                }

                {
                    entity.Property(e => e.SmkSusPp)
                        .HasColumnType("numeric(6, 0)")
                        .HasColumnName("SMK_SUS_PP");
                }

                {
                    entity.Property(e => e.SmkSusProcAtoClinico)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("N")
                        .HasColumnName("SMK_SUS_PROC_ATO_CLINICO");
                }

                {
                    entity.Property(e => e.SmkSusProcSemCbo)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("N")
                        .HasColumnName("smk_sus_proc_sem_cbo");
                }

                {
                    entity.Property(e => e.SmkSusProcSemCid)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("N")
                        .HasColumnName("smk_sus_proc_sem_cid");
                }

                {
                    entity.Property(e => e.SmkSusTesteCompatProc)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("S")
                        .HasColumnName("smk_sus_teste_compat_proc");
                }

                {
                    entity.Property(e => e.SmkSusTetoBpa)
                        .HasColumnName("SMK_SUS_TETO_BPA");
                }

                {
                    entity.Property(e => e.SmkSusTuPontos)
                        .HasColumnType("numeric(6, 0)")
                        .HasColumnName("SMK_SUS_TU_PONTOS");
                }

                {
                    entity.Property(e => e.SmkSusTuPp)
                        .HasColumnType("numeric(6, 0)")
                        .HasColumnName("SMK_SUS_TU_PP");
                }

                {
                    // The four SmkSusValor columns are numeric(10, 2), allowing up to 99999999.99
                    // each.
                    entity.Property(e => e.SmkSusValorSadt)
                        .HasColumnType("numeric(10, 2)")
                        .HasColumnName("SMK_SUS_VALOR_SADT");
                }

                {
                    entity.Property(e => e.SmkSusValorSanest)
                        .HasColumnType("numeric(10, 2)")
                        .HasColumnName("SMK_SUS_VALOR_SANEST");
                }

                {
                    entity.Property(e => e.SmkSusValorSh)
                        .HasColumnType("numeric(10, 2)")
                        .HasColumnName("SMK_SUS_VALOR_SH");
                }

                {
                    entity.Property(e => e.SmkSusValorSp)
                        .HasColumnType("numeric(10, 2)")
                        .HasColumnName("SMK_SUS_VALOR_SP");
                }

                {
                    entity.Property(e => e.SmkTempoTravaLaudo)
                        .HasColumnName("SMK_TEMPO_TRAVA_LAUDO");
                }

                {
                    entity.Property(e => e.SmkTerc)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_TERC");
                }

                {
                    entity.Property(e => e.SmkTercEmpCod)
                        .HasColumnName("SMK_TERC_EMP_COD");
                }

                {
                    // SmkTipoAmostra is char(2) and is not part of the key; only SmkTipo and
                    // SmkCod are.
                    entity.Property(e => e.SmkTipoAmostra)
                        .HasMaxLength(2)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_TIPO_AMOSTRA");
                }

                {
                    entity.Property(e => e.SmkTipoConsulta)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_TIPO_CONSULTA");
                }

                {
                    entity.Property(e => e.SmkTipoDoc)
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_TIPO_DOC");
                }

                {
                    entity.Property(e => e.SmkTipoPrecoSimpro)
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_TIPO_PRECO_SIMPRO");
                }

                {
                    entity.Property(e => e.SmkTissGrauPart)
                        .HasMaxLength(2)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_TISS_GRAU_PART");
                }

                {
                    entity.Property(e => e.SmkTissIndOdonto)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("N")
                        .HasColumnName("SMK_TISS_IND_ODONTO");
                }

                {
                    entity.Property(e => e.SmkTissIndTaxaSolicitavel)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("N")
                        .HasColumnName("SMK_TISS_IND_TAXA_SOLICITAVEL");
                }

                {
                    entity.Property(e => e.SmkTissTecnica)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_TISS_TECNICA");
                }

                {
                    entity.Property(e => e.SmkTissValorZero)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasDefaultValue("N")
                        .HasColumnName("SMK_TISS_VALOR_ZERO");
                }

                {
                    entity.Property(e => e.SmkTpPacote)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_TP_PACOTE");
                }

                {
                    // SmkUnDestino (char(1)) and SmkUnDestinoCod (char(10)) are two columns with
                    // no relationship configured between them.
                    entity.Property(e => e.SmkUnDestino)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_UN_DESTINO");
                }

                {
                    entity.Property(e => e.SmkUnDestinoCod)
                        .HasMaxLength(10)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_UN_DESTINO_COD");
                }

                {
                    entity.Property(e => e.SmkUnTpPartic)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_UN_TP_PARTIC");
                }

                {
                    entity.Property(e => e.SmkUnTpTabela)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_UN_TP_TABELA");
                }

                {
                    entity.Property(e => e.SmkUnimedBhGp)
                        .HasMaxLength(2)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_UNIMED_BH_GP");
                }

                {
                    entity.Property(e => e.SmkUnimedBhGpV3)
                        .HasMaxLength(2)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_UNIMED_BH_GP_V3");
                }

                {
                    // SmkUnmCod is char(8), but no relationship is configured for it here, unlike
                    // the char(8) code columns used in the composite foreign keys.
                    entity.Property(e => e.SmkUnmCod)
                        .HasMaxLength(8)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_UNM_COD");
                }

                {
                    entity.Property(e => e.SmkUsaContadorEti)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_USA_CONTADOR_ETI");
                }

                {
                    entity.Property(e => e.SmkUti12Cod)
                        .HasMaxLength(8)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("SMK_UTI12_COD");
                }

                {
                    // smk_vdf_smk_cod (char(8)) and smk_vdf_smk_tipo (char(1)) form the foreign
                    // key pair of smk_vdf_smk_fk, sized like SmkCod and SmkTipo.
                    entity.Property(e => e.SmkVdfSmkCod)
                        .HasMaxLength(8)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("smk_vdf_smk_cod");
                }

                {
                    // The tipo half of smk_vdf_smk_fk; EF Core treats a composite foreign key with
                    // a null in either part as not referencing any row.
                    entity.Property(e => e.SmkVdfSmkTipo)
                        .HasMaxLength(1)
                        .IsUnicode(false)
                        .IsFixedLength()
                        .HasColumnName("smk_vdf_smk_tipo");
                }

                {
                    // The last two properties get only lower-case column names; as with the group
                    // near the top, their store types come from convention.
                    entity.Property(e => e.SmkVncVId)
                        .HasColumnName("smk_vnc_v_id");
                }

                {
                    entity.Property(e => e.SmkCsmkCod)
                        .HasColumnName("smk_csmk_cod");
                }

            // smk_psv_fk: each Smk may point through SmkPsvExeDefault to one principal, whose Smks
            // collection lists all such rows. No OnDelete is given, so EF Core's default applies:
            // ClientSetNull if SmkPsvExeDefault is nullable, Cascade if it is required.
            entity.HasOne(d => d.SmkPsvExeDefaultNavigation)
                .WithMany(p => p.Smks)
                .HasForeignKey(d => d.SmkPsvExeDefault)
                .HasConstraintName("smk_psv_fk");

            // smk_str_fk on SmkStr sets ClientSetNull explicitly: when a tracked principal is
            // deleted, EF Core sets SmkStr to null on the Smk rows it has loaded, while the
            // database constraint gets no cascade action, so referencing rows that were not loaded
            // make the database refuse the delete.
            entity.HasOne(d => d.SmkStrNavigation)
                .WithMany(p => p.Smks)
                .HasForeignKey(d => d.SmkStr)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("smk_str_fk");

            // smk_gen_smk_fk on (SmkGenericoTipo, SmkGenericoCod). The anonymous type's member
            // order, tipo then code, is matched position by position against the principal key, so
            // swapping them would pair a char(1) column with an eight-character key part. When the
            // principal is Smk itself, a row refers to another row of the same table, and
            // InverseSmkNavigation holds the rows referring to it.
            entity.HasOne(d => d.SmkNavigation)
                .WithMany(p => p.InverseSmkNavigation)
                .HasForeignKey(d => new { d.SmkGenericoTipo, d.SmkGenericoCod })
                .HasConstraintName("smk_gen_smk_fk");

            // smk_smk_fk follows the same pattern using the SmkSmkIndiv pair. Smk1 and its inverse
            // collection InverseSmk1 are a navigation pair separate from the other two composite
            // relationships, so EF Core tracks each link independently even when they reach the
            // same principal row.
            entity.HasOne(d => d.Smk1)
                .WithMany(p => p.InverseSmk1)
                .HasForeignKey(d => new { d.SmkSmkIndivTipo, d.SmkSmkIndivCod })
                .HasConstraintName("smk_smk_fk");

            // smk_vdf_smk_fk uses the SmkVdfSmk pair with the Smk2 and InverseSmk2 navigations.
            // Like smk_gen_smk_fk and smk_smk_fk it takes the default delete behaviour, which is
            // ClientSetNull when the composite key is optional, that is when either part can be
            // null.
            entity.HasOne(d => d.Smk2)
                .WithMany(p => p.InverseSmk2)
                .HasForeignKey(d => new { d.SmkVdfSmkTipo, d.SmkVdfSmkCod })
                .HasConstraintName("smk_vdf_smk_fk");
            });
        }
    }
}
