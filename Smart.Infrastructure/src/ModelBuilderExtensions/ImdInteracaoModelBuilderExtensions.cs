/*
 * Maps ImdInteracao onto table IMD_INTERACAO as a keyless, read-only entity with fifteen
 * explicitly named columns. ConfigureImdInteracao calls Configure with a fixed string. Configure
 * registers the table, the missing key and each property-to-column binding on the ModelBuilder it
 * is given, so it must run while the model is being built.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class ImdInteracaoModelBuilderExtensions
{
    public static void ConfigureImdInteracao(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<ImdInteracao>(entity =>
        {
            // Without a key, each query result row becomes an untracked object, and SaveChanges
            // ignores any edits made to it.
            entity.HasNoKey();
            // The first three columns carry BUL_ and PAT_ prefixes instead of IMD_, so they must
            // be written verbatim and not derived from the table prefix.
            entity.Property(e => e.BulNomeInteracao).HasColumnName("BUL_NOME_INTERACAO");
            entity.Property(e => e.PatNomeOrig).HasColumnName("PAT_NOME_ORIG");
            entity.Property(e => e.PatNomeInteracao).HasColumnName("PAT_NOME_INTERACAO");
            entity.Property(e => e.ImdTipo).HasColumnName("IMD_TIPO");
            entity.Property(e => e.ImdObs).HasColumnName("IMD_OBS");
            entity.Property(e => e.ImdGrauRisco).HasColumnName("IMD_GRAU_RISCO");
            entity.Property(e => e.ImdAcaoRisco).HasColumnName("IMD_ACAO_RISCO");
            // The columns numbered 1 to 4, here and in the IMD_OBS_BUL_INT group below, are mapped
            // one per property. EF Core gives no collection mapping for numbered columns, so each
            // one needs its own line.
            entity.Property(e => e.ImdBulInt1).HasColumnName("IMD_BUL_INT1");
            entity.Property(e => e.ImdBulInt2).HasColumnName("IMD_BUL_INT2");
            entity.Property(e => e.ImdBulInt3).HasColumnName("IMD_BUL_INT3");
            entity.Property(e => e.ImdBulInt4).HasColumnName("IMD_BUL_INT4");
            entity.Property(e => e.ImdObsBulInt1).HasColumnName("IMD_OBS_BUL_INT1");
            entity.Property(e => e.ImdObsBulInt2).HasColumnName("IMD_OBS_BUL_INT2");
            entity.Property(e => e.ImdObsBulInt3).HasColumnName("IMD_OBS_BUL_INT3");
            entity.Property(e => e.ImdObsBulInt4).HasColumnName("IMD_OBS_BUL_INT4");

            entity.ToTable("IMD_INTERACAO");
        });
    }
}
