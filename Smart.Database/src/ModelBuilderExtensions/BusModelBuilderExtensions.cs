/*
 * Maps the Bus entity onto the bus table for Entity Framework Core. It sets a five-character fixed
 * key whose constraint is named bus_pk, explicit column names, non-Unicode string sizes, two
 * decimals and two indicator columns that default to "S". The ConfigureBus overloads forward to
 * Configure, and the parameterless one supplies "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class BusModelBuilderExtensions {

    public static void ConfigureBus (this ModelBuilder modelBuilder) {
        // This call is unqualified, so it binds to this class's own Configure and not to the
        // same-signature Configure in sibling classes.
        Configure (modelBuilder, "image");
    }

    public static void ConfigureBus (this ModelBuilder modelBuilder, string tipoBinario) {
        Configure (modelBuilder, tipoBinario);
    }

    public static void Configure (this ModelBuilder modelBuilder, string tipoBinario) {

        modelBuilder.Entity<Bus> (entity => {
            entity.HasKey (e => e.BusCod).HasName ("bus_pk");

            entity.ToTable ("bus");

            entity.Property (e => e.BusCod)
                .HasMaxLength (5)
                .IsUnicode (false)
                .IsFixedLength ()
                .HasColumnName ("bus_cod");
            entity.Property (e => e.BusAbrev)
                .HasMaxLength (20)
                .IsUnicode (false)
                .HasColumnName ("bus_abrev");
            entity.Property (e => e.BusHorAplicPadrao)
                .HasMaxLength (255)
                .IsUnicode (false)
                .HasColumnName ("bus_hor_aplic_padrao");
            // Both indicators in this mapping default to "S" in the database; an insert that
            // leaves the property null lets that default apply.
            entity.Property (e => e.BusIndApraza)
                .HasMaxLength (1)
                .IsUnicode (false)
                .HasDefaultValue ("S")
                .IsFixedLength ()
                .HasColumnName ("bus_ind_apraza");
            entity.Property (e => e.BusIndSolic)
                .HasMaxLength (1)
                .IsUnicode (false)
                .HasDefaultValue ("S")
                .IsFixedLength ()
                .HasColumnName ("bus_ind_solic");
            entity.Property (e => e.BusIndUsoCond)
                .HasMaxLength (1)
                .IsUnicode (false)
                .IsFixedLength ()
                .HasColumnName ("bus_ind_uso_cond");
            entity.Property (e => e.BusNome)
                .HasMaxLength (20)
                .IsUnicode (false)
                .HasColumnName ("bus_nome");
            // Whole numbers only, at most six digits.
            entity.Property (e => e.BusOrdem)
                .HasColumnType ("decimal(6, 0)")
                .HasColumnName ("bus_ordem");
            // Four decimal places out of ten digits: 1.5 is stored as 1.5000, and the integer part
            // can reach 999999.
            entity.Property (e => e.BusQtDia)
                .HasColumnType ("decimal(10, 4)")
                .HasColumnName ("bus_qt_dia");
            entity.Property (e => e.BusStatus)
                .HasMaxLength (1)
                .IsUnicode (false)
                .IsFixedLength ()
                .HasColumnName ("bus_status");
        });
    }
}
