/*
 * Maps LabUsi onto the lab_usi table as a keyless entity with five explicitly named columns.
 * Because HasNoKey is used, EF Core can query these rows but does not track, insert, update or
 * delete them.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class LabUsiModelBuilderExtensions
{
    public static void ConfigureLabUsi(this ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<LabUsi>(entity =>
        {
            entity.HasNoKey().ToTable("lab_usi");
            entity.Property(e => e.LabUsiEmpCod).HasColumnName("lab_usi_emp_cod");
            entity.Property(e => e.LabUsiTipo).HasColumnName("lab_usi_tipo");
            entity.Property(e => e.LabUsiCodN).HasColumnName("lab_usi_cod_n");
            entity.Property(e => e.LabUsiLogin).HasColumnName("lab_usi_login");
            entity.Property(e => e.LabUsiSenha).HasColumnName("lab_usi_senha");
        });
    }
}
