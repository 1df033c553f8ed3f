/*
 * Maps the GrLim entity onto the GR_LIM table for Entity Framework Core, with a fixed-length code
 * as primary key plus a note column and a quantity column. Both ConfigureGrLim overloads end in
 * Configure, the parameterless one passing "image" as tipoBinario.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class GrLimModelBuilderExtensions
    {
        public static void ConfigureGrLim(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureGrLim(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<GrLim>(entity =>
            {
                // The three-character code is the only key column, named gr_lim_pk, so each code
                // appears once.
                entity.HasKey(e => e.GrLimStrCod)
                    .HasName("gr_lim_pk");

                entity.ToTable("GR_LIM");

                // Fixed length pads short codes, so "AB" is stored as "AB " with a trailing space.
                entity.Property(e => e.GrLimStrCod)
                    .HasColumnName("gr_lim_str_cod")
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.GrLimObs)
                    .HasColumnName("gr_lim_obs")
                    .HasMaxLength(255)
                    .IsUnicode(false);

                // No type or length is set here, so the column type comes from EF's convention for
                // the property's CLR type.
                entity.Property(e => e.GrLimQtde).HasColumnName("gr_lim_qtde");
            });
        }
    }
}
