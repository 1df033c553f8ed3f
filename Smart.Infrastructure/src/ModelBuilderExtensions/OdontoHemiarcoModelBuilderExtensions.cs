/*
 * Maps OdontoHemiarco to odonto_hemiarco, including a char(1) status column and two foreign keys
 * with explicit constraint names. The ConfigureOdontoHemiarco overloads forward to Configure, and
 * the parameterless one passes "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class OdontoHemiarcoModelBuilderExtensions
    {
        public static void ConfigureOdontoHemiarco(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureOdontoHemiarco(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<OdontoHemiarco>(entity =>
            {
                entity.HasKey(e => e.OdontoHemiarcoCod).HasName("pk_odonto_hemiarco");

                entity.ToTable("odonto_hemiarco");

                // The application must set OdontoHemiarcoCod itself, because ValueGeneratedNever
                // stops EF from expecting a database-generated value.
                entity.Property(e => e.OdontoHemiarcoCod)
                    .ValueGeneratedNever()
                    .HasColumnName("odonto_hemiarco_cod");
                entity.Property(e => e.HemiarcoCod).HasColumnName("hemiarco_cod");
                // The SQL Server datetime type keeps about 3.33 ms precision and starts in 1753,
                // so values saved from .NET can be rounded when read back.
                entity.Property(e => e.HemiarcoDthr)
                    .HasColumnType("datetime")
                    .HasColumnName("hemiarco_dthr");
                entity.Property(e => e.HemiarcoSituacao)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasMaxLength(1)
                    .HasColumnName("hemiarco_situacao");
                entity.Property(e => e.OdontoCod).HasColumnName("odonto_cod");

                // ClientSetNull clears HemiarcoCod only on tracked dependents when their Hemiarco
                // is deleted. Rows in the database that still point at it make the delete fail.
                entity.HasOne(d => d.HemiarcoCodNavigation).WithMany(p => p.OdontoHemiarcos)
                    .HasForeignKey(d => d.HemiarcoCod)
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("fk_odonto_hemiarco_hemiarco");

                entity.HasOne(d => d.OdontoCodNavigation).WithMany(p => p.OdontoHemiarcos)
                    .HasForeignKey(d => d.OdontoCod)
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("fk_odonto_hemiarco_odontograma");
            });
        }
    }
}
