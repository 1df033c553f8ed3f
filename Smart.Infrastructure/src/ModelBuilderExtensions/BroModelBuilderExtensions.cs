/*
 * Maps the Bro entity to the "bro" table with Entity Framework Core's fluent API. Both
 * ConfigureBro overloads forward to Configure: the parameterless one passes "image" and the other
 * passes its argument through unchanged. Configure sets a composite primary key, then gives each
 * property its column name, and for strings a maximum length, non-Unicode storage and, where
 * marked, fixed length. The mapping only takes effect if one of these methods runs on the
 * ModelBuilder while the model is being built.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class BroModelBuilderExtensions
    {
        /// <summary>
        /// Supplies "image" as the tipoBinario argument, so callers without a preference get that
        /// value.
        /// </summary>
        public static void ConfigureBro(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        /// <summary>
        /// Hands the caller's tipoBinario string to Configure unchanged.
        /// </summary>
        public static void ConfigureBro(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        /// <summary>
        /// Public extension method with a general name, so it can also be called directly as
        /// modelBuilder.Configure(text) without going through ConfigureBro.
        /// </summary>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            // Calling Entity<Bro> again elsewhere adds to this configuration, and a later setting
            // for the same property replaces the one made here.
            modelBuilder.Entity<Bro>(entity =>
            {
                // The key column order follows the anonymous type, serie first and then num, and
                // the constraint gets an explicit name instead of a generated one.
                entity.HasKey(e => new { e.BroOsmSerie, e.BroOsmNum }).HasName("pk_bro_1__16");

                // Maps the entity to the table "bro" explicitly rather than leaving the table name
                // to naming conventions.
                entity.ToTable("bro");

                // Key properties only get column names; their store types come from the CLR types
                // of the Bro members.
                entity.Property(e => e.BroOsmSerie).HasColumnName("bro_osm_serie");
                entity.Property(e => e.BroOsmNum).HasColumnName("bro_osm_num");
                // A fixed-length three-character non-Unicode column. A value such as "AB" is
                // padded with trailing spaces in the database, so reads may return "AB " and
                // comparisons should allow for that.
                entity.Property(e => e.BroAnalise).HasMaxLength(3).IsUnicode(false).IsFixedLength().HasColumnName("bro_analise");
                // A variable-length non-Unicode column without padding. EF Core does not check the
                // 200-character limit itself, so a longer value fails or is cut off by the
                // database on save.
                entity.Property(e => e.BroApres).HasMaxLength(200).IsUnicode(false).HasColumnName("bro_apres");
                entity.Property(e => e.BroApres2).HasMaxLength(60).IsUnicode(false).IsFixedLength().HasColumnName("bro_apres_2");
                entity.Property(e => e.BroCondAmostra).HasMaxLength(30).IsUnicode(false).HasColumnName("bro_cond_amostra");
                entity.Property(e => e.BroDescr).HasMaxLength(60).IsUnicode(false).IsFixedLength().HasColumnName("bro_descr");
                entity.Property(e => e.BroDocumento).HasMaxLength(15).IsUnicode(false).IsFixedLength().HasColumnName("bro_documento");
                // Date properties set no column type, so the provider's default mapping for the
                // member's CLR type applies.
                entity.Property(e => e.BroDtEntrada).HasColumnName("bro_dt_entrada");
                entity.Property(e => e.BroDtFabric).HasColumnName("bro_dt_fabric");
                entity.Property(e => e.BroDtValid).HasColumnName("bro_dt_valid");
                entity.Property(e => e.BroDthrAmostra).HasColumnName("bro_dthr_amostra");
                entity.Property(e => e.BroDthrColheita).HasColumnName("bro_dthr_colheita");
                entity.Property(e => e.BroFabric).HasMaxLength(60).IsUnicode(false).IsFixedLength().HasColumnName("bro_fabric");
                entity.Property(e => e.BroFabricCgc).HasMaxLength(15).IsUnicode(false).IsFixedLength().HasColumnName("bro_fabric_cgc");
                entity.Property(e => e.BroFabricCidade).HasMaxLength(30).IsUnicode(false).IsFixedLength().HasColumnName("bro_fabric_cidade");
                entity.Property(e => e.BroFabricComp).HasMaxLength(50).IsUnicode(false).IsFixedLength().HasColumnName("bro_fabric_comp");
                entity.Property(e => e.BroFabricEnd).HasMaxLength(50).IsUnicode(false).IsFixedLength().HasColumnName("bro_fabric_end");
                entity.Property(e => e.BroFabricUf).HasMaxLength(2).IsUnicode(false).IsFixedLength().HasColumnName("bro_fabric_uf");
                entity.Property(e => e.BroFabricacao).HasMaxLength(15).IsUnicode(false).HasColumnName("bro_fabricacao");
                entity.Property(e => e.BroFormFarm).HasMaxLength(60).IsUnicode(false).IsFixedLength().HasColumnName("bro_form_farm");
                entity.Property(e => e.BroFormaAbastec).HasMaxLength(30).IsUnicode(false).HasColumnName("bro_forma_abastec");
                entity.Property(e => e.BroLocCidade).HasMaxLength(30).IsUnicode(false).IsFixedLength().HasColumnName("bro_loc_cidade");
                entity.Property(e => e.BroLocColheita).HasMaxLength(200).IsUnicode(false).HasColumnName("bro_loc_colheita");
                entity.Property(e => e.BroLocComp).HasMaxLength(50).IsUnicode(false).IsFixedLength().HasColumnName("bro_loc_comp");
                entity.Property(e => e.BroLocEnd).HasMaxLength(80).IsUnicode(false).HasColumnName("bro_loc_end");
                entity.Property(e => e.BroLocUf).HasMaxLength(2).IsUnicode(false).IsFixedLength().HasColumnName("bro_loc_uf");
                entity.Property(e => e.BroLote).HasMaxLength(15).IsUnicode(false).IsFixedLength().HasColumnName("bro_lote");
                entity.Property(e => e.BroMarca).HasMaxLength(40).IsUnicode(false).IsFixedLength().HasColumnName("bro_marca");
                // Holds a single character in fixed-length storage, so an empty string comes back
                // as one space.
                entity.Property(e => e.BroMotivoColheita).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("bro_motivo_colheita");
                entity.Property(e => e.BroNreg).HasMaxLength(15).IsUnicode(false).IsFixedLength().HasColumnName("bro_nreg");
                entity.Property(e => e.BroObs).HasMaxLength(100).IsUnicode(false).HasColumnName("bro_obs");
                entity.Property(e => e.BroPesoVol).HasMaxLength(10).IsUnicode(false).IsFixedLength().HasColumnName("bro_peso_vol");
                entity.Property(e => e.BroPontoColheita).HasMaxLength(30).IsUnicode(false).HasColumnName("bro_ponto_colheita");
                entity.Property(e => e.BroProduto).HasMaxLength(60).IsUnicode(false).IsFixedLength().HasColumnName("bro_produto");
                entity.Property(e => e.BroPrograma).HasMaxLength(100).IsUnicode(false).HasColumnName("bro_programa");
                // Precision 10 with scale 2 allows values up to 99999999.99, and an input like
                // 12.345 loses its third decimal place when stored.
                entity.Property(e => e.BroQtdeAmostra).HasColumnType("decimal(10, 2)").HasColumnName("bro_qtde_amostra");
                entity.Property(e => e.BroRegNum).HasMaxLength(30).IsUnicode(false).IsFixedLength().HasColumnName("bro_reg_num");
                entity.Property(e => e.BroRegSerie).HasMaxLength(6).IsUnicode(false).IsFixedLength().HasColumnName("bro_reg_serie");
                entity.Property(e => e.BroRgCgc).HasMaxLength(15).IsUnicode(false).IsFixedLength().HasColumnName("bro_rg_cgc");
                entity.Property(e => e.BroSistSoluc).HasMaxLength(30).IsUnicode(false).HasColumnName("bro_sist_soluc");
                entity.Property(e => e.BroSolic).HasMaxLength(65).IsUnicode(false).IsFixedLength().HasColumnName("bro_solic");
                entity.Property(e => e.BroSolicCidade).HasMaxLength(30).IsUnicode(false).HasColumnName("bro_solic_cidade");
                entity.Property(e => e.BroSolicFone).HasMaxLength(14).IsUnicode(false).IsFixedLength().HasColumnName("bro_solic_fone");
                entity.Property(e => e.BroSolicUf).HasMaxLength(2).IsUnicode(false).HasColumnName("bro_solic_uf");
                entity.Property(e => e.BroStrExec).HasMaxLength(3).IsUnicode(false).IsFixedLength().HasColumnName("bro_str_exec");
                entity.Property(e => e.BroTestemunho).HasMaxLength(90).IsUnicode(false).HasColumnName("bro_testemunho");
                entity.Property(e => e.BroTipo).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("bro_tipo");
                entity.Property(e => e.BroTipoDoc).HasMaxLength(5).IsUnicode(false).IsFixedLength().HasColumnName("bro_tipo_doc");
                entity.Property(e => e.BroUnidAmostra).HasMaxLength(20).IsUnicode(false).HasColumnName("bro_unid_amostra");
                // Scale 0 stores whole numbers only, with up to eight digits (at most 99999999),
                // so any fractional part is dropped on write.
                entity.Property(e => e.BroUnidades).HasColumnType("decimal(8, 0)").HasColumnName("bro_unidades");
                // Stored as variable-length non-Unicode text with no padding, unlike the
                // fixed-length text columns above.
                entity.Property(e => e.BroVenc).HasMaxLength(15).IsUnicode(false).HasColumnName("bro_venc");
            });
        }
    }
}
