/*
 * Maps the Cde entity onto the CDE table for Entity Framework Core. ConfigureCde passes
 * tipoBinario, or "image" when none is given, to Configure, which sets the key, a lookup index and
 * each column's name, SQL type, length and defaults. Call it once while the model is being built.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class CdeModelBuilderExtensions
{
    public static void ConfigureCde(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureCde(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Cde>(entity =>
        {
            entity.HasKey(e => e.CdeCod)
                .HasName("pk_cde");

            entity.ToTable("CDE");

            // The index on CDE_COD_S is not marked unique, so the database accepts duplicate
            // values there.
            entity.HasIndex(e => e.CdeCodS, "cde_cod_s_idx");

            // numeric(6, 0) holds whole numbers of up to six digits, so keys range from -999999 to
            // 999999.
            entity.Property(e => e.CdeCod).HasColumnName("CDE_COD").HasColumnType("numeric(6, 0)");
            entity.Property(e => e.CdeCodExterno).HasColumnName("CDE_COD_EXTERNO").HasMaxLength(100).IsUnicode(false);
            entity.Property(e => e.CdeCodInspetFazenda).HasColumnName("CDE_COD_INSPET_FAZENDA");
            // As a fixed-length char(20) column, stored values are padded with spaces: "AB" is
            // read back as "AB" followed by 18 spaces, so compare against trimmed strings.
            entity.Property(e => e.CdeCodS).HasColumnName("CDE_COD_S").HasMaxLength(20).IsFixedLength().IsUnicode(false);
            entity.Property(e => e.CdeCodSiafi).HasColumnName("CDE_COD_SIAFI").HasMaxLength(8).IsUnicode(false);
            // When the string is null on insert, EF Core leaves the column out and the database
            // default "N" is stored; the next line does the same with "S".
            entity.Property(e => e.CdeDelLogica).HasColumnName("CDE_DEL_LOGICA").HasMaxLength(1).IsFixedLength().IsUnicode(false).HasDefaultValue("N");
            entity.Property(e => e.CdeEnviaNfe).HasColumnName("CDE_ENVIA_NFE").HasMaxLength(1).IsFixedLength().IsUnicode(false).HasDefaultValue("S");
            entity.Property(e => e.CdeIbge).HasColumnName("CDE_IBGE").HasColumnType("numeric(8, 0)");
            entity.Property(e => e.CdeIbgeMesorregiao).HasColumnName("CDE_IBGE_MESORREGIAO");
            entity.Property(e => e.CdeIbgeMicrorregiao).HasColumnName("CDE_IBGE_MICRORREGIAO");
            entity.Property(e => e.CdeIndVerao).HasColumnName("cde_ind_verao").HasMaxLength(1).IsFixedLength().IsUnicode(false);
            // EF Core treats this property's CLR default as unset on insert and omits the column,
            // so the database fills in 2 instead.
            entity.Property(e => e.CdeIssTamanho).HasColumnName("cde_iss_tamanho").HasDefaultValue(2);
            entity.Property(e => e.CdeNome).HasColumnName("CDE_NOME").HasMaxLength(25).IsUnicode(false);
            entity.Property(e => e.CdeNomeacento).HasColumnName("CDE_NOMEACENTO").HasMaxLength(50).IsUnicode(false);
            entity.Property(e => e.CdeNomecompleto).HasColumnName("CDE_NOMECOMPLETO").HasMaxLength(50).IsUnicode(false);
            entity.Property(e => e.CdePaiSigla).HasColumnName("CDE_PAI_SIGLA").HasMaxLength(4).IsFixedLength().IsUnicode(false);
            entity.Property(e => e.CdeRegiao).HasColumnName("CDE_REGIAO").HasColumnType("numeric(6, 0)");
            entity.Property(e => e.CdeStrCod).HasColumnName("CDE_STR_COD").HasMaxLength(3).IsFixedLength().IsUnicode(false);
            entity.Property(e => e.CdeUfeSigla).HasColumnName("CDE_UFE_SIGLA").HasMaxLength(2).IsFixedLength().IsUnicode(false);
            entity.Property(e => e.CdeUtc).HasColumnName("cde_utc").HasMaxLength(20).IsUnicode(false);
            entity.Property(e => e.DtVersao).HasColumnName("dt_versao").HasColumnType("datetime");
        });
    }
}
