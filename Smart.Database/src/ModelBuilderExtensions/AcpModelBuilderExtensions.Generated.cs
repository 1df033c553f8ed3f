/*
 * Maps the Acp model onto the ACP table for Entity Framework Core, with a two-part key, column
 * names, datetime column types and length limits on its non-Unicode text. The public ConfigureAcp
 * overloads both forward to Configure, and the parameterless one passes "image" as tipoBinario.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class AcpModelBuilderExtensions
    {
        public static void ConfigureAcp(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureAcp(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Acp>(entity =>
            {
                // The key is AcpPacReg plus AcpNum, in that order, under the name acp_pk. The same
                // AcpNum can repeat under different AcpPacReg values, but a pair can appear only
                // once.
                entity.HasKey(e => new { e.AcpPacReg, e.AcpNum }).HasName("acp_pk");

                entity.ToTable("ACP");
                entity.Property(e => e.AcpPacReg)
                .HasColumnName("ACP_PAC_REG");

                entity.Property(e => e.AcpNum)
                .HasColumnName("ACP_NUM");

                // The SQL Server datetime type only holds dates from the year 1753 onward, so an
                // earlier DateTime cannot be stored in this column or in ACP_DTULT.
                entity.Property(e => e.AcpDtreg)
                .HasColumnType("datetime")
                .HasColumnName("ACP_DTREG");

                entity.Property(e => e.AcpDtult)
                .HasColumnType("datetime")
                .HasColumnName("ACP_DTULT");

                entity.Property(e => e.AcpNome)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("ACP_NOME");

                entity.Property(e => e.AcpObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("ACP_OBS");

                entity.Property(e => e.AcpParentesco)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("ACP_PARENTESCO");
            });
        }
    }
}
