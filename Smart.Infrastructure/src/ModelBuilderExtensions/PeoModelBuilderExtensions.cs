/*
 * Maps the Peo entity onto table peo with a three-part primary key, explicit column names, string
 * lengths, and numeric and datetime types. It also declares the database sequence CTH_LOG_SEQ on
 * the same model. ConfigurePeo() passes "image" to the two-argument overload, which forwards to
 * Configure.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class PeoModelBuilderExtensions
{
    public static void ConfigurePeo(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }
    public static void ConfigurePeo(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Peo>(entity =>
        {
            // The key order is PeoPexPac, PeoPexDthr, PeoNum. A fill factor of 80 leaves about 20
            // percent of each leaf page of the key's index free when it is built or rebuilt.
            entity.HasKey(e => new { e.PeoPexPac, e.PeoPexDthr, e.PeoNum })
                .HasName("peo_pk")
                .HasFillFactor(80);

            entity.ToTable("peo");

            entity.Property(e => e.PeoPexPac).HasColumnName("peo_pex_pac");

            entity.Property(e => e.PeoPexDthr)
                .HasColumnName("peo_pex_dthr")
                .HasColumnType("datetime");

            entity.Property(e => e.PeoNum).HasColumnName("peo_num");

            entity.Property(e => e.PeoCodOpm)
                .IsUnicode(false)
                .HasColumnName("peo_cod_opm")
                .HasMaxLength(10);

            entity.Property(e => e.PeoDescr)
                .IsUnicode(false)
                .HasColumnName("peo_descr")
                .HasMaxLength(255);

            entity.Property(e => e.PeoFornecedor)
                .IsUnicode(false)
                .HasColumnName("peo_fornecedor")
                .HasMaxLength(100);

            entity.Property(e => e.PeoQtde).HasColumnName("peo_qtde");

            entity.Property(e => e.PeoSmkCod)
                .IsUnicode(false)
                .HasColumnName("peo_smk_cod")
                .HasMaxLength(8)
                .IsFixedLength();

            entity.Property(e => e.PeoSmkTipo)
                .IsUnicode(false)
                .HasColumnName("peo_smk_tipo")
                .HasMaxLength(1)
                .IsFixedLength();

            entity.Property(e => e.PeoTabPadrao)
                .IsUnicode(false)
                .HasColumnName("peo_tab_padrao")
                .HasMaxLength(15)
                .IsFixedLength();

            // numeric(14, 2) stores two decimals and up to twelve integer digits, so
            // 999999999999.99 is the largest value. 10.005 is rounded to two places.
            entity.Property(e => e.PeoValor)
                .HasColumnName("peo_valor")
                .HasColumnType("numeric(14, 2)");
        });
        // The sequence is declared outside the Entity<Peo> callback, so it belongs to the model as
        // a whole rather than to a Peo property. With no further settings, EF Core models it as a
        // bigint starting at 1 with increment 1.
        modelBuilder.HasSequence("CTH_LOG_SEQ");
    }
}
