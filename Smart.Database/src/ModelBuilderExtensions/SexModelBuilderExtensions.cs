using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

/// <summary>
/// Extensões para configurar Sex no ModelBuilder.
/// </summary>
public static class SexModelBuilderExtensions
{
    /// <summary>
    /// Configura o mapeamento de Sex com tipo padrão (image).
    /// </summary>
    /// <param name="modelBuilder">Instância do ModelBuilder.</param>
    public static void ConfigureSex(this ModelBuilder modelBuilder)
    {
        // The no-argument overload passes "image" as the binary column type.
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Configura o mapeamento de Sex.
    /// </summary>
    /// <param name="modelBuilder">Instância do ModelBuilder.</param>
    /// <param name="tipoBinario">Tipo para campos binários (ex: "image" para SQL Server, "bytea" para PostgreSQL).</param>
    public static void ConfigureSex(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Método que realmente aplica as configurações de mapeamento de Sex.
    /// </summary>
    /// <param name="modelBuilder">Instância do ModelBuilder.</param>
    /// <param name="tipoBinario">Tipo para campos binários (ex: "image" para SQL Server, "bytea" para PostgreSQL).</param>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Sex>(entity =>
        {
            // The composite key means one row per unit, service type and service code. Saving a
            // second row with the same three values fails.
            entity.HasKey(e => new { e.SexUnidade, e.SexSmkTipo, e.SexSmkCod }).HasName("sex_pk");

            entity.ToTable("sex");

            // This index leads with type and code, so lookups by service alone can skip the unit.
            // The key starts with the unit, so it cannot serve those lookups.
            entity.HasIndex(e => new { e.SexSmkTipo, e.SexSmkCod }, "sex_smk_idx");

            // Fixed char(3) unit code. Shorter values are space-padded on read.
            entity.Property(e => e.SexUnidade)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("sex_unidade");
            entity.Property(e => e.SexSmkTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("sex_smk_tipo");
            // Fixed char(8) service code. It is padded on read, so trim before comparing with
            // unpadded input.
            entity.Property(e => e.SexSmkCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("sex_smk_cod");
            entity.Property(e => e.SexAtvCod)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("sex_atv_cod");
            entity.Property(e => e.SexDicomStationAetitle)
                .HasMaxLength(40)
                .IsUnicode(false)
                .HasColumnName("sex_dicom_station_aetitle");
            entity.Property(e => e.SexIndBloqVesperaFeriado)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("sex_ind_bloq_vespera_feriado");
            // The database default "S" applies only when EF Core omits the column on insert. EF
            // Core does that only when the property holds the CLR default, which is null for a
            // string.
            entity.Property(e => e.SexIndRealiza)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("S")
                .HasColumnName("sex_ind_realiza");
            // Default "N", with the same rule as sex_ind_realiza. A null property on insert gets
            // "N" from the database.
            entity.Property(e => e.SexIndTerc)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("sex_ind_terc");
            // Default "S", so a new row gets "S" here unless a value is set.
            entity.Property(e => e.SexIndTercViaWs)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("S")
                .HasColumnName("sex_ind_terc_via_ws");
            // decimal(10, 2) keeps two decimal places. A value like 2.555 is rounded or rejected
            // by the database, not stored exactly.
            entity.Property(e => e.SexIssAliq)
                .HasColumnType("decimal(10, 2)")
                .HasColumnName("sex_iss_aliq");
            entity.Property(e => e.SexPsvAuxDefault).HasColumnName("sex_psv_aux_default");
            entity.Property(e => e.SexPsvExeDefault).HasColumnName("sex_psv_exe_default");
            entity.Property(e => e.SexStrCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("sex_str_cod");
            entity.Property(e => e.SexTercEmpCod).HasColumnName("sex_terc_emp_cod");
        });
    }
}
