/*
 * Maps VcnVacina onto VCN_VACINA. Both ConfigureVcnVacina overloads run Configure, which sets a
 * key named vcn_vacina_pk that the application assigns, along with the column mappings.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class VcnVacinaModelBuilderExtensions
{
    public static void ConfigureVcnVacina(this ModelBuilder modelBuilder)
    {
		string tipoBinario = "image";
		Configure(modelBuilder, tipoBinario);
	}

	public static void ConfigureVcnVacina(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
	}

	public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
	{
		modelBuilder.Entity<VcnVacina>(entity =>
        {
            entity.HasKey(e => e.VcnVId).HasName("vcn_vacina_pk");

            entity.ToTable("VCN_VACINA");

            entity.Property(e => e.VcnVId)
                .ValueGeneratedNever()
                .HasColumnName("vcn_v_id");
            entity.Property(e => e.VcnVDelLogica)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("vcn_v_del_logica");
            // This column holds variable-length, non-Unicode text of up to 100 characters. Unlike
            // the fixed-length flag above it, shorter values are stored without padding.
            entity.Property(e => e.VcnVDescr)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("vcn_v_descr");
            entity.Property(e => e.VcnVObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("vcn_v_obs");

            // This is the only column here named in upper case, and the only property whose type
            // and length are left entirely to conventions.
            entity.Property(e => e.VcnVacinaCodRnds).HasColumnName("VCN_VACINA_COD_RNDS");
        });

    }
}
