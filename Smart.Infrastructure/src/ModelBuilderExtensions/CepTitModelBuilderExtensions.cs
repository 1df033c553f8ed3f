using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

/// <summary>
/// Provides extension methods for configuring the <see cref="CepTit"/> entity in the <see cref="Microsoft.EntityFrameworkCore.ModelBuilder"/>.
/// </summary>
/// <remarks>The <see cref="CepTitModelBuilderExtensions"/> class defines methods to configure the entity mapping for <see
/// cref="CepTit"/> when building the Entity Framework Core model.<para/>
/// The overload that takes a binary column type is accepted for uniformity; this entity has no binary columns.</remarks>
public static class CepTitModelBuilderExtensions
{
    /// <summary>
    /// Parameterless entry point. It forwards "image" only so that every extension class has the
    /// same signature. No property here reads the binary type.
    /// </summary>
    public static void ConfigureCepTit(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }
    public static void ConfigureCepTit(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }
    /// <summary>
    /// Configure is public, so it can be called directly instead of the named overloads. Calling it
    /// again for the same entity reapplies the same mapping to the existing builder rather than
    /// adding a second entity.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<CepTit>(entity =>
        {
            // The key constraint is named explicitly so that migrations and generated scripts
            // match the constraint already in the database.
            entity.HasKey(e => e.ChaveTipo).HasName("cep_tit_pk");

            entity.ToTable("CEP_TIT");

            // A fixed-length non-Unicode property maps to char(n), and values read back padded
            // with trailing spaces. For example, "AV" in this 3-character key loads as "AV ", so
            // comparisons in code must trim or pad.
            entity.Property(e => e.ChaveTipo)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("CHAVE_TIPO");
            // Width 10: "RUA" is stored and returned as "RUA" followed by seven spaces.
            entity.Property(e => e.AbrevTipo)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ABREV_TIPO");
            entity.Property(e => e.AbrevTipoBh)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ABREV_TIPO_BH");
            entity.Property(e => e.ChaveTipoSus)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("CHAVE_TIPO_SUS");
            // The column name is lower case, unlike its neighbours. It must match the database
            // exactly as written here.
            entity.Property(e => e.DtVersao)
                .HasColumnType("datetime")
                .HasColumnName("dt_versao");
            entity.Property(e => e.LogTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("LOG_TIPO");
            entity.Property(e => e.LogrPixpdq)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("LOGR_PIXPDQ");
            // Values longer than 30 characters fail on save. Shorter values come back padded to
            // 30.
            entity.Property(e => e.NomeTipo)
                .HasMaxLength(30)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("NOME_TIPO");
        });
    }
}
