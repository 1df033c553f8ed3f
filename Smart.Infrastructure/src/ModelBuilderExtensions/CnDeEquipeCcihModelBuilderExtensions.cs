/*
 * Maps CnDeEquipeCcih as a keyless EF Core entity over table CN_DE_EQUIPE_CCIH. It names eleven
 * columns explicitly: centre and location codes, name, number, code, type, team, the POSTOFIXO
 * flag, an ATIVO_INATIVO_ALL column, and a pair of history start and end columns.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class CnDeEquipeCcihModelBuilderExtensions
{
    public static void ConfigureCnDeEquipeCcih(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<CnDeEquipeCcih>(entity =>
        {
            // Keyless, so rows come back untracked and EF cannot update or delete them.
            entity.HasNoKey();
            entity.Property(e => e.CndeqCentroCod).HasColumnName("CNDEQ_CENTRO_COD");
            entity.Property(e => e.CndeqLocCod).HasColumnName("CNDEQ_LOC_COD");
            entity.Property(e => e.CndeqNome).HasColumnName("CNDEQ_NOME");
            entity.Property(e => e.CndeqNum).HasColumnName("CNDEQ_NUM");
            entity.Property(e => e.CndeqCod).HasColumnName("CNDEQ_COD");
            entity.Property(e => e.CndeqTipo).HasColumnName("CNDEQ_TIPO");
            entity.Property(e => e.CndeqEquipe).HasColumnName("CNDEQ_EQUIPE");
            entity.Property(e => e.CndeqPostofixo).HasColumnName("CNDEQ_POSTOFIXO");
            entity.Property(e => e.CndeqAtivoInativoAll).HasColumnName("CNDEQ_ATIVO_INATIVO_ALL");
            // The two history columns are mapped side by side; a rename must keep the _FIM suffix
            // on the end column only.
            entity.Property(e => e.CndeqHistoricoData).HasColumnName("CNDEQ_HISTORICO_DATA");
            entity.Property(e => e.CndeqHistoricoDataFim).HasColumnName("CNDEQ_HISTORICO_DATA_FIM");

            entity.ToTable("CN_DE_EQUIPE_CCIH");
        });
    }
}
