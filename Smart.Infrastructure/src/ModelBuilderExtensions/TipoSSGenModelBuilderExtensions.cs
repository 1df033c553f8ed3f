/*
 * Maps the TipoSsGen entity onto tipo_ss_gen for Entity Framework Core, with a two-column key and
 * fixed-width non-Unicode columns. Both ConfigureTipoSSGen overloads forward to Configure, and the
 * parameterless one passes "image".
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class TipoSSGenModelBuilderExtensions
{
    public static void ConfigureTipoSSGen(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureTipoSSGen(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }
    
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<TipoSsGen>(entity =>
        {
            // The key order is group, then code. This order sets the column order of the
            // tipo_ss_gen_pk constraint and the argument order that Find expects, as in
            // Find(grupo, cod).
            entity.HasKey(e => new { e.TipoSsGrupo, e.TipoSsCod})
                .HasName("tipo_ss_gen_pk");

            entity.ToTable("tipo_ss_gen");

            entity.Property(e => e.TipoSsGrupo)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("tipo_ss_grupo");

            entity.Property(e => e.TipoSsCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("tipo_ss_cod");

            // This description is fixed length, unlike the descriptions in the other mappings. A
            // short text such as "ABC" is padded to 100 characters.
            entity.Property(e => e.TipoSsDescr)
                .HasMaxLength(100)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("tipo_ss_descr");

            entity.Property(e => e.TipoSsIndDelLogica)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("tipo_ss_ind_del_logica");
        });
    }
}
