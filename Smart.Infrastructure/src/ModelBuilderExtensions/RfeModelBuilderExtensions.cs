/*
 * Maps Rfe onto table RFE with a three-part key. Each part of the key is also the foreign key of
 * one of three relationships: RfePsvCod, RfePsvFilaAnterior and RfeStrCod. Both overloads funnel
 * into Configure, with the parameterless one supplying "image".
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

#nullable disable
public static class RfeModelBuilderExtensions
{
    public static void ConfigureRfe(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureRfe(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Rfe>(entity =>
        {
            // Key values must be passed to Find in this order: RfeStrCod, then RfePsvCod, then
            // RfePsvFilaAnterior.
            entity.HasKey(e => new { e.RfeStrCod, e.RfePsvCod, e.RfePsvFilaAnterior }).HasName("rfe_pk");
    
            entity.ToTable("RFE");
    
            entity.Property(e => e.RfeStrCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("RFE_STR_COD");
            entity.Property(e => e.RfePsvCod).HasColumnName("RFE_PSV_COD");
            entity.Property(e => e.RfePsvFilaAnterior).HasColumnName("RFE_PSV_FILA_ANTERIOR");
            // HasDefaultValue("F") makes the database supply "F" when an insert leaves RfeIndRegra
            // null. EF omits a property from the INSERT while it still holds its CLR default.
            entity.Property(e => e.RfeIndRegra)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("F")
                .HasColumnName("RFE_IND_REGRA");
    
            // Each of these two relationships names its own collection on the principal side, so
            // EF maps them separately even if they share a principal type. With ClientSetNull,
            // deleting a principal nulls the foreign key only on dependents that are being
            // tracked, and the database applies no cascading action.
            entity.HasOne(d => d.RfePsvCodNavigation).WithMany(p => p.RfeRfePsvCodNavigations)
                .HasForeignKey(d => d.RfePsvCod)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("rfe_psv_fk1");
    
            entity.HasOne(d => d.RfePsvFilaAnteriorNavigation).WithMany(p => p.RfeRfePsvFilaAnteriorNavigations)
                .HasForeignKey(d => d.RfePsvFilaAnterior)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("rfe_psv_fk2");
    
            // The principal's collection for this relationship is named Rves. It holds the Rfe
            // rows that point to that principal through RfeStrCod.
            entity.HasOne(d => d.RfeStrCodNavigation).WithMany(p => p.Rves)
                .HasForeignKey(d => d.RfeStrCod)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("rfe_str_fk");
        });
    }
}
