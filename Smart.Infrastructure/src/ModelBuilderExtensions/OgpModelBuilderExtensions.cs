/*
 * Maps the Ogp entity onto the ogp table. It sets an application-assigned key, explicit column
 * names for the ODONTO_GRUPO_PROCEDIMENTO and convenio fields, and fixed-length text columns for
 * images and status. The ogp_id column is also the first part of the composite keys configured for
 * OgpArcada, OgpDente, OgpDenteHemiarco and OgpDenteSextante in this namespace. Both ConfigureOgp
 * overloads delegate to Configure, with "image" as the default tipoBinario.
 */
using Microsoft.EntityFrameworkCore;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class OgpModelBuilderExtensions
{
    public static void ConfigureOgp(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }
    public static void ConfigureOgp(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Smart.Domain.Entities.Ogp>(entity =>
        {
            // The primary key constraint is named ogp_PK in the database.
            entity.HasKey(e => e.OgpId).HasName("ogp_PK");
            // These properties get only a column name; their types and lengths come from EF
            // conventions for the CLR property types.
            entity.Property(e => e.ConvenioCod).HasColumnName("CONVENIO_COD");
            entity.Property(e => e.NomeConvenio).HasColumnName("NOME_CONVENIO");
            entity.Property(e => e.OdontoGrupoProcedimentoDescricao).HasColumnName("ODONTO_GRUPO_PROCEDIMENTO_DESCRICAO");
            entity.Property(e => e.OdontoGrupoProcedimentoStatus).HasColumnName("ODONTO_GRUPO_PROCEDIMENTO_STATUS");
            entity.Property(e => e.OdontoGrupoProcedimentoDthrLan).HasColumnName("ODONTO_GRUPO_PROCEDIMENTO_DTHR_LAN");
            entity.Property(e => e.OdontoGrupoProcedimentoDthrAlt).HasColumnName("ODONTO_GRUPO_PROCEDIMENTO_DTHR_ALT");
            entity.Property(e => e.OdontoGrupoProcedimentoOperadorLan).HasColumnName("ODONTO_GRUPO_PROCEDIMENTO_OPERADOR_LAN");
            entity.Property(e => e.OdontoGrupoProcedimentoOperadorAlt).HasColumnName("ODONTO_GRUPO_PROCEDIMENTO_OPERADOR_ALT");
            entity.Property(e => e.OdontoGrupoProcedimentoCod).HasColumnName("ODONTO_GRUPO_PROCEDIMENTO_COD");

            entity.ToTable("ogp");

            // OgpId is never generated by the database, so code must assign it before insert.
            entity.Property(e => e.OgpId)
                .ValueGeneratedNever()
                .HasColumnName("ogp_id");
            // Non-Unicode text capped at 99 characters.
            entity.Property(e => e.OgpDescr)
                .HasMaxLength(99)
                .IsUnicode(false)
                .HasColumnName("ogp_descr");
            // char(30) fixed length: shorter values come back padded with spaces, so "a.png" (5
            // characters) is read back with 25 trailing blanks. Comparisons in code may need to
            // trim.
            entity.Property(e => e.OgpImg)
                .HasMaxLength(30)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ogp_img");
            // Same fixed 30-character padding as OgpImg.
            entity.Property(e => e.OgpLocalImg)
                .HasMaxLength(30)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ogp_local_img");
            // Single-character fixed-length status code.
            entity.Property(e => e.OgpStatus)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ogp_status");
        });

    }
}
