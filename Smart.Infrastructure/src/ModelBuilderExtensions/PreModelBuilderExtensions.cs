/*
 * Maps the Pre entity to the "pre" table for Entity Framework Core: its three-part primary key,
 * three secondary indexes, and the column name, SQL type, length and default of each property.
 * Both ConfigurePre overloads forward to Configure, which registers the whole mapping in a single
 * Entity<Pre> call. Call it while the model is being built, typically from OnModelCreating, before
 * the model is finalized.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class PreModelBuilderExtensions
{
    /// <summary>
    /// Parameterless entry point that passes the literal "image" as tipoBinario, so callers that
    /// don't choose a binary type get this one.
    /// </summary>
    public static void ConfigurePre(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Lets the caller supply its own tipoBinario string and forwards it to Configure unchanged.
    /// </summary>
    public static void ConfigurePre(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Does all the mapping work for both ConfigurePre overloads. It is also public, so it can be
    /// called directly as an extension on ModelBuilder.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Pre>(entity =>
        {
            // Rows are identified by the combination of table code, SMK type and SMK code. The
            // same SMK pair may repeat under different PreTabCod values, but the full triple must
            // be unique. The key constraint is named pk_pre.
            entity.HasKey(e => new { e.PreTabCod, e.PreSmkTipo, e.PreSmkCod }).HasName("pk_pre");

            entity.ToTable("pre");

            // Non-unique index (no IsUnique), so several rows may share a PreCcv value.
            entity.HasIndex(e => e.PreCcv, "pre_ccv_idx");

            // The primary key leads with PreTabCod, so it doesn't help lookups that filter only on
            // the SMK type and code. This index covers those lookups.
            entity.HasIndex(e => new { e.PreSmkTipo, e.PreSmkCod }, "pre_smk_idx");

            entity.HasIndex(e => e.PreUmoSigla, "pre_umo_sigla_idx");

            // IsFixedLength with HasMaxLength(3) and IsUnicode(false) gives a non-Unicode
            // fixed-width column. A value such as "AB" is stored padded to three characters. The
            // key parts below follow the same pattern, with widths of 1 and 8.
            entity.Property(e => e.PreTabCod).IsFixedLength().HasMaxLength(3).IsUnicode(false).HasColumnName("pre_tab_cod");
            entity.Property(e => e.PreSmkTipo).IsFixedLength().HasMaxLength(1).IsUnicode(false).HasColumnName("pre_smk_tipo");
            entity.Property(e => e.PreSmkCod).IsFixedLength().HasMaxLength(8).IsUnicode(false).HasColumnName("pre_smk_cod");
            // decimal(5, 0) holds whole numbers only, up to 99999. Fractions are rounded or
            // rejected by the database, not by this mapping.
            entity.Property(e => e.PreAux).HasColumnType("decimal(5, 0)").HasColumnName("pre_aux");
            entity.Property(e => e.PreBrasPrecoBase).IsFixedLength().HasMaxLength(5).IsUnicode(false).HasColumnName("pre_bras_preco_base");
            // Unlike the key columns, this has no IsFixedLength, so it maps to a variable-length
            // non-Unicode column of at most 10 characters. The same holds for the other PreCcv*
            // columns and for PreCnvDescr, PreNumTiss and PreTipoCobr.
            entity.Property(e => e.PreCcv).HasMaxLength(10).IsUnicode(false).HasColumnName("pre_ccv");
            entity.Property(e => e.PreCcvAut).HasMaxLength(15).IsUnicode(false).HasColumnName("pre_ccv_aut");
            entity.Property(e => e.PreCcvBkTuss).HasMaxLength(10).IsUnicode(false).HasColumnName("pre_ccv_bk_tuss");
            entity.Property(e => e.PreCcvDescrBkTuss).HasMaxLength(255).IsUnicode(false).HasColumnName("pre_ccv_descr_bk_tuss");
            entity.Property(e => e.PreCcvP1).HasMaxLength(10).IsUnicode(false).HasColumnName("pre_ccv_p1");
            entity.Property(e => e.PreCcvP2).HasMaxLength(10).IsUnicode(false).HasColumnName("pre_ccv_p2");
            entity.Property(e => e.PreCcvP3).HasMaxLength(10).IsUnicode(false).HasColumnName("pre_ccv_p3");
            entity.Property(e => e.PreCcvP4).HasMaxLength(10).IsUnicode(false).HasColumnName("pre_ccv_p4");
            entity.Property(e => e.PreCcvP5).HasMaxLength(10).IsUnicode(false).HasColumnName("pre_ccv_p5");
            entity.Property(e => e.PreCcvP6).HasMaxLength(10).IsUnicode(false).HasColumnName("pre_ccv_p6");
            entity.Property(e => e.PreCcvUrg).HasMaxLength(10).IsUnicode(false).HasColumnName("pre_ccv_urg");
            entity.Property(e => e.PreCnvDescr).HasMaxLength(255).IsUnicode(false).HasColumnName("pre_cnv_descr");
            // With a database default, EF omits the column on insert when the property still holds
            // its CLR default. The database then stores "N" instead of leaving it empty.
            entity.Property(e => e.PreCoSeparado).IsFixedLength().HasMaxLength(1).IsUnicode(false).HasDefaultValue("N").HasColumnName("pre_co_separado");
            entity.Property(e => e.PreCodDespesaTiss).IsFixedLength().HasMaxLength(2).IsUnicode(false).HasColumnName("pre_cod_despesa_tiss");
            entity.Property(e => e.PreCodOperCoper).IsFixedLength().HasMaxLength(14).IsUnicode(false).HasColumnName("pre_cod_oper_coper");
            // decimal(20, 10) allows 10 digits before and 10 after the decimal point, so a
            // conversion factor like 0.0000012345 keeps all its digits.
            entity.Property(e => e.PreContaFatorConv).HasColumnType("decimal(20, 10)").HasColumnName("pre_conta_fator_conv");
            entity.Property(e => e.PreFatorBrasindice).HasColumnType("decimal(20, 10)").HasColumnName("pre_fator_brasindice");
            // The default of 1 follows the same insert rule as the "N" default above. A row saved
            // without setting this factor gets 1 from the database.
            entity.Property(e => e.PreFatorMultTabmat).HasDefaultValue(1m).HasColumnType("decimal(20, 10)").HasColumnName("pre_fator_mult_tabmat");
            entity.Property(e => e.PreFilmeSeparado).IsFixedLength().HasMaxLength(1).IsUnicode(false).HasColumnName("pre_filme_separado");
            entity.Property(e => e.PreIndExportZero).IsFixedLength().HasMaxLength(1).IsUnicode(false).HasColumnName("pre_ind_export_zero");
            entity.Property(e => e.PreIndSmkUrgSub).IsFixedLength().HasMaxLength(1).IsUnicode(false).HasColumnName("pre_ind_smk_urg_sub");
            // decimal(14, 4) caps the value at 9999999999.9999. PreLimiteDescontoTipo, on the next
            // line, is a separate one-character column alongside it.
            entity.Property(e => e.PreLimiteDesconto).HasColumnType("decimal(14, 4)").HasColumnName("pre_limite_desconto");
            entity.Property(e => e.PreLimiteDescontoTipo).IsFixedLength().HasMaxLength(1).IsUnicode(false).HasColumnName("pre_limite_desconto_tipo");
            entity.Property(e => e.PreNumTiss).HasMaxLength(20).IsUnicode(false).HasColumnName("pre_num_tiss");
            entity.Property(e => e.PreOrigemPrecoMat).IsFixedLength().HasMaxLength(1).IsUnicode(false).HasColumnName("pre_origem_preco_mat");
            // The six reduction percentages use decimal(6, 2), so each ranges up to 9999.99 with
            // two decimal places, for example 12.50.
            entity.Property(e => e.PrePercReducP1).HasColumnType("decimal(6, 2)").HasColumnName("pre_perc_reduc_p1");
            entity.Property(e => e.PrePercReducP2).HasColumnType("decimal(6, 2)").HasColumnName("pre_perc_reduc_p2");
            entity.Property(e => e.PrePercReducP3).HasColumnType("decimal(6, 2)").HasColumnName("pre_perc_reduc_p3");
            entity.Property(e => e.PrePercReducP4).HasColumnType("decimal(6, 2)").HasColumnName("pre_perc_reduc_p4");
            entity.Property(e => e.PrePercReducP5).HasColumnType("decimal(6, 2)").HasColumnName("pre_perc_reduc_p5");
            entity.Property(e => e.PrePercReducP6).HasColumnType("decimal(6, 2)").HasColumnName("pre_perc_reduc_p6");
            entity.Property(e => e.PrePorte).HasColumnType("decimal(5, 0)").HasColumnName("pre_porte");
            entity.Property(e => e.PreRecateg).IsFixedLength().HasMaxLength(2).IsUnicode(false).HasColumnName("pre_recateg");
            // decimal(8, 4) gives four integer and four fractional digits, so values up to
            // 9999.9999.
            entity.Property(e => e.PreRx).HasColumnType("decimal(8, 4)").HasColumnName("pre_rx");
            entity.Property(e => e.PreSmkCodUrg).IsFixedLength().HasMaxLength(8).IsUnicode(false).HasColumnName("pre_smk_cod_urg");
            entity.Property(e => e.PreSmkTipoUrg).IsFixedLength().HasMaxLength(1).IsUnicode(false).HasColumnName("pre_smk_tipo_urg");
            entity.Property(e => e.PreTipoCobr).HasMaxLength(1).IsUnicode(false).HasColumnName("pre_tipo_cobr");
            entity.Property(e => e.PreTipoPrecoZero).IsFixedLength().HasMaxLength(1).IsUnicode(false).HasColumnName("pre_tipo_preco_zero");
            entity.Property(e => e.PreUcoUmoSigla).IsFixedLength().HasMaxLength(6).IsUnicode(false).HasColumnName("pre_uco_umo_sigla");
            // Only the column name is set here. The SQL type comes from the provider's default for
            // the property's CLR type.
            entity.Property(e => e.PreUltAjuste).HasColumnName("pre_ult_ajuste");
            entity.Property(e => e.PreUmoSigla).IsFixedLength().HasMaxLength(6).IsUnicode(false).HasColumnName("pre_umo_sigla");
            entity.Property(e => e.PreUnmCod).IsFixedLength().HasMaxLength(8).IsUnicode(false).HasColumnName("pre_unm_cod");
            // decimal(5, 2) allows three integer digits, so the largest storable value here and in
            // PreUrgP1–P6 is 999.99.
            entity.Property(e => e.PreUrgExtraFds).HasColumnType("decimal(5, 2)").HasColumnName("pre_urg_extra_fds");
            entity.Property(e => e.PreUrgP1).HasColumnType("decimal(5, 2)").HasColumnName("pre_urg_p1");
            entity.Property(e => e.PreUrgP2).HasColumnType("decimal(5, 2)").HasColumnName("pre_urg_p2");
            entity.Property(e => e.PreUrgP3).HasColumnType("decimal(5, 2)").HasColumnName("pre_urg_p3");
            entity.Property(e => e.PreUrgP4).HasColumnType("decimal(5, 2)").HasColumnName("pre_urg_p4");
            entity.Property(e => e.PreUrgP5).HasColumnType("decimal(5, 2)").HasColumnName("pre_urg_p5");
            entity.Property(e => e.PreUrgP6).HasColumnType("decimal(5, 2)").HasColumnName("pre_urg_p6");
            // These four values share decimal(10, 2), which allows up to 99999999.99.
            entity.Property(e => e.PreValorSadt).HasColumnType("decimal(10, 2)").HasColumnName("pre_valor_sadt");
            entity.Property(e => e.PreValorSanest).HasColumnType("decimal(10, 2)").HasColumnName("pre_valor_sanest");
            entity.Property(e => e.PreValorSh).HasColumnType("decimal(10, 2)").HasColumnName("pre_valor_sh");
            entity.Property(e => e.PreValorSp).HasColumnType("decimal(10, 2)").HasColumnName("pre_valor_sp");
            // The co and copartic series use four decimal places (decimal(10, 4)), while the hon
            // series below uses decimal(14, 2). Each series keeps the same precision across its
            // six positions.
            entity.Property(e => e.PreVlCo1).HasColumnType("decimal(10, 4)").HasColumnName("pre_vl_co_1");
            entity.Property(e => e.PreVlCo2).HasColumnType("decimal(10, 4)").HasColumnName("pre_vl_co_2");
            entity.Property(e => e.PreVlCo3).HasColumnType("decimal(10, 4)").HasColumnName("pre_vl_co_3");
            entity.Property(e => e.PreVlCo4).HasColumnType("decimal(10, 4)").HasColumnName("pre_vl_co_4");
            entity.Property(e => e.PreVlCo5).HasColumnType("decimal(10, 4)").HasColumnName("pre_vl_co_5");
            entity.Property(e => e.PreVlCo6).HasColumnType("decimal(10, 4)").HasColumnName("pre_vl_co_6");
            entity.Property(e => e.PreVlCopartic1).HasColumnType("decimal(10, 4)").HasColumnName("pre_vl_copartic_1");
            entity.Property(e => e.PreVlCopartic2).HasColumnType("decimal(10, 4)").HasColumnName("pre_vl_copartic_2");
            entity.Property(e => e.PreVlCopartic3).HasColumnType("decimal(10, 4)").HasColumnName("pre_vl_copartic_3");
            entity.Property(e => e.PreVlCopartic4).HasColumnType("decimal(10, 4)").HasColumnName("pre_vl_copartic_4");
            entity.Property(e => e.PreVlCopartic5).HasColumnType("decimal(10, 4)").HasColumnName("pre_vl_copartic_5");
            entity.Property(e => e.PreVlCopartic6).HasColumnType("decimal(10, 4)").HasColumnName("pre_vl_copartic_6");
            entity.Property(e => e.PreVlHon1).HasColumnType("decimal(14, 2)").HasColumnName("pre_vl_hon_1");
            entity.Property(e => e.PreVlHon2).HasColumnType("decimal(14, 2)").HasColumnName("pre_vl_hon_2");
            entity.Property(e => e.PreVlHon3).HasColumnType("decimal(14, 2)").HasColumnName("pre_vl_hon_3");
            entity.Property(e => e.PreVlHon4).HasColumnType("decimal(14, 2)").HasColumnName("pre_vl_hon_4");
            entity.Property(e => e.PreVlHon5).HasColumnType("decimal(14, 2)").HasColumnName("pre_vl_hon_5");
            entity.Property(e => e.PreVlHon6).HasColumnType("decimal(14, 2)").HasColumnName("pre_vl_hon_6");
            // The P1–P10 value series is declared in mixed order, P1, P10, P2 and so on.
            // Declaration order has no effect on the mapping.
            entity.Property(e => e.PreVlrP1).HasColumnType("decimal(20, 10)").HasColumnName("pre_vlr_p1");
            // numeric(20, 10) has the same precision and scale as the decimal(20, 10) used for
            // P1–P6. The column name is written in upper case exactly as given.
            entity.Property(e => e.PreVlrP10).HasColumnType("numeric(20, 10)").HasColumnName("PRE_VLR_P10");
            entity.Property(e => e.PreVlrP2).HasColumnType("decimal(20, 10)").HasColumnName("pre_vlr_p2");
            entity.Property(e => e.PreVlrP3).HasColumnType("decimal(20, 10)").HasColumnName("pre_vlr_p3");
            entity.Property(e => e.PreVlrP4).HasColumnType("decimal(20, 10)").HasColumnName("pre_vlr_p4");
            entity.Property(e => e.PreVlrP5).HasColumnType("decimal(20, 10)").HasColumnName("pre_vlr_p5");
            entity.Property(e => e.PreVlrP6).HasColumnType("decimal(20, 10)").HasColumnName("pre_vlr_p6");
            entity.Property(e => e.PreVlrP7).HasColumnType("numeric(20, 10)").HasColumnName("PRE_VLR_P7");
            entity.Property(e => e.PreVlrP8).HasColumnType("numeric(20, 10)").HasColumnName("PRE_VLR_P8");
            entity.Property(e => e.PreVlrP9).HasColumnType("numeric(20, 10)").HasColumnName("PRE_VLR_P9");
            // Same decimal(20, 10) shape as the P1–P6 values, mapped to its own column.
            entity.Property(e => e.PreVlrTeste).HasColumnType("decimal(20, 10)").HasColumnName("pre_vlr_teste");
        });
    }
}
