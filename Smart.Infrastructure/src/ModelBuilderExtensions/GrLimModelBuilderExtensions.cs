/*
 * Maps the GrLim entity onto table GR_LIM, with a primary key on a three-character fixed-width
 * code. Both ConfigureGrLim overloads forward to Configure, and the parameterless one passes
 * "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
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
                // --------------
                // CHAVE PRIMÁRIA
                // --------------
                entity.HasKey(e => e.GrLimStrCod)
                      .HasName("gr_lim_pk");

                // --------------
                // TABELA
                // --------------
                entity.ToTable("GR_LIM");

                // --------------
                // PROPRIEDADES
                // --------------
                entity.Property(e => e.GrLimStrCod)
                      .IsFixedLength()
                      .HasMaxLength(3)
                      .IsUnicode(false) // char não suporta Unicode no SQL Server
                      .HasColumnName("gr_lim_str_cod");

                // This column is not marked fixed-length, so it maps to varchar(255) rather than
                // char, and shorter values are stored without padding.
                entity.Property(e => e.GrLimObs)
                      .IsUnicode(false) // char não suporta Unicode no SQL Server
                      .HasMaxLength(255)
                      .HasColumnName("gr_lim_obs");

                // Only the column name is set. The SQL type and nullability come from EF Core
                // conventions for the property's CLR type.
                entity.Property(e => e.GrLimQtde)
                      .HasColumnName("gr_lim_qtde");
            });
        }

    }
}
