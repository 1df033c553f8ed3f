/*
 * Maps the Idx entity onto the idx table for Entity Framework Core. Both ConfigureIdx overloads
 * end in Configure, which declares a three-part key plus column names and SQL types, then
 * registers the CTH_LOG_SEQ sequence on the same model. It has to run while the model is being
 * built, before the model is finalized.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class IdxModelBuilderExtensions
{
    /// <summary>
    /// Supplies "image" as the string argument and otherwise behaves exactly like the two-argument
    /// overload.
    /// </summary>
    public static void ConfigureIdx(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");
    
    public static void ConfigureIdx(this ModelBuilder modelBuilder, string tipoBinario) => Configure(modelBuilder, tipoBinario);

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Idx>(entity =>
        {
            // The key columns are ordered IdxTipo, IdxN1, IdxN2. A fill factor of 80 leaves about
            // a fifth of each key index page free when the index is built or rebuilt.
            entity.HasKey(e => new { e.IdxTipo, e.IdxN1, e.IdxN2 }).HasName("pk_idx").HasFillFactor(80);
            entity.ToTable("idx");
            // On SQL Server, non-Unicode plus fixed length plus length 3 maps to char(3), so
            // shorter values come back space-padded; for example, "AB" reads as "AB ".
            entity.Property(e => e.IdxTipo)
                .IsUnicode(false)
                .IsFixedLength(true)
                .HasMaxLength(3)
                .HasColumnName("idx_tipo");
            entity.Property(e => e.IdxN1).HasColumnName("idx_n1");
            entity.Property(e => e.IdxN2).HasColumnName("idx_n2");
            entity.Property(e => e.IdxBmp)
                .IsUnicode(false)
                .IsFixedLength(true)
                .HasMaxLength(9)
                .HasColumnName("idx_bmp");
            entity.Property(e => e.IdxCod1)
                .IsUnicode(false)
                .IsFixedLength(true)
                .HasMaxLength(8)
                .HasColumnName("idx_cod1");
            entity.Property(e => e.IdxCod2)
                .IsUnicode(false)
                .IsFixedLength(true)
                .HasMaxLength(8)
                .HasColumnName("idx_cod2");
            // EF leaves a column with a default value out of the INSERT when the property holds
            // its CLR default. So if this property is null at insert, the database stores "N".
            entity.Property(e => e.IdxDelLogica)
                .IsUnicode(false)
                .IsFixedLength(true)
                .HasMaxLength(1)
                .HasDefaultValue("N")
                .HasColumnName("idx_del_logica");
            entity.Property(e => e.IdxIndPscSeparado)
                .IsUnicode(false)
                .IsFixedLength(true)
                .HasMaxLength(1)
                .HasDefaultValue("N")
                .HasColumnName("idx_ind_psc_separado");
            entity.Property(e => e.IdxPscPrtCopias).HasColumnName("idx_psc_prt_copias");
            entity.Property(e => e.IdxTxt2)
                .IsUnicode(false)
                .HasMaxLength(150)
                .HasColumnName("idx_txt2");
        });

        // The sequence is registered on the whole model rather than on the idx table, and no
        // column in this mapping uses it as a default.
        modelBuilder.HasSequence("CTH_LOG_SEQ");
    }
}
