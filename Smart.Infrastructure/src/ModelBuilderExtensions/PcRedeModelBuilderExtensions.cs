/*
 * Maps three entities to the tables pc_rede, pc_rede_usr and pc_rede_grp for Entity Framework
 * Core, setting keys, column names, lengths and non-Unicode storage. Each method registers one
 * entity on the shared ModelBuilder, so they must be called while the model is being built. The
 * host column is 15 characters in all three tables.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class PcRedeModelBuilderExtensions
{
    public static void ConfigurePcRede(this ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<PcRede>(entity =>
        {
            // The host alone is the primary key, so each host appears at most once in this table.
            entity.HasKey(e => e.PcRedeHost).HasName("pc_rede_pk");

            entity.ToTable("pc_rede");

            entity.Property(e => e.PcRedeHost)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("pc_rede_host");
            entity.Property(e => e.PcRedeAtivo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("pc_rede_ativo");
            entity.Property(e => e.PcRedeDescricao)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("pc_rede_descricao");
        });
    }

    public static void ConfigurePcRedeUsr(this ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<PcRedeUsr>(entity =>
        {
            // Composite key: one host can pair with many logins, but each host and login pair only
            // once.
            entity.HasKey(e => new { e.PcRedeUsrHost, e.PcRedeUsrLogin }).HasName("pc_rede_usr_pk");

            entity.ToTable("pc_rede_usr");

            entity.Property(e => e.PcRedeUsrHost)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("pc_rede_usr_host");
            entity.Property(e => e.PcRedeUsrLogin)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("pc_rede_usr_login");
        });
    }

    public static void ConfigurePcRedeGrp(this ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<PcRedeGrp>(entity =>
        {
            // As in the user table, one host may hold many group codes, each only once.
            entity.HasKey(e => new { e.PcRedeGrpHost, e.PcRedeGrpCod }).HasName("pc_rede_grp_pk");

            entity.ToTable("pc_rede_grp");

            entity.Property(e => e.PcRedeGrpHost)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("pc_rede_grp_host");
            entity.Property(e => e.PcRedeGrpCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("pc_rede_grp_cod");
        });
    }
}
