/*
 * Maps AgendamentoPaciente onto the agendamento_paciente table with the same pattern as the other
 * entity configurations: two ConfigureAgendamentoPaciente overloads feed one Configure method, and
 * the parameterless overload passes "image". Properties given only a column name take EF Core's
 * default type mapping for their CLR type.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class AgendamentoPacienteModelBuilderExtensions
    {
        public static void ConfigureAgendamentoPaciente(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureAgendamentoPaciente(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<AgendamentoPaciente>(entity =>
            {
                // The key is the single AgendamentoPId column, and its constraint is named
                // agendamento_paciente_pk instead of taking the generated name.
                entity.HasKey(e => e.AgendamentoPId)
                    .HasName("agendamento_paciente_pk");

                entity.ToTable("agendamento_paciente");

                entity.Property(e => e.AgendamentoPId)
                    .HasColumnName("agendamento_p_id");

                entity.Property(e => e.AgendamentoPAgendamentoId)
                    .HasColumnName("agendamento_p_agendamento_id");

                entity.Property(e => e.AgendamentoPHorarioId).HasColumnName("agendamento_p_horario_id");

                entity.Property(e => e.AgendamentoPPacReg).HasColumnName("agendamento_p_pac_reg");

                // Both time bounds of the entry are stored as datetime rather than EF Core's
                // default date type, so they match the datetime columns used elsewhere.
                entity.Property(e => e.AgendamentoPHoraInicial).HasColumnName("agendamento_p_hora_inicial").HasColumnType("datetime");

                entity.Property(e => e.AgendamentoPHoraFinal).HasColumnName("agendamento_p_hora_final").HasColumnType("datetime");

                // A one-character, non-Unicode, fixed-length column.
                entity.Property(e => e.AgendamentoPExtra).HasColumnName("agendamento_p_extra").HasMaxLength(1).IsUnicode(false).IsFixedLength();
            });
        }
    }
}
