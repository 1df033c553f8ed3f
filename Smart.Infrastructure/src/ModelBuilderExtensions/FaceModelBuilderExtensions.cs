/*
 * Maps the Face entity to the "face" table with a single key and one short name column. The
 * parameterless ConfigureFace passes "image" to Configure, and the other overload passes the
 * caller's value.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class FaceModelBuilderExtensions
{
    public static void ConfigureFace(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureFace(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Face>(entity =>
        {
            entity.HasKey(e => e.FaceCod).HasName("pk_face");

            entity.ToTable("face");

            // With ValueGeneratedNever, the database does not generate face_cod, so every new Face
            // must have its code set before it is saved.
            entity.Property(e => e.FaceCod)
                .ValueGeneratedNever()
                .HasColumnName("face_cod");
            entity.Property(e => e.FaceNome)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("face_nome");
        });
    }
}
