/*
 * Maps the Bus entity onto the bus table for Entity Framework Core, keyed by the five-character
 * bus_cod under the constraint name bus_pk. ConfigureBus without arguments passes "image" to
 * Configure, and the other overload passes its argument through. Either one must run during model
 * building.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class BusModelBuilderExtensions
{
    public static void ConfigureBus(this ModelBuilder modelBuilder){
        Configure(modelBuilder, "image");
    }
    public static void ConfigureBus(this ModelBuilder modelBuilder, string tipoBinario){
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Bus>(entity =>
        {
            entity.HasKey(e => e.BusCod).HasName("bus_pk");
            // BusPat and BusMed get upper-case column names but no width or type. Their column
            // types therefore come from EF Core's conventions for the properties' CLR types.
            entity.Property(e => e.BusPat).HasColumnName("BUS_PAT");
            entity.Property(e => e.BusMed).HasColumnName("BUS_MED");

            entity.ToTable("bus");

            entity.Property(e => e.BusCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bus_cod");
            entity.Property(e => e.BusAbrev)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("bus_abrev");
            // Without IsFixedLength this is a variable-length column such as varchar(255), so
            // stored values keep their own length instead of being padded.
            entity.Property(e => e.BusHorAplicPadrao)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("bus_hor_aplic_padrao");
            // Both indicator columns default to "S" in the database. EF Core omits a property at
            // its CLR default from the INSERT, so an entity saved with these left null receives
            // "S".
            entity.Property(e => e.BusIndApraza)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("S")
                .HasColumnName("bus_ind_apraza");
            entity.Property(e => e.BusIndSolic)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("S")
                .HasColumnName("bus_ind_solic");
            entity.Property(e => e.BusIndUsoCond)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bus_ind_uso_cond");
            entity.Property(e => e.BusNome)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("bus_nome");
            entity.Property(e => e.BusOrdem)
                .HasColumnType("decimal(6, 0)")
                .HasColumnName("bus_ordem");
            // decimal(10, 4): a daily quantity of 0.5 is stored as 0.5000, and anything with more
            // than four decimals is rounded by the database.
            entity.Property(e => e.BusQtDia)
                .HasColumnType("decimal(10, 4)")
                .HasColumnName("bus_qt_dia");
            entity.Property(e => e.BusStatus)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("bus_status");
        });
    }
}
