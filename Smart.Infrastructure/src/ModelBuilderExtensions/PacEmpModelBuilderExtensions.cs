/*
 * Maps the PacEmp entity to the pac_emp table through Entity Framework Core, setting its composite
 * key, column names and column types. Both ConfigurePacEmp overloads forward to Configure.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class PacEmpModelBuilderExtensions
{
    /// <summary>
    /// Supplies "image" as tipoBinario and delegates to Configure.
    /// </summary>
    public static void ConfigurePacEmp(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigurePacEmp(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<PacEmp>(entity =>
        {
            // Each row is identified by the pair of PacEPacReg and PacEEmpCod together. The key
            // constraint is named pac_emp_pk.
            entity.HasKey(e => new { e.PacEPacReg, e.PacEEmpCod }).HasName("pac_emp_pk");

            entity.ToTable("pac_emp");

            entity.Property(e => e.PacEPacReg).HasColumnName("pac_e_pac_reg");

            entity.Property(e => e.PacEEmpCod).HasColumnName("pac_e_emp_cod");

            entity.Property(e => e.PacEDtreg)
                .HasColumnType("datetime")
                .HasColumnName("pac_e_dtreg");

            // Stored as exactly one non-Unicode, fixed-length character.
            entity.Property(e => e.PacEIndDelLogica)
                .IsUnicode(false)
                .IsFixedLength()
                .HasMaxLength(1)
                .HasColumnName("pac_e_ind_del_logica");
        });
    }
}
