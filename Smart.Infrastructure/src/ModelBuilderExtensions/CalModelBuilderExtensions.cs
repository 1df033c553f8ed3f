/*
 * Maps the Cal entity to the cal table with EF Core's fluent API, naming its columns and sizing
 * the non-Unicode string columns. Both ConfigureCal overloads forward to Configure, and the
 * parameterless one passes "image".
 */
using Microsoft.EntityFrameworkCore;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
	public static class CalModelBuilderExtensions
	{
		public static void ConfigureCal(this ModelBuilder modelBuilder)
		{
			Configure(modelBuilder, "image");
		}

		public static void ConfigureCal(this ModelBuilder modelBuilder, string tipoBinario)
		{
			Configure(modelBuilder, tipoBinario);
		}

		public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
		{
			modelBuilder.Entity<Smart.Domain.Entities.Cal>(entity =>
			{
				entity.ToTable("cal");

				// A row is unique per timestamp and code pair, so one code may repeat at different
				// times.
				entity.HasKey(e => new { e.CalDthr1, e.CalStrCod }).HasName("pk_cal");

				entity.Property(e => e.CalDesc)
					.HasColumnName("cal_desc")
					.HasMaxLength(20)
					.IsUnicode(false)
					.UseCollation("Latin1_General_CI_AS");
				entity.Property(e => e.CalDthr1)
					.HasColumnName("cal_dthr1")
					.HasColumnType("datetime");
				entity.Property(e => e.CalDthr2)
					.HasColumnName("cal_dthr2")
					.HasColumnType("datetime");
				// Fixed length and non-Unicode give char(3). "999" is a database default, used
				// when an insert leaves the column out.
				entity.Property(e => e.CalStrCod)
					.HasColumnName("cal_str_cod")
					.HasMaxLength(3)
					.IsUnicode(false)
					.IsFixedLength()
					.HasDefaultValue("999")
					.UseCollation("Latin1_General_CI_AS");
				entity.Property(e => e.CalIndAgenda)
					.HasColumnName("cal_ind_agenda")
					.HasMaxLength(1)
					.IsUnicode(false)
					.IsFixedLength()
					.HasDefaultValue("N")
					.UseCollation("Latin1_General_CI_AS");
			});
		}
	}
}
