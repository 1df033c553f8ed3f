/*
 * Maps the TipoSsGen entity to the tipo_ss_gen table for EF Core. Both ConfigureTipoSSGen
 * overloads forward to Configure, which sets a two-column key and fixed-length non-Unicode string
 * columns.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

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
            // The composite key puts TipoSsGrupo before TipoSsCod, which sets the column order of
            // the primary key. Only the pair must be unique, so one code may repeat across groups.
            entity.HasKey(e => new { e.TipoSsGrupo, e.TipoSsCod }).HasName("tipo_ss_gen_pk");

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
            // This description is fixed length, unlike the other descriptions in these mappings.
            // The column is char(100), and values come back padded with trailing spaces to 100
            // characters.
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
