/*
 * Maps the Grw entity onto the GRW table for EF Core, setting the key, column names, lengths,
 * store types and one default. Both ConfigureGrw overloads end in the same Configure call, so the
 * mapping is identical whichever one the context calls from OnModelCreating.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class GrwModelBuilderExtensions
    {
        public static void ConfigureGrw(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureGrw(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Grw>(entity =>
            {
                // HasName only names the primary key constraint, grw_pk, for migrations; it does
                // not change how the key behaves in queries.
                entity.HasKey(e => e.GrwGuid)
                    .HasName("grw_pk");

                entity.ToTable("GRW");

                entity.Property(e => e.GrwGuid)
                    .HasColumnName("GRW_GUID")
                    .HasMaxLength(40)
                    .IsUnicode(false);

                entity.Property(e => e.GrwApp)
                    .HasColumnName("GRW_APP")
                    .HasMaxLength(100)
                    .IsUnicode(false);

                // datetime is set explicitly because the SQL Server provider would otherwise map a
                // DateTime to datetime2, which has a different range and precision.
                entity.Property(e => e.GrwDthr)
                    .HasColumnName("GRW_DTHR")
                    .HasColumnType("datetime");

                entity.Property(e => e.GrwDthrFinalizada)
                    .HasColumnName("grw_dthr_finalizada")
                    .HasColumnType("datetime");

                entity.Property(e => e.GrwGrSesId)
                    .HasColumnName("GRW_GR_SES_ID");

                entity.Property(e => e.GrwGrwGuid)
                    .HasColumnName("grw_grw_guid")
                    .HasMaxLength(40)
                    .IsUnicode(false);

                entity.Property(e => e.GrwGuidRenew)
                    .HasColumnName("grw_guid_renew")
                    .HasMaxLength(40)
                    .IsUnicode(false);

                // With HasDefaultValue, EF leaves the column out of the INSERT when the property
                // holds its CLR default, so a null status is stored as "A" by the database.
                entity.Property(e => e.GrwStatus)
                    .HasColumnName("grw_status")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("A")
                    .IsFixedLength();

                // Fixed length makes this char(10), so a shorter login such as "abc" is padded
                // with spaces and is read back with the trailing blanks.
                entity.Property(e => e.GrwUsrLogin)
                    .HasColumnName("GRW_USR_LOGIN")
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength();
            });
        }
    }
}
