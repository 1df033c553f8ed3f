/*
 * Maps the AgendamentoItem entity to the agendamento_item table in Entity Framework Core, using a
 * single-column key and fixed-width non-Unicode codes and flags. Both ConfigureAgendamentoItem
 * overloads route into one Configure method, and the parameterless one passes "image" for
 * tipoBinario.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class AgendamentoItemModelBuilderExtensions
{
    /// <summary>
    /// Same result as calling the two-argument overload with "image".
    /// </summary>
    public static void ConfigureAgendamentoItem(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureAgendamentoItem(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<AgendamentoItem>(entity =>
        {
            // A single surrogate key, unlike the five-part composite key on the AGD mapping.
            entity.HasKey(e => e.AgendamentoIId).HasName("agendamento_item_pk");

            entity.ToTable("agendamento_item");

            entity.Property(e => e.AgendamentoIId).HasColumnName("agendamento_i_id");
            entity.Property(e => e.AgendamentoIAgendamentoPId).HasColumnName("agendamento_i_agendamento_p_id");
            entity.Property(e => e.AgendamentoISmkTipo)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("agendamento_i_smk_tipo");
            // Fixed width of 8, so shorter codes are stored and read back padded with spaces to 8
            // characters.
            entity.Property(e => e.AgendamentoISmkCod)
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("agendamento_i_smk_cod");
            entity.Property(e => e.AgendamentoIStatus)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("agendamento_i_status");
            entity.Property(e => e.AgendamentoICnvCod)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("agendamento_i_cnv_cod");
            entity.Property(e => e.AgendamentoITeleconsulta)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("agendamento_i_teleconsulta");
            entity.Property(e => e.AgendamentoIUsrLoginCanc)
                .IsFixedLength()
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("agendamento_i_usr_login_canc");
            // Stored as datetime; together with the login and reason columns it records who
            // cancelled the item and when.
            entity.Property(e => e.AgendamentoIDthrCanc)
                .HasColumnType("datetime")
                .HasColumnName("agendamento_i_dthr_canc");
            // Because this column is fixed-length, a short cancellation reason is padded to 255
            // characters, so callers comparing or displaying it may need to trim.
            entity.Property(e => e.AgendamentoIMotivoCanc)
                .IsFixedLength()
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("agendamento_i_motivo_canc");
        });
    }
}
