/*
 * Maps the Pdg entity onto the PDG table for Entity Framework Core. It sets a two-column primary
 * key, the exact column names, SQL types for dates and numerics, lengths and fixed-length
 * non-Unicode text, and database defaults for some flag columns. Callers run ConfigurePdg, or
 * Configure directly, on the ModelBuilder during model building, before the model is finalized.
 * Both ConfigurePdg overloads route to the same Configure body, so the mapping is identical
 * whichever entry point is used.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;
using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Database.ModelBuilderExtensions
{
    /// <summary>
    /// Holds only static extension methods and keeps no state, so calls from several DbContext
    /// types do not affect each other.
    /// </summary>
    public static class PdgModelBuilderExtensions
    {

        /// <summary>
        /// Passes "image" as the binary type name to Configure; use the other overload to pass a
        /// different name.
        /// </summary>
        public static void ConfigurePdg(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        /// <summary>
        /// Forwards the caller's binary type name to Configure unchanged.
        /// </summary>
        public static void ConfigurePdg(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        /// <summary>
        /// Registers everything through a single Entity&lt;Pdg&gt; callback. Calling it again
        /// reconfigures the same entity type, and a later setting on a property replaces the
        /// earlier one.
        /// </summary>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Pdg>(entity =>
            {
                // Neither PdgPac nor PdgNum is unique alone; only the pair is. Member order in the
                // anonymous type sets the key column order, and HasName gives the constraint the
                // name pdg_pk in generated schema.
                entity.HasKey(e => new { e.PdgPac, e.PdgNum }).HasName("pdg_pk");

                entity.ToTable("PDG");

                // Column names are given verbatim, some upper case and some lower case, so they
                // must be copied exactly when columns are added or renamed.
                entity.Property(e => e.PdgPac).HasColumnName("PDG_PAC");

                entity.Property(e => e.PdgNum).HasColumnName("PDG_NUM");

                // HasDefaultValue makes EF leave the column out of the INSERT when the property
                // holds its CLR default. A new Pdg with PdgAguardandoAprovacao left null is saved
                // as "N". An explicit null cannot be told apart from an unset value, so it also
                // becomes "N". Without IsFixedLength this column is varchar(1), not char(1).
                entity.Property(e => e.PdgAguardandoAprovacao)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("N")
                    .HasColumnName("pdg_aguardando_aprovacao");

                // numeric(6, 0) holds whole numbers of up to six digits, from -999999 to 999999.
                entity.Property(e => e.PdgApqCod)
                    .HasColumnType("numeric(6, 0)")
                    .HasColumnName("PDG_APQ_COD");

                entity.Property(e => e.PdgCdgNum).HasColumnName("PDG_CDG_NUM");

                entity.Property(e => e.PdgCdgSerie).HasColumnName("PDG_CDG_SERIE");

                // IsFixedLength, HasMaxLength(8) and IsUnicode(false) together give char(8) on SQL
                // Server, which pads shorter values with spaces. "A00" is stored and read back as
                // "A00" followed by five spaces, so comparisons in code may need trimming.
                entity.Property(e => e.PdgCid)
                    .IsFixedLength()
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .HasColumnName("PDG_CID");

                // The date is kept as separate day, month and year columns. No column type is set
                // here, so each type follows the CLR type of its Pdg property.
                entity.Property(e => e.PdgDataDd).HasColumnName("pdg_data_dd");

                entity.Property(e => e.PdgDataMm).HasColumnName("pdg_data_mm");

                entity.Property(e => e.PdgDataYyyy).HasColumnName("pdg_data_yyyy");

                // Forces datetime instead of the provider's datetime2 default. Its range starts in
                // 1753 and it rounds to about 3.33 ms, so a DateTime value read back can differ
                // slightly from the one saved.
                entity.Property(e => e.PdgDelDthr)
                    .HasColumnType("datetime")
                    .HasColumnName("PDG_DEL_DTHR");

                // A fixed char(1) with an "N" default, saved the same way as
                // pdg_aguardando_aprovacao when the property is left null.
                entity.Property(e => e.PdgDelLogica)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("N")
                    .HasColumnName("PDG_DEL_LOGICA");

                // varchar(255): EF does not check the length, so a longer string fails at
                // SaveChanges with a truncation error from the database.
                entity.Property(e => e.PdgDelMotivo)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("PDG_DEL_MOTIVO");

                entity.Property(e => e.PdgDelUsrLogin)
                    .IsFixedLength()
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("PDG_DEL_USR_LOGIN");

                entity.Property(e => e.PdgDescr)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("PDG_DESCR");

                entity.Property(e => e.PdgDthrAlter)
                    .HasColumnType("datetime")
                    .HasColumnName("PDG_DTHR_ALTER");

                entity.Property(e => e.PdgDthrAprovacao)
                    .HasColumnType("datetime")
                    .HasColumnName("pdg_dthr_aprovacao");

                entity.Property(e => e.PdgDthrDiag)
                    .HasColumnType("datetime")
                    .HasColumnName("PDG_DTHR_DIAG");

                entity.Property(e => e.PdgDthrFim)
                    .HasColumnType("datetime")
                    .HasColumnName("PDG_DTHR_FIM");

                entity.Property(e => e.PdgDthrIni)
                    .HasColumnType("datetime")
                    .HasColumnName("PDG_DTHR_INI");

                entity.Property(e => e.PdgDthrReg)
                    .HasColumnType("datetime")
                    .HasColumnName("PDG_DTHR_REG");

                entity.Property(e => e.PdgEscalaDoenca)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("PDG_ESCALA_DOENCA");

                entity.Property(e => e.PdgHsp).HasColumnName("PDG_HSP");

                entity.Property(e => e.PdgIndAss)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("PDG_IND_ASS");

                // Unlike the other flag defaults, this one is "S", so an unset PdgIndFat is saved
                // as "S" rather than "N".
                entity.Property(e => e.PdgIndFat)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("S")
                    .HasColumnName("PDG_IND_FAT");

                entity.Property(e => e.PdgIndVerao)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("pdg_ind_verao");

                entity.Property(e => e.PdgIndicacao)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("pdg_indicacao");

                entity.Property(e => e.PdgJustifRetroativa)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("pdg_justif_retroativa");

                entity.Property(e => e.PdgJustificativa)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("pdg_justificativa");

                entity.Property(e => e.PdgMedFim).HasColumnName("PDG_MED_FIM");

                entity.Property(e => e.PdgMedIni).HasColumnName("PDG_MED_INI");

                // No default is configured here, so a null property is written as NULL rather than
                // being filled in by the database.
                entity.Property(e => e.PdgNotificacaoEnviada)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("pdg_notificacao_enviada");

                entity.Property(e => e.PdgObs)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("PDG_OBS");

                // This text column allows 100 characters, not the 255 used by the other
                // descriptive columns.
                entity.Property(e => e.PdgObsResolvido)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("PDG_OBS_RESOLVIDO");

                entity.Property(e => e.PdgPacVersao).HasColumnName("pdg_pac_versao");

                entity.Property(e => e.PdgPdgNum).HasColumnName("PDG_PDG_NUM");

                entity.Property(e => e.PdgPermanente)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("pdg_permanente");

                entity.Property(e => e.PdgPri).HasColumnName("PDG_PRI");

                entity.Property(e => e.PdgPrincipal)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("PDG_PRINCIPAL");

                // char(3), so codes shorter than three characters come back padded with spaces.
                entity.Property(e => e.PdgProced)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("PDG_PROCED");

                entity.Property(e => e.PdgPsvCodAssistente).HasColumnName("PDG_PSV_COD_ASSISTENTE");

                entity.Property(e => e.PdgPsvCodReferidor).HasColumnName("PDG_PSV_COD_REFERIDOR");

                entity.Property(e => e.PdgPsvVersao).HasColumnName("pdg_psv_versao");

                // Same numeric(6, 0) range as PDG_APQ_COD.
                entity.Property(e => e.PdgQstCod)
                    .HasColumnType("numeric(6, 0)")
                    .HasColumnName("PDG_QST_COD");

                entity.Property(e => e.PdgRelAlta)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("pdg_rel_alta");

                entity.Property(e => e.PdgScoId).HasColumnName("PDG_SCO_ID");

                entity.Property(e => e.PdgStat)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("PDG_STAT");

                entity.Property(e => e.PdgTempoDoenca).HasColumnName("PDG_TEMPO_DOENCA");

                entity.Property(e => e.PdgTip)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("PDG_TIP");

                entity.Property(e => e.PdgTipoAcidente).HasColumnName("PDG_TIPO_ACIDENTE");

                entity.Property(e => e.PdgTipoDoenca)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("PDG_TIPO_DOENCA");

                // This login column is varchar(10), so it is not padded, unlike the fixed char(10)
                // PDG_DEL_USR_LOGIN, PDG_USR_LOGIN_ALTER and PDG_USR_LOGIN_REG.
                entity.Property(e => e.PdgUsrAprovacao)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("pdg_usr_aprovacao");

                entity.Property(e => e.PdgUsrLoginAlter)
                    .IsFixedLength()
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("PDG_USR_LOGIN_ALTER");

                entity.Property(e => e.PdgUsrLoginReg)
                    .IsFixedLength()
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("PDG_USR_LOGIN_REG");

                // The three pdg_utc* text columns are varchar(15); pdg_utc_iso below allows 30.
                entity.Property(e => e.PdgUtc)
                    .HasMaxLength(15)
                    .IsUnicode(false)
                    .HasColumnName("pdg_utc");

                entity.Property(e => e.PdgUtcAprovacao)
                    .HasMaxLength(15)
                    .IsUnicode(false)
                    .HasColumnName("pdg_utc_aprovacao");

                entity.Property(e => e.PdgUtcIni)
                    .HasMaxLength(15)
                    .IsUnicode(false)
                    .HasColumnName("pdg_utc_ini");

                entity.Property(e => e.PdgUtcIso)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("pdg_utc_iso");
            }); 
        }
    }
}
