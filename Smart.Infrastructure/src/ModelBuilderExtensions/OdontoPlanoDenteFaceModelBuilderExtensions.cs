/*
 * Maps the OdontoPlanoDenteFace entity onto the odonto_plano_dente_face table in an EF Core model:
 * its key, column names, false defaults for six face flags and its many-to-one link to
 * OdontoPlano. Both ConfigureOdontoPlanoDenteFace overloads hand the ModelBuilder to Configure,
 * and the parameterless one passes "image" as tipoBinario, so calling any one of the three is
 * enough.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class OdontoPlanoDenteFaceModelBuilderExtensions
{
    public static void ConfigureOdontoPlanoDenteFace(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureOdontoPlanoDenteFace(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<OdontoPlanoDenteFace>(entity =>
        {
            entity.HasKey(e => e.PlanoDenteFaceCod).HasName("pk_plano_dente_face_cod");

            entity.ToTable("odonto_plano_dente_face");

            // The database never generates this key, so code must set PlanoDenteFaceCod itself
            // before saving a new row.
            entity.Property(e => e.PlanoDenteFaceCod)
                .ValueGeneratedNever()
                .HasColumnName("plano_dente_face_cod");
            // For these bool flags EF leaves a false value out of the INSERT, and the column
            // default, also false, fills it.
            entity.Property(e => e.FaceCenter)
                .HasDefaultValue(false)
                .HasColumnName("face_center");
            entity.Property(e => e.FaceFundo)
                .HasDefaultValue(false)
                .HasColumnName("face_fundo");
            entity.Property(e => e.FaceLeft)
                .HasDefaultValue(false)
                .HasColumnName("face_left");
            entity.Property(e => e.FaceLow)
                .HasDefaultValue(false)
                .HasColumnName("face_low");
            entity.Property(e => e.FaceRight)
                .HasDefaultValue(false)
                .HasColumnName("face_right");
            entity.Property(e => e.FaceTop)
                .HasDefaultValue(false)
                .HasColumnName("face_top");
            entity.Property(e => e.OdontoPlano).HasColumnName("odonto_plano");

            // Each face row points to one plan through OdontoPlano, matched against PlanoCod,
            // which the OdontoPlano mapping also uses as its primary key.
            entity.HasOne(d => d.OdontoPlanoNavigation).WithMany(p => p.OdontoPlanoDenteFaces)
                .HasForeignKey(d => d.OdontoPlano)
                .HasPrincipalKey(p => p.PlanoCod);
        });
    }
}
