/*
 * Maps the CacheLaudo entity to the cache_laudo table with EF Core's fluent API. Both
 * ConfigureCacheLaudo overloads forward to Configure, and the parameterless one passes "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
	public static class CacheLaudoModelBuilderExtensions
	{
		public static void ConfigureCacheLaudo(this ModelBuilder modelBuilder)
		{
			Configure(modelBuilder, "image");
		}

		public static void ConfigureCacheLaudo(this ModelBuilder modelBuilder, string tipoBinario)
		{
			Configure(modelBuilder, tipoBinario);
		}

		public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
		{
			modelBuilder.Entity<CacheLaudo>(entity =>
			{
				// The key is composite, ordered serie then numero, and that order fixes the column
				// order of the pk_cache_laudo constraint.
				entity.HasKey(e => new { e.CacheLaudoSerie, e.CacheLaudoNumero })
					.HasName("pk_cache_laudo");

				entity.ToTable("cache_laudo");

				entity.Property(e => e.CacheLaudoSerie).HasColumnName("cache_laudo_serie");
				entity.Property(e => e.CacheLaudoNumero).HasColumnName("cache_laudo_numero");
				entity.Property(e => e.CacheLaudoDthr).HasColumnName("cache_laudo_dthr").HasColumnType("datetime");
				// The text column type keeps the cached content free of a length limit.
				entity.Property(e => e.CacheLaudoTexto).HasColumnName("cache_laudo_texto").HasColumnType("text");
			});
		}
	}
}
