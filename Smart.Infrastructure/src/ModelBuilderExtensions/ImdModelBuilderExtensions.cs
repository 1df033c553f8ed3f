/*
 * Maps Imd onto the imd table for Entity Framework Core. Both ConfigureImd overloads end in
 * Configure, which builds a two-column key from ImdPatCod1 and ImdPatCod2 and assigns every
 * property a column name, with SQL types for the string columns.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class ImdModelBuilderExtensions
{
    /// <summary>
    /// Forwards "image" as the string argument.
    /// </summary>
    public static void ConfigureImd(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");
    
    public static void ConfigureImd(this ModelBuilder modelBuilder, string tipoBinario) => Configure(modelBuilder, tipoBinario);

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Imd>(entity =>
        {
            // A fill factor of 80 leaves roughly 20 percent free space in each key index page when
            // the index is built.
            entity.HasKey(e => new { e.ImdPatCod1, e.ImdPatCod2 }).HasName("imd_pk").HasFillFactor(80);
            // These four mappings set only column names, so their SQL types come from EF
            // conventions for the CLR property types. Placing ToTable after them changes nothing,
            // because every setting applies to the same entity builder regardless of order.
            entity.Property(e => e.ImdEqp).HasColumnName("IMD_EQP");
            entity.Property(e => e.ImdCriterioExameFeito).HasColumnName("IMD_CRITERIO_EXAME_FEITO");
            entity.Property(e => e.ImdIndAtivo).HasColumnName("IMD_IND_ATIVO");
            entity.Property(e => e.ImdMed).HasColumnName("IMD_MED");

            entity.ToTable("imd");

            // Both key parts are char(3). EF does not trim longer strings, so a four-character
            // code fails with a truncation error when the row is saved.
            entity.Property(e => e.ImdPatCod1)
                .IsUnicode(false)
                .IsFixedLength(true)
                .HasMaxLength(3)
                .HasColumnName("imd_pat_cod1");
            entity.Property(e => e.ImdPatCod2)
                .IsUnicode(false)
                .IsFixedLength(true)
                .HasMaxLength(3)
                .HasColumnName("imd_pat_cod2");
            entity.Property(e => e.ImdAcaoRisco)
                .IsUnicode(false)
                .IsFixedLength(true)
                .HasMaxLength(1)
                .HasColumnName("imd_acao_risco");
            entity.Property(e => e.ImdGrauRisco)
                .IsUnicode(false)
                .IsFixedLength(true)
                .HasMaxLength(3)
                .HasColumnName("imd_grau_risco");
            // This column is varchar(255), which is variable length, so unlike the neighbouring
            // fixed-length columns its values come back without padding.
            entity.Property(e => e.ImdObs)
                .IsUnicode(false)
                .HasMaxLength(255)
                .HasColumnName("imd_obs");
            entity.Property(e => e.ImdTipo)
                .IsUnicode(false)
                .IsFixedLength(true)
                .HasMaxLength(1)
                .HasColumnName("imd_tipo");
        });
    }
}
