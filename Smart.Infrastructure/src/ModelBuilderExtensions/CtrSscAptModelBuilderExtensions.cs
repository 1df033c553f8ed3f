/*
 * Maps the CtrSsApt entity onto table ctr_ss_apt for Entity Framework Core, with a four-part key
 * and explicit column names and types. Both ConfigureCtrSscApt overloads lead into Configure,
 * which registers the mapping on the ModelBuilder, so one of them has to run while the model is
 * being built.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class CtrSscAptModelBuilderExtensions
{
    // Configure com tipo padrão "image" (banco MS)
    public static void ConfigureCtrSscApt(this ModelBuilder modelBuilder)
    {
        // This unqualified call resolves to this class's own Configure, not to the same-named
        // methods in the sibling extension classes.
        Configure(modelBuilder, "image");
    }

    // Configure com tipo informado explicitamente pelo provedor (ex.: Oracle BLOB)
    public static void ConfigureCtrSscApt(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<CtrSsApt>(entity =>
        {
            // The key combines company, table type, table code and expiry time, so rows that share
            // the first three values must differ by expiry.
            entity.HasKey(e => new { e.CtrSaEmpCod, e.CtrSaTpTab, e.CtrSaCodTab, e.CtrSaDthrVcto })
                .HasName("PK_ctr_ssa");

            entity.ToTable("ctr_ss_apt");

            entity.Property(e => e.CtrSaEmpCod).HasColumnName("ctr_sa_emp_cod");
            entity.Property(e => e.CtrSaTpTab)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("ctr_sa_tp_tab");
            entity.Property(e => e.CtrSaCodTab)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("ctr_sa_cod_tab");
            // The store type is fixed to datetime here rather than left to the provider's default
            // mapping.
            entity.Property(e => e.CtrSaDthrVcto)
                .HasColumnType("datetime")
                .HasColumnName("ctr_sa_dthr_vcto");
            entity.Property(e => e.CtrSaDthrIni)
                .HasColumnType("datetime")
                .HasColumnName("ctr_sa_dthr_ini");
            entity.Property(e => e.CtrSaOrdem).HasColumnName("ctr_sa_ordem");
        });
    }
}
