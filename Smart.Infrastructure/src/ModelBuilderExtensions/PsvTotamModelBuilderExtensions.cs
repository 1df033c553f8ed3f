/*
 * Maps the PsvTotem entity to the PSV_TOTEM table: each ConfigurePsvTotem overload forwards to
 * Configure, the parameterless one passing "image", and Configure sets a two-column primary key
 * plus column names, types and lengths on the ModelBuilder.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class PsvTotamModelBuilderExtensions
{
	public static void ConfigurePsvTotem(this ModelBuilder modelBuilder)
	{
		Configure(modelBuilder, "image");
	}

	public static void ConfigurePsvTotem(this ModelBuilder modelBuilder, string tipoBinario)
	{
		Configure(modelBuilder, tipoBinario);
	}

	public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
	{
		modelBuilder.Entity<PsvTotem>(entity =>
		{
			// Composite key: the order in the anonymous type (PsvTPsvCod, then PsvTPrefixo) sets
			// the key column order, and each pair of values identifies one row.
			entity.HasKey(e => new { e.PsvTPsvCod, e.PsvTPrefixo }).HasName("psv_totem_pk");

			entity.ToTable("PSV_TOTEM");

			entity.Property(e => e.PsvTPsvCod).HasColumnName("PSV_T_PSV_COD");

			entity.Property(e => e.PsvTPrefixo)
				.HasMaxLength(5)
				.IsUnicode(false)
				.HasColumnName("PSV_T_PREFIXO");

			entity.Property(e => e.PsvTCnt).HasColumnName("PSV_T_CNT");

			entity.Property(e => e.PsvTDthrAlteracao)
				.HasColumnType("datetime")
				.HasColumnName("psv_t_dthr_alteracao");

			// IsFixedLength with length 1 gives a char(1) column that holds exactly one character.
			entity.Property(e => e.PsvTIndProx)
				.HasMaxLength(1)
				.IsUnicode(false)
				.IsFixedLength()
				.HasColumnName("psv_t_ind_prox");

			entity.Property(e => e.PsvTOrdem).HasColumnName("PSV_T_ORDEM");

			entity.Property(e => e.PsvTQdt).HasColumnName("PSV_T_QDT");

			entity.Property(e => e.PsvTTitulo)
				.HasMaxLength(50)
				.IsUnicode(false)
				.HasColumnName("PSV_T_TITULO");

			entity.Property(e => e.PsvTUltChamado)
				.HasMaxLength(5)
				.IsUnicode(false)
				.HasColumnName("psv_t_ult_chamado");
		});
	}
}
