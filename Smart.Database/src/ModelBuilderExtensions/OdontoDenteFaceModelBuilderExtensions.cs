/*
 * Maps the OdontoDenteFace entity onto the odonto_dente_face table, with a key the caller assigns,
 * a one-character situation code and foreign keys to the face and odonto_dente tables. Both
 * ConfigureOdontoDenteFace overloads hand off to Configure, and the one without arguments passes
 * "image". The mapping has to be applied to the ModelBuilder before the model is built, for
 * example from OnModelCreating.
 */
#nullable disable
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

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
			entity.HasKey(e => e.OdontoDenteFaceCod).HasName("pk_odonto_dente_face");

			entity.ToTable("odonto_dente_face");

			// ValueGeneratedNever means EF Core never produces this key, so each new row needs
			// OdontoDenteFaceCod set before SaveChanges.
			entity.Property(e => e.OdontoDenteFaceCod)
				.ValueGeneratedNever()
				.HasColumnName("odonto_dente_face_cod");
			entity.Property(e => e.FaceCod).HasColumnName("face_cod");
			entity.Property(e => e.FaceSituacaoCod)
				.IsUnicode(false)
				.HasMaxLength(1)
				.HasColumnName("face_situacao_cod");
			entity.Property(e => e.OdontoDenteCod).HasColumnName("odonto_dente_cod");

			// ClientSetNull nulls FaceCod only on dependents loaded into the context when their
			// face is deleted; the database constraint itself does not cascade.
			entity.HasOne(d => d.FaceCodNavigation)
				.WithMany(p => p.OdontoDenteFaces)
				.HasForeignKey(d => d.FaceCod)
				.OnDelete(DeleteBehavior.ClientSetNull)
				.HasConstraintName("fk_odonto_dente_face_face");

			entity.HasOne(d => d.OdontoDenteCodNavigation)
				.WithMany(p => p.OdontoDenteFaces)
				.HasForeignKey(d => d.OdontoDenteCod)
				.OnDelete(DeleteBehavior.ClientSetNull)
				.HasConstraintName("fk_odonto_dente_face_odonto_dente");
		});
	}
}
