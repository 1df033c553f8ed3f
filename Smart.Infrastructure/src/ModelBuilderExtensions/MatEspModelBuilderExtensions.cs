/*
 * Maps MatEsp onto table MAT_ESP as a keyless entity. Its two columns use the MAT_ prefix, not
 * MAT_ESP_. ConfigureMatEsp forwards to Configure.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class MatEspModelBuilderExtensions
{
    public static void ConfigureMatEsp(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<MatEsp>(entity =>
        {
            entity.HasNoKey();
            // Any property not listed keeps its conventional column name, which is the property's
            // own name.
            entity.Property(e => e.MatCod).HasColumnName("MAT_COD");
            entity.Property(e => e.MatDescricao).HasColumnName("MAT_DESCRICAO");

            entity.ToTable("MAT_ESP");
        });
    }
}
