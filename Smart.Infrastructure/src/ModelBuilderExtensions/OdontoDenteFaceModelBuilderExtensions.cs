/*
 * Maps OdontoDenteFace to odonto_dente_face with a three-part key. The ConfigureOdontoDenteFace
 * overloads forward to Configure, and the parameterless one passes "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class OdontoDenteFaceModelBuilderExtensions
    {
        public static void ConfigureOdontoDenteFace(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureOdontoDenteFace(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<OdontoDenteFace>(entity =>
            {
                // DbSet.Find expects its key values in this order: OdontoCod, DenteCod, FaceCod.
                // EF generates no values for the parts of a composite key.
                entity.HasKey(e => new { e.OdontoCod, e.DenteCod, e.FaceCod }).HasName("pk_odonto_dente_face");

                entity.ToTable("odonto_dente_face");

                entity.Property(e => e.OdontoCod).HasColumnName("odonto_cod");
                entity.Property(e => e.DenteCod).HasColumnName("dente_cod");
                entity.Property(e => e.FaceCod).HasColumnName("face_cod");
                // Without IsFixedLength this becomes varchar(1), not the char(1) used by the
                // status columns in the other classes.
                entity.Property(e => e.FaceSituacaoCod)
                    .IsUnicode(false)
                    .HasMaxLength(1)
                    .HasColumnName("face_situacao_cod");
            });
        }
    }
}
