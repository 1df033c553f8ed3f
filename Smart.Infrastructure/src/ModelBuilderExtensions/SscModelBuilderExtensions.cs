/*
 * Maps the Ssc entity onto the ssc table for Entity Framework Core, setting its key, its column
 * names and the size and encoding of its text columns. Both ConfigureSsc overloads forward to
 * Configure. Configure must be called while the model is being built, for example from
 * OnModelCreating, before the context is first used.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class SscModelBuilderExtensions
{
    public static void ConfigureSsc(this ModelBuilder modelBuilder)
        => Configure(modelBuilder, "image");

    public static void ConfigureSsc(this ModelBuilder modelBuilder, string tipoBinario)
        => Configure(modelBuilder, tipoBinario);

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Ssc>(entity =>
        {
            // The primary-key constraint gets an explicit name instead of one that EF Core would
            // generate.
            entity.HasKey(e => e.SscCod).HasName("PK__ssc__F097CD829C298820");
            entity.Property(e => e.PacReg).HasColumnName("PAC_REG");
            entity.Property(e => e.SscDtReg).HasColumnName("SSC_DT_REG");
            entity.Property(e => e.SscTipo).HasColumnName("SSC_TIPO");
            entity.Property(e => e.SscDelLogica).HasColumnName("SSC_DEL_LOGICA");

            entity.ToTable("ssc");

            // The key is stored as fixed-length, non-Unicode text of exactly 3 characters, the
            // same shape as SscTab below.
            entity.Property(e => e.SscCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ssc_cod");

            entity.Property(e => e.SscIndConvenio)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ssc_ind_convenio");

            entity.Property(e => e.SscNumDiasVctVincTransp)
                .HasColumnName("ssc_num_dias_vct_vinc_transp");

            entity.Property(e => e.SscTab)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ssc_tab");
        });
    }
}
