/*
 * Maps the CnvLib entity onto the cnv_lib table for Entity Framework Core. The key is a
 * three-character code plus a registration timestamp, so one code can have many rows over time.
 * Both ConfigureCnvLib overloads forward to Configure, and the parameterless overload passes
 * "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
	public static class CnvLibModelBuilderExtensions
	{
		public static void ConfigureCnvLib(this ModelBuilder modelBuilder)
		{
			Configure(modelBuilder, "image");
		}
		public static void ConfigureCnvLib(this ModelBuilder modelBuilder, string tipoBinario)
		{
			Configure(modelBuilder, tipoBinario);
		}

		public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
		{
			modelBuilder.Entity<CnvLib>(entity =>
			{
				entity.HasKey(e => new { e.CnvLibCnvCod, e.CnvLibDthrReg })
					.HasName("cnv_lib_pk");

				entity.ToTable("cnv_lib");

				entity.Property(e => e.CnvLibCnvCod)
					.HasColumnName("cnv_lib_cnv_cod")
					.HasMaxLength(3)
					.IsUnicode(false)
					.IsFixedLength();

				// SQL Server datetime rounds to .000, .003 or .007 seconds. Two rows for the same
				// code registered at 10:00:00.000 and 10:00:00.001 both store as .000 and collide
				// on the key.
				entity.Property(e => e.CnvLibDthrReg)
					.HasColumnName("cnv_lib_dthr_reg")
					.HasColumnType("datetime");

				entity.Property(e => e.CnvLibDthrLimite)
					.HasColumnName("cnv_lib_dthr_limite")
					.HasColumnType("datetime");

				entity.Property(e => e.CnvLibObs)
					.HasColumnName("cnv_lib_obs")
					.HasMaxLength(100)
					.IsUnicode(false);

				entity.Property(e => e.CnvLibUsrLogin)
					.HasColumnName("cnv_lib_usr_login")
					.HasMaxLength(10)
					.IsUnicode(false)
					.IsFixedLength();
			});
		}


	}
}
