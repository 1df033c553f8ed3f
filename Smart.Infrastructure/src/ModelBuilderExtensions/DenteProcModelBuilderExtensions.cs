/*
 * Maps DenteProc as a keyless EF Core entity over table DENTE_PROC, with columns PROCED_TIPO_COD,
 * FACE_COD and DENTE_COD.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class DenteProcModelBuilderExtensions
{
    public static void ConfigureDenteProc(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<DenteProc>(entity =>
        {
            // Without a key, duplicate rows are allowed through and EF cannot write to the table.
            entity.HasNoKey();
            entity.Property(e => e.ProcedTipoCod).HasColumnName("PROCED_TIPO_COD");
            entity.Property(e => e.FaceCod).HasColumnName("FACE_COD");
            entity.Property(e => e.DenteCod).HasColumnName("DENTE_COD");

            entity.ToTable("DENTE_PROC");
        });
    }
}
