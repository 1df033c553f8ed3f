using Microsoft.EntityFrameworkCore;

namespace Smart.Database.ModelBuilderExtensions;

/// <summary>
/// Classe de extensão para configuração da entidade Face via Fluent API do EF Core.
/// </summary>
public static class FaceModelBuilderExtensions
{
    /// <summary>
    /// Configura a entidade Face no ModelBuilder.
    /// </summary>
    public static void ConfigureFace(this ModelBuilder modelBuilder)
    {
        // The "image" default is unused, because Configure maps no binary column.
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Configura a entidade Face no ModelBuilder com tipo binário personalizado.
    /// </summary>
    public static void ConfigureFace(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Método de configuração da entidade Face.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Models.Face>(entity =>
        {
            // "pk_face" names the existing key constraint.
            entity.HasKey(e => e.FaceCod).HasName("pk_face");

            entity.ToTable("face");

            // ValueGeneratedNever means the database does not generate FaceCod, so the caller must
            // set a unique code before insert.
            entity.Property(e => e.FaceCod)
                .ValueGeneratedNever()
                .HasColumnName("face_cod");
            // varchar(10) allows at most ten single-byte characters per face name.
            entity.Property(e => e.FaceNome)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("face_nome");
        });
    }
}
