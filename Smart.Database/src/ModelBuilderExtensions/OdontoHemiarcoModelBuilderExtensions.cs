/*
 * Maps OdontoHemiarco onto the odonto_hemiarco table, with a caller-assigned key, a datetime stamp
 * and a fixed one-character situation code. It also has foreign keys to hemiarco and, through
 * OdontoCod, to the odontogram. As in the sibling classes, the ConfigureOdontoHemiarco overloads
 * route to Configure and pass "image" when no string is given.
 */
#nullable disable
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class OdontoHemiarcoModelBuilderExtensions
{
	public static void ConfigureOdontoHemiarco(this ModelBuilder modelBuilder)
	{
		Configure(modelBuilder, "image");
	}

	public static void ConfigureOdontoHemiarco(this ModelBuilder modelBuilder, string tipoBinario)
	{
		Configure(modelBuilder, tipoBinario);
	}

	public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
	{
		modelBuilder.Entity<OdontoHemiarco>(entity =>
		{
			entity.HasKey(e => e.OdontoHemiarcoCod).HasName("pk_odonto_hemiarco");

			entity.ToTable("odonto_hemiarco");

			// EF Core generates no value for this key, so callers must fill OdontoHemiarcoCod
			// before inserting.
			entity.Property(e => e.OdontoHemiarcoCod)
				.ValueGeneratedNever()
				.HasColumnName("odonto_hemiarco_cod");
			entity.Property(e => e.HemiarcoCod).HasColumnName("hemiarco_cod");
			
			entity.Property(e => e.HemiarcoDthr)
				.HasColumnType("datetime")
				.HasColumnName("hemiarco_dthr");
			// IsFixedLength with length 1 and no Unicode gives a fixed one-character column,
			// char(1) on SQL Server, where OdontoDenteFace uses a variable one.
			entity.Property(e => e.HemiarcoSituacao)
				.IsFixedLength()
				.IsUnicode(false)
				.HasMaxLength(1)
				.HasColumnName("hemiarco_situacao");
			entity.Property(e => e.OdontoCod).HasColumnName("odonto_cod");

			entity.HasOne(d => d.HemiarcoCodNavigation)
				.WithMany(p => p.OdontoHemiarcos)
				.HasForeignKey(d => d.HemiarcoCod)
				.OnDelete(DeleteBehavior.ClientSetNull)
				.HasConstraintName("fk_odonto_hemiarco_hemiarco");

			// Deleting the principal behind OdontoCodNavigation nulls OdontoCod only on tracked
			// entities; the database does not cascade the delete.
			entity.HasOne(d => d.OdontoCodNavigation)
				.WithMany(p => p.OdontoHemiarcos)
				.HasForeignKey(d => d.OdontoCod)
				.OnDelete(DeleteBehavior.ClientSetNull)
				.HasConstraintName("fk_odonto_hemiarco_odontograma");
		});
	}
}
