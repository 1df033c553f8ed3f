/*
 * Maps the VcnDose entity onto the VCN_DOSE table. Both ConfigureVcnDose overloads delegate to
 * Configure, which declares a single-column key named vcn_dose_pk and sets column names, lengths
 * and encodings.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;


namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class VcnDoseModelBuilderExtensions
{
    public static void ConfigureVcnDose(this ModelBuilder modelBuilder)
    {
		string tipoBinario = "image";
		Configure(modelBuilder, tipoBinario);
	}

	public static void ConfigureVcnDose(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
	}

	public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
	{
		modelBuilder.Entity<VcnDose>(entity =>
        {
            entity.HasKey(e => e.VcnDId).HasName("vcn_dose_pk");

            entity.ToTable("VCN_DOSE");

            // With ValueGeneratedNever, the application must supply the id, and EF Core sends
            // whatever value the property holds. Without this setting, EF Core's conventions would
            // treat a single numeric key as generated by the database.
            entity.Property(e => e.VcnDId)
                .ValueGeneratedNever()
                .HasColumnName("vcn_d_id");
            // This is a one-character, fixed-length, non-Unicode flag column. EF Core does not
            // check its length, so a longer value fails in the database when saving.
            entity.Property(e => e.VcnDDelLogica)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("vcn_d_del_logica");
            entity.Property(e => e.VcnDDescr)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("vcn_d_descr");
            entity.Property(e => e.VcnDIndReaplic)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("vcn_d_ind_reaplic");
            entity.Property(e => e.VcnDObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("vcn_d_obs");
            entity.Property(e => e.VcnDOrdem).HasColumnName("vcn_d_ordem");
            entity.Property(e => e.VcnDSeq).HasColumnName("vcn_d_seq");
        });

    }
}
