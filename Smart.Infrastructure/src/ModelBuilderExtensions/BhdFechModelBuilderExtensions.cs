/*
 * Maps the BhdFech entity onto the BHD_FECH table: a three-column key, column names, and SQL types
 * and lengths. Both ConfigureBhdFech overloads forward to Configure, which holds the whole mapping
 * in one Entity<BhdFech> call.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class BhdFechModelBuilderExtensions
{
	/// <summary>
	/// Configura um padrão de "IMAGE" para tipos binários <c>tipoBinario</c> como "IMAGE"
	/// </summary>
	public static void ConfigureBhdFech(this ModelBuilder modelBuilder)
	{
		Configure(modelBuilder, "image");
	}

	/// <summary>
	/// Tipagem de Campo binário. Default: IMAGE
	/// </summary>
	/// <param name="tipoBinario">Exemplo: varbinary(2000)</param>
	public static void ConfigureBhdFech(this ModelBuilder modelBuilder, string tipoBinario)
	{
		Configure(modelBuilder, tipoBinario);
	}

	public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
	{
		modelBuilder.Entity<BhdFech>(entity =>
		{
			// Key order is BhdFechPac, BhdFechHsp, BhdFechDthrFech, and with no HasName the
			// constraint gets EF's default name. Because datetime rounds to about 3 ms, two
			// closings for the same BhdFechPac and BhdFechHsp inside one rounding step land on the
			// same key.
			entity.HasKey(e => new { e.BhdFechPac, e.BhdFechHsp, e.BhdFechDthrFech });

			entity.ToTable("BHD_FECH");

			// The column prefix is BH_FECH, not BHD_FECH like the other columns, and the column
			// name is mapped exactly as written.
			entity.Property(e => e.BhFechObsReabertura)
				.HasColumnName("BH_FECH_OBS_REABERTURA")
				.HasMaxLength(255)
				.IsUnicode(false);

			entity.Property(e => e.BhdFechDthrCanFech)
				.HasColumnName("BHD_FECH_DTHR_CAN_FECH")
				.HasColumnType("datetime");

			entity.Property(e => e.BhdFechDthrFech)
				.HasColumnName("BHD_FECH_DTHR_FECH")
				.HasColumnType("datetime");

			entity.Property(e => e.BhdFechHsp).HasColumnName("BHD_FECH_HSP");

			// numeric(14, 4) keeps four decimal places and ten integer digits, so 9999999999.9999
			// is the largest magnitude it holds.
			entity.Property(e => e.BhdFechIn)
				.HasColumnName("BHD_FECH_IN")
				.HasColumnType("numeric(14, 4)");

			entity.Property(e => e.BhdFechOut)
				.HasColumnName("BHD_FECH_OUT")
				.HasColumnType("numeric(14, 4)");

			entity.Property(e => e.BhdFechPac).HasColumnName("BHD_FECH_PAC");

			entity.Property(e => e.BhdFechTipo)
				.HasColumnName("BHD_FECH_TIPO")
				.HasMaxLength(1)
				.IsUnicode(false)
				.IsFixedLength();

			entity.Property(e => e.BhdFechTot)
				.HasColumnName("BHD_FECH_TOT")
				.HasColumnType("numeric(14, 4)");

			// char(10) pads user logins shorter than ten characters with trailing spaces when they
			// are stored.
			entity.Property(e => e.BhdFechUsrCanFech)
				.HasColumnName("BHD_FECH_USR_CAN_FECH")
				.HasMaxLength(10)
				.IsUnicode(false)
				.IsFixedLength();

			entity.Property(e => e.BhdFechUsrFech)
				.HasColumnName("BHD_FECH_USR_FECH")
				.HasMaxLength(10)
				.IsUnicode(false)
				.IsFixedLength();
		});
	}
}
