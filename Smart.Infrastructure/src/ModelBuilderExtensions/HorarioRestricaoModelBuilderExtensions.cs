/*
 * Maps HorarioRestricao to the horario_restricao table with a four-part primary key. Its text and
 * date columns get SQL types written out directly through HasColumnType. Because the char types
 * are spelled out, the column types do not depend on the provider deriving them from a length.
 * Both ConfigureHorarioRestricao overloads forward to Configure.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class HorarioRestricaoModelBuilderExtensions
{
    public static void ConfigureHorarioRestricao(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }
    
    public static void ConfigureHorarioRestricao(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<HorarioRestricao>(entity =>
        {
            // The key spans four columns. The same HorarioRestricaoId can appear on several rows
            // as long as the horario id, start time or origin differs. For example, id 1 with two
            // different origin values makes two distinct rows.
            entity.HasKey(x => new
            {
                x.HorarioRestricaoId,
                x.HorarioRestricaoHorarioId,
                x.HorarioRestricaoHoraInicial,
                x.HorarioRestricaoOrigem
            }).HasName("horario_restricao_pk");

            entity.ToTable("horario_restricao");

            entity.Property(x => x.HorarioRestricaoId).IsRequired().HasColumnName("horario_restricao_id");

            entity.Property(x => x.HorarioRestricaoHorarioId).IsRequired().HasColumnName("horario_restricao_horario_id");

            // This column is part of the key, so its stored form counts for identity. A char(5)
            // value shorter than five characters is kept with trailing spaces.
            entity
                .Property(x => x.HorarioRestricaoHoraInicial)
                .HasColumnType("char(5)")
                .HasColumnName("horario_restricao_hora_inicial")
                .IsFixedLength()
                .IsRequired();

            entity
                .Property(x => x.HorarioRestricaoOrigem)
                .HasColumnType("char(1)")
                .HasColumnName("horario_restricao_origem")
                .IsFixedLength()
                .IsRequired();

            // The registering login and time are both required, so a row cannot be saved without
            // recording who created it and when.
            entity
                .Property(x => x.HorarioRestricaooUsrLogin)
                .HasColumnType("char(10)")
                .HasColumnName("horario_restricaoo_usr_login")
                .IsFixedLength()
                .IsRequired();

            entity
                .Property(x => x.HorarioRestricaoDthr)
                .HasColumnType("datetime")
                .HasColumnName("horario_restricao_dthr")
                .IsRequired();

            // The cancellation columns have no IsRequired, so they can hold null on a row that has
            // no cancellation.
            entity
                .Property(x => x.HorarioRestricaoDthrCanc)
                .HasColumnType("datetime")
                .HasColumnName("horario_restricao_dthr_canc");

            entity
                .Property(x => x.HorarioRestricaoUsrLoginCanc)
                .HasColumnType("char(10)")
                .HasColumnName("horario_restricao_usr_login_canc")
                .IsFixedLength();

            // The column is declared as char(255), so a reason shorter than 255 characters is
            // padded by the database when stored.
            entity
                .Property(x => x.HorarioRestricaoMotivoCanc)
                .HasColumnType("char(255)")
                .HasColumnName("horario_restricao_motivo_canc")
                .IsFixedLength(false);
        });
    }
}
