/*
 * Maps Cep as a keyless EF Core entity over table CEP, with seven explicit columns covering the
 * number, PSV, CIR and PAC_REG codes, two date-times and the CC status.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class CepModelBuilderExtensions
{
    public static void ConfigureCep(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Cep>(entity =>
        {
            // No key, so EF queries these rows untracked and SaveChanges cannot write them.
            entity.HasNoKey();
            entity.Property(e => e.CepDthrFim).HasColumnName("CEP_DTHR_FIM");
            // The property CepStatusCC maps to CEP_STATUS_CC; the upper-case CC in the property
            // name stays a separate word in the column.
            entity.Property(e => e.CepStatusCC).HasColumnName("CEP_STATUS_CC");
            entity.Property(e => e.CepNum).HasColumnName("CEP_NUM");
            entity.Property(e => e.CepPsvCod).HasColumnName("CEP_PSV_COD");
            entity.Property(e => e.CepCirCod).HasColumnName("CEP_CIR_COD");
            entity.Property(e => e.CepPacReg).HasColumnName("CEP_PAC_REG");
            entity.Property(e => e.CepDthrCir).HasColumnName("CEP_DTHR_CIR");

            entity.ToTable("CEP");
        });
    }
}
