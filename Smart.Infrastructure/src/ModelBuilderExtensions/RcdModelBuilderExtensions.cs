/*
 * Maps the Rcd entity onto the "rcd" table for EF Core. Both ConfigureRcd overloads forward to
 * Configure, and the parameterless one supplies "image" as the binary type argument. Configure
 * registers a six-part composite key, the table with its log trigger, and the column name, length
 * and store type of each property. It must run while the model is being built, before it is
 * finalized.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class RcdModelBuilderExtensions
{
    public static void ConfigureRcd(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }
    
    public static void ConfigureRcd(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }
    
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Rcd>(entity =>
        {
            entity.HasKey(e => new
                {
                    e.RcdRclPac, e.RcdRclTpcod, e.RcdRclCod, e.RcdRclDthr, e.RcdDscCod, e.RcdAtrNum
                })
                .HasName("rcd_pk");

            // Declaring the trigger tells EF Core that the table has one, so on SQL Server it
            // saves rows without the OUTPUT clause that conflicts with triggers.
            entity.ToTable("rcd", tb => tb.HasTrigger("tg_rcd_log"));

            entity.Property(e => e.RcdRclPac).HasColumnName("rcd_rcl_pac");
            // IsUnicode(false) with IsFixedLength and a max length maps to char(n). Fixed-length
            // values come back space-padded: a 1-character code here is unchanged, but a
            // 3-character code stored in char(8) reads back with 5 trailing spaces.
            entity.Property(e => e.RcdRclTpcod)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rcd_rcl_tpcod");
            entity.Property(e => e.RcdRclCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rcd_rcl_cod");
            entity.Property(e => e.RcdRclDthr)
                .HasColumnType("datetime")
                .HasColumnName("rcd_rcl_dthr");
            entity.Property(e => e.RcdDscCod).HasColumnName("rcd_dsc_cod");
            entity.Property(e => e.RcdAtrNum).HasColumnName("rcd_atr_num");
            entity.Property(e => e.RcdCritico)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rcd_critico");
            entity.Property(e => e.RcdDthrProcessamento)
                .HasColumnType("datetime")
                .HasColumnName("rcd_dthr_processamento");
            entity.Property(e => e.RcdMetodo).HasColumnName("rcd_metodo");
            entity.Property(e => e.RcdUnid)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("RCD_UNID");
            entity.Property(e => e.RcdValor)
                .HasColumnType("text")
                .HasColumnName("rcd_valor");
        });
    }
}
