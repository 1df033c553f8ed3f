/*
 * Maps CtrSsApt onto ctr_ss_apt with a four-part key, column names and store types. Both
 * ConfigureCtrSscApt overloads forward to Configure, which takes effect only when run while the
 * model is being built.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class CtrSscAptModelBuilderExtensions
{
    public static void ConfigureCtrSscApt(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureCtrSscApt(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<CtrSsApt>(entity =>
        {
            // The key ends with the CtrSaDthrVcto datetime, so one CtrSaEmpCod, CtrSaTpTab and
            // CtrSaCodTab combination can hold several rows that differ only in that value. The
            // key is named PK_ctr_ssa.
            entity
                .HasKey(e => new {
                    e.CtrSaEmpCod, e.CtrSaTpTab, e.CtrSaCodTab, e.CtrSaDthrVcto })
                .HasName("PK_ctr_ssa");

            entity.ToTable("ctr_ss_apt");

            // No type is set for CtrSaEmpCod or for CtrSaOrdem below, so their store types follow
            // from their CLR property types.
            entity.Property(e => e.CtrSaEmpCod).HasColumnName("ctr_sa_emp_cod");
            entity.Property(e => e.CtrSaTpTab)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ctr_sa_tp_tab");
            entity.Property(e => e.CtrSaCodTab)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ctr_sa_cod_tab");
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
