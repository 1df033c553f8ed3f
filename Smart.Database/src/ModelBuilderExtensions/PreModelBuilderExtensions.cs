/*
 * Maps the Pre entity onto the pre table for Entity Framework Core. It names the table, sets a
 * three-column composite primary key and three secondary indexes, and gives each property a column
 * name plus either a string length and fixedness or a decimal precision and scale. Both
 * ConfigurePre overloads simply forward to Configure, the parameterless one supplying "image" as
 * tipoBinario, so callers can use any of the three entry points. All of them act on a
 * ModelBuilder, so they must run while the context's model is being built, before it is used for
 * queries or saves.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

/// <summary>
/// Static holder for ModelBuilder extension methods, so the Pre mapping can be applied with a
/// single call on the builder rather than being inlined in the context.
/// </summary>
public static class PreModelBuilderExtensions
{
    /// <summary>
    /// Entry point for callers that pass no binary type; it forwards the fixed string "image" as
    /// tipoBinario to Configure and adds nothing of its own.
    /// </summary>
    public static void ConfigurePre(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Lets the caller choose the tipoBinario value; the string is handed to Configure unchanged.
    /// </summary>
    public static void ConfigurePre(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Every rule for Pre sits inside one Entity&lt;Pre&gt; call. EF Core merges repeated
    /// Entity&lt;Pre&gt; configuration onto the same entity type, so if this runs alongside other
    /// mappings for Pre, whichever call runs later wins for any setting both of them touch.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Pre>(entity =>
        {

            // The order of the members in the anonymous type sets the key column order:
            // pre_tab_cod, then pre_smk_tipo, then pre_smk_cod. Each row is identified by all
            // three together, so two rows may share a tab code as long as the tipo/cod pair
            // differs. The constraint itself is named pk_pre.
            entity.HasKey(e => new { PreTabCod = e.PreTabCod, e.PreSmkTipo, e.PreSmkCod })
                .HasName("pk_pre");

            // Without this the table name would come from the context's DbSet name or the class
            // name; pinning it to "pre" keeps the mapping independent of how the context exposes
            // the set.
            entity.ToTable("pre");

            // Secondary index on the non-key pre_ccv column, named explicitly as pre_ccv_idx.
            entity.HasIndex(e => e.PreCcv, "pre_ccv_idx");

            // The primary key leads with pre_tab_cod, so it cannot serve lookups that filter only
            // on the tipo/cod pair. This index covers exactly those two trailing key columns, in
            // the same order as the key.
            entity.HasIndex(e => new { e.PreSmkTipo, e.PreSmkCod }, "pre_smk_idx");

            // Single-column index on pre_umo_sigla under the explicit name pre_umo_sigla_idx.
            entity.HasIndex(e => e.PreUmoSigla, "pre_umo_sigla_idx");

            // HasMaxLength, IsUnicode(false) and IsFixedLength together make a non-Unicode
            // fixed-width column of three characters. Fixed-width character columns are
            // space-padded, so a value "AB" is stored and read back as "AB " with a trailing
            // space. Code that compares key values should account for that padding.
            entity.Property(e => e.PreTabCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pre_tab_cod");
            entity.Property(e => e.PreSmkTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pre_smk_tipo");
            // Eight-character fixed code; it forms the last part of the primary key and is also
            // part of pre_smk_idx.
            entity.Property(e => e.PreSmkCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pre_smk_cod");
            // decimal(5, 0) has no fractional digits, so the column holds whole numbers from
            // -99999 to 99999.
            entity.Property(e => e.PreAux)
                .HasColumnType("decimal(5, 0)")
                .HasColumnName("pre_aux");
            entity.Property(e => e.PreBrasPrecoBase)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pre_bras_preco_base");
            // Unlike the key columns, this one is variable-length (no IsFixedLength), so short
            // values are stored without padding; it is also the column indexed by pre_ccv_idx.
            entity.Property(e => e.PreCcv)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("pre_ccv");
            entity.Property(e => e.PreCcvAut)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("pre_ccv_aut");
            entity.Property(e => e.PreCcvBkTuss)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("pre_ccv_bk_tuss");
            entity.Property(e => e.PreCcvDescrBkTuss)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("pre_ccv_descr_bk_tuss");
            entity.Property(e => e.PreCcvP1)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("pre_ccv_p1");
            entity.Property(e => e.PreCcvP2)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("pre_ccv_p2");
            entity.Property(e => e.PreCcvP3)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("pre_ccv_p3");
            entity.Property(e => e.PreCcvP4)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("pre_ccv_p4");
            entity.Property(e => e.PreCcvP5)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("pre_ccv_p5");
            entity.Property(e => e.PreCcvP6)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("pre_ccv_p6");
            entity.Property(e => e.PreCcvUrg)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("pre_ccv_urg");
            entity.Property(e => e.PreCnvDescr)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("pre_cnv_descr");
            // When an insert leaves this property at its CLR default, EF Core omits it from the
            // INSERT statement and the database fills in "N". An explicit value is sent as given.
            entity.Property(e => e.PreCoSeparado)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasDefaultValue("N")
                .IsFixedLength()
                .HasColumnName("pre_co_separado");
            entity.Property(e => e.PreCodDespesaTiss)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pre_cod_despesa_tiss");
            entity.Property(e => e.PreCodOperCoper)
                .HasMaxLength(14)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pre_cod_oper_coper");
            // decimal(20, 10) keeps ten digits on each side of the point, so values up to
            // 9,999,999,999.9999999999 fit.
            entity.Property(e => e.PreContaFatorConv)
                .HasColumnType("decimal(20, 10)")
                .HasColumnName("pre_conta_fator_conv");
            entity.Property(e => e.PreFatorBrasindice)
                .HasColumnType("decimal(20, 10)")
                .HasColumnName("pre_fator_brasindice");
            // The database default of 1 is applied only when the property holds its CLR default at
            // insert time. In that case EF Core leaves the column out of the INSERT and the row
            // gets 1, whatever the entity held.
            entity.Property(e => e.PreFatorMultTabmat)
                .HasDefaultValue(1m)
                .HasColumnType("decimal(20, 10)")
                .HasColumnName("pre_fator_mult_tabmat");
            entity.Property(e => e.PreFilmeSeparado)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pre_filme_separado");
            entity.Property(e => e.PreIndExportZero)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pre_ind_export_zero");
            entity.Property(e => e.PreIndSmkUrgSub)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pre_ind_smk_urg_sub");
            // decimal(14, 4) holds values up to 9,999,999,999.9999.
            entity.Property(e => e.PreLimiteDesconto)
                .HasColumnType("decimal(14, 4)")
                .HasColumnName("pre_limite_desconto");
            // One-character fixed code stored next to pre_limite_desconto.
            entity.Property(e => e.PreLimiteDescontoTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pre_limite_desconto_tipo");
            entity.Property(e => e.PreNumTiss)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("pre_num_tiss");
            entity.Property(e => e.PreOrigemPrecoMat)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pre_origem_preco_mat");
            // The six pre_perc_reduc_pN columns share decimal(6, 2), so each holds values up to
            // 9999.99 with two decimal places.
            entity.Property(e => e.PrePercReducP1)
                .HasColumnType("decimal(6, 2)")
                .HasColumnName("pre_perc_reduc_p1");
            entity.Property(e => e.PrePercReducP2)
                .HasColumnType("decimal(6, 2)")
                .HasColumnName("pre_perc_reduc_p2");
            entity.Property(e => e.PrePercReducP3)
                .HasColumnType("decimal(6, 2)")
                .HasColumnName("pre_perc_reduc_p3");
            entity.Property(e => e.PrePercReducP4)
                .HasColumnType("decimal(6, 2)")
                .HasColumnName("pre_perc_reduc_p4");
            entity.Property(e => e.PrePercReducP5)
                .HasColumnType("decimal(6, 2)")
                .HasColumnName("pre_perc_reduc_p5");
            entity.Property(e => e.PrePercReducP6)
                .HasColumnType("decimal(6, 2)")
                .HasColumnName("pre_perc_reduc_p6");
            entity.Property(e => e.PrePorte)
                .HasColumnType("decimal(5, 0)")
                .HasColumnName("pre_porte");
            entity.Property(e => e.PreRecateg)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pre_recateg");
            entity.Property(e => e.PreRx)
                .HasColumnType("decimal(8, 4)")
                .HasColumnName("pre_rx");
            entity.Property(e => e.PreSmkCodUrg)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pre_smk_cod_urg");
            entity.Property(e => e.PreSmkTipoUrg)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pre_smk_tipo_urg");
            // This one-character column leaves out IsFixedLength, so it maps to a variable-length
            // column of at most one character rather than a padded fixed one.
            entity.Property(e => e.PreTipoCobr)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("pre_tipo_cobr");
            entity.Property(e => e.PreTipoPrecoZero)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pre_tipo_preco_zero");
            entity.Property(e => e.PreUcoUmoSigla)
                .HasMaxLength(6)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pre_uco_umo_sigla");
            // Only the column name is set here. The store type follows EF Core's default for the
            // property's CLR type, because no HasColumnType call is made.
            entity.Property(e => e.PreUltAjuste)
                .HasColumnName("pre_ult_ajuste");
            entity.Property(e => e.PreUmoSigla)
                .HasMaxLength(6)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pre_umo_sigla");
            entity.Property(e => e.PreUnmCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pre_unm_cod");
            // decimal(5, 2) allows values up to 999.99. The same type is used for this column and
            // for pre_urg_p1 through pre_urg_p6.
            entity.Property(e => e.PreUrgExtraFds)
                .HasColumnType("decimal(5, 2)")
                .HasColumnName("pre_urg_extra_fds");
            entity.Property(e => e.PreUrgP1)
                .HasColumnType("decimal(5, 2)")
                .HasColumnName("pre_urg_p1");
            entity.Property(e => e.PreUrgP2)
                .HasColumnType("decimal(5, 2)")
                .HasColumnName("pre_urg_p2");
            entity.Property(e => e.PreUrgP3)
                .HasColumnType("decimal(5, 2)")
                .HasColumnName("pre_urg_p3");
            entity.Property(e => e.PreUrgP4)
                .HasColumnType("decimal(5, 2)")
                .HasColumnName("pre_urg_p4");
            entity.Property(e => e.PreUrgP5)
                .HasColumnType("decimal(5, 2)")
                .HasColumnName("pre_urg_p5");
            entity.Property(e => e.PreUrgP6)
                .HasColumnType("decimal(5, 2)")
                .HasColumnName("pre_urg_p6");
            // The four pre_valor_* columns share decimal(10, 2), so each holds values up to
            // 99,999,999.99.
            entity.Property(e => e.PreValorSadt)
                .HasColumnType("decimal(10, 2)")
                .HasColumnName("pre_valor_sadt");
            entity.Property(e => e.PreValorSanest)
                .HasColumnType("decimal(10, 2)")
                .HasColumnName("pre_valor_sanest");
            entity.Property(e => e.PreValorSh)
                .HasColumnType("decimal(10, 2)")
                .HasColumnName("pre_valor_sh");
            entity.Property(e => e.PreValorSp)
                .HasColumnType("decimal(10, 2)")
                .HasColumnName("pre_valor_sp");
            // pre_vl_co_1 to pre_vl_co_6 and pre_vl_copartic_1 to pre_vl_copartic_6 all use
            // decimal(10, 4), so each holds values up to 999,999.9999.
            entity.Property(e => e.PreVlCo1)
                .HasColumnType("decimal(10, 4)")
                .HasColumnName("pre_vl_co_1");
            entity.Property(e => e.PreVlCo2)
                .HasColumnType("decimal(10, 4)")
                .HasColumnName("pre_vl_co_2");
            entity.Property(e => e.PreVlCo3)
                .HasColumnType("decimal(10, 4)")
                .HasColumnName("pre_vl_co_3");
            entity.Property(e => e.PreVlCo4)
                .HasColumnType("decimal(10, 4)")
                .HasColumnName("pre_vl_co_4");
            entity.Property(e => e.PreVlCo5)
                .HasColumnType("decimal(10, 4)")
                .HasColumnName("pre_vl_co_5");
            entity.Property(e => e.PreVlCo6)
                .HasColumnType("decimal(10, 4)")
                .HasColumnName("pre_vl_co_6");
            entity.Property(e => e.PreVlCopartic1)
                .HasColumnType("decimal(10, 4)")
                .HasColumnName("pre_vl_copartic_1");
            entity.Property(e => e.PreVlCopartic2)
                .HasColumnType("decimal(10, 4)")
                .HasColumnName("pre_vl_copartic_2");
            entity.Property(e => e.PreVlCopartic3)
                .HasColumnType("decimal(10, 4)")
                .HasColumnName("pre_vl_copartic_3");
            entity.Property(e => e.PreVlCopartic4)
                .HasColumnType("decimal(10, 4)")
                .HasColumnName("pre_vl_copartic_4");
            entity.Property(e => e.PreVlCopartic5)
                .HasColumnType("decimal(10, 4)")
                .HasColumnName("pre_vl_copartic_5");
            entity.Property(e => e.PreVlCopartic6)
                .HasColumnType("decimal(10, 4)")
                .HasColumnName("pre_vl_copartic_6");
            // The pre_vl_hon_N columns use decimal(14, 2), so each holds values up to
            // 999,999,999,999.99.
            entity.Property(e => e.PreVlHon1)
                .HasColumnType("decimal(14, 2)")
                .HasColumnName("pre_vl_hon_1");
            entity.Property(e => e.PreVlHon2)
                .HasColumnType("decimal(14, 2)")
                .HasColumnName("pre_vl_hon_2");
            entity.Property(e => e.PreVlHon3)
                .HasColumnType("decimal(14, 2)")
                .HasColumnName("pre_vl_hon_3");
            entity.Property(e => e.PreVlHon4)
                .HasColumnType("decimal(14, 2)")
                .HasColumnName("pre_vl_hon_4");
            entity.Property(e => e.PreVlHon5)
                .HasColumnType("decimal(14, 2)")
                .HasColumnName("pre_vl_hon_5");
            entity.Property(e => e.PreVlHon6)
                .HasColumnType("decimal(14, 2)")
                .HasColumnName("pre_vl_hon_6");
            // pre_vlr_p1 to pre_vlr_p6 are declared as decimal(20, 10). P7 to P10 are declared as
            // numeric(20, 10) with the same precision and scale.
            entity.Property(e => e.PreVlrP1)
                .HasColumnType("decimal(20, 10)")
                .HasColumnName("pre_vlr_p1");
            // The column name is passed in upper case exactly as written. It must therefore match
            // the table's spelling on any database that compares quoted identifiers by case.
            entity.Property(e => e.PreVlrP10)
                .HasColumnType("numeric(20, 10)")
                .HasColumnName("PRE_VLR_P10");
            entity.Property(e => e.PreVlrP2)
                .HasColumnType("decimal(20, 10)")
                .HasColumnName("pre_vlr_p2");
            entity.Property(e => e.PreVlrP3)
                .HasColumnType("decimal(20, 10)")
                .HasColumnName("pre_vlr_p3");
            entity.Property(e => e.PreVlrP4)
                .HasColumnType("decimal(20, 10)")
                .HasColumnName("pre_vlr_p4");
            entity.Property(e => e.PreVlrP5)
                .HasColumnType("decimal(20, 10)")
                .HasColumnName("pre_vlr_p5");
            entity.Property(e => e.PreVlrP6)
                .HasColumnType("decimal(20, 10)")
                .HasColumnName("pre_vlr_p6");
            // Like PreVlrP10, P7 to P9 use numeric(20, 10) and upper-case column names, so the
            // same case rule applies to each of them.
            entity.Property(e => e.PreVlrP7)
                .HasColumnType("numeric(20, 10)")
                .HasColumnName("PRE_VLR_P7");
            entity.Property(e => e.PreVlrP8)
                .HasColumnType("numeric(20, 10)")
                .HasColumnName("PRE_VLR_P8");
            entity.Property(e => e.PreVlrP9)
                .HasColumnType("numeric(20, 10)")
                .HasColumnName("PRE_VLR_P9");
            // Same decimal(20, 10) precision and scale as pre_vlr_p1 to pre_vlr_p6, mapped under
            // the lower-case name pre_vlr_teste.
            entity.Property(e => e.PreVlrTeste)
                .HasColumnType("decimal(20, 10)")
                .HasColumnName("pre_vlr_teste");
        });
    }
}
