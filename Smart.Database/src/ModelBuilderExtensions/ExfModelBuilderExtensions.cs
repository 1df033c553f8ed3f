using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;
/// <summary>
/// Extensão para Model pepApi - Exame Checkup por Faixa Etária (EXF)
/// </summary>
public static class ExfModelBuilderExtensions
{

    #region ModelCreating  

    /// <summary>
    /// Chamar aqui na onModelCreating no DbContext para ativar extensions
    /// </summary>
    /// <param name="modelBuilder"></param>
    public static void ConfigureExf(this ModelBuilder modelBuilder)
    {
        // Passes "image", which Configure never reads; both overloads give the same mapping.
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Chamar aqui na onModelCreating no DbContext para ativar extensions
    /// </summary>
    /// <param name="modelBuilder"></param>
    /// <param name="tipoBinario"></param>
    public static void ConfigureExf(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }


    /// <summary>
    /// Fluent API para Models - Exame Checkup por Faixa Etária (Exf)
    /// </summary>
    /// <param name="modelBuilder"></param>
    /// <param name="tipoBinario">Para o tipo da coluna binária: image, blob ou longblob</param>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Exf>(entity =>
        {
            // Composite key: an exam code can appear only once for each ExfPsvCod value.
            entity.HasKey(e => new { e.ExfPsvCod, e.ExfExmCod })
                .HasName("exf_pk");

            entity.ToTable("EXF");

            entity.Property(e => e.ExfPsvCod).HasColumnName("EXF_PSV_COD");

            // numeric(6, 0) allows whole codes up to 999999; ExfPsvCod takes its column type from
            // the property type instead.
            entity.Property(e => e.ExfExmCod)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("EXF_EXM_COD");
        });

    }

    #endregion
}
