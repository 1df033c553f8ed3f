/*
 * Maps the Aud audit entity onto the AUD table with EF Core's fluent API. It sets a two-column
 * primary key, explicit column names, lengths and types, and a link to Mot through a two-column
 * foreign key. Both ConfigureAud overloads forward to Configure, which does all of this in one
 * Entity<Aud> call on the ModelBuilder it is given. That call has to run while the model is being
 * built.
 */
using Smart.Database.Models;
using Microsoft.EntityFrameworkCore;

namespace Smart.Database.ModelBuilderExtensions;

public static class AudModelBuilderExtensions
{
    /// <summary>
    /// The overload without a type argument passes "image" to Configure as tipoBinario.
    /// </summary>
    public static void ConfigureAud(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Passes the caller's tipoBinario to Configure unchanged.
    /// </summary>
    public static void ConfigureAud(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Call this through ConfigureAud or as AudModelBuilderExtensions.Configure.
    /// BmoModelBuilderExtensions declares a Configure with the same signature in the same
    /// namespace, so the extension form modelBuilder.Configure("...") is ambiguous and does not
    /// compile.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        // Aud modelagem manual completa (agregado técnico de auditoria)
        modelBuilder.Entity<Aud>(entity =>
        {
            // Chave primária composta
            entity.HasKey(e => new { e.AudSerie, e.AudNum })
                  .HasName("aud_pk");

            // In the properties below, IsUnicode(false) maps strings to non-Unicode character
            // types. Adding IsFixedLength to HasMaxLength makes a char(n) column, so
            // AUD_MOT_CODIGO-style codes of length 5 become char(5), while the others stay
            // varchar(n). The text and datetime columns get their type named outright instead of
            // the provider default. The foreign key (AudMotTipo, AudMotCod) is matched to Mot's
            // primary key by position. Their order and their char(3) and char(5) types must
            // therefore line up with that key.
            entity.ToTable("AUD");

            // Coluna AUD_SERIE / AUD_NUM → mapeamento explícito
            entity.Property(e => e.AudSerie)
                  .HasColumnName("AUD_SERIE");

            // AudSerie, AudNum, AudGrSesId and AudPadNum get only a column name, so EF Core
            // conventions for their CLR types choose the column type. Because the key has two
            // columns, EF Core sets up no value generation for it by convention. Both AudSerie and
            // AudNum must be filled in before an insert.
            entity.Property(e => e.AudNum)
                  .HasColumnName("AUD_NUM");

            // Coluna AUD_CHAVE
            entity.Property(e => e.AudChave)
                  .HasColumnName("AUD_CHAVE")
                  .HasMaxLength(100)
                  .IsUnicode(false);

            // Coluna AUD_DADOS (TEXT)
            entity.Property(e => e.AudDados)
                  .HasColumnName("AUD_DADOS")
                  .HasColumnType("text");

            // Coluna AUD_DADOS_NEW (VARCHAR)
            entity.Property(e => e.AudDadosNew)
                  .HasColumnName("AUD_DADOS_NEW")
                  .HasMaxLength(2000)
                  .IsUnicode(false);

            // Coluna AUD_DADOS_OLD (TEXT)
            entity.Property(e => e.AudDadosOld)
                  .HasColumnName("AUD_DADOS_OLD")
                  .HasColumnType("text");

            // Coluna AUD_DTHR (datetime)
            entity.Property(e => e.AudDthr)
                  .HasColumnName("AUD_DTHR")
                  .HasColumnType("datetime");

            // Coluna AUD_DWSYNTAX (TEXT)
            entity.Property(e => e.AudDwsyntax)
                  .HasColumnName("AUD_DWSYNTAX")
                  .HasColumnType("text");

            // Coluna AUD_GR_SES_ID
            entity.Property(e => e.AudGrSesId)
                  .HasColumnName("AUD_GR_SES_ID");

            // Coluna AUD_MAQUINA
            entity.Property(e => e.AudMaquina)
                  .HasColumnName("AUD_MAQUINA")
                  .HasMaxLength(50)
                  .IsUnicode(false);

            // Coluna AUD_MODULO
            entity.Property(e => e.AudModulo)
                  .HasColumnName("AUD_MODULO")
                  .HasMaxLength(15)
                  .IsUnicode(false);

            // Coluna AUD_MOT_COD (CHAR(5))
            entity.Property(e => e.AudMotCod)
                  .HasColumnName("AUD_MOT_COD")
                  .HasMaxLength(5)
                  .IsFixedLength()
                  .IsUnicode(false);

            // Coluna AUD_MOT_TIPO (CHAR(3))
            entity.Property(e => e.AudMotTipo)
                  .HasColumnName("AUD_MOT_TIPO")
                  .HasMaxLength(3)
                  .IsFixedLength()
                  .IsUnicode(false);

            // Coluna AUD_PAD_NUM
            entity.Property(e => e.AudPadNum)
                  .HasColumnName("AUD_PAD_NUM");

            // Coluna AUD_SQLSYNTAX (TEXT)
            entity.Property(e => e.AudSqlsyntax)
                  .HasColumnName("AUD_SQLSYNTAX")
                  .HasColumnType("text");

            // Coluna AUD_TIPO (CHAR(1))
            entity.Property(e => e.AudTipo)
                  .HasColumnName("AUD_TIPO")
                  .HasMaxLength(1)
                  .IsFixedLength()
                  .IsUnicode(false);

            // Coluna AUD_USER_SO
            entity.Property(e => e.AudUserSo)
                  .HasColumnName("AUD_USER_SO")
                  .HasMaxLength(100)
                  .IsUnicode(false);

            // Coluna AUD_USR_LOGIN (char(10))
            entity.Property(e => e.AudUsrLogin)
                  .HasColumnName("AUD_USR_LOGIN")
                  .HasMaxLength(10)
                  .IsFixedLength()
                  .IsUnicode(false);

            // Coluna AUD_VERSAO
            entity.Property(e => e.AudVersao)
                  .HasColumnName("AUD_VERSAO")
                  .HasMaxLength(15)
                  .IsUnicode(false);

            // Relacionamento Aud → Mot (chave composta AUD_MOT_TIPO + AUD_MOT_COD)
            entity.HasOne(d => d.Mot)
                  .WithMany(p => p.Auds)
                  .HasForeignKey(d => new { d.AudMotTipo, d.AudMotCod })
                  .HasConstraintName("aud_mot_fk");
        });
    }
}
