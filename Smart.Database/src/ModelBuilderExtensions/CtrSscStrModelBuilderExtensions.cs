/*
 * Maps CtrSsStr onto ctr_ss_str, whose only configured columns are the two parts of its key. Both
 * ConfigureCtrSscStr overloads forward to Configure while the model is being built.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class CtrSscStrModelBuilderExtensions
{
    public static void ConfigureCtrSscStr(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureCtrSscStr(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<CtrSsStr>(entity =>
        {
            // With this composite key, each CtrSsEmpCod can hold many CtrSsStrCod codes, but each
            // pair only once. No key name is set, so EF uses its default name.
            entity.HasKey(e => new { e.CtrSsEmpCod, e.CtrSsStrCod });

            entity.ToTable("ctr_ss_str");

            entity.Property(e => e.CtrSsEmpCod).HasColumnName("ctr_ss_emp_cod");
            entity.Property(e => e.CtrSsStrCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ctr_ss_str_cod");
        });
    }
}
