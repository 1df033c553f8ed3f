/*
 * Maps the Atr entity onto the "atr" table for Entity Framework Core. It sets a composite key and
 * a column name for each property. String columns also get their length, fixed-length and
 * non-Unicode storage, and a few others get decimal precision or database defaults. Both
 * ConfigureAtr overloads forward to Configure, which is itself an extension method on ModelBuilder
 * and makes every setting inside one Entity<Atr> call. It has to run while the model is being
 * built, because EF Core builds the model once and caches it for the context type.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

/// <summary>
/// Holds only static extension methods, so it keeps no state between calls.
/// </summary>
public static class AtrModelBuilderExtensions
{
    /// <summary>
    /// This overload passes "image" as the tipoBinario argument; callers that need another value
    /// use the overload below.
    /// </summary>
    public static void ConfigureAtr(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder,"image");
    }

    /// <summary>
    /// Forwards the caller's tipoBinario unchanged to Configure.
    /// </summary>
    public static void ConfigureAtr(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder,tipoBinario);
    }
    
    /// <summary>
    /// Because this is an extension method too, callers can write modelBuilder.Configure(...)
    /// directly without going through ConfigureAtr.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        // Entity<Atr> with a callback applies each setting to the same entity type builder, and a
        // later Entity<Atr> call elsewhere adds to this configuration rather than replacing it.
        modelBuilder.Entity<Atr>(entity =>
        {
            // The key is ordered AtrDsc then AtrNum, and the primary key constraint is named
            // pk_atr. Find on the DbSet expects key values in that order, as (AtrDsc, AtrNum). Any
            // relationship that uses this key as its principal must list both parts in the same
            // order.
            entity.HasKey(e => new { e.AtrDsc, e.AtrNum }).HasName("pk_atr");
            // These two column names are in upper case, unlike every other column here. Leave the
            // spelling as it is, because whether case matters depends on the database's collation
            // and quoting.
            entity.Property(e => e.AtrDescr).HasColumnName("ATR_DESCR");
            entity.Property(e => e.AtrCod).HasColumnName("ATR_COD");

            // Declaring the trigger tells EF Core that the table has one. On the SQL Server
            // provider, this makes saves avoid the OUTPUT clause, which SQL Server rejects on
            // tables with triggers. Without it, inserts and updates on this table can fail there.
            entity.ToTable("atr", tb => tb.HasTrigger("tg_atr_bloqueia_exame"));

            entity.Property(e => e.AtrDsc).HasColumnName("atr_dsc");
            entity.Property(e => e.AtrNum).HasColumnName("atr_num");
            // IsFixedLength together with IsUnicode(false) and HasMaxLength(50) maps to char(50).
            // The database pads shorter values with spaces, so "AB" written here comes back as
            // "AB" followed by 48 spaces. C# equality checks on loaded values must allow for that
            // padding. The same applies to every property below that calls IsFixedLength.
            entity.Property(e => e.AtrApiDePara)
                .IsFixedLength()
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("atr_api_de_para");
            entity.Property(e => e.AtrApiIntegr)
                .IsFixedLength()
                .HasMaxLength(4)
                .IsUnicode(false)
                .HasColumnName("atr_api_integr");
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
            entity.Property(e => e.AtrCmax).HasColumnName("atr_cmax");
            entity.Property(e => e.AtrCmin).HasColumnName("atr_cmin");
            // Single-character columns like this hold one character each. EF Core does not check
            // HasMaxLength before saving, so a longer string reaches the database and is handled
            // there.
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
            // Without IsFixedLength this maps to varchar(20), so values are stored as written,
            // without padding, up to 20 characters.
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
            // Mapped to the text column type, so unlike the varchar(255) formula column above, no
            // length is set here.
            entity.Property(e => e.AtrFormulaLonga)
                .HasColumnType("text")
                .HasColumnName("atr_formula_longa");
            entity.Property(e => e.AtrFtRhpExibirRes)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("atr_ft_rhp_exibir_res");
            // With HasDefaultValue, EF Core leaves this column out of the INSERT when the property
            // holds null, the CLR default for a string, and the database then stores "S". After
            // the insert, EF reads the stored value back into the entity. An explicit non-null
            // value is written as given.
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
            // Same rule with "N": a new row whose property is left null is stored with "N".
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
            // numeric(5, 2) allows three digits before the point and two after, so 999.99 is the
            // largest magnitude it holds. A value like 12.345 keeps only two decimals once stored.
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
            // Properties mapped only by column name, like this one, get their column type from the
            // property's CLR type by EF Core convention.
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
            // If AtrOrdem is a non-nullable int, EF Core treats 0 as unset, so a new entity left
            // at 0 is inserted with 1. In that case, a row cannot be given 0 through an insert.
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
            // varchar(4000) without fixed length, so text is stored unpadded and cannot exceed
            // 4000 characters.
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
            // numeric(14, 4) allows ten digits before the point and four after, so values reach
            // 9999999999.9999 in either sign. The minimum on the next property uses the same
            // precision, so the two bounds compare on equal terms.
            entity.Property(e => e.AtrVlAbsurdoMax)
                .HasColumnType("numeric(14, 4)")
                .HasColumnName("atr_vl_absurdo_max");
            entity.Property(e => e.AtrVlAbsurdoMin)
                .HasColumnType("numeric(14, 4)")
                .HasColumnName("atr_vl_absurdo_min");
        });
    }
}
