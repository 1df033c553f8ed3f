/*
 * Maps OdontoDente onto the odonto_dente table. The mapping has a caller-assigned key, an absence
 * flag, a datetime registration stamp and a note of up to 200 non-Unicode characters. It also has
 * three foreign keys, to dente, to the odontogram and to situacao_dente. The ConfigureOdontoDente
 * overloads route to Configure with "image" or with the string they are given.
 */
#nullable disable
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class OdontoDenteModelBuilderExtensions
{
	public static void ConfigureOdontoDente(this ModelBuilder modelBuilder)
	{
		Configure(modelBuilder, "image");
	}

	public static void ConfigureOdontoDente(this ModelBuilder modelBuilder, string tipoBinario)
	{
		Configure(modelBuilder, tipoBinario);
	}

	public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
	{
		modelBuilder.Entity<OdontoDente>(entity =>
		{
			entity.HasKey(e => e.OdontoDenteCod).HasName("pk_odonto_dente");

			entity.ToTable("odonto_dente");

			entity.Property(e => e.OdontoDenteCod)
				.ValueGeneratedNever()
				.HasColumnName("odonto_dente_cod");
			// This is a database default: while Ausente is still false, EF Core leaves the column
			// out of the INSERT, and the column default of false is stored.
			entity.Property(e => e.Ausente)
				.HasDefaultValue(false)
				.HasColumnName("ausente");
			entity.Property(e => e.DenteCod).HasColumnName("dente_cod");
			entity.Property(e => e.DthrReg)
				.HasColumnType("datetime")
				.HasColumnName("dthr_reg");
			// A null Obs is likewise left out of the INSERT, so the column default is stored in
			// its place, not NULL.
			entity.Property(e => e.Obs)
				.IsUnicode(false)
				.HasMaxLength(200)
				.HasDefaultValue("")
				.HasColumnName("obs");
			entity.Property(e => e.OdontogramaCod).HasColumnName("odontograma_cod");
			entity.Property(e => e.SituacaoDenteCod).HasColumnName("situacao_dente_cod");

			entity.HasOne(d => d.DenteCodNavigation)
				.WithMany(p => p.OdontoDentes)
				.HasForeignKey(d => d.DenteCod)
				.OnDelete(DeleteBehavior.ClientSetNull)
				.HasConstraintName("fk_odonto_dente_dente");

			entity.HasOne(d => d.OdontogramaCodNavigation)
				.WithMany(p => p.OdontoDentes)
				.HasForeignKey(d => d.OdontogramaCod)
				.OnDelete(DeleteBehavior.ClientSetNull)
				.HasConstraintName("fk_odonto_dente_odonto");

			// This relation sets no OnDelete, unlike the two above. EF Core's default delete
			// behaviour therefore applies, and it depends on whether SituacaoDenteCod is required.
			entity.HasOne(d => d.SituacaoDenteCodNavigation)
				.WithMany(p => p.OdontoDentes)
				.HasForeignKey(d => d.SituacaoDenteCod)
				.HasConstraintName("fk_odonto_dente_situacao_dente");
		});
	}
}
