/*
 * Registers AgendaEtapa as a keyless EF Core entity read from AGENDA_ETAPA, mapping its single
 * property to AGM_ETP_COD.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class AgendaEtapaModelBuilderExtensions
{
    public static void ConfigureAgendaEtapa(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<AgendaEtapa>(entity =>
        {
            // With no key, EF never tracks these rows and SaveChanges cannot insert, update or
            // delete them.
            entity.HasNoKey();
            entity.Property(e => e.Agm_etp_cod).HasColumnName("AGM_ETP_COD");

            entity.ToTable("AGENDA_ETAPA");
        });
    }
}
