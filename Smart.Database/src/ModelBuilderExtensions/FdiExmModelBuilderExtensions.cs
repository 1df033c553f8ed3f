using Microsoft.EntityFrameworkCore;

namespace Smart.Database.ModelBuilderExtensions;

/// <summary>
/// Classe de extensão para configuração da entidade FdiExm via Fluent API do EF Core.
/// </summary>
public static class FdiExmModelBuilderExtensions
{
    /// <summary>
    /// Configura a entidade FdiExm no ModelBuilder.
    /// </summary>
    public static void ConfigureFdiExm(this ModelBuilder modelBuilder)
    {
        // "image" is only forwarded; Configure does not use tipoBinario.
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Configura a entidade FdiExm no ModelBuilder com tipo binário personalizado.
    /// </summary>
    public static void ConfigureFdiExm(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Método de configuração da entidade FdiExm.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Models.FdiExm>(entity =>
        {
            // The composite key (FDI_FDL_ID, FDI_EXM_COD) allows each exam only once per form
            // definition, so a duplicate pair is rejected on insert.
            entity.HasKey(e => new { e.FdiFdlId, e.FdiExmCod }).HasName("fdi_exm_pk");

            entity.ToTable("FDI_EXM");

            entity.Property(e => e.FdiFdlId).HasColumnName("FDI_FDL_ID");
            // Must stay numeric(6, 0) to match EXS_EXM_COD in the EXS mapping.
            entity.Property(e => e.FdiExmCod)
                .HasColumnName("FDI_EXM_COD")
                .HasColumnType("numeric(6, 0)");
            // char(1), fixed length and non-Unicode, like the single-character flags in EXS.
            entity.Property(e => e.FdiPedInterno)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("FDI_PED_INTERNO");
            // char(5) is padded, so a shorter code comes back followed by spaces.
            entity.Property(e => e.FdiTapCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("FDI_TAP_COD");
        });
    }
}
