/*
 * Maps the Npp entity to table NPP, keyed by NPP_PAC_REG together with a three-character
 * NPP_STR_COD. A non-unique index on NPP_PRONT supports lookups by that value. Both ConfigureNppp
 * overloads hand off to Configure, which registers the mapping on the ModelBuilder, and the
 * parameterless one passes "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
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
                // Composite key pk_npp allows one row per NppPacReg and NppStrCod pair, so the
                // same NppPacReg can repeat across different codes.
                entity.HasKey(e => new { e.NppPacReg, e.NppStrCod })
                    .HasName("pk_npp");

                entity.ToTable("NPP");

                // The index is named npp_pront_idx and is not declared unique, so several rows may
                // share an NppPront value.
                entity.HasIndex(e => e.NppPront, "npp_pront_idx");

                entity.Property(e => e.NppPacReg).HasColumnName("NPP_PAC_REG");

                entity.Property(e => e.NppStrCod)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("NPP_STR_COD");

                // An explicit datetime type replaces EF's default datetime2 on SQL Server, giving
                // a narrower range and a precision of about 3 ms.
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

                entity.Property(e => e.NppUsrLoginReg)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("NPP_USR_LOGIN_REG");
            });
        }
    }
}
