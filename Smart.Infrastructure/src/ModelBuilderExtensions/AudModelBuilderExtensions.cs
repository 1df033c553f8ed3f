/*
 * Maps the Aud entity onto the AUD table for Entity Framework Core. It sets a named two-column
 * key, column names, SQL types and lengths, and a two-column foreign key to Mot. Both ConfigureAud
 * overloads forward to Configure, which puts the whole mapping in one Entity<Aud> call on the
 * ModelBuilder it is given.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class AudModelBuilderExtensions
{
	/// <summary>
	/// Configura um padrão de "IMAGE" para tipos binários <c>tipoBinario</c> como "IMAGE"
	/// </summary>
	public static void ConfigureAud(this ModelBuilder modelBuilder)
	{
		Configure(modelBuilder, "image");
	}

	/// <summary>
	/// Tipagem de Campo binário. Default: IMAGE
	/// </summary>
	/// <param name="tipoBinario">Exemplo: varbinary(2000)</param>
	public static void ConfigureAud(this ModelBuilder modelBuilder, string tipoBinario)
	{
		Configure(modelBuilder, tipoBinario);
	}

	/// <summary>
	/// Sibling classes in this namespace declare a Configure extension with this same signature, so
	/// reaching it through ConfigureAud or as AudModelBuilderExtensions.Configure keeps the call
	/// unambiguous.
	/// </summary>
	public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
	{
		modelBuilder.Entity<Aud>(entity =>
		{
			// Key column order is AudSerie then AudNum, and the primary key constraint gets the
			// name aud_pk in place of the EF default name.
			entity.HasKey(e => new { e.AudSerie, e.AudNum })
				.HasName("aud_pk");

			entity.ToTable("AUD");

			entity.Property(e => e.AudSerie)
				.HasColumnName("AUD_SERIE");

			entity.Property(e => e.AudNum)
				.HasColumnName("AUD_NUM");

			entity.Property(e => e.AudChave)
				.HasColumnName("AUD_CHAVE")
				.HasMaxLength(100)
				.IsUnicode(false);

			entity.Property(e => e.AudDados)
				.HasColumnName("AUD_DADOS")
				.HasColumnType("text");

			entity.Property(e => e.AudDadosNew)
				.HasColumnName("AUD_DADOS_NEW")
				.HasMaxLength(2000)
				.IsUnicode(false);

			entity.Property(e => e.AudDadosOld)
				.HasColumnName("AUD_DADOS_OLD")
				.HasColumnType("text");

			entity.Property(e => e.AudDthr)
				.HasColumnName("AUD_DTHR")
				.HasColumnType("datetime");

			entity.Property(e => e.AudDwsyntax)
				.HasColumnName("AUD_DWSYNTAX")
				.HasColumnType("text");

			entity.Property(e => e.AudGrSesId).HasColumnName("AUD_GR_SES_ID");

			entity.Property(e => e.AudMaquina)
				.HasColumnName("AUD_MAQUINA")
				.HasMaxLength(50)
				.IsUnicode(false);

			entity.Property(e => e.AudModulo)
				.HasColumnName("AUD_MODULO")
				.HasMaxLength(15)
				.IsUnicode(false);

			// IsFixedLength with IsUnicode(false) gives char(5) on SQL Server, which pads short
			// values with spaces: a code AB is stored and read back as AB followed by three
			// spaces.
			entity.Property(e => e.AudMotCod)
				.HasColumnName("AUD_MOT_COD")
				.HasMaxLength(5)
				.IsUnicode(false)
				.IsFixedLength();

			entity.Property(e => e.AudMotTipo)
				.HasColumnName("AUD_MOT_TIPO")
				.HasMaxLength(3)
				.IsUnicode(false)
				.IsFixedLength();

			entity.Property(e => e.AudPadNum)
				.HasColumnName("AUD_PAD_NUM");

			entity.Property(e => e.AudSqlsyntax)
				.HasColumnName("AUD_SQLSYNTAX")
				.HasColumnType("text");

			entity.Property(e => e.AudTipo)
				.HasColumnName("AUD_TIPO")
				.HasMaxLength(1)
				.IsUnicode(false)
				.IsFixedLength();

			entity.Property(e => e.AudUserSo)
				.HasColumnName("AUD_USER_SO")
				.HasMaxLength(100)
				.IsUnicode(false);

			entity.Property(e => e.AudUsrLogin)
				.HasColumnName("AUD_USR_LOGIN")
				.HasMaxLength(10)
				.IsUnicode(false)
				.IsFixedLength();

			entity.Property(e => e.AudVersao)
				.HasColumnName("AUD_VERSAO")
				.HasMaxLength(15)
				.IsUnicode(false);

			// The foreign key pairs AudMotTipo (3 chars) and AudMotCod (5 chars) with Mot's key,
			// so their count, order and types must match that key; Mot.Auds is the inverse
			// collection.
			entity.HasOne(d => d.Mot)
				.WithMany(p => p.Auds)
				.HasForeignKey(d => new { d.AudMotTipo, d.AudMotCod })
				.HasConstraintName("aud_mot_fk");
		});
	}
}
