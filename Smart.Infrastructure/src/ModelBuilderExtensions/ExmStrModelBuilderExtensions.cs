/*
 * Maps the ExmStr entity onto the EXM_STR table with a two-column primary key, plus explicit
 * names, lengths and types for its columns.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class ExmStrModelBuilderExtensions
{
    public static void ConfigureExmStr(this ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<ExmStr>(entity =>
        {
            // The key pairs ExmEStrSolic with ExmEExmCod in that column order, so one exam code
            // can appear once for each distinct ExmEStrSolic value.
            entity.HasKey(e => new { e.ExmEStrSolic, e.ExmEExmCod }).HasName("exm_str_pk");

            entity.ToTable("EXM_STR");

            // Variable length up to 3 without IsFixedLength, so stored values are not padded.
            entity.Property(e => e.ExmEStrSolic)
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("EXM_E_STR_SOLIC");
            // Same numeric(6, 0) type as EXM_COD on the EXM table.
            entity.Property(e => e.ExmEExmCod)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("EXM_E_EXM_COD");
            // Only the column name is set; the type follows convention.
            entity.Property(e => e.ExmEPsvFila).HasColumnName("EXM_E_PSV_FILA");
            entity.Property(e => e.ExmEIndGeraOs)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXM_E_IND_GERA_OS");
            entity.Property(e => e.ExmEMsgGrpDestino)
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("EXM_E_MSG_GRP_DESTINO");
        });
    }
}
