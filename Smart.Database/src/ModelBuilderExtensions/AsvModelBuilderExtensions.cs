/*
 * Maps the Asv entity onto the "asv" table for Entity Framework Core. Both ConfigureAsv overloads
 * hand off to Configure, which sets the key, the table name and each property's column name,
 * length and type through the fluent API. The parameterless overload supplies "image" as the
 * binary type argument.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class AsvModelBuilderExtensions
    {
        public static void ConfigureAsv(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureAsv(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Asv>(entity =>
            {
                // Naming the key constraint asv_pk replaces EF Core's default PK_ name in the
                // model.
                entity.HasKey(e => e.AsvId)
                    .HasName("asv_pk");

                entity.ToTable("asv");

                // EF will not expect asv_id to be database-generated, so each new Asv must carry
                // its AsvId before it is saved.
                entity.Property(e => e.AsvId)
                    .ValueGeneratedNever()
                    .HasColumnName("asv_id");

                // HasMaxLength(255) with IsUnicode(false) gives a non-Unicode column capped at 255
                // characters.
                entity.Property(e => e.AsvHost)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("asv_host");

                entity.Property(e => e.AsvIdExterno).HasColumnName("asv_id_externo");

                entity.Property(e => e.AsvPacReg).HasColumnName("asv_pac_reg");

                // The column type is pinned to datetime instead of being left to the provider's
                // default date mapping.
                entity.Property(e => e.AsvPatientPreRoom)
                    .HasColumnType("datetime")
                    .HasColumnName("asv_patient_pre_room");

                entity.Property(e => e.AsvPsvCod).HasColumnName("asv_psv_cod");

                entity.Property(e => e.AsvRoom)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("asv_room");

                // Both token columns allow 1000 non-Unicode characters, four times the host and
                // room limit.
                entity.Property(e => e.AsvTokenDoctor)
                    .HasMaxLength(1000)
                    .IsUnicode(false)
                    .HasColumnName("asv_token_doctor");

                entity.Property(e => e.AsvTokenPatient)
                    .HasMaxLength(1000)
                    .IsUnicode(false)
                    .HasColumnName("asv_token_patient");
            });
        }
    }
}
