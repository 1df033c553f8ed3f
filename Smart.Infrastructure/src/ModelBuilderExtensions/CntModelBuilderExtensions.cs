/*
 * Maps the Cnt entity onto the cnt table for Entity Framework Core. The key is a fixed
 * three-character type plus a series, so each pair holds exactly one cnt_num. Both ConfigureCnt
 * overloads forward to Configure, and the parameterless overload passes "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
	public static class CntModelBuilderExtensions
	{
		public static void ConfigureCnt(this ModelBuilder modelBuilder)
		{
			Configure(modelBuilder, "image");
		}
		public static void ConfigureCnt(this ModelBuilder modelBuilder, string tipoBinario)
		{
			Configure(modelBuilder, tipoBinario);
		}

		public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
		{
			modelBuilder.Entity<Cnt>(entity =>
			{
				entity.HasKey(e => new { e.CntTipo, e.CntSerie })
					.HasName("pk_cnt");

				entity.ToTable("cnt");

				entity.Property(e => e.CntTipo)
					.HasColumnName("cnt_tipo")
					.HasMaxLength(3)
					.IsUnicode(false)
					.IsFixedLength();

				// No column type is given, so cnt_serie and cnt_num take their types from the CLR
				// properties.
				entity.Property(e => e.CntSerie).HasColumnName("cnt_serie");

				entity.Property(e => e.CntNum).HasColumnName("cnt_num");
			});
		}
	}
}
