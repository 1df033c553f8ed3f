/*
 * Maps the Lwl entity onto the LWL table for EF Core. Both ConfigureLwl overloads call Configure,
 * and the parameterless overload passes "image" as tipoBinario. Configure makes LwlId the single
 * key, named lwl_pk, and sets each property's column name, length and type.
 */
namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

public static class LwlModelBuilderExtensions
{
	public static void ConfigureLwl(this ModelBuilder modelBuilder)
	{
		Configure(modelBuilder, "image");
	}
	public static void ConfigureLwl(this ModelBuilder modelBuilder, string tipoBinario)
	{
		Configure(modelBuilder, tipoBinario);
	}
	public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
	{
		modelBuilder.Entity<Lwl>(entity =>
		{
			entity.HasKey(e => e.LwlId).HasName("lwl_pk");

			entity.ToTable("LWL");

			// With ValueGeneratedNever, EF neither expects nor reads back a database-generated
			// key. Code must assign LwlId before SaveChanges, because EF inserts whatever value
			// the property holds.
			entity.Property(e => e.LwlId)
				.ValueGeneratedNever()
				.HasColumnName("LWL_ID");
			entity.Property(e => e.LwlB2bPadrao)
				.HasMaxLength(10)
				.IsUnicode(false)
				.HasColumnName("LWL_B2B_PADRAO");
			entity.Property(e => e.LwlChave)
				.HasMaxLength(100)
				.IsUnicode(false)
				.HasColumnName("LWL_CHAVE");
			entity.Property(e => e.LwlCodDebugExterno)
				.HasMaxLength(30)
				.IsUnicode(false)
				.HasColumnName("LWL_COD_DEBUG_EXTERNO");
			// Column names are emitted exactly as written, so the mixed casing stays, for example
			// LWL_DTHR next to lwl_ind_pdf.
			entity.Property(e => e.LwlDthr).HasColumnType("datetime").HasColumnName("LWL_DTHR");
			entity.Property(e => e.LwlGrSesId).HasColumnName("LWL_GR_SES_ID");
			entity.Property(e => e.LwlIndPdf)
				.IsFixedLength()
				.HasMaxLength(1)
				.IsUnicode(false)
				.HasColumnName("lwl_ind_pdf");
			entity.Property(e => e.LwlMethod)
				.HasMaxLength(100)
				.IsUnicode(false)
				.HasColumnName("LWL_METHOD");
			entity.Property(e => e.LwlMsg)
				.HasColumnType("text")
				.HasColumnName("LWL_MSG");
			entity.Property(e => e.LwlNumOrigem)
				.HasMaxLength(100)
				.IsUnicode(false)
				.HasColumnName("LWL_NUM_ORIGEM");
			// These id and number columns get no type or length here, so the provider's default
			// mapping for each property's CLR type applies.
			entity.Property(e => e.LwlNwaIdEnvio).HasColumnName("LWL_NWA_ID_ENVIO");
			entity.Property(e => e.LwlNwaIdRetorno).HasColumnName("LWL_NWA_ID_RETORNO");
			entity.Property(e => e.LwlOsmNum).HasColumnName("LWL_OSM_NUM");
			entity.Property(e => e.LwlOsmSerie).HasColumnName("LWL_OSM_SERIE");
			entity.Property(e => e.LwlRclCod)
				.HasMaxLength(8)
				.IsUnicode(false)
				.HasColumnName("LWL_RCL_COD");
			entity.Property(e => e.LwlSmmNum).HasColumnName("lwl_smm_num");
			entity.Property(e => e.LwlStatus)
				.IsFixedLength()
				.HasMaxLength(1)
				.IsUnicode(false)
				.HasColumnName("LWL_STATUS");
			entity.Property(e => e.LwlTabela)
				.HasMaxLength(50)
				.IsUnicode(false)
				.HasColumnName("LWL_TABELA");
			entity.Property(e => e.LwlUrl)
				.HasMaxLength(200)
				.IsUnicode(false)
				.HasColumnName("LWL_URL");
			// The fixed length of 10 maps to char(10), so a shorter login is stored padded with
			// spaces, unlike the surrounding varchar columns.
			entity.Property(e => e.LwlUsrLogin)
				.IsFixedLength()
				.HasMaxLength(10)
				.IsUnicode(false)
				.HasColumnName("LWL_USR_LOGIN");
			entity.Property(e => e.LwlVersao)
				.HasMaxLength(20)
				.IsUnicode(false)
				.HasColumnName("LWL_VERSAO");
		});
   }
}
