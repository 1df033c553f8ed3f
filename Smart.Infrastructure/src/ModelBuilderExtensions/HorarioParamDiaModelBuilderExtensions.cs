/*
 * Maps HorarioParamDia to the horario_param_dia table, giving each descriptively named property a
 * column with the horario_p_dia_ prefix. Several columns are marked required. The login and
 * cancellation-reason columns are fixed length. Both ConfigureHorarioParamDia overloads delegate
 * to Configure, and the parameterless one passes "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class HorarioParamDiaModelBuilderExtensions
{
    public static void ConfigureHorarioParamDia(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }
    
    public static void ConfigureHorarioParamDia(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<HorarioParamDia>(entity =>
        {
            // Calling ToTable before HasKey makes no difference, since the fluent calls inside the
            // lambda can come in any order.
            entity.ToTable("horario_param_dia");

            entity.HasKey(e => e.Id).HasName("horario_p_dia_pk");

            // IsRequired makes the column NOT NULL in the schema. For a value-type property, that
            // is already the default.
            entity.Property(e => e.Id).IsRequired().HasColumnName("horario_p_dia_id");

            entity.Property(e => e.CodigoPrestador).IsRequired().HasColumnName("horario_p_dia_psv_cod");

            entity.Property(e => e.DiaSemana).IsRequired().HasColumnName("horario_p_dia_dia");

            entity.Property(e => e.CodigoParadaObrigatoria).HasColumnName("horario_p_dia_parada_obrig");

            // There is no IsUnicode(false) here, so on SQL Server the login maps to nchar(10)
            // rather than char(10). A shorter login is padded with spaces.
            entity
                .Property(e => e.UsuarioLogin)
                .HasMaxLength(10)
                .IsFixedLength()
                .HasColumnName("horario_p_dia_usr_login");

            entity.Property(e => e.DataHora).IsRequired().HasColumnName("horario_p_dia_dthr");

            entity.Property(e => e.QuantidadeVagasExtras).IsRequired().HasColumnName("horario_p_dia_qtd_extras");

            entity.Property(e => e.DataHoraCancelamento).HasColumnName("horario_p_dia_dthr_canc");

            entity
                .Property(e => e.UsuarioLoginCancelamento)
                .HasMaxLength(10)
                .IsFixedLength()
                .HasColumnName("horario_p_dia_usr_login_canc");

            // Being fixed length, a cancellation reason is padded to 255 characters when stored,
            // so code reading it back may need to trim it.
            entity
                .Property(e => e.MotivoCancelamento)
                .HasMaxLength(255)
                .IsFixedLength()
                .HasColumnName("horario_p_dia_motivo_canc");
        });
    }
}
