/*
 * Maps the Adp entity onto the ADP table for Entity Framework Core. It sets the composite key, the
 * column name of each listed property and, per column, its length, Unicode setting, fixed or
 * variable width, SQL type or database default. Both ConfigureAdp overloads lead to Configure, and
 * the parameterless one passes "image". The key set here is what the foreign key declared in
 * AdpCidModelBuilderExtensions points at. That foreign key relies on the same 1- and 8-character
 * widths.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class AdpModelBuilderExtensions
    {
        /// <summary>
        /// Shortcut for callers who take the default, and equivalent to ConfigureAdp(modelBuilder,
        /// "image").
        /// </summary>
        public static void ConfigureAdp(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureAdp(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Adp>(entity =>
            {
                // A row is identified by type and code together, so the same code may appear under
                // different types. The constraint is named pk_adp instead of being left to
                // convention.
                entity.HasKey(e => new { e.AdpTipo, e.AdpCod })
                    .HasName("pk_adp");

                entity.ToTable("ADP");

                entity.Property(e => e.AdpTipo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("ADP_TIPO");

                // IsFixedLength together with IsUnicode(false) gives a fixed-width single-byte
                // column such as char(8) on SQL Server, so shorter values come back padded with
                // trailing spaces. For example, "AB" reads back as "AB" followed by six spaces.
                entity.Property(e => e.AdpCod)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("ADP_COD");

                // Without IsFixedLength this becomes a variable-width column such as varchar(20),
                // stored without padding. EF Core does not check the length before saving, so a
                // longer value fails at the database.
                entity.Property(e => e.AdpAbrev)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("ADP_ABREV");

                entity.Property(e => e.AdpBusCod)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("ADP_BUS_COD");

                entity.Property(e => e.AdpCcih)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("ADP_CCIH");

                // AdpCidCod and AdpCidTip use the same 8 and 1 widths as the CID columns of
                // ADP_CID.
                entity.Property(e => e.AdpCidCod)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("ADP_CID_COD");

                entity.Property(e => e.AdpCidTip)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("ADP_CID_TIP");

                entity.Property(e => e.AdpCont)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("ADP_CONT");

                // The seven dieta columns share one shape: variable width, up to 100 non-Unicode
                // characters.
                entity.Property(e => e.AdpDietaAlmoco)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("ADP_DIETA_ALMOCO");

                entity.Property(e => e.AdpDietaCeia)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("ADP_DIETA_CEIA");

                entity.Property(e => e.AdpDietaColacao)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("ADP_DIETA_COLACAO");

                entity.Property(e => e.AdpDietaDesjejum)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("ADP_DIETA_DESJEJUM");

                entity.Property(e => e.AdpDietaJantar)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("ADP_DIETA_JANTAR");

                entity.Property(e => e.AdpDietaLanche)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("ADP_DIETA_LANCHE");

                entity.Property(e => e.AdpDietaOrient)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("ADP_DIETA_ORIENT");

                // Some column names are lowercase, such as adp_dose_titulo. Each name is passed
                // through exactly as written, so the mapping only matches a table that uses that
                // spelling or a case-insensitive collation.
                entity.Property(e => e.AdpDoseTitulo)
                    .HasMaxLength(40)
                    .IsUnicode(false)
                    .HasColumnName("adp_dose_titulo");

                // No length or type is given, so the column type follows from the CLR type of the
                // property and the provider's defaults.
                entity.Property(e => e.AdpIdxN1).HasColumnName("ADP_IDX_N1");

                entity.Property(e => e.AdpIdxN2).HasColumnName("ADP_IDX_N2");

                // A three-character fixed-width column, so a one- or two-character value is padded
                // with spaces to three.
                entity.Property(e => e.AdpIdxTipo)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("ADP_IDX_TIPO");

                entity.Property(e => e.AdpIndDialise)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("adp_ind_dialise");

                // HasDefaultValue puts a database default of "N" on the column. When a new Adp is
                // inserted with this property left null, EF Core omits it from the INSERT, the row
                // gets "N", and that value is read back into the entity.
                entity.Property(e => e.AdpIndInfoDose)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("N")
                    .HasColumnName("adp_ind_info_dose");

                entity.Property(e => e.AdpIndQtLibBloco)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("N")
                    .HasColumnName("ADP_IND_QT_LIB_BLOCO");

                // Unlike the two flags above, this one defaults to "S" when it is left null on
                // insert.
                entity.Property(e => e.AdpIndResumo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("S")
                    .HasColumnName("ADP_IND_RESUMO");

                entity.Property(e => e.AdpIndVerao)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("ADP_IND_VERAO");

                entity.Property(e => e.AdpKmtCod).HasColumnName("ADP_KMT_COD");

                entity.Property(e => e.AdpNome)
                    .HasMaxLength(40)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("ADP_NOME");

                entity.Property(e => e.AdpNomeExtendido)
                    .HasMaxLength(120)
                    .IsUnicode(false)
                    .HasColumnName("ADP_NOME_EXTENDIDO");

                // Mapped to the text column type, which has no declared length, so no HasMaxLength
                // is set.
                entity.Property(e => e.AdpObs)
                    .HasColumnType("text")
                    .HasColumnName("ADP_OBS");

                entity.Property(e => e.AdpOrdem).HasColumnName("ADP_ORDEM");

                entity.Property(e => e.AdpPsvCodFila).HasColumnName("ADP_PSV_COD_FILA");

                entity.Property(e => e.AdpPsvTipoHab)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("ADP_PSV_TIPO_HAB");

                // numeric(6, 0) holds whole numbers of up to six digits, from -999999 to 999999.
                // The four quantity and code columns below share this type.
                entity.Property(e => e.AdpQstCod)
                    .HasColumnType("numeric(6, 0)")
                    .HasColumnName("ADP_QST_COD");

                entity.Property(e => e.AdpQtCiclos)
                    .HasColumnType("numeric(6, 0)")
                    .HasColumnName("ADP_QT_CICLOS");

                entity.Property(e => e.AdpQtDuracao)
                    .HasColumnType("numeric(6, 0)")
                    .HasColumnName("ADP_QT_DURACAO");

                entity.Property(e => e.AdpQtInterv)
                    .HasColumnType("numeric(6, 0)")
                    .HasColumnName("ADP_QT_INTERV");

                entity.Property(e => e.AdpQtMinTempoSessao).HasColumnName("ADP_QT_MIN_TEMPO_SESSAO");

                entity.Property(e => e.AdpRelAlta)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("adp_rel_alta");

                // AdpSmkTipo and AdpSmkCod follow the same fixed-width 1 and 8 pattern as the key
                // columns and the CID columns.
                entity.Property(e => e.AdpSmkCod)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("ADP_SMK_COD");

                entity.Property(e => e.AdpSmkTipo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("ADP_SMK_TIPO");

                entity.Property(e => e.AdpStatus)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("ADP_STATUS");

                entity.Property(e => e.AdpTapCod)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("ADP_TAP_COD");

                // Gets a database default of "T" when it is left null on insert, through the same
                // mechanism as the "N" and "S" flags.
                entity.Property(e => e.AdpTipoPsc)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("T")
                    .HasColumnName("ADP_TIPO_PSC");

                entity.Property(e => e.AdpTituloCcih)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("ADP_TITULO_CCIH");

                entity.Property(e => e.AdpUnmCodDose)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("adp_unm_cod_dose");

                entity.Property(e => e.AdpUtc)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("ADP_UTC");

                // numeric(10, 2) keeps two decimal places and eight integer digits, so the largest
                // value it can store is 99999999.99.
                entity.Property(e => e.AdpValorCusto)
                    .HasColumnType("numeric(10, 2)")
                    .HasColumnName("ADP_VALOR_CUSTO");
            });
        }
    }
}
