/*
 * Maps Agr to table AGR with a composite key and gives each of its fifteen properties an explicit
 * upper-case column name.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class AgrModelBuilderExtensions
{
    /// <summary>
    /// Entry point for model setup; it passes "image" as tipoBinario to Configure.
    /// </summary>
    public static void ConfigureAgr(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Agr>(entity =>
        {
            // The key is the pair (AgrTipo, AgrCod) in that order, so Find takes the type first
            // and then the code, and the same AgrCod may repeat under different AgrTipo values.
            entity.HasKey(e => new { e.AgrTipo, e.AgrCod });
            entity.Property(e => e.AgrNome).HasColumnName("AGR_NOME");
            entity.Property(e => e.AgrMed).HasColumnName("AGR_MED");
            entity.Property(e => e.AgrCrtl).HasColumnName("AGR_CRTL");
            entity.Property(e => e.AgrDose).HasColumnName("AGR_DOSE");
            entity.Property(e => e.AgrVia).HasColumnName("AGR_VIA");
            entity.Property(e => e.AgrFreq).HasColumnName("AGR_FREQ");
            entity.Property(e => e.AgrDur).HasColumnName("AGR_DUR");
            entity.Property(e => e.AgrTesq).HasColumnName("AGR_TESQ");
            entity.Property(e => e.AgrRat).HasColumnName("AGR_RAT");
            entity.Property(e => e.AgrForma).HasColumnName("AGR_FORMA");
            entity.Property(e => e.AgrVelin).HasColumnName("AGR_VELIN");
            entity.Property(e => e.AgrDiluente).HasColumnName("AGR_DILUENTE");
            entity.Property(e => e.AgrVolume).HasColumnName("AGR_VOLUME");
            // The key columns are mapped last, which makes no difference: EF applies all Property
            // calls before the model is built.
            entity.Property(e => e.AgrCod).HasColumnName("AGR_COD");
            entity.Property(e => e.AgrTipo).HasColumnName("AGR_TIPO");

            entity.ToTable("AGR");
        });
    }
}
