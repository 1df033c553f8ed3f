/*
 * Maps the Cdg entity onto the lowercase cdg table: a two-part primary key, one index with a fill
 * factor, and for each property the column name and, where set, type, length, fixed width and
 * database default. The two ConfigureCdg overloads lead to Configure, and the parameterless one
 * supplies "image" as tipoBinario. Every setting is made inside one Entity<Cdg> callback, so
 * calling it again while the model is built reconfigures the same entity type.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class CdgModelBuilderExtensions
{
    public static void ConfigureCdg(this ModelBuilder modelBuilder)
    {

        ConfigureCdg(modelBuilder, "image");

    }

    public static void ConfigureCdg(this ModelBuilder modelBuilder, string tipoBinario)
    {

        Configure(modelBuilder, tipoBinario);

    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {

        modelBuilder.Entity<Cdg>(entity =>
        {
            // CdgSerie and CdgNum together identify a row, so one CdgNum can repeat under
            // different series.
            entity.HasKey(e => new { e.CdgSerie, e.CdgNum }).HasName("cdg_pk");

            entity.ToTable("cdg");

            // On SQL Server, a fill factor of 80 fills the index leaf pages to 80 percent when the
            // index is built or rebuilt, which leaves 20 percent free for later inserts before
            // pages split.
            entity.HasIndex(e => e.CdgPacReg, "cdg_pac_idx").HasFillFactor(80);

            entity.Property(e => e.CdgSerie).HasColumnName("cdg_serie");
            entity.Property(e => e.CdgNum).HasColumnName("cdg_num");
            entity.Property(e => e.CdgAssCertEmpresa).HasColumnName("CDG_ASS_CERT_EMPRESA");
            entity.Property(e => e.CdgAssInfo)
                .IsUnicode(false)
                .HasMaxLength(255)
                .HasColumnName("cdg_ass_info");
            entity.Property(e => e.CdgCaxId).HasColumnName("cdg_cax_id");
            // Unlike HasDefaultValue, this gives an SQL expression. The column counts as having a
            // database default, so when the property holds its CLR default EF leaves it out of the
            // INSERT and the database stores NULL.
            entity.Property(e => e.CdgCertificadora)
                .HasDefaultValueSql("(NULL)")
                .HasColumnName("cdg_certificadora");
            // Default "N", as a single fixed character, when EF leaves the column out of the
            // INSERT.
            entity.Property(e => e.CdgDelLogica)
                .IsUnicode(false)
                .HasMaxLength(1)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("cdg_del_logica");
            entity.Property(e => e.CdgDoc)
                .IsUnicode(false)
                .HasMaxLength(20)
                .HasColumnName("cdg_doc");
            // Stored in the database's datetime type.
            entity.Property(e => e.CdgDthrReg)
                .HasColumnType("datetime")
                .HasColumnName("cdg_dthr_reg");
            entity.Property(e => e.CdgFormato)
                .IsUnicode(false)
                .HasMaxLength(3)
                .IsFixedLength()
                .HasColumnName("cdg_formato");
            // If EF sends no value on insert, the database stores "PEM", which fills all three
            // fixed characters.
            entity.Property(e => e.CdgFormatoAss)
                .IsUnicode(false)
                .HasMaxLength(3)
                .IsFixedLength()
                .HasDefaultValue("PEM")
                .HasColumnName("cdg_formato_ass");
            // Not fixed-length, so values up to 32 characters are stored without padding.
            entity.Property(e => e.CdgHash)
                .IsUnicode(false)
                .HasMaxLength(32)
                .HasColumnName("cdg_hash");
            entity.Property(e => e.CdgIdExterno)
                .IsUnicode(false)
                .HasMaxLength(20)
                .HasColumnName("cdg_id_externo");
            entity.Property(e => e.CdgIndCompact)
                .IsUnicode(false)
                .HasMaxLength(1)
                .IsFixedLength()
                .HasColumnName("cdg_ind_compact");
            entity.Property(e => e.CdgIndPconnect)
                .IsUnicode(false)
                .HasMaxLength(1)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("CDG_IND_PCONNECT");
            entity.Property(e => e.CdgJmpExtCertExtDoc)
                .IsUnicode(false)
                .HasMaxLength(1)
                .IsFixedLength()
                .HasColumnName("cdg_jmp_ext_cert_ext_doc");
            entity.Property(e => e.CdgLotSolic)
                .IsUnicode(false)
                .HasMaxLength(20)
                .HasColumnName("cdg_lot_solic");
            entity.Property(e => e.CdgPacReg).HasColumnName("cdg_pac_reg");
            // Uses the text column type with no length limit set in the model; CdgTextoSize is
            // mapped as a separate column.
            entity.Property(e => e.CdgTexto)
                .HasColumnType("text")
                .HasColumnName("cdg_texto");
            entity.Property(e => e.CdgTextoSize).HasColumnName("cdg_texto_size");
            entity.Property(e => e.CdgTitulo)
                .IsUnicode(false)
                .HasMaxLength(255)
                .HasColumnName("cdg_titulo");
            // As a fixed-length column of 10, shorter logins are padded with trailing spaces by
            // the database.
            entity.Property(e => e.CdgUsrLogin)
                .IsUnicode(false)
                .HasMaxLength(10)
                .IsFixedLength()
                .HasColumnName("cdg_usr_login");
            // Variable-length, non-Unicode, at most 20 characters.
            entity.Property(e => e.CdgUtc)
                .IsUnicode(false)
                .HasMaxLength(20)
                .HasColumnName("cdg_utc");
        });
    }
}
