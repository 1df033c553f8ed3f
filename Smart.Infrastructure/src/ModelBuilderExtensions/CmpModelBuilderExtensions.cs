/*
 * Maps the Cmp entity onto the CMP table for Entity Framework Core through one method, with a
 * composite key of code plus item.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
	/// <summary>
	/// Nao tem ConfigureCmp(this ModelBuilder modelBuilder, string tipoBinario), pois a tabela cmp não tem binary
	/// </summary>
	public static class CmpModelBuilderExtensions
	{
		public static void ConfigureCmp(this ModelBuilder modelBuilder)
		{

			modelBuilder.Entity<Cmp>(entity =>
			{
				// The same code may hold many items, but each code-item pair appears only once.
				entity.HasKey(e => new { e.CmpCod, e.CmpItem })
					.HasName("cmp_pk");

				entity.ToTable("CMP");

				entity.Property(e => e.CmpCod)
					.HasColumnName("CMP_COD")
					.HasMaxLength(16)
					.IsUnicode(false);

				entity.Property(e => e.CmpItem)
					.HasColumnName("CMP_ITEM")
					.HasMaxLength(16)
					.IsUnicode(false);

				// numeric(10, 4) allows six integer and four decimal digits, so quantities reach
				// at most 999999.9999.
				entity.Property(e => e.CmpQt)
					.HasColumnName("CMP_QT")
					.HasColumnType("numeric(10, 4)");
			});
		}
	}
}
