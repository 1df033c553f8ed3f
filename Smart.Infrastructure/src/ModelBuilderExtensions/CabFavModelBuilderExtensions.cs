/*
 * Maps CabFav onto the cab_fav table with a composite primary key named cab_fav_pk over
 * cab_f_psv_cod and cab_f_cab_nome, so each pair may appear only once.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class CabFavModelBuilderExtensions
{
    public static void ConfigureCabFav(this ModelBuilder modelBuilder){
        modelBuilder.Entity<CabFav>(entity =>
        {
            entity.HasKey(e => new { e.CabFPsvCod, e.CabFCabNome }).HasName("cab_fav_pk");

            entity.ToTable("cab_fav");

            entity.Property(e => e.CabFPsvCod).HasColumnName("cab_f_psv_cod");
            // Fixed at 25 non-Unicode characters, the same width as cab_nome in the Cab mapping.
            entity.Property(e => e.CabFCabNome)
                .HasMaxLength(25)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("cab_f_cab_nome");
        });
    }
}
