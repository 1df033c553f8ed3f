/*
 * Maps the Npp entity onto the NPP table through the EF Core fluent API, with a composite key of
 * NppPacReg and NppStrCod, one named index on NppPront, and char, varchar and datetime columns.
 * Both ConfigureNppp overloads forward to Configure, the parameterless one passing "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class NpppModelBuilderExtensions
{
    public static void ConfigureNppp(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureNppp(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Npp>(entity =>
        {
            // Key column order follows the anonymous type: NppPacReg first, then NppStrCod.
            entity.HasKey(e => new { e.NppPacReg, e.NppStrCod }).HasName("pk_npp");

            entity.ToTable("NPP");

            entity.HasIndex(e => e.NppPront, "npp_pront_idx");

            entity.Property(e => e.NppPacReg).HasColumnName("NPP_PAC_REG");
            entity.Property(e => e.NppStrCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("NPP_STR_COD");
            entity.Property(e => e.NppDthrInativo)
                .HasColumnType("datetime")
                .HasColumnName("NPP_DTHR_INATIVO");
            entity.Property(e => e.NppDthrReg)
                .HasColumnType("datetime")
                .HasColumnName("NPP_DTHR_REG");
            entity.Property(e => e.NppInativo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("NPP_INATIVO");
            entity.Property(e => e.NppPront).HasColumnName("NPP_PRONT");
            entity.Property(e => e.NppProntAlfa)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("NPP_PRONT_ALFA");
            // This is char(10), so SQL Server pads shorter values with spaces. A login "abc" reads
            // back as "abc" followed by seven spaces, so compare values after trimming.
            entity.Property(e => e.NppUsrLoginReg)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("NPP_USR_LOGIN_REG");
        });
    }
}
