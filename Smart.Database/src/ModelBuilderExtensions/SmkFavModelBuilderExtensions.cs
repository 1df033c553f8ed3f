using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

/// <summary>
/// Extensões para configurar SmkFav no ModelBuilder.
/// </summary>
public static class SmkFavModelBuilderExtensions
{
    /// <summary>
    /// Configura o mapeamento de SmkFav com tipo padrão (image).
    /// </summary>
    /// <param name="modelBuilder">Instância do ModelBuilder.</param>
    public static void ConfigureSmkFav(this ModelBuilder modelBuilder)
    {
        // The no-argument overload passes "image" as the binary column type.
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Configura o mapeamento de SmkFav.
    /// </summary>
    /// <param name="modelBuilder">Instância do ModelBuilder.</param>
    /// <param name="tipoBinario">Tipo para campos binários (ex: "image" para SQL Server, "bytea" para PostgreSQL).</param>
    public static void ConfigureSmkFav(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Método que realmente aplica as configurações de mapeamento de SmkFav.
    /// </summary>
    /// <param name="modelBuilder">Instância do ModelBuilder.</param>
    /// <param name="tipoBinario">Tipo para campos binários (ex: "image" para SQL Server, "bytea" para PostgreSQL).</param>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<SmkFav>(entity =>
        {
            // One row per user login, service type and code. Adding the same favourite twice
            // violates smk_fav_pk.
            entity.HasKey(e => new { e.SmkFavUsrLogin, e.SmkFavSmkTipo, e.SmkFavSmkCod }).HasName("smk_fav_pk");

            // The table and column names are uppercase, unlike the other tables here. They must
            // match exactly on databases with case-sensitive identifiers.
            entity.ToTable("SMK_FAV");

            // Fixed char(10) login. Shorter logins read back right-padded with spaces.
            entity.Property(e => e.SmkFavUsrLogin)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("SMK_FAV_USR_LOGIN");
            entity.Property(e => e.SmkFavSmkTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("SMK_FAV_SMK_TIPO");
            // Fixed char(8) service code. It is padded on read, so trim before comparing.
            entity.Property(e => e.SmkFavSmkCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("SMK_FAV_SMK_COD");
        });
    }
}
