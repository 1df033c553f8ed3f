/*
 * Maps the Acp entity onto the ACP table for Entity Framework Core, with a two-column key, two
 * datetime columns and three bounded non-Unicode text columns. Both ConfigureAcp overloads only
 * forward to Configure, which does all of the registration.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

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
            // The key columns follow the order written here, AcpPacReg first and AcpNum second.
            // The constraint is named acp_pk instead of taking the default name.
            entity.HasKey(e => new { e.AcpPacReg, e.AcpNum })
                .HasName("acp_pk");

            entity.ToTable("ACP");

            entity.Property(e => e.AcpPacReg).HasColumnName("ACP_PAC_REG");
            entity.Property(e => e.AcpNum).HasColumnName("ACP_NUM");
            // Pinned to the datetime store type instead of the provider's default mapping for
            // DateTime; ACP_DTULT below is set the same way.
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
