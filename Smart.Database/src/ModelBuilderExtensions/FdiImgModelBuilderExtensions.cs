using Microsoft.EntityFrameworkCore;

namespace Smart.Database.ModelBuilderExtensions;

/// <summary>
/// Classe de extensão para configuração da entidade FdiImg via Fluent API do EF Core.
/// </summary>
public static class FdiImgModelBuilderExtensions
{
    /// <summary>
    /// Configura a entidade FdiImg no ModelBuilder.
    /// </summary>
    public static void ConfigureFdiImg(this ModelBuilder modelBuilder)
    {
        // "image" is only forwarded; Configure does not use tipoBinario.
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Configura a entidade FdiImg no ModelBuilder com tipo binário personalizado.
    /// </summary>
    public static void ConfigureFdiImg(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Método de configuração da entidade FdiImg.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Models.FdiImg>(entity =>
        {
            // The key covers all three mapped columns, so a row is identified only by the full
            // combination, and a repeated triple is rejected.
            entity.HasKey(e => new { e.FdiImgFdlId, e.FdiImgImgCod, e.FdiImgPsvCod }).HasName("fdi_img_pk");

            entity.ToTable("FDI_IMG");

            entity.Property(e => e.FdiImgFdlId).HasColumnName("FDI_IMG_FDL_ID");
            // numeric(8, 0) allows image codes of up to eight whole digits, so 100000000
            // overflows.
            entity.Property(e => e.FdiImgImgCod)
                .HasColumnName("FDI_IMG_IMG_COD")
                .HasColumnType("numeric(8, 0)");
            entity.Property(e => e.FdiImgPsvCod).HasColumnName("FDI_IMG_PSV_COD");
        });
    }
}
