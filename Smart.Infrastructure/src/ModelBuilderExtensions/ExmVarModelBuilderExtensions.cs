/*
 * Maps the ExmVar entity onto the EXM_VAR table. Its primary key combines an exam code with a
 * description, and each column gets an explicit name and, for most of them, a type or length.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class ExmVarModelBuilderExtensions
{
    public static void ConfigureExmVar(this ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<ExmVar>(entity =>
        {
            // Because the description is part of the key, two rows for the same exam code must
            // have different ExmVDescr values. Changing a description therefore changes the row's
            // key.
            entity.HasKey(e => new { e.ExmVExmCod, e.ExmVDescr }).HasName("exm_var_pk");
            // These three columns get only a name; their types come from EF Core conventions.
            entity.Property(e => e.ExmVarKeywords).HasColumnName("EXM_VAR_KEYWORDS");
            entity.Property(e => e.ExmPai).HasColumnName("EXM_PAI");
            entity.Property(e => e.ExmPadrao).HasColumnName("EXM_PADRAO");

            entity.ToTable("EXM_VAR");

            entity.Property(e => e.ExmVExmCod)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("EXM_V_EXM_COD");
            // Key column of up to 60 non-Unicode characters. It is variable length, so values are
            // kept as written, without padding.
            entity.Property(e => e.ExmVDescr)
                .HasMaxLength(60)
                .IsUnicode(false)
                .HasColumnName("EXM_V_DESCR");
            entity.Property(e => e.ExmVSmkTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXM_V_SMK_TIPO");
            // Variable length up to 16, unlike EXM_SMK_COD on the EXM table, which is fixed at 8
            // characters.
            entity.Property(e => e.ExmVSmkCod)
                .HasMaxLength(16)
                .IsUnicode(false)
                .HasColumnName("EXM_V_SMK_COD");
            // A fixed length of 1 means any non-null value is a single character.
            entity.Property(e => e.ExmVIndCompl)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXM_V_IND_COMPL");
        });
    }
}
