/*
 * Maps the Horario entity to the horario table with a single primary key and lower-case column
 * names. The text columns are fixed length and non-Unicode. Both ConfigureHorario overloads
 * forward to Configure, and the parameterless one passes "image". No column here takes a binary
 * type. Besides the schedule fields, the mapping carries audit columns for the login and time of
 * registration, and a group of cancellation columns.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class HorarioModelBuilderExtensions
{
    public static void ConfigureHorario(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }
    
    public static void ConfigureHorario(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Horario>(entity =>
        {
            // HasName gives the primary key constraint the name horario_pk in the schema. That
            // name is what migrations create and what must match an existing database.
            entity.HasKey(e => e.HorarioId).HasName("horario_pk");

            entity.ToTable("horario");

            entity.Property(e => e.HorarioId).HasColumnName("horario_id");
            entity.Property(e => e.HorarioPsvCod).HasColumnName("horario_psv_cod");
            // IsFixedLength with IsUnicode(false) produces a char column of the given length
            // instead of varchar or nchar on SQL Server. With length 1, the column holds exactly
            // one character.
            entity
                .Property(e => e.HorarioCtfTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("horario_ctf_tipo");
            entity
                .Property(e => e.HorarioCtf)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("horario_ctf");
            entity
                .Property(e => e.HorarioLoc)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("horario_loc");
            entity.Property(e => e.HorarioDia).HasColumnName("horario_dia");
            // Start and end times are five fixed characters each. A shorter value comes back
            // padded with trailing spaces, which string comparisons in code may need to trim.
            entity
                .Property(e => e.HorarioHoraInicial)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("horario_hora_inicial");
            entity
                .Property(e => e.HorarioHoraFinal)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("horario_hora_final");
            entity.Property(e => e.HorarioIntervalo).HasColumnName("horario_intervalo");
            entity.Property(e => e.HorarioQtdVagas).HasColumnName("horario_qtd_vagas");
            entity.Property(e => e.HorarioQtdExtras).HasColumnName("horario_qtd_extras");
            entity
                .Property(e => e.HorarioUsrLogin)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("horario_usr_login");
            // The type is pinned to datetime instead of the provider's default for DateTime
            // properties, which on SQL Server is datetime2. Stored values therefore keep
            // datetime's coarser precision.
            entity.Property(e => e.HorarioDthr).HasColumnType("datetime").HasColumnName("horario_dthr");
            entity
                .Property(e => e.HorarioDthrInicio)
                .HasColumnType("datetime")
                .HasColumnName("horario_dthr_inicio");
            entity
                .Property(e => e.HorarioDthrFinal)
                .HasColumnType("datetime")
                .HasColumnName("horario_dthr_final");
            // The cancellation columns carry no IsRequired. If their properties are nullable, a
            // row without a cancellation can leave them null.
            entity
                .Property(e => e.HorarioDthrCanc)
                .HasColumnType("datetime")
                .HasColumnName("horario_dthr_canc");
            entity
                .Property(e => e.HorarioUsrLoginCanc)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("horario_usr_login_canc");
            // Unlike the other text columns, the reason is variable length, up to 255 characters.
            // It is stored without trailing padding.
            entity
                .Property(e => e.HorarioMotivoCanc)
                .HasMaxLength(255)
                .IsUnicode(false)
                .IsFixedLength(false)
                .HasColumnName("horario_motivo_canc");
        });
    }
}
