/*
 * Maps the Qst entity to the QST table for Entity Framework Core. Each ConfigureQst overload
 * forwards to Configure, the parameterless one passing "image". Configure declares a single-column
 * key with a numeric type and sets each column's name, maximum length, fixed-length and Unicode
 * settings. It also gives database defaults to four single-character columns.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class QstModelBuilderExtensions
{
	public static void ConfigureQst(this ModelBuilder modelBuilder)
	{
		Configure(modelBuilder, "image");
	}

	public static void ConfigureQst(this ModelBuilder modelBuilder, string tipoBinario)
	{
		Configure(modelBuilder, tipoBinario);
	}

	public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
	{
		modelBuilder.Entity<Qst>(entity =>
		{
			entity.HasKey(e => e.QstCod).HasName("pk_qst");

			entity.ToTable("QST");

			// numeric(6, 0) holds whole numbers of at most six digits, so the key can be no larger
			// than 999999 in magnitude; saving a seven-digit value such as 1000000 fails.
			entity.Property(e => e.QstCod)
				.HasColumnType("numeric(6, 0)")
				.HasColumnName("QST_COD");

			entity.Property(e => e.QstCidCod)
				.HasMaxLength(8)
				.IsUnicode(false)
				.IsFixedLength()
				.HasColumnName("QST_CID_COD");

			entity.Property(e => e.QstCidTip)
				.HasMaxLength(1)
				.IsUnicode(false)
				.IsFixedLength()
				.HasColumnName("QST_CID_TIP");

			// Database default "N": EF Core omits the column from the INSERT when the property is
			// null and lets the database fill it in; a non-null value is sent as it is.
			entity.Property(e => e.QstDelLogica)
				.HasMaxLength(1)
				.IsUnicode(false)
				.IsFixedLength()
				.HasDefaultValue("N")
				.HasColumnName("QST_DEL_LOGICA");

			// datetime is less precise than .NET DateTime; SQL Server rounds stored values to
			// increments of .000, .003 or .007 seconds.
			entity.Property(e => e.QstDthrReg)
				.HasColumnType("datetime")
				.HasColumnName("QST_DTHR_REG");

			entity.Property(e => e.QstIndAtende)
				.HasMaxLength(1)
				.IsUnicode(false)
				.IsFixedLength()
				.HasColumnName("QST_IND_ATENDE");

			entity.Property(e => e.QstIndCimp)
				.HasMaxLength(1)
				.IsUnicode(false)
				.IsFixedLength()
				.HasColumnName("QST_IND_CIMP");

			entity.Property(e => e.QstIndEscoreExibe)
				.HasMaxLength(1)
				.IsUnicode(false)
				.IsFixedLength()
				.HasDefaultValue("S")
				.HasColumnName("qst_ind_escore_exibe");

			entity.Property(e => e.QstIndEscoreUti)
				.HasMaxLength(1)
				.IsUnicode(false)
				.IsFixedLength()
				.HasColumnName("QST_IND_ESCORE_UTI");

			entity.Property(e => e.QstIndProtocolo)
				.HasMaxLength(1)
				.IsUnicode(false)
				.IsFixedLength()
				.HasDefaultValue("N")
				.HasColumnName("qst_ind_protocolo");

			// Unlike the columns around it, this default-valued column is not fixed-length, so it
			// maps to varchar(1) rather than char(1).
			entity.Property(e => e.QstIndRd)
				.HasMaxLength(1)
				.IsUnicode(false)
				.HasDefaultValue("N")
				.HasColumnName("qst_ind_rd");

			entity.Property(e => e.QstIndRestrito)
				.HasMaxLength(1)
				.IsUnicode(false)
				.IsFixedLength()
				.HasColumnName("QST_IND_RESTRITO");

			// text is the legacy unbounded large-text type, so no maximum length is set here.
			entity.Property(e => e.QstIndicFormula)
				.HasColumnType("text")
				.HasColumnName("QST_INDIC_FORMULA");

			entity.Property(e => e.QstIndicTitulo)
				.HasMaxLength(100)
				.IsUnicode(false)
				.HasColumnName("QST_INDIC_TITULO");

			entity.Property(e => e.QstOrdem).HasColumnName("QST_ORDEM");

			entity.Property(e => e.QstPrescIncluir)
				.HasMaxLength(1)
				.IsUnicode(false)
				.IsFixedLength()
				.HasColumnName("qst_presc_incluir");

			// Fixed length 7: a shorter value such as "ABC" comes back from SQL Server padded with
			// four spaces.
			entity.Property(e => e.QstPrescLocalAplic)
				.HasMaxLength(7)
				.IsUnicode(false)
				.IsFixedLength()
				.HasColumnName("qst_presc_local_aplic");

			entity.Property(e => e.QstPrescMsgNotaMin)
				.HasMaxLength(255)
				.IsUnicode(false)
				.HasColumnName("qst_presc_msg_nota_min");

			entity.Property(e => e.QstPrescNotaMin).HasColumnName("qst_presc_nota_min");

			entity.Property(e => e.QstPrescObrig)
				.HasMaxLength(1)
				.IsUnicode(false)
				.IsFixedLength()
				.HasColumnName("qst_presc_obrig");

			entity.Property(e => e.QstPrescTipo)
				.HasMaxLength(7)
				.IsUnicode(false)
				.IsFixedLength()
				.HasColumnName("qst_presc_tipo");

			entity.Property(e => e.QstSmkCnvModo)
				.HasMaxLength(1)
				.IsUnicode(false)
				.IsFixedLength()
				.HasColumnName("qst_smk_cnv_modo");

			entity.Property(e => e.QstSmkConvenio)
				.HasMaxLength(255)
				.IsUnicode(false)
				.HasColumnName("qst_smk_convenio");

			entity.Property(e => e.QstTitulo)
				.HasMaxLength(100)
				.IsUnicode(false)
				.HasColumnName("QST_TITULO");

			// A non-Unicode char(10) column; characters outside the column's code page cannot be
			// stored exactly.
			entity.Property(e => e.QstUsrCriador)
				.HasMaxLength(10)
				.IsUnicode(false)
				.IsFixedLength()
				.HasColumnName("QST_USR_CRIADOR");

			entity.Property(e => e.QstVinculo)
				.HasMaxLength(3)
				.IsUnicode(false)
				.IsFixedLength()
				.HasColumnName("QST_VINCULO");
		});
	}
}
