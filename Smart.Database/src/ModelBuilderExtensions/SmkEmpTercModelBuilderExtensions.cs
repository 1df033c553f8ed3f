using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

/// <summary>
/// Extensões para configurar SmkEmpTerc no ModelBuilder.
/// </summary>
public static class SmkEmpTercModelBuilderExtensions
{
    /// <summary>
    /// Configura o mapeamento de SmkEmpTerc com tipo padrão (image).
    /// </summary>
    /// <param name="modelBuilder">Instância do ModelBuilder.</param>
    public static void ConfigureSmkEmpTerc(this ModelBuilder modelBuilder)
    {
        // The no-argument overload passes "image" as the binary column type.
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Configura o mapeamento de SmkEmpTerc.
    /// </summary>
    /// <param name="modelBuilder">Instância do ModelBuilder.</param>
    /// <param name="tipoBinario">Tipo para campos binários (ex: "image" para SQL Server, "bytea" para PostgreSQL).</param>
    public static void ConfigureSmkEmpTerc(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Método que realmente aplica as configurações de mapeamento de SmkEmpTerc.
    /// </summary>
    /// <param name="modelBuilder">Instância do ModelBuilder.</param>
    /// <param name="tipoBinario">Tipo para campos binários (ex: "image" para SQL Server, "bytea" para PostgreSQL).</param>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<SmkEmpTerc>(entity =>
        {
            // No constraint name is set, so EF Core uses its own convention for the key name. Key
            // order is sector, company, service code, service type.
            entity.HasKey(e => new { e.SmkEtStrCod, e.SmkEtEmpCod, e.SmkEtSmkCod, e.SmkEtSmkTipo });

            entity.ToTable("smk_emp_terc");

            // Fixed char(3). Values read back padded with spaces, so trim before comparing.
            entity.Property(e => e.SmkEtStrCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("smk_et_str_cod");
            // The company code has no length settings, so its width comes from the property's CLR
            // type.
            entity.Property(e => e.SmkEtEmpCod).HasColumnName("smk_et_emp_cod");
            // Fixed char(8) service code. It is padded on read, like the other service code
            // columns.
            entity.Property(e => e.SmkEtSmkCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("smk_et_smk_cod");
            // Fixed char(1) service type, part of the four-column key. A duplicate combination
            // fails on insert.
            entity.Property(e => e.SmkEtSmkTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("smk_et_smk_tipo");
        });
    }
}
