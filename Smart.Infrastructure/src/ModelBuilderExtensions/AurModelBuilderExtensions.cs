/*
 * Maps the Aur entity onto the AUR table: a three-column primary key, column names, and SQL types
 * and lengths for its properties. Both ConfigureAur overloads forward to Configure, which does all
 * of this in one Entity<Aur> call; this mapping declares no relationships to other entities.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class AurModelBuilderExtensions
{
	/// <summary>
	/// Configura um padrão de "IMAGE" para tipos binários <c>tipoBinario</c> como "IMAGE"
	/// </summary>
	public static void ConfigureAur(this ModelBuilder modelBuilder)
	{
		Configure(modelBuilder, "image");
	}

	/// <summary>
	/// Tipagem de Campo binário. Default: IMAGE
	/// </summary>
	/// <param name="tipoBinario">Exemplo: varbinary(2000)</param>
	public static void ConfigureAur(this ModelBuilder modelBuilder, string tipoBinario)
	{
		Configure(modelBuilder, tipoBinario);
	}

	public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
	{
		modelBuilder.Entity<Aur>(entity =>
		{
			// Key order is AurPacReg, AurHspNum, AurNum, so one AurPacReg and AurHspNum pair can
			// hold many rows, told apart by AurNum.
			entity.HasKey(e => new { e.AurPacReg, e.AurHspNum, e.AurNum })
				.HasName("aur_pk");

			entity.ToTable("AUR");

			// Key columns only get a name here; their SQL types come from the property CLR types
			// by EF convention.
			entity.Property(e => e.AurPacReg)
				.HasColumnName("AUR_PAC_REG");

			entity.Property(e => e.AurHspNum)
				.HasColumnName("AUR_HSP_NUM");

			entity.Property(e => e.AurNum)
				.HasColumnName("AUR_NUM");

			// The single-character flags in this mapping map to char(1), so each holds at most one
			// non-Unicode character.
			entity.Property(e => e.AurAgenteEti)
				.HasColumnName("AUR_AGENTE_ETI")
				.HasMaxLength(1)
				.IsUnicode(false)
				.IsFixedLength();

			entity.Property(e => e.AurAutorDias)
				.HasColumnName("AUR_AUTOR_DIAS");

			entity.Property(e => e.AurBulMed)
				.HasColumnName("AUR_BUL_MED")
				.HasMaxLength(8)
				.IsUnicode(false)
				.IsFixedLength();

			entity.Property(e => e.AurDose)
				.HasColumnName("AUR_DOSE")
				.HasMaxLength(6)
				.IsUnicode(false)
				.IsFixedLength();

			entity.Property(e => e.AurDoseAdequada)
				.HasColumnName("AUR_DOSE_ADEQUADA")
				.HasMaxLength(1)
				.IsUnicode(false)
				.IsFixedLength();

			// This is datetime rather than datetime2, so stored times keep SQL Server's precision
			// of about 3 ms.
			entity.Property(e => e.AurDtPrevFim)
				.HasColumnName("AUR_DT_PREV_FIM")
				.HasColumnType("datetime");

			entity.Property(e => e.AurDtPrevIni)
				.HasColumnName("AUR_DT_PREV_INI")
				.HasColumnType("datetime");

			entity.Property(e => e.AurDthrReg)
				.HasColumnName("AUR_DTHR_REG")
				.HasColumnType("datetime");

			entity.Property(e => e.AurFaltaResposta)
				.HasColumnName("AUR_FALTA_RESPOSTA")
				.HasMaxLength(1)
				.IsUnicode(false)
				.IsFixedLength();

			entity.Property(e => e.AurIntervaloAdequado)
				.HasColumnName("AUR_INTERVALO_ADEQUADO")
				.HasMaxLength(1)
				.IsUnicode(false)
				.IsFixedLength();

			// numeric(6, 0) stores whole numbers of up to six digits: 123456 fits, 1234567 does
			// not, and no fractional part is kept.
			entity.Property(e => e.AurLimite)
				.HasColumnName("AUR_LIMITE")
				.HasColumnType("numeric(6, 0)");

			entity.Property(e => e.AurMaterialEti)
				.HasColumnName("AUR_MATERIAL_ETI")
				.HasMaxLength(1)
				.IsUnicode(false)
				.IsFixedLength();

			entity.Property(e => e.AurMotivo)
				.HasColumnName("AUR_MOTIVO")
				.HasMaxLength(1)
				.IsUnicode(false)
				.IsFixedLength();

			// Free-text notes map to varchar(255), and SQL Server rejects an insert or update with
			// a longer value with a truncation error.
			entity.Property(e => e.AurObs)
				.HasColumnName("AUR_OBS")
				.HasMaxLength(255)
				.IsUnicode(false);

			entity.Property(e => e.AurParecer)
				.HasColumnName("AUR_PARECER")
				.HasMaxLength(1)
				.IsUnicode(false)
				.IsFixedLength();

			entity.Property(e => e.AurParecerAdequado)
				.HasColumnName("AUR_PARECER_ADEQUADO")
				.HasMaxLength(1)
				.IsUnicode(false)
				.IsFixedLength();

			entity.Property(e => e.AurParecerDthr)
				.HasColumnName("AUR_PARECER_DTHR")
				.HasColumnType("datetime");

			entity.Property(e => e.AurParecerObs)
				.HasColumnName("AUR_PARECER_OBS")
				.HasMaxLength(255)
				.IsUnicode(false);

			entity.Property(e => e.AurPrevDias)
				.HasColumnName("AUR_PREV_DIAS");

			// AurProfMotTipo and AurProfMotCod use the same sizes, char(3) and char(5), as the
			// AudMotTipo and AudMotCod foreign key in the AUD mapping.
			entity.Property(e => e.AurProfMotCod)
				.HasColumnName("AUR_PROF_MOT_COD")
				.HasMaxLength(5)
				.IsUnicode(false)
				.IsFixedLength();

			entity.Property(e => e.AurProfMotTipo)
				.HasColumnName("AUR_PROF_MOT_TIPO")
				.HasMaxLength(3)
				.IsUnicode(false)
				.IsFixedLength();

			entity.Property(e => e.AurPsvCod)
				.HasColumnName("AUR_PSV_COD");

			entity.Property(e => e.AurPsvCodCcih)
				.HasColumnName("AUR_PSV_COD_CCIH");

			entity.Property(e => e.AurSitio)
				.HasColumnName("AUR_SITIO")
				.HasMaxLength(3)
				.IsUnicode(false)
				.IsFixedLength();

			entity.Property(e => e.AurTempoAdequado)
				.HasColumnName("AUR_TEMPO_ADEQUADO")
				.HasMaxLength(1)
				.IsUnicode(false)
				.IsFixedLength();

			entity.Property(e => e.AurUnid)
				.HasColumnName("AUR_UNID")
				.HasMaxLength(3)
				.IsUnicode(false)
				.IsFixedLength();

			// char(5) pads shorter codes with trailing spaces, so code that compares values read
			// back must expect the padding.
			entity.Property(e => e.AurUso)
				.HasColumnName("AUR_USO")
				.HasMaxLength(5)
				.IsUnicode(false)
				.IsFixedLength();

			entity.Property(e => e.AurViaAdequada)
				.HasColumnName("AUR_VIA_ADEQUADA")
				.HasMaxLength(1)
				.IsUnicode(false)
				.IsFixedLength();
		});
	}
}
