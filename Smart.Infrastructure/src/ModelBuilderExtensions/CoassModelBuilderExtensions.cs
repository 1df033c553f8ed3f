/*
 * Maps the keyless Coass entity onto the coass table, giving each property its column name and
 * each code column a fixed width of non-Unicode characters.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class CoassModelBuilderExtensions
    {
        public static void ConfigureCoass(this ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Coass>(entity =>
            {
                // With no key, EF Core can query these rows but cannot track them, so SaveChanges
                // never inserts, updates or deletes Coass rows.
                entity.HasNoKey();

                entity.ToTable("coass");

                entity.Property(e => e.CoassRclPac).HasColumnName("coass_rcl_pac");

                entity.Property(e => e.CoassRclTpcod)
                    .IsUnicode(false)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .HasColumnName("coass_rcl_tpcod");

                // The database pads fixed-length values with trailing spaces, so a 5-character
                // code reads back as 8 characters.
                entity.Property(e => e.CoassRclCod)
                    .IsUnicode(false)
                    .HasMaxLength(8)
                    .IsFixedLength()
                    .HasColumnName("coass_rcl_cod");

                entity.Property(e => e.CoassRclDthr)
                    .HasColumnType("datetime")
                    .HasColumnName("coass_rcl_dthr");

                entity.Property(e => e.CoassPsvPrevCoAss).HasColumnName("coass_psv_prev_co_ass");

            });
        }
    }
}
