/*
 * Tells Entity Framework Core how the Cde entity is stored in the CDE table: its primary key, one
 * secondary index, and for each property the column name and, where set, type, length, fixed width
 * and database default. Both ConfigureCde overloads lead to Configure, and the parameterless one
 * supplies "image" as tipoBinario. All mapping happens inside one Entity<Cde> callback, so calling
 * it more than once while the model is built re-applies the same settings to the same entity type.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class CdeModelBuilderExtensions
{
    /// <summary>
    /// Gives the same result as calling the two-argument overload with "image".
    /// </summary>
    public static void ConfigureCde(this ModelBuilder modelBuilder)
    {

        ConfigureCde(modelBuilder, "image");

    }

    public static void ConfigureCde(this ModelBuilder modelBuilder, string tipoBinario)
    {

        Configure(modelBuilder, tipoBinario);

    }

    /// <summary>
    /// Entity&lt;Cde&gt; returns the builder for the entity type already in the model, so a
    /// repeated call changes that entity and does not add a second one.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {

        modelBuilder.Entity<Cde>(entity =>
        {
            // The key name pk_cde becomes the constraint name in the schema EF generates.
            entity.HasKey(e => e.CdeCod).HasName("pk_cde");

            entity.ToTable("CDE");

            // IsUnique is not called, so the index allows several rows with the same CdeCodS.
            entity.HasIndex(e => e.CdeCodS, "cde_cod_s_idx");

            // numeric(6, 0) stores whole numbers of up to six digits, so values above 999999 do
            // not fit.
            entity.Property(e => e.CdeCod)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("CDE_COD");
            entity.Property(e => e.CdeCodExterno)
                .IsUnicode(false)
                .HasMaxLength(100)
                .HasColumnName("CDE_COD_EXTERNO");
            entity.Property(e => e.CdeCodInspetFazenda)
                .HasColumnName("CDE_COD_INSPET_FAZENDA");
            // A non-Unicode, fixed-length column of 20 (char(20) on SQL Server), so the database
            // pads shorter values with trailing spaces, for example "AB" comes back padded to 20
            // characters.
            entity.Property(e => e.CdeCodS)
                .IsUnicode(false)
                .HasMaxLength(20)
                .IsFixedLength()
                .HasColumnName("CDE_COD_S");
            entity.Property(e => e.CdeCodSiafi)
                .IsUnicode(false)
                .HasMaxLength(8)
                .HasColumnName("CDE_COD_SIAFI");
            // The database default applies only when EF leaves the column out of the INSERT, which
            // it does when the property holds its CLR default, such as null; the row is then
            // stored with "N".
            entity.Property(e => e.CdeDelLogica)
                .IsUnicode(false)
                .HasMaxLength(1)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("CDE_DEL_LOGICA");
            // Same rule as CdeDelLogica, but the database fills in "S".
            entity.Property(e => e.CdeEnviaNfe)
                .IsUnicode(false)
                .HasMaxLength(1)
                .IsFixedLength()
                .HasDefaultValue("S")
                .HasColumnName("CDE_ENVIA_NFE");
            // Stores up to eight whole digits.
            entity.Property(e => e.CdeIbge)
                .HasColumnType("numeric(8, 0)")
                .HasColumnName("CDE_IBGE");
            entity.Property(e => e.CdeIbgeMesorregiao)
                .HasColumnName("CDE_IBGE_MESORREGIAO");
            entity.Property(e => e.CdeIbgeMicrorregiao)
                .HasColumnName("CDE_IBGE_MICRORREGIAO");
            entity.Property(e => e.CdeIndVerao)
                .IsUnicode(false)
                .HasMaxLength(1)
                .IsFixedLength()
                .HasColumnName("cde_ind_verao");
            // When EF sends no value for this property on insert, the database stores 2.
            entity.Property(e => e.CdeIssTamanho)
                .HasDefaultValue(2)
                .HasColumnName("cde_iss_tamanho");
            entity.Property(e => e.CdeNome)
                .IsUnicode(false)
                .HasMaxLength(25)
                .HasColumnName("CDE_NOME");
            entity.Property(e => e.CdeNomeacento)
                .IsUnicode(false)
                .HasMaxLength(50)
                .HasColumnName("CDE_NOMEACENTO");
            entity.Property(e => e.CdeNomecompleto)
                .IsUnicode(false)
                .HasMaxLength(50)
                .HasColumnName("CDE_NOMECOMPLETO");
            entity.Property(e => e.CdePaiSigla)
                .IsUnicode(false)
                .HasMaxLength(4)
                .IsFixedLength()
                .HasColumnName("CDE_PAI_SIGLA");
            entity.Property(e => e.CdeRegiao)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("CDE_REGIAO");
            entity.Property(e => e.CdeStrCod)
                .IsUnicode(false)
                .HasMaxLength(3)
                .IsFixedLength()
                .HasColumnName("CDE_STR_COD");
            entity.Property(e => e.CdeUfeSigla)
                .IsUnicode(false)
                .HasMaxLength(2)
                .IsFixedLength()
                .HasColumnName("CDE_UFE_SIGLA");
            entity.Property(e => e.CdeUtc)
                .IsUnicode(false)
                .HasMaxLength(20)
                .HasColumnName("cde_utc");
            // Stored in the database's datetime type.
            entity.Property(e => e.DtVersao)
                .HasColumnType("datetime")
                .HasColumnName("dt_versao");
        });
    }
}
