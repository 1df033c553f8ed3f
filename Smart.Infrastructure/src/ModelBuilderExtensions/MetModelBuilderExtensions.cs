/*
 * Maps the Met entity to the lowercase table met for Entity Framework Core, giving it a three-part
 * key and non-Unicode string columns with explicit maximum lengths.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class MetModelBuilderExtensions
{
    public static void ConfigureMet(this ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<Met>(entity =>
        {
            // A row is identified only by MetDscCod, MetAtrNum and MetCod together, in that order
            // within constraint pk_met, so the same MetCod may repeat under a different MetDscCod
            // or MetAtrNum.
            entity.HasKey(e => new { e.MetDscCod, e.MetAtrNum, e.MetCod }).HasName("pk_met");

            entity.ToTable("met");

            entity.Property(e => e.MetDscCod).HasColumnName("met_dsc_cod");
            entity.Property(e => e.MetAtrNum).HasColumnName("met_atr_num");
            entity.Property(e => e.MetCod).HasColumnName("met_cod");
            entity.Property(e => e.MetDescr)
                .HasMaxLength(70)
                .IsUnicode(false)
                .HasColumnName("met_descr");
            // MetStatus holds at most one character, but it is not marked fixed-length, so it maps
            // to a variable-length column.
            entity.Property(e => e.MetStatus)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("met_status");
            entity.Property(e => e.MetUnid)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("met_unid");
            entity.Property(e => e.MetSaudedCod)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("met_sauded_cod");
            entity.Property(e => e.MetObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("met_obs");
            entity.Property(e => e.MetStimedCod)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("met_stimed_cod");
            // At 500 characters this is the longest column in the entity, and values longer than
            // that do not fit it.
            entity.Property(e => e.MetDescExtendida)
                .HasMaxLength(500)
                .IsUnicode(false)
                .HasColumnName("met_desc_extendida");
        });
    }
}
