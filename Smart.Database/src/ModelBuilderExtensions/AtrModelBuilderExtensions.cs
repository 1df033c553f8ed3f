/*
 * Maps the Atr entity onto the atr table for Entity Framework Core, setting its composite key, a
 * declared trigger, and each column's name, SQL type, length and database default. The two
 * ConfigureAtr overloads are entry points that forward to Configure, the first supplying "image"
 * as tipoBinario. All three paths run the same single Entity<Atr> block, so calling more than one
 * reapplies identical settings instead of failing. They belong in a context's model-building step,
 * before the model is finalized.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    /// <summary>
    /// Static holder for the extension methods; it keeps no state, so the resulting mapping depends
    /// only on the ModelBuilder passed in.
    /// </summary>
    public static class AtrModelBuilderExtensions
    {
        /// <summary>
        /// Parameterless entry point; calling it is the same as calling ConfigureAtr(modelBuilder,
        /// "image") or Configure(modelBuilder, "image").
        /// </summary>
        public static void ConfigureAtr(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        /// <summary>
        /// Lets the caller choose tipoBinario; the string is handed to Configure unchanged, with no
        /// check for null or empty.
        /// </summary>
        public static void ConfigureAtr(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        /// <summary>
        /// Builds the whole Atr mapping inside one Entity&lt;Atr&gt; call; any later configuration
        /// of Atr on the same ModelBuilder adds to or overrides these settings rather than starting
        /// over.
        /// </summary>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {

            modelBuilder.Entity<Atr>(entity =>
            {
                // Composite primary key in the order AtrDsc then AtrNum, which also sets the
                // column order of pk_atr; uniqueness holds only for the pair, so two rows may
                // share an AtrNum when their AtrDsc differs.
                entity.HasKey(e => new { e.AtrDsc, e.AtrNum })
                    .HasName("pk_atr");

                // Declaring the trigger matters on SQL Server: without it, EF Core's SQL Server
                // provider writes saves with an OUTPUT clause, which the database refuses on a
                // table that has triggers; with it, EF uses a statement form that works alongside
                // them.
                entity.ToTable("atr", tb => tb.HasTrigger("tg_atr_bloqueia_exame"));

                // The key columns carry only a name; their SQL type and nullability come from the
                // CLR types of AtrDsc and AtrNum by convention.
                entity.Property(e => e.AtrDsc).HasColumnName("atr_dsc");

                entity.Property(e => e.AtrNum).HasColumnName("atr_num");

                // IsFixedLength with HasMaxLength and IsUnicode(false) maps to char(n) on SQL
                // Server, here char(3); shorter values come back space-padded, so a stored "AB"
                // reads as "AB " and comparisons in code must allow for that.
                entity.Property(e => e.AtrBunCod)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("atr_bun_cod");

                entity.Property(e => e.AtrCabRes)
                    .IsFixedLength()
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("atr_cab_res");

                // Properties mapped by name only take their SQL type, precision and nullability
                // from the property's CLR type by convention.
                entity.Property(e => e.AtrCmax).HasColumnName("atr_cmax");

                entity.Property(e => e.AtrCmin).HasColumnName("atr_cmin");

                entity.Property(e => e.AtrCmod)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("atr_cmod");

                entity.Property(e => e.AtrComb)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("atr_comb");

                entity.Property(e => e.AtrConclusao)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("atr_conclusao");

                entity.Property(e => e.AtrDel)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("atr_del");

                // Without IsFixedLength this becomes varchar(20): no padding, at most 20
                // characters, and non-Unicode storage, so characters outside the column's code
                // page may not round-trip.
                entity.Property(e => e.AtrDescrNefrodata)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("atr_descr_nefrodata");

                entity.Property(e => e.AtrDescrNefrosys)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("atr_descr_nefrosys");

                entity.Property(e => e.AtrEquip)
                    .IsFixedLength()
                    .HasMaxLength(70)
                    .IsUnicode(false)
                    .HasColumnName("atr_equip");

                entity.Property(e => e.AtrExpRnds)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("atr_exp_rnds");

                entity.Property(e => e.AtrFiltrarAtr).HasColumnName("atr_filtrar_atr");

                entity.Property(e => e.AtrForm)
                    .IsFixedLength()
                    .HasMaxLength(12)
                    .IsUnicode(false)
                    .HasColumnName("atr_form");

                entity.Property(e => e.AtrFormtab)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("atr_formtab");

                // The explicit text type gives an unbounded non-Unicode column, unlike the
                // 255-character limit on atr_formtab.
                entity.Property(e => e.AtrFormulaLonga)
                    .HasColumnType("text")
                    .HasColumnName("atr_formula_longa");

                entity.Property(e => e.AtrFtRhpExibirRes)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("atr_ft_rhp_exibir_res");

                // On insert, EF leaves this column out when the property is null, so the database
                // fills in "S"; any non-null value is sent as given.
                entity.Property(e => e.AtrIndCexExame)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("S")
                    .HasColumnName("atr_ind_cex_exame");

                entity.Property(e => e.AtrIndFiltrar)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("atr_ind_filtrar");

                entity.Property(e => e.AtrIndVdf)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("S")
                    .HasColumnName("atr_ind_vdf");

                entity.Property(e => e.AtrIndVerao)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("atr_ind_verao");

                // Uses the same default mechanism as atr_ind_cex_exame, but here the database
                // supplies "N".
                entity.Property(e => e.AtrIndVlrResult)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("N")
                    .HasColumnName("atr_ind_vlr_result");

                entity.Property(e => e.AtrLeucoRedigita)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("atr_leuco_redigita");

                // numeric(5, 2) holds three integer digits and two decimals, a range of -999.99 to
                // 999.99; 12.345 is stored as 12.35 by the database, and 1000 cannot be saved.
                entity.Property(e => e.AtrLibAutoDeltaCheck)
                    .HasColumnType("numeric(5, 2)")
                    .HasColumnName("atr_lib_auto_delta_check");

                entity.Property(e => e.AtrLinkTiss)
                    .IsFixedLength()
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .HasColumnName("atr_link_tiss");

                entity.Property(e => e.AtrMet)
                    .IsFixedLength()
                    .HasMaxLength(70)
                    .IsUnicode(false)
                    .HasColumnName("atr_met");

                entity.Property(e => e.AtrMetCod).HasColumnName("atr_met_cod");

                entity.Property(e => e.AtrNumObrigatorio).HasColumnName("atr_num_obrigatorio");

                entity.Property(e => e.AtrObrig)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("atr_obrig");

                entity.Property(e => e.AtrObsDefault)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("atr_obs_default");

                // The database default 1 applies when the property holds its CLR default at
                // insert; if AtrOrdem is a non-nullable integer, that default is 0, so an explicit
                // 0 cannot be stored through EF and becomes 1.
                entity.Property(e => e.AtrOrdem)
                    .HasDefaultValue(1)
                    .HasColumnName("atr_ordem");

                entity.Property(e => e.AtrQlfOrdem)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("atr_qlf_ordem");

                entity.Property(e => e.AtrQlfSeparador)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("atr_qlf_separador");

                entity.Property(e => e.AtrRelacAtrNum).HasColumnName("atr_relac_atr_num");

                entity.Property(e => e.AtrRform).HasColumnName("atr_rform");

                entity.Property(e => e.AtrRndsIntegr)
                    .IsFixedLength()
                    .HasMaxLength(50)
                    .IsUnicode(false)
                    .HasColumnName("atr_rnds_integr");

                entity.Property(e => e.AtrRnum).HasColumnName("atr_rnum");

                entity.Property(e => e.AtrRot)
                    .IsFixedLength()
                    .HasMaxLength(40)
                    .IsUnicode(false)
                    .HasColumnName("atr_rot");

                entity.Property(e => e.AtrRtab)
                    .IsFixedLength()
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("atr_rtab");

                entity.Property(e => e.AtrRtfNextAtr).HasColumnName("atr_rtf_next_atr");

                // varchar(4000) is the widest bounded text column in this mapping and holds up to
                // 4000 single-byte characters.
                entity.Property(e => e.AtrRtxt)
                    .HasMaxLength(4000)
                    .IsUnicode(false)
                    .HasColumnName("atr_rtxt");

                entity.Property(e => e.AtrSaudedTam).HasColumnName("atr_sauded_tam");

                entity.Property(e => e.AtrTdmCod)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("atr_tdm_cod");

                entity.Property(e => e.AtrTipo)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("atr_tipo");

                entity.Property(e => e.AtrTooltip)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("atr_tooltip");

                entity.Property(e => e.AtrUnid)
                    .IsFixedLength()
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("atr_unid");

                entity.Property(e => e.AtrUtc)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("atr_utc");

                entity.Property(e => e.AtrValidFormula)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("atr_valid_formula");

                entity.Property(e => e.AtrValidMsg)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("atr_valid_msg");

                entity.Property(e => e.AtrValidTipoRes)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("atr_valid_tipo_res");

                entity.Property(e => e.AtrVisib)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("atr_visib");

                // numeric(14, 4) allows ten integer digits and four decimals, up to
                // 9999999999.9999; this column and atr_vl_absurdo_min are independent, and nothing
                // in this mapping keeps the minimum at or below the maximum.
                entity.Property(e => e.AtrVlAbsurdoMax)
                    .HasColumnType("numeric(14, 4)")
                    .HasColumnName("atr_vl_absurdo_max");

                entity.Property(e => e.AtrVlAbsurdoMin)
                    .HasColumnType("numeric(14, 4)")
                    .HasColumnName("atr_vl_absurdo_min");
            });
        }
    }
}
