/*
 * Maps VcnTempo onto VCN_TEMPO with a single key assigned by the application, plus its
 * description, observation, deletion-flag and meses columns. Both ConfigureVcnTempo overloads
 * delegate to Configure.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class VcnTempoModelBuilderExtensions
{
    public static void ConfigureVcnTempo(this ModelBuilder modelBuilder)
    {
		string tipoBinario = "image";
		Configure(modelBuilder, tipoBinario);
	}

	public static void ConfigureVcnTempo(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
	}

	public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
	{
		modelBuilder.Entity<VcnTempo>(entity =>
        {
            entity.HasKey(e => e.VcnTId).HasName("vcn_tempo_pk");

            entity.ToTable("VCN_TEMPO");

            // The database never produces these ids, so an insert with an unset id stores the
            // property's default value.
            entity.Property(e => e.VcnTId)
                .ValueGeneratedNever()
                .HasColumnName("vcn_t_id");
            entity.Property(e => e.VcnTDelLogica)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("vcn_t_del_logica");
            entity.Property(e => e.VcnTDescr)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("vcn_t_descr");
            // No column type is given for the two meses columns, so EF Core's conventions choose
            // the store type from each property's CLR type.
            entity.Property(e => e.VcnTMesesFim).HasColumnName("vcn_t_meses_fim");
            entity.Property(e => e.VcnTMesesIni).HasColumnName("vcn_t_meses_ini");
            entity.Property(e => e.VcnTObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("vcn_t_obs");
        });

    }
}
