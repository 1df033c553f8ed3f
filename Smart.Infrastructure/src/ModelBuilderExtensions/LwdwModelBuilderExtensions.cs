/*
 * Maps the Lwdw entity onto the LWDW table for EF Core. Both ConfigureLwdw overloads route to
 * Configure, and the parameterless overload passes "image" as tipoBinario.
 */
namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

public static class LwdwModelBuilderExtensions
{
	public static void ConfigureLwdw(this ModelBuilder modelBuilder)
	{
		Configure(modelBuilder, "image");
	}
	public static void ConfigureLwdw(this ModelBuilder modelBuilder, string tipoBinario)
	{
		Configure(modelBuilder, tipoBinario);
	}
	public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
	{
		modelBuilder.Entity<Lwdw>(entity =>
		{
			// A row is unique only by all three key parts together, so the same LwdwNum can repeat
			// under different type and code pairs.
			entity.HasKey(e => new { e.LwdwSmkTipo, e.LwdwSmkCod, e.LwdwNum }).HasName("LWDW_PK");

			entity.ToTable("LWDW");

			entity.Property(e => e.LwdwSmkTipo)
				.IsFixedLength()
				.HasMaxLength(1)
				.IsUnicode(false)
				.HasColumnName("lwdw_smk_tipo");
			entity.Property(e => e.LwdwSmkCod)
				.IsFixedLength()
				.HasMaxLength(8)
				.IsUnicode(false)
				.HasColumnName("lwdw_smk_cod");
			entity.Property(e => e.LwdwNum).HasColumnName("lwdw_num");
			entity.Property(e => e.LwdwDthrRegistro)
				.HasColumnType("datetime")
				.HasColumnName("lwdw_dthr_registro");
			entity.Property(e => e.LwdwSyntax)
				.HasColumnType("text")
				.HasColumnName("lwdw_syntax");
		});
	}
}
