/*
 * Maps RetCab onto table ret_cab, keyed by the pair cab_ret_num and cab_tipo. Both ConfigureRetCab
 * overloads delegate to Configure, and the parameterless one supplies "image".
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

#nullable disable
public static class RetCabModelBuilderExtensions
{
    public static void ConfigureRetCab(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureRetCab(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<RetCab>(entity =>
        {
            // With a composite key, a row is identified by both values together. The same
            // CabRetNum can therefore appear once per distinct CabTipo, for example (10, "A") and
            // (10, "B"). Find needs both values, in this order.
            entity.HasKey(e => new { e.CabRetNum, e.CabTipo }).HasName("pk_ret_cab");
    
            entity.ToTable("ret_cab");
    
            entity.Property(e => e.CabRetNum).HasColumnName("cab_ret_num");
            // Length 1 without IsFixedLength gives a variable-length column of one character.
            entity.Property(e => e.CabTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("cab_tipo");
            entity.Property(e => e.CabDthr)
                .HasColumnName("cab_dthr");
            // No maximum length is set, so the provider's default non-Unicode string type applies.
            entity.Property(e => e.CabRte)
                .IsUnicode(false)
                .HasColumnName("cab_rte");
        });
    }
}
