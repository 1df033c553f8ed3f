/*
 * Maps Hhs onto table hhs. The ConfigureHhs overloads forward to Configure, and the parameterless
 * one passes "image". Configure declares a seven-column composite key, the table trigger and the
 * column facets. Every column given a maximum length is non-Unicode. All of them except HhsLocais
 * and HhsUtc are fixed-length, so shorter values are space-padded to the declared length.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class HhsModelBuilderExtensions
{
    public static void ConfigureHhs(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void ConfigureHhs(this ModelBuilder modelBuilder, string tipoBinario) => Configure(modelBuilder, tipoBinario);

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Hhs>(entity =>
        {
            // A row is identified by all seven values together, in this order for hhs_pk. EF Core
            // does not allow changing key values on a tracked entity, so moving a row to another
            // day or unit means removing it and adding a new one.
            entity.HasKey(e => new
            {
                e.HhsPsvCod,
                e.HhsCtfTipo,
                e.HhsCtfCod,
                e.HhsDia,
                e.HhsSmkTipo,
                e.HhsSmkCod,
                e.HhsStrUnid
            }).HasName("hhs_pk");

            // Declaring tg_hhs_smk_inativo tells EF Core that the table has a trigger. SaveChanges
            // then avoids the OUTPUT clause that SQL Server rejects on tables with triggers, and
            // without this line inserts and updates to hhs fail at run time.
            entity.ToTable("hhs", tb => tb.HasTrigger("tg_hhs_smk_inativo"));

            entity.Property(e => e.HhsPsvCod).HasColumnName("hhs_psv_cod");
            entity.Property(e => e.HhsCtfTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("hhs_ctf_tipo");
            entity.Property(e => e.HhsCtfCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("hhs_ctf_cod");
            entity.Property(e => e.HhsDia).HasColumnName("hhs_dia");
            entity.Property(e => e.HhsSmkTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("hhs_smk_tipo");
            entity.Property(e => e.HhsSmkCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("hhs_smk_cod");
            entity.Property(e => e.HhsStrUnid)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("hhs_str_unid");
            entity.Property(e => e.HhsHoraFim)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("hhs_hora_fim");
            entity.Property(e => e.HhsHoraFim2)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("hhs_hora_fim_2");
            entity.Property(e => e.HhsHoraIni)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("hhs_hora_ini");
            entity.Property(e => e.HhsHoraIni2)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("hhs_hora_ini_2");
            // The database inserts "S" only when the property is null at insert time. HhsIndAtende
            // below follows the same rule with the same default.
            entity.Property(e => e.HhsIndAgenda)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("S")
                .HasColumnName("hhs_ind_agenda");
            entity.Property(e => e.HhsIndAtende)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("S")
                .HasColumnName("hhs_ind_atende");
            entity.Property(e => e.HhsIndVerao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("hhs_ind_verao");
            entity.Property(e => e.HhsLocais)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("hhs_locais");
            entity.Property(e => e.HhsUtc)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("hhs_utc");
        });
    }
}
