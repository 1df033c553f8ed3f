/*
 * Maps the Orpag entity to the orpag table for Entity Framework Core as a keyless entity, naming
 * each column and bounding text lengths. ConfigureOrpag only forwards to Configure, so either can
 * be called during model building.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class OrpagModelBuilderExtensions
{
    public static void ConfigureOrpag(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder);
    }

    public static void Configure(this ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<Orpag>(entity =>
        {
            // Without a key, EF Core can query these rows but never tracks them, so they cannot be
            // inserted, updated or deleted through the context.
            entity.HasNoKey();
            entity.Property(e => e.OrpagPac).HasColumnName("ORPAG_PAC");

            entity.ToTable("orpag");

            // A fixed-length column pads stored values to three characters, so "A" is kept as "A"
            // followed by two spaces.
            entity.Property(e => e.OrpagStrSolic)
                .HasMaxLength(3)
                .IsFixedLength()
                .IsUnicode(false)
                .HasColumnName("orpag_str_solic");

            entity.Property(e => e.OrpagCnvCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("orpag_cnv_cod");

            entity.Property(e => e.OrpagTissGuia)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("orpag_tiss_guia");

            entity.Property(e => e.OrpagTissCodOper)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("orpag_tiss_cod_oper");

            entity.Property(e => e.OrpagEmpCod)
                .HasColumnName("orpag_emp_cod");

            entity.Property(e => e.OrpagStrSolicIndAll)
                .HasMaxLength(1)
                .IsFixedLength()
                .IsUnicode(false)
                .HasColumnName("orpag_str_solic_ind_all");
        });
    }
}
