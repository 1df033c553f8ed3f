/*
 * Maps the PsvToken entity to the PSV_TOKEN table for Entity Framework Core: both
 * ConfigurePsvToken overloads forward to Configure, the parameterless one passing "image", and
 * Configure registers the key, table and columns on the ModelBuilder during model creation.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class PsvTokenModelBuilderExtensions
{
	public static void ConfigurePsvToken(this ModelBuilder modelBuilder)
	{
		Configure(modelBuilder, "image");
	}

	public static void ConfigurePsvToken(this ModelBuilder modelBuilder, string tipoBinario)
	{
		Configure(modelBuilder, tipoBinario);
	}

	public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
	{
		modelBuilder.Entity<PsvToken>(entity =>
		{
			entity.HasKey(e => e.PsvTokenId).HasName("pk_psv_token");

			entity.ToTable("PSV_TOKEN");

			entity.Property(e => e.PsvTokenId).HasColumnName("PSV_TOKEN_ID");

			// Non-Unicode with a 2000 limit, so on SQL Server the token is stored as varchar(2000)
			// rather than nvarchar.
			entity.Property(e => e.PsvTokenToken)
				.HasMaxLength(2000)
				.IsUnicode(false)
				.HasColumnName("PSV_TOKEN_TOKEN");

			entity.Property(e => e.PsvTokenPsv).HasColumnName("PSV_TOKEN_PSV");

			entity.Property(e => e.PsvTokenDtCriacao)
				.HasColumnType("datetime")
				.HasColumnName("PSV_TOKEN_DT_CRIACAO");

			entity.Property(e => e.PsvTokenDtExpiracao)
				.HasColumnType("datetime")
				.HasColumnName("PSV_TOKEN_DT_EXPIRACAO");
		});
	}
}
