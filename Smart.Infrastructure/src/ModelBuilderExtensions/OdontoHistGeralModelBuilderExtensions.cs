/*
 * Maps OdontoHistGeral onto table ODONTO_HIST_GERAL as a keyless entity with six columns that do
 * not share the table's prefix. ConfigureOdontoHistGeral calls Configure with a fixed string.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class OdontoHistGeralModelBuilderExtensions
{
    public static void ConfigureOdontoHistGeral(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<OdontoHistGeral>(entity =>
        {
            // Keyless, so rows are read untracked and cannot be written back through SaveChanges.
            entity.HasNoKey();
            // DATA_INS and USER_NAME_INS have no common prefix with the other columns. Each string
            // binds to its property exactly as written.
            entity.Property(e => e.DataIns).HasColumnName("DATA_INS");
            entity.Property(e => e.UserNameIns).HasColumnName("USER_NAME_INS");
            entity.Property(e => e.OdontoNome).HasColumnName("ODONTO_NOME");
            entity.Property(e => e.OdontogramaCod).HasColumnName("ODONTOGRAMA_COD");
            entity.Property(e => e.PacReg).HasColumnName("PAC_REG");
            entity.Property(e => e.TipoOdon).HasColumnName("TIPO_ODON");

            entity.ToTable("ODONTO_HIST_GERAL");
        });
    }
}
