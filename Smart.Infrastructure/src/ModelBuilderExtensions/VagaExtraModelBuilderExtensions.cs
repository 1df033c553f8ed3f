/*
 * Maps the VagaExtra entity onto the vaga_extra table in an EF Core model. Both ConfigureVagaExtra
 * overloads pass the ModelBuilder to Configure, which sets a three-part primary key named
 * vaga_extra_pk, the table name, and each column's name, type and length.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class VagaExtraModelBuilderExtensions
{
    public static void ConfigureVagaExtra(this ModelBuilder modelBuilder)
    {
		// The parameterless overload supplies "image" as the binary type and otherwise behaves
		// like the overload that takes one.
		string tipoBinario = "image";
		Configure(modelBuilder, tipoBinario);
	}

	public static void ConfigureVagaExtra(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
	}

	public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
	{
		modelBuilder.Entity<VagaExtra>(entity =>
        {
            // The key order follows the anonymous type: horario id, then date, then start time.
            // One horario can therefore hold several extra rows on the same date as long as their
            // start times differ. EF Core gives composite keys no store-generated values by
            // convention, so all three must be set before an insert.
            entity.HasKey(e => new { e.VagaExtraHorarioId, e.VagaExtraData, e.VagaExtraHoraInicial })
                .HasName("vaga_extra_pk");

            entity.ToTable("vaga_extra");

            entity.Property(e => e.VagaExtraHorarioId).HasColumnName("vaga_extra_horario_id");

            entity.Property(e => e.VagaExtraData)
                .HasColumnType("datetime")
                .HasColumnName("vaga_extra_data");

            // This column is fixed-length and non-Unicode. A five-character value such as "08:30"
            // fills it exactly, and the database pads shorter values with spaces.
            entity.Property(e => e.VagaExtraHoraInicial)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("vaga_extra_hora_inicial");

            entity.Property(e => e.VagaExtraHoraFinal)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("vaga_extra_hora_final");

            // smallint holds only -32,768 to 32,767.
            entity.Property(e => e.VagaExtraQtdVagas)
                .HasColumnType("smallint")
                .HasColumnName("vaga_extra_qtd_vagas");

            entity.Property(e => e.VagaExtraUsrLogin)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("vaga_extra_usr_login");

            entity.Property(e => e.VagaExtraDthr)
                .HasColumnType("datetime")
                .HasColumnName("vaga_extra_dthr");

            entity.Property(e => e.VagaExtraDthrCanc)
                .HasColumnType("datetime")
                .HasColumnName("vaga_extra_dthr_canc");

            entity.Property(e => e.VagaExtraUsrLoginCanc)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("vaga_extra_usr_login_canc");

            // EF Core does not check HasMaxLength before saving, so a reason longer than 255
            // characters is rejected by the database when saving.
            entity.Property(e => e.VagaExtraMotivoCanc)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("vaga_extra_motivo_canc");
        });

    }
}
