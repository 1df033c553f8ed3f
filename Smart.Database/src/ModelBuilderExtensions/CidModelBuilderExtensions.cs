/*
 * Maps the Cid entity onto the "cid" table for EF Core, with a composite key of code and type,
 * three secondary indexes at fill factor 80, and each column's name, length, fixed or variable
 * width and, for two columns, a default. Both ConfigureCid overloads forward to Configure, so
 * either one registers the same mapping on the builder it is given. It has to run on the
 * ModelBuilder before the model is built, because Entity<Cid> edits that builder in place.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class CidModelBuilderExtensions
{
    /// <summary>
    /// Parameterless entry point that passes "image" as the binary type name.
    /// </summary>
    public static void ConfigureCid(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureCid(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// The other classes shown here declare a Configure with this same signature, so calling it in
    /// extension form with more than one of them in scope is ambiguous; the ConfigureCid names
    /// avoid that.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Cid>(entity =>
        {
            // A row is identified by code plus type, so one CidCod can appear once for each
            // distinct CidTip; the constraint is named pk_cid.
            entity.HasKey(e => new { e.CidCod, e.CidTip }).HasName("pk_cid");

            entity.ToTable("cid");

            // On SQL Server a fill factor of 80 leaves about a fifth of each index leaf page free
            // when the index is built, leaving room for later inserts.
            entity.HasIndex(e => e.CidIndUsual, "cid_ind_usual_idx").HasFillFactor(80);

            entity.HasIndex(e => e.CidNome, "cid_nome_idx").HasFillFactor(80);

            entity.HasIndex(e => e.CidTip, "cid_tip_idx").HasFillFactor(80);

            // Non-Unicode plus fixed length maps to char(8), so a shorter code such as "A00" is
            // read back padded with trailing spaces to 8 characters.
            entity.Property(e => e.CidCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("cid_cod");
            entity.Property(e => e.CidTip)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("cid_tip");
            entity.Property(e => e.CidAgravo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("cid_agravo");
            // Without IsFixedLength this becomes varchar(255) and keeps the stored length
            // unpadded.
            entity.Property(e => e.CidApelido)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("cid_apelido");
            entity.Property(e => e.CidBmp)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("cid_bmp");
            entity.Property(e => e.CidCodGrupo)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("cid_cod_grupo");
            entity.Property(e => e.CidCodSistema)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("cid_cod_sistema");
            // When the property is null on insert, EF leaves the column out and the database fills
            // in "N".
            entity.Property(e => e.CidDelLogica)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("cid_del_logica");
            entity.Property(e => e.CidIdioma)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("cid_idioma");
            entity.Property(e => e.CidIndOnco)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("cid_ind_onco");
            entity.Property(e => e.CidIndPermanente)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("cid_ind_permanente");
            entity.Property(e => e.CidIndUsual)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("cid_ind_usual");
            // This single-character flag has no IsFixedLength, so it maps to varchar(1) rather
            // than the char(1) used by the neighbouring flags.
            entity.Property(e => e.CidIndVerao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("cid_ind_verao");
            entity.Property(e => e.CidMnemonic)
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("cid_mnemonic");
            // With no length or column type given, the store type comes from the CLR property type
            // by convention.
            entity.Property(e => e.CidN1).HasColumnName("cid_n1");
            entity.Property(e => e.CidN2).HasColumnName("cid_n2");
            // Fixed length at 255 means names come back padded with trailing spaces to 255
            // characters, so trimming may be needed before comparing them in memory.
            entity.Property(e => e.CidNome)
                .HasMaxLength(255)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("cid_nome");
            entity.Property(e => e.CidNomeOld)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("cid_nome_old");
            entity.Property(e => e.CidNomeOriginal)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("cid_nome_original");
            // numeric(6, 0) holds whole numbers of at most six digits, so values range up to
            // 999999.
            entity.Property(e => e.CidQstCod)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("cid_qst_cod");
            entity.Property(e => e.CidResAcao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("cid_res_acao");
            // A null value on insert lets the database default "A" apply, in the same way as
            // cid_del_logica.
            entity.Property(e => e.CidSexo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasDefaultValue("A")
                .HasColumnName("cid_sexo");
            // Maps to char(3), so one- or two-character values are space-padded on read.
            entity.Property(e => e.CidSexoAcao)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("cid_sexo_acao");
            entity.Property(e => e.CidTipSistema)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("cid_tip_sistema");
            entity.Property(e => e.CidUtc)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("cid_utc");
            entity.Property(e => e.CidVersao)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("cid_versao");
        });
    }
}
