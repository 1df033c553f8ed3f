/*
 * Maps OdontoPlanoDenteFace onto odonto_plano_dente_face for EF Core. Each row has six face flags
 * that default to false in the database and a foreign key to its parent OdontoPlano. Both
 * overloads call this class's Configure, and the parameterless one passes "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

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

            // The application must supply PlanoDenteFaceCod, because EF Core never expects the
            // database to generate it.
            entity.Property(e => e.PlanoDenteFaceCod)
                .ValueGeneratedNever()
                .HasColumnName("plano_dente_face_cod");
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

            // Each face row points to one OdontoPlano, and that plan's OdontoPlanoDenteFaces
            // collection lists the rows. With ClientSetNull, deleting a tracked plan nulls
            // OdontoPlano only on loaded rows, and the database constraint does not cascade.
            entity.HasOne(d => d.OdontoPlanoNavigation).WithMany(p => p.OdontoPlanoDenteFaces)
                .HasForeignKey(d => d.OdontoPlano)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_plano_dente_face_odonto_plano");
        });
    }
}
