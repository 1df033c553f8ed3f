/*
 * Maps the Agendamento entity onto the agendamento table through the EF Core fluent API, setting
 * the table name, the primary key constraint name, column names and column types and lengths. Both
 * ConfigureAgendamento overloads hand off to one Configure method, and the parameterless overload
 * supplies "image" as tipoBinario.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class AgendamentoModelBuilderExtensions
    {
        public static void ConfigureAgendamento(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureAgendamento(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        /// <summary>
        /// The overloads call this unqualified, so it binds to this class's own method. Sibling
        /// classes in the namespace declare an extension with the same signature, so an
        /// extension-form call from outside would be ambiguous.
        /// </summary>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Agendamento>(entity =>
            {
                entity.HasKey(e => e.AgendamentoId)
                    .HasName("agendamento_pk");

                entity.ToTable("agendamento");

                entity.Property(e => e.AgendamentoId)
                    .HasColumnName("agendamento_id");

                entity.Property(e => e.AgendamentoDthr)
                    .HasColumnName("agendamento_dthr")
                    .HasColumnType("datetime");

                // Fixed-length and non-Unicode with 10 characters, so a shorter login is padded to
                // 10 by the database.
                entity.Property(e => e.AgendamentoUsrLogin)
                    .HasColumnName("agendamento_usr_login")
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength();

                // Variable-length, at most 6 non-Unicode characters, so no padding is added.
                entity.Property(e => e.AgendamentoToken)
                    .HasColumnName("agendamento_token")
                    .HasMaxLength(6)
                    .IsUnicode(false);

                entity.Property(e => e.AgendamentoOrigem)
                    .HasColumnName("agendamento_origem")
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength();
            });
        }
    }
}
