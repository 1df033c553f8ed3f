/*
 * Maps the CtrSsStr entity onto table ctr_ss_str, with a composite key of company code and a
 * three-character code. The two ConfigureCtrSscStr overloads only forward to Configure, which
 * registers the mapping during model building.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class CtrSscStrModelBuilderExtensions
{
    // Configure com tipo padrão "image" (banco MS)
    public static void ConfigureCtrSscStr(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    // Configure com tipo informado explicitamente pelo provedor (ex.: Oracle BLOB)
    public static void ConfigureCtrSscStr(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<CtrSsStr>(entity =>
        {
            // With no HasName call, the key constraint takes the name from Entity Framework Core's
            // default convention.
            entity.HasKey(e => new { e.CtrSsEmpCod, e.CtrSsStrCod });

            entity.ToTable("ctr_ss_str");

            entity.Property(e => e.CtrSsEmpCod).HasColumnName("ctr_ss_emp_cod");
            // This is a fixed-length, three-character, non-Unicode column, and it is also part of
            // the key.
            entity.Property(e => e.CtrSsStrCod)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("ctr_ss_str_cod");
        });
    }
}
