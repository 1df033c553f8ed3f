/*
 * Maps the Adp entity onto the ADP table for Entity Framework Core: its composite primary key, the
 * column name of each property, and for many string columns a length, non-Unicode storage, fixed
 * width or a database default. Both ConfigureAdp overloads end in Configure, which makes one
 * modelBuilder.Entity<Adp> call holding all of the mapping. Run it while the model is being built,
 * typically from a DbContext's OnModelCreating, because EF Core builds the model once and caches
 * it.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class AdpModelBuilderExtensions
    {
        /// <summary>
        /// Parameterless entry point; it passes the literal "image" as tipoBinario, so a caller who
        /// doesn't choose a value gets that one.
        /// </summary>
        public static void ConfigureAdp(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        /// <summary>
        /// Lets the caller supply tipoBinario and forwards it unchanged; the mapping it produces is
        /// the same Configure call the other overload makes.
        /// </summary>
        public static void ConfigureAdp(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        /// <summary>
        /// Being public and an extension method, this can be called directly as
        /// modelBuilder.Configure(...) as well as through ConfigureAdp. Calling it again for the
        /// same model is harmless, because Entity&lt;Adp&gt; returns the same entity builder each
        /// time.
        /// </summary>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Adp>(entity =>
            {
                // The key is the pair (AdpTipo, AdpCod), so rows may share an AdpCod if their
                // AdpTipo differs. Tracking a second instance with the same pair in one context
                // fails. HasName sets the constraint name used by migrations.
                entity.HasKey(e => new { e.AdpTipo, e.AdpCod })
                    .HasName("pk_adp");
                // These properties only get a column name; their store type, length and
                // nullability come from EF Core conventions applied to each property's CLR type.
                entity.Property(e => e.AdpRotulo).HasColumnName("ADP_ROTULO");
                entity.Property(e => e.AdpInd).HasColumnName("ADP_IND");
                entity.Property(e => e.AdpDstCodigo).HasColumnName("ADP_DST_CODIGO");
                entity.Property(e => e.AdpPsv).HasColumnName("ADP_PSV");
                entity.Property(e => e.AdpMod).HasColumnName("ADP_MOD");
                entity.Property(e => e.AdpTempoInfusao).HasColumnName("ADP_TEMPO_INFUSAO");
                entity.Property(e => e.AdpFreq).HasColumnName("ADP_FREQ");
                entity.Property(e => e.AdpDur).HasColumnName("ADP_DUR");
                entity.Property(e => e.AdpTempo).HasColumnName("ADP_TEMPO");
                entity.Property(e => e.AdpRemarc).HasColumnName("ADP_REMARC");
                entity.Property(e => e.AdpDrg).HasColumnName("ADP_DRG");
                entity.Property(e => e.AdpDil).HasColumnName("ADP_DIL");
                entity.Property(e => e.AdpGts).HasColumnName("ADP_GTS");
                entity.Property(e => e.AdpTip).HasColumnName("ADP_TIP");
                entity.Property(e => e.AdpUrg).HasColumnName("ADP_URG");
                entity.Property(e => e.AdpRef).HasColumnName("ADP_REF");
                entity.Property(e => e.AdpRat).HasColumnName("ADP_RAT");

                // The position of ToTable among the property calls has no effect, because the
                // builder records every setting before the model is finalized.
                entity.ToTable("ADP");

                // Both key parts are fixed-width, non-Unicode strings of 1 and 8 characters. On a
                // provider that stores fixed length as char(n), a value such as "AB" is padded
                // with spaces up to 8.
                entity.Property(e => e.AdpTipo)
                    .HasColumnName("ADP_TIPO")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.AdpCod)
                    .HasColumnName("ADP_COD")
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength();

                // Where IsFixedLength is absent, the column is variable-length up to the stated
                // maximum, so shorter values are stored without padding.
                entity.Property(e => e.AdpAbrev)
                    .HasColumnName("ADP_ABREV")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                entity.Property(e => e.AdpBusCod)
                    .HasColumnName("ADP_BUS_COD")
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.AdpCcih)
                    .HasColumnName("ADP_CCIH")
                    .HasMaxLength(1)
                    .IsUnicode(false);

                entity.Property(e => e.AdpCidCod)
                    .HasColumnName("ADP_CID_COD")
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.AdpCidTip)
                    .HasColumnName("ADP_CID_TIP")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.AdpCont)
                    .HasColumnName("ADP_CONT")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                // The seven diet columns share the same 100-character, non-Unicode,
                // variable-length shape.
                entity.Property(e => e.AdpDietaAlmoco)
                    .HasColumnName("ADP_DIETA_ALMOCO")
                    .HasMaxLength(100)
                    .IsUnicode(false);

                entity.Property(e => e.AdpDietaCeia)
                    .HasColumnName("ADP_DIETA_CEIA")
                    .HasMaxLength(100)
                    .IsUnicode(false);

                entity.Property(e => e.AdpDietaColacao)
                    .HasColumnName("ADP_DIETA_COLACAO")
                    .HasMaxLength(100)
                    .IsUnicode(false);

                entity.Property(e => e.AdpDietaDesjejum)
                    .HasColumnName("ADP_DIETA_DESJEJUM")
                    .HasMaxLength(100)
                    .IsUnicode(false);

                entity.Property(e => e.AdpDietaJantar)
                    .HasColumnName("ADP_DIETA_JANTAR")
                    .HasMaxLength(100)
                    .IsUnicode(false);

                entity.Property(e => e.AdpDietaLanche)
                    .HasColumnName("ADP_DIETA_LANCHE")
                    .HasMaxLength(100)
                    .IsUnicode(false);

                entity.Property(e => e.AdpDietaOrient)
                    .HasColumnName("ADP_DIETA_ORIENT")
                    .HasMaxLength(100)
                    .IsUnicode(false);

                // Names are passed exactly as written, so lower-case names such as this one must
                // match the database's spelling wherever identifiers are case-sensitive.
                entity.Property(e => e.AdpDoseTitulo)
                    .HasColumnName("adp_dose_titulo")
                    .HasMaxLength(40)
                    .IsUnicode(false);

                // No store type is configured here, so the column type follows the CLR type of
                // AdpIdxN1 by convention, and the same holds for AdpIdxN2.
                entity.Property(e => e.AdpIdxN1)
                    .HasColumnName("ADP_IDX_N1");

                entity.Property(e => e.AdpIdxN2)
                    .HasColumnName("ADP_IDX_N2");

                entity.Property(e => e.AdpIdxTipo)
                    .HasColumnName("ADP_IDX_TIPO")
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.AdpIndDialise)
                    .HasColumnName("adp_ind_dialise")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                // HasDefaultValue("N") gives the column a database default. On insert, EF Core
                // omits a property still holding its CLR default (null for a string), and the
                // database then fills in "N".
                entity.Property(e => e.AdpIndInfoDose)
                    .HasColumnName("adp_ind_info_dose")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("N")
                    .IsFixedLength();

                entity.Property(e => e.AdpIndQtLibBloco)
                    .HasColumnName("ADP_IND_QT_LIB_BLOCO")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("N")
                    .IsFixedLength();

                // Unlike its neighbours, this flag defaults to "S" instead of "N" when inserted
                // without a value.
                entity.Property(e => e.AdpIndResumo)
                    .HasColumnName("ADP_IND_RESUMO")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("S")
                    .IsFixedLength();

                entity.Property(e => e.AdpIndVerao)
                    .HasColumnName("ADP_IND_VERAO")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.AdpKmtCod)
                    .HasColumnName("ADP_KMT_COD");

                entity.Property(e => e.AdpNome)
                    .HasColumnName("ADP_NOME")
                    .HasMaxLength(40)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.AdpNomeExtendido)
                    .HasColumnName("ADP_NOME_EXTENDIDO")
                    .HasMaxLength(120)
                    .IsUnicode(false);

                // Uses an explicit "text" column type with no length limit, instead of a sized
                // varchar.
                entity.Property(e => e.AdpObs)
                    .HasColumnName("ADP_OBS")
                    .HasColumnType("text");

                entity.Property(e => e.AdpOrdem)
                    .HasColumnName("ADP_ORDEM");

                entity.Property(e => e.AdpPsvCodFila)
                    .HasColumnName("ADP_PSV_COD_FILA");

                entity.Property(e => e.AdpPsvTipoHab)
                    .HasColumnName("ADP_PSV_TIPO_HAB")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                // numeric(6, 0) holds whole numbers of up to six digits, from -999999 to 999999.
                // The four columns typed this way share that range.
                entity.Property(e => e.AdpQstCod)
                    .HasColumnName("ADP_QST_COD")
                    .HasColumnType("numeric(6, 0)");

                entity.Property(e => e.AdpQtCiclos)
                    .HasColumnName("ADP_QT_CICLOS")
                    .HasColumnType("numeric(6, 0)");

                entity.Property(e => e.AdpQtDuracao)
                    .HasColumnName("ADP_QT_DURACAO")
                    .HasColumnType("numeric(6, 0)");

                entity.Property(e => e.AdpQtInterv)
                    .HasColumnName("ADP_QT_INTERV")
                    .HasColumnType("numeric(6, 0)");

                entity.Property(e => e.AdpQtMinTempoSessao)
                    .HasColumnName("ADP_QT_MIN_TEMPO_SESSAO");

                entity.Property(e => e.AdpRelAlta)
                    .HasColumnName("adp_rel_alta")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.AdpSmkCod)
                    .HasColumnName("ADP_SMK_COD")
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.AdpSmkTipo)
                    .HasColumnName("ADP_SMK_TIPO")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.AdpStatus)
                    .HasColumnName("ADP_STATUS")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.AdpTapCod)
                    .HasColumnName("ADP_TAP_COD")
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength();

                // This defaults to "T" on insert when the property is left null, following the
                // same rule as the "N" and "S" defaults above.
                entity.Property(e => e.AdpTipoPsc)
                    .HasColumnName("ADP_TIPO_PSC")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("T")
                    .IsFixedLength();

                entity.Property(e => e.AdpTituloCcih)
                    .HasColumnName("ADP_TITULO_CCIH")
                    .HasMaxLength(30)
                    .IsUnicode(false);

                entity.Property(e => e.AdpUnmCodDose)
                    .HasColumnName("adp_unm_cod_dose")
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.AdpUtc)
                    .HasColumnName("ADP_UTC")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                // numeric(10, 2) keeps two decimal places out of ten digits, so the largest
                // storable cost is 99999999.99. A value with more decimals is rounded by the
                // database.
                entity.Property(e => e.AdpValorCusto)
                    .HasColumnName("ADP_VALOR_CUSTO")
                    .HasColumnType("numeric(10, 2)");
            });
        }
    }
}
