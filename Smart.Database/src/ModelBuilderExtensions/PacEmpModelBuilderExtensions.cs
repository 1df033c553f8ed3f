/*
 * Maps the PacEmp entity onto the pac_emp table for Entity Framework Core, with a two-column
 * primary key, column names and column types. Both ConfigurePacEmp overloads hand off to
 * Configure, which should run while the model is being built.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class PacEmpModelBuilderExtensions
    {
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
                // A row is identified by the pair of values, so one PacEPacReg may appear many
                // times with different PacEEmpCod values.
                entity.HasKey(e=>new {e.PacEPacReg, e.PacEEmpCod}).HasName("pac_emp_pk");

                entity.ToTable("pac_emp");

                entity.Property(e => e.PacEPacReg).HasColumnName("pac_e_pac_reg");
                entity.Property(e => e.PacEEmpCod).HasColumnName("pac_e_emp_cod");
                entity.Property(e => e.PacEDtreg).HasColumnType("datetime")
                    .HasColumnName("pac_e_dtreg");

                // Non-Unicode, fixed length and max length 1 together give a single-byte
                // one-character column, such as char(1) on SQL Server.
                entity.Property(e => e.PacEIndDelLogica).IsUnicode(false).IsFixedLength()
                    .HasMaxLength(1)
                    .HasColumnName("pac_e_ind_del_logica");
            });
        }
    }
}
