/*
 * Configure registers the Vdf entity against the vdf table, keyed by VdfPacReg with values the
 * application assigns, and maps VdfTxt to a text column. Both ConfigureVdf overloads call it.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class VdfModelBuilderExtensions
{
    public static void ConfigureVdf(this ModelBuilder modelBuilder)
    {
		string tipoBinario = "image";
		Configure(modelBuilder, tipoBinario);
	}

	public static void ConfigureVdf(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
	}

	public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
	  {
		modelBuilder.Entity<Atr>(entity =>
		{
			modelBuilder.Entity<Vdf>(entity =>
			{
				entity.HasKey(e => e.VdfPacReg).HasName("vdf_pk");

				entity.ToTable("vdf");

				entity.Property(e => e.VdfPacReg)
					.ValueGeneratedNever()
					.HasColumnName("vdf_pac_reg");
				// Unlike the length-limited strings in the other mappings, this property sets an
				// explicit text column type and no maximum length.
				entity.Property(e => e.VdfTxt)
					.HasColumnType("text")
					.HasColumnName("vdf_txt");
			});
		});
	}
}
