/*
 * Maps the Fpc entity to the FPC table: a two-column key, datetime columns, fixed-length character
 * codes and two database-side defaults. ConfigureFpc forwards to Configure, and its parameterless
 * form passes "image" as tipoBinario. Use ConfigureFpc rather than Configure in extension form,
 * which clashes with the same-signature methods of the sibling classes in this namespace.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class FpcModelBuilderExtensions
{
    public static void ConfigureFpc(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }
    public static void ConfigureFpc(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
    modelBuilder.Entity<Fpc>(entity =>
    {
        // The order of the key parts is significant. DbSet.Find and key comparisons take values as
        // (FpcSerie, FpcNum), and fpc_pk names the constraint.
        entity.HasKey(e => new { e.FpcSerie, e.FpcNum }).HasName("fpc_pk");

        entity.ToTable("FPC");

        // By EF convention, composite key parts are not value-generated. The application must
        // therefore set both FpcSerie and FpcNum before inserting.
        entity.Property(e => e.FpcSerie).HasColumnName("FPC_SERIE");
        entity.Property(e => e.FpcNum).HasColumnName("FPC_NUM");
        entity.Property(e => e.FpcCnvCod)
            .HasMaxLength(3)
            .IsUnicode(false)
            .IsFixedLength()
            .HasColumnName("FPC_CNV_COD");
        // SQL Server datetime rounds to about 1/300 of a second and rejects dates before 1753. As
        // a result, a DateTime.MinValue left unset fails on save.
        entity.Property(e => e.FpcDthr)
            .HasColumnType("datetime")
            .HasColumnName("FPC_DTHR");
        entity.Property(e => e.FpcDthrCanc)
            .HasColumnType("datetime")
            .HasColumnName("FPC_DTHR_CANC");
        entity.Property(e => e.FpcDthrReceb)
            .HasColumnType("datetime")
            .HasColumnName("FPC_DTHR_RECEB");
        // These two columns are mapped only as plain values. No relationship to the FPC key is
        // configured here.
        entity.Property(e => e.FpcFpcNum).HasColumnName("FPC_FPC_NUM");
        entity.Property(e => e.FpcFpcSerie).HasColumnName("FPC_FPC_SERIE");
        // EF omits this column from an INSERT when the property holds its CLR default (null). A
        // new Fpc saved with FpcIndCienteRecebido null is therefore stored as "N". Explicit null
        // cannot be inserted through EF.
        entity.Property(e => e.FpcIndCienteRecebido)
            .HasMaxLength(1)
            .IsUnicode(false)
            .IsFixedLength()
            .HasDefaultValue("N")
            .HasColumnName("FPC_IND_CIENTE_RECEBIDO");
        entity.Property(e => e.FpcObs)
            .HasMaxLength(255)
            .IsUnicode(false)
            .HasColumnName("FPC_OBS");
        entity.Property(e => e.FpcObsReceb)
            .HasMaxLength(255)
            .IsUnicode(false)
            .HasColumnName("FPC_OBS_RECEB");
        entity.Property(e => e.FpcStatus)
            .HasMaxLength(1)
            .IsUnicode(false)
            .IsFixedLength()
            .HasColumnName("FPC_STATUS");
        entity.Property(e => e.FpcStrSolic)
            .HasMaxLength(3)
            .IsUnicode(false)
            .IsFixedLength()
            .HasColumnName("FPC_STR_SOLIC");
        // FpcTipo follows the same rule: leaving it null on insert yields "F" from the database
        // default.
        entity.Property(e => e.FpcTipo)
            .HasMaxLength(1)
            .IsUnicode(false)
            .IsFixedLength()
            .HasDefaultValue("F")
            .HasColumnName("FPC_TIPO");
        // Login columns are char(10), so a login such as "abc" comes back as "abc" followed by
        // seven spaces. Comparisons against it may need trimming.
        entity.Property(e => e.FpcUsrLogin)
            .HasMaxLength(10)
            .IsUnicode(false)
            .IsFixedLength()
            .HasColumnName("FPC_USR_LOGIN");
        entity.Property(e => e.FpcUsrLoginCanc)
            .HasMaxLength(10)
            .IsUnicode(false)
            .IsFixedLength()
            .HasColumnName("FPC_USR_LOGIN_CANC");
        entity.Property(e => e.FpcUsrLoginReceb)
            .HasMaxLength(10)
            .IsUnicode(false)
            .IsFixedLength()
            .HasColumnName("FPC_USR_LOGIN_RECEB");
        
    });
    }
}
