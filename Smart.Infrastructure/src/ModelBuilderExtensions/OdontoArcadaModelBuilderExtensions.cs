/*
 * Maps the OdontoArcada entity to the odonto_arcada table for Entity Framework Core. It names the
 * key, the columns and two foreign-key constraints. Both ConfigureOdontoArcada overloads forward
 * to Configure, and the parameterless one passes "image" as tipoBinario. They return nothing and
 * only add configuration to the ModelBuilder while the model is being built.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class OdontoArcadaModelBuilderExtensions
    {
        public static void ConfigureOdontoArcada(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureOdontoArcada(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<OdontoArcada>(entity =>
            {
                entity.HasKey(e => e.OdontoArcadaCod).HasName("pk_odonto_arcada");

                entity.ToTable("odonto_arcada");

                // ValueGeneratedNever means the application must set OdontoArcadaCod before
                // SaveChanges, because EF will not expect the database to produce it.
                entity.Property(e => e.OdontoArcadaCod)
                    .ValueGeneratedNever()
                    .HasColumnName("odonto_arcada_cod");
                entity.Property(e => e.ArcadaCod).HasColumnName("arcada_cod");
                entity.Property(e => e.ArcadaDthr)
                    .HasColumnType("datetime")
                    .HasColumnName("arcada_dthr");
                // IsFixedLength, IsUnicode(false) and HasMaxLength(1) together give a char(1)
                // column on SQL Server.
                entity.Property(e => e.ArcadaSituacao)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasMaxLength(1)
                    .HasColumnName("arcada_situacao");
                entity.Property(e => e.OdontoCod).HasColumnName("odonto_cod");

                // With ClientSetNull, deleting an Arcada nulls ArcadaCod only on OdontoArcada rows
                // that EF is tracking. The database constraint takes no action, so untracked rows
                // that still reference the Arcada make the delete fail.
                entity.HasOne(d => d.ArcadaCodNavigation).WithMany(p => p.OdontoArcada)
                    .HasForeignKey(d => d.ArcadaCod)
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("fk_odonto_arcada_arcada");

                entity.HasOne(d => d.OdontoCodNavigation).WithMany(p => p.OdontoArcada)
                    .HasForeignKey(d => d.OdontoCod)
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("fk_odonto_arcada_odontograma");
            });
        }
    }
}
