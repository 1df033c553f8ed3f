/*
 * Maps the Cdg entity onto the lower-case cdg table for Entity Framework Core. ConfigureCdg passes
 * tipoBinario, or "image" when omitted, to Configure. Configure sets a two-column key, an index on
 * cdg_pac_reg and each column's name, type, length and database default. It only shapes the model,
 * so it has to run while the ModelBuilder is being configured.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class CdgModelBuilderExtensions
{
    public static void ConfigureCdg(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureCdg(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Cdg>(entity =>
        {
            // Rows are identified by series and number together, so a cdg_num value may repeat
            // under different series.
            entity.HasKey(e => new { e.CdgSerie, e.CdgNum })
                .HasName("cdg_pk");

            entity.ToTable("cdg");

            // Fill factor 80 tells SQL Server to leave about 20 percent of each index leaf page
            // free when the index is built or rebuilt, giving new entries room before pages split.
            entity.HasIndex(e => e.CdgPacReg, "cdg_pac_idx")
                .HasFillFactor(80);

            entity.Property(e => e.CdgSerie).HasColumnName("cdg_serie");
            entity.Property(e => e.CdgNum).HasColumnName("cdg_num");
            entity.Property(e => e.CdgAssCertEmpresa).HasColumnName("CDG_ASS_CERT_EMPRESA");
            entity.Property(e => e.CdgAssInfo).HasColumnName("cdg_ass_info").HasMaxLength(255).IsUnicode(false);
            entity.Property(e => e.CdgCaxId).HasColumnName("cdg_cax_id");
            // The default is the raw SQL expression (NULL), written as is into the column's
            // DEFAULT, so an insert that omits the column stores NULL.
            entity.Property(e => e.CdgCertificadora).HasColumnName("cdg_certificadora").HasDefaultValueSql("(NULL)");
            entity.Property(e => e.CdgDelLogica).HasColumnName("cdg_del_logica").HasMaxLength(1).IsFixedLength().IsUnicode(false).HasDefaultValue("N");
            entity.Property(e => e.CdgDoc).HasColumnName("cdg_doc").HasMaxLength(20).IsUnicode(false);
            entity.Property(e => e.CdgDthrReg).HasColumnName("cdg_dthr_reg").HasColumnType("datetime");
            entity.Property(e => e.CdgFormato).HasColumnName("cdg_formato").HasMaxLength(3).IsFixedLength().IsUnicode(false);
            // When the string is null on insert, EF Core omits the column and the database stores
            // "PEM".
            entity.Property(e => e.CdgFormatoAss).HasColumnName("cdg_formato_ass").HasMaxLength(3).IsFixedLength().IsUnicode(false).HasDefaultValue("PEM");
            entity.Property(e => e.CdgHash).HasColumnName("cdg_hash").HasMaxLength(32).IsUnicode(false);
            entity.Property(e => e.CdgIdExterno).HasColumnName("cdg_id_externo").HasMaxLength(20).IsUnicode(false);
            entity.Property(e => e.CdgIndCompact).HasColumnName("cdg_ind_compact").HasMaxLength(1).IsFixedLength().IsUnicode(false);
            entity.Property(e => e.CdgIndPconnect).HasColumnName("CDG_IND_PCONNECT").HasMaxLength(1).IsFixedLength().IsUnicode(false).HasDefaultValue("N");
            entity.Property(e => e.CdgJmpExtCertExtDoc).HasColumnName("cdg_jmp_ext_cert_ext_doc").HasMaxLength(1).IsFixedLength().IsUnicode(false);
            entity.Property(e => e.CdgLotSolic).HasColumnName("cdg_lot_solic").HasMaxLength(20).IsUnicode(false);
            entity.Property(e => e.CdgPacReg).HasColumnName("cdg_pac_reg");
            // text is SQL Server's legacy large-text type; cdg_texto_size is a separate column
            // that this mapping does not keep in step with it.
            entity.Property(e => e.CdgTexto).HasColumnName("cdg_texto").HasColumnType("text");
            entity.Property(e => e.CdgTextoSize).HasColumnName("cdg_texto_size");
            entity.Property(e => e.CdgTitulo).HasColumnName("cdg_titulo").HasMaxLength(255).IsUnicode(false);
            entity.Property(e => e.CdgUsrLogin).HasColumnName("cdg_usr_login").HasMaxLength(10).IsFixedLength().IsUnicode(false);
            entity.Property(e => e.CdgUtc).HasColumnName("cdg_utc").HasMaxLength(20).IsUnicode(false);
        });
    }
}
