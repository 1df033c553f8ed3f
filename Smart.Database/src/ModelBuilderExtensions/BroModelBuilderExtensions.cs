/*
 * Maps the Models.Bro entity onto the "bro" table through EF Core's fluent API, so the model
 * carries exact column names, lengths and types instead of EF's naming conventions. Both
 * ConfigureBro overloads forward to Configure, which registers the entity, its two-part key and
 * every column in one builder callback. Call it on the ModelBuilder while the model is being
 * built, before the context first uses it.
 */
using Microsoft.EntityFrameworkCore;

namespace Smart.Database.ModelBuilderExtensions;

public static class BroModelBuilderExtensions
{
    /// <summary>
    /// Forwards a fixed value to Configure, for callers that don't pass their own.
    /// </summary>
    public static void ConfigureBro(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }
    
    /// <summary>
    /// Forwards the caller's value unchanged, so both overloads share one mapping body.
    /// </summary>
    public static void ConfigureBro(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }
    
    /// <summary>
    /// Registers one entity configuration on the given builder. Calling it again for the same
    /// builder reconfigures the same Bro entity rather than adding a second one.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Models.Bro>(entity =>
        {
            // The key is composite, and its property order defines the key order. Lookups such as
            // DbSet.Find must pass the series first and the number second. The explicit constraint
            // name makes the model match the existing primary key's name instead of EF's generated
            // one.
            entity.HasKey(e => new { e.BroOsmSerie, e.BroOsmNum }).HasName("pk_bro_1__16");

            // Without this, EF would derive the table name from the DbSet or the class name.
            entity.ToTable("bro");

            // No length or type is set here, so the column type follows from the CLR type of the
            // property by convention.
            entity.Property(e => e.BroOsmSerie).HasColumnName("bro_osm_serie");
            entity.Property(e => e.BroOsmNum).HasColumnName("bro_osm_num");
            // Taken together, max length 3, fixed length and non-Unicode map to a char(3) column,
            // not nchar or varchar. A stored value shorter than 3 characters comes back padded
            // with trailing spaces: "AB" reads as "AB ". Comparisons in code should allow for
            // that.
            entity.Property(e => e.BroAnalise)
                .HasMaxLength(3)
                .IsFixedLength()
                .IsUnicode(false)
                .HasColumnName("bro_analise");
            // Variable-length, non-Unicode text of up to 200 characters, so no padding is added.
            // EF Core does not enforce the length itself, so an overlong value fails only when the
            // database rejects it on save.
            entity.Property(e => e.BroApres)
                .HasMaxLength(200)
                .IsUnicode(false)
                .HasColumnName("bro_apres");
            // Unlike BroApres just above, this column is fixed length at 60, so short values are
            // returned space-padded to 60 characters.
            entity.Property(e => e.BroApres2)
                .HasMaxLength(60)
                .IsFixedLength()
                .IsUnicode(false)
                .HasColumnName("bro_apres_2");
            entity.Property(e => e.BroCondAmostra)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("bro_cond_amostra");
            entity.Property(e => e.BroDescr)
                .HasMaxLength(60)
                .IsFixedLength()
                .IsUnicode(false)
                .HasColumnName("bro_descr");
            entity.Property(e => e.BroDocumento)
                .HasMaxLength(15)
                .IsFixedLength()
                .IsUnicode(false)
                .HasColumnName("bro_documento");
            // These date and time columns get no explicit column type. Their database type comes
            // from the property's CLR type under the provider's defaults.
            entity.Property(e => e.BroDtEntrada).HasColumnName("bro_dt_entrada");
            entity.Property(e => e.BroDtFabric).HasColumnName("bro_dt_fabric");
            entity.Property(e => e.BroDtValid).HasColumnName("bro_dt_valid");
            entity.Property(e => e.BroDthrAmostra).HasColumnName("bro_dthr_amostra");
            entity.Property(e => e.BroDthrColheita).HasColumnName("bro_dthr_colheita");
            entity.Property(e => e.BroFabric)
                .HasMaxLength(60)
                .IsFixedLength()
                .IsUnicode(false)
                .HasColumnName("bro_fabric");
            entity.Property(e => e.BroFabricCgc)
                .HasMaxLength(15)
                .IsFixedLength()
                .IsUnicode(false)
                .HasColumnName("bro_fabric_cgc");
            entity.Property(e => e.BroFabricCidade)
                .HasMaxLength(30)
                .IsFixedLength()
                .IsUnicode(false)
                .HasColumnName("bro_fabric_cidade");
            entity.Property(e => e.BroFabricComp)
                .HasMaxLength(50)
                .IsFixedLength()
                .IsUnicode(false)
                .HasColumnName("bro_fabric_comp");
            entity.Property(e => e.BroFabricEnd)
                .HasMaxLength(50)
                .IsFixedLength()
                .IsUnicode(false)
                .HasColumnName("bro_fabric_end");
            // A two-character fixed column, so a one-character value comes back with a trailing
            // space.
            entity.Property(e => e.BroFabricUf)
                .HasMaxLength(2)
                .IsFixedLength()
                .IsUnicode(false)
                .HasColumnName("bro_fabric_uf");
            entity.Property(e => e.BroFabricacao)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("bro_fabricacao");
            entity.Property(e => e.BroFormFarm)
                .HasMaxLength(60)
                .IsFixedLength()
                .IsUnicode(false)
                .HasColumnName("bro_form_farm");
            entity.Property(e => e.BroFormaAbastec)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("bro_forma_abastec");
            entity.Property(e => e.BroLocCidade)
                .HasMaxLength(30)
                .IsFixedLength()
                .IsUnicode(false)
                .HasColumnName("bro_loc_cidade");
            entity.Property(e => e.BroLocColheita)
                .HasMaxLength(200)
                .IsUnicode(false)
                .HasColumnName("bro_loc_colheita");
            entity.Property(e => e.BroLocComp)
                .HasMaxLength(50)
                .IsFixedLength()
                .IsUnicode(false)
                .HasColumnName("bro_loc_comp");
            entity.Property(e => e.BroLocEnd)
                .HasMaxLength(80)
                .IsUnicode(false)
                .HasColumnName("bro_loc_end");
            entity.Property(e => e.BroLocUf)
                .HasMaxLength(2)
                .IsFixedLength()
                .IsUnicode(false)
                .HasColumnName("bro_loc_uf");
            entity.Property(e => e.BroLote)
                .HasMaxLength(15)
                .IsFixedLength()
                .IsUnicode(false)
                .HasColumnName("bro_lote");
            entity.Property(e => e.BroMarca)
                .HasMaxLength(40)
                .IsFixedLength()
                .IsUnicode(false)
                .HasColumnName("bro_marca");
            // A single fixed character. An empty string stored here reads back as one space, not
            // as an empty string.
            entity.Property(e => e.BroMotivoColheita)
                .HasMaxLength(1)
                .IsFixedLength()
                .IsUnicode(false)
                .HasColumnName("bro_motivo_colheita");
            entity.Property(e => e.BroNreg)
                .HasMaxLength(15)
                .IsFixedLength()
                .IsUnicode(false)
                .HasColumnName("bro_nreg");
            entity.Property(e => e.BroObs)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("bro_obs");
            entity.Property(e => e.BroPesoVol)
                .HasMaxLength(10)
                .IsFixedLength()
                .IsUnicode(false)
                .HasColumnName("bro_peso_vol");
            entity.Property(e => e.BroPontoColheita)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("bro_ponto_colheita");
            entity.Property(e => e.BroProduto)
                .HasMaxLength(60)
                .IsFixedLength()
                .IsUnicode(false)
                .HasColumnName("bro_produto");
            entity.Property(e => e.BroPrograma)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("bro_programa");
            // Precision 10 with scale 2 leaves 8 digits before the decimal point. The largest
            // value is 99999999.99, and any fraction beyond two places is lost in storage.
            entity.Property(e => e.BroQtdeAmostra)
                .HasColumnType("decimal(10, 2)")
                .HasColumnName("bro_qtde_amostra");
            entity.Property(e => e.BroRegNum)
                .HasMaxLength(30)
                .IsFixedLength()
                .IsUnicode(false)
                .HasColumnName("bro_reg_num");
            entity.Property(e => e.BroRegSerie)
                .HasMaxLength(6)
                .IsFixedLength()
                .IsUnicode(false)
                .HasColumnName("bro_reg_serie");
            entity.Property(e => e.BroRgCgc)
                .HasMaxLength(15)
                .IsFixedLength()
                .IsUnicode(false)
                .HasColumnName("bro_rg_cgc");
            entity.Property(e => e.BroSistSoluc)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("bro_sist_soluc");
            entity.Property(e => e.BroSolic)
                .HasMaxLength(65)
                .IsFixedLength()
                .IsUnicode(false)
                .HasColumnName("bro_solic");
            entity.Property(e => e.BroSolicCidade)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("bro_solic_cidade");
            entity.Property(e => e.BroSolicFone)
                .HasMaxLength(14)
                .IsFixedLength()
                .IsUnicode(false)
                .HasColumnName("bro_solic_fone");
            // Unlike the other UF columns (BroFabricUf, BroLocUf), this one has no IsFixedLength,
            // so it is varchar(2) and short values come back without padding.
            entity.Property(e => e.BroSolicUf)
                .HasMaxLength(2)
                .IsUnicode(false)
                .HasColumnName("bro_solic_uf");
            // Three fixed non-Unicode characters, mapped the same way as BroAnalise.
            entity.Property(e => e.BroStrExec)
                .HasMaxLength(3)
                .IsFixedLength()
                .IsUnicode(false)
                .HasColumnName("bro_str_exec");
            entity.Property(e => e.BroTestemunho)
                .HasMaxLength(90)
                .IsUnicode(false)
                .HasColumnName("bro_testemunho");
            entity.Property(e => e.BroTipo)
                .HasMaxLength(1)
                .IsFixedLength()
                .IsUnicode(false)
                .HasColumnName("bro_tipo");
            entity.Property(e => e.BroTipoDoc)
                .HasMaxLength(5)
                .IsFixedLength()
                .IsUnicode(false)
                .HasColumnName("bro_tipo_doc");
            entity.Property(e => e.BroUnidAmostra)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("bro_unid_amostra");
            // Precision 8 with scale 0 stores whole numbers of up to 8 digits, at most 99999999. A
            // fractional part is not kept.
            entity.Property(e => e.BroUnidades).HasColumnType("decimal(8, 0)").HasColumnName("bro_unidades");
            // Variable-length text of up to 15 characters. Any date-like content is stored as
            // text, unlike the date columns above, which keep their CLR-derived types.
            entity.Property(e => e.BroVenc)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("bro_venc");
        });
    }
}
