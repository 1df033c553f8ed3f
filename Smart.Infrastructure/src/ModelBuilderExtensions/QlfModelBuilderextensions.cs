/*
 * Maps the Qlf entity to the QLF table for Entity Framework Core. Both ConfigureQlf overloads
 * forward to Configure, the parameterless one passing "image". Configure then declares a
 * three-part primary key and sets each column's name, length, fixed-length and Unicode settings,
 * plus a database default for one single-character column.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class QlfModelBuilderExtensions
{
	public static void ConfigureQlf(this ModelBuilder modelBuilder)
	{
		Configure(modelBuilder, "image");
	}

	public static void ConfigureQlf(this ModelBuilder modelBuilder, string tipoBinario)
	{
		Configure(modelBuilder, tipoBinario);
	}

	public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
	{
		modelBuilder.Entity<Qlf>(entity =>
		{
			// The key order is QlfDsc, QlfAtr, QlfRot as listed; a row is identified only by all
			// three values together.
			entity.HasKey(e => new { e.QlfDsc, e.QlfAtr, e.QlfRot }).HasName("PK_qlf");

			entity.ToTable("QLF");

			entity.Property(e => e.QlfDsc).HasColumnName("QLF_DSC");

			entity.Property(e => e.QlfAtr).HasColumnName("QLF_ATR");

			// Fixed-length and non-Unicode with length 20, so the column is char(20): on SQL
			// Server a stored "AB" reads back padded with 18 trailing spaces.
			entity.Property(e => e.QlfRot)
				.HasMaxLength(20)
				.IsUnicode(false)
				.IsFixedLength()
				.HasColumnName("QLF_ROT");

			entity.Property(e => e.QlfConclusao)
				.HasMaxLength(1)
				.IsUnicode(false)
				.IsFixedLength()
				.HasColumnName("QLF_CONCLUSAO");

			entity.Property(e => e.QlfCritico)
				.HasMaxLength(1)
				.IsUnicode(false)
				.HasColumnName("qlf_critico");

			entity.Property(e => e.QlfDel)
				.HasMaxLength(1)
				.IsUnicode(false)
				.IsFixedLength()
				.HasColumnName("QLF_DEL");

			// Because of the database default, EF Core leaves this column out of the INSERT when
			// the property holds its CLR default (null), so the new row gets "S".
			entity.Property(e => e.QlfGerarEsocial)
				.HasMaxLength(1)
				.IsUnicode(false)
				.IsFixedLength()
				.HasDefaultValue("S")
				.HasColumnName("qlf_gerar_esocial");

			entity.Property(e => e.QlfOcupDscCarta).HasColumnName("QLF_OCUP_DSC_CARTA");

			entity.Property(e => e.QlfOcupDscCartaEsp)
				.HasMaxLength(3)
				.IsUnicode(false)
				.HasColumnName("QLF_OCUP_DSC_CARTA_ESP");

			entity.Property(e => e.QlfOcupOrdem).HasColumnName("QLF_OCUP_ORDEM");

			entity.Property(e => e.QlfRndsCod)
				.HasMaxLength(20)
				.IsUnicode(false)
				.HasColumnName("qlf_rnds_cod");

			entity.Property(e => e.QlfSaudedCod)
				.HasMaxLength(15)
				.IsUnicode(false)
				.IsFixedLength()
				.HasColumnName("QLF_SAUDED_COD");

			entity.Property(e => e.QlfSeq).HasColumnName("QLF_SEQ");

			entity.Property(e => e.QlfStimedCod)
				.HasMaxLength(15)
				.IsUnicode(false)
				.IsFixedLength()
				.HasColumnName("QLF_STIMED_COD");

			entity.Property(e => e.QlfTapCod)
				.HasMaxLength(5)
				.IsUnicode(false)
				.IsFixedLength()
				.HasColumnName("qlf_tap_cod");

			entity.Property(e => e.QlfTxt)
				.HasColumnType("text")
				.HasColumnName("QLF_TXT");
		});
	}
}
