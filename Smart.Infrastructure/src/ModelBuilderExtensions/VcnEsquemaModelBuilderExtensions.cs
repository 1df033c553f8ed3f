/*
 * Maps VcnEsquema onto VCN_ESQUEMA as a table whose key is made only of three ids, so each
 * combination of them can be stored once. Both ConfigureVcnEsquema overloads reach Configure.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class VcnEsquemaModelBuilderExtensions
{
    public static void ConfigureVcnEsquema(this ModelBuilder modelBuilder)
    {
		string tipoBinario = "image";
		Configure(modelBuilder, tipoBinario);
	}

	public static void ConfigureVcnEsquema(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
	}

	public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
	{
		modelBuilder.Entity<VcnEsquema>(entity =>
        {
            // The ids share names with the keys of the VcnVacina, VcnDose and VcnTempo mappings,
            // but this mapping declares no relationship to them. The key order is V, D, T.
            entity.HasKey(e => new { e.VcnEVcnVId, e.VcnEVcnDId, e.VcnEVcnTId })
                .HasName("vcn_esquema_pk");

            entity.ToTable("VCN_ESQUEMA");

            entity.Property(e => e.VcnEVcnVId).HasColumnName("vcn_e_vcn_v_id");
            entity.Property(e => e.VcnEVcnDId).HasColumnName("vcn_e_vcn_d_id");
            entity.Property(e => e.VcnEVcnTId).HasColumnName("vcn_e_vcn_t_id");
        });

    }
}
