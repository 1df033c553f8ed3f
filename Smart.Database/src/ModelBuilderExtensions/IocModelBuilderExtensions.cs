/*
 * Maps the Ioc entity onto the ioc table with a three-column key. It also links each row to its
 * Iop parent through the first two key columns. Both ConfigureIoc overloads delegate to Configure,
 * which makes one Entity<Ioc> call on the ModelBuilder.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class IocModelBuilderExtensions
{
    public static void ConfigureIoc(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureIoc(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Ioc>(entity =>
        {
            // IocOrpNum and IocIopNum are also the foreign key to Iop. An Iop parent can therefore
            // own several Ioc rows, told apart by IocCnvCod.
            entity.HasKey(e => new { e.IocOrpNum, e.IocIopNum, e.IocCnvCod }).HasName("ioc_pk");

            entity.ToTable("ioc");

            entity.Property(e => e.IocOrpNum).HasColumnName("ioc_orp_num");
            entity.Property(e => e.IocIopNum).HasColumnName("ioc_iop_num");
            entity.Property(e => e.IocCnvCod)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("ioc_cnv_cod");
            entity.Property(e => e.IocDthrAlter)
                .HasColumnType("datetime")
                .HasColumnName("ioc_dthr_alter");
            entity.Property(e => e.IocDthrReg)
                .HasColumnType("datetime")
                .HasColumnName("ioc_dthr_reg");
            // numeric(14, 2) stores up to 12 digits before the decimal point and exactly 2 after,
            // e.g. 123456789012.34; extra decimals are rounded by the database.
            entity.Property(e => e.IocValor)
                .HasColumnType("numeric(14, 2)")
                .HasColumnName("ioc_valor");

            // With ClientSetNull, EF handles removal of a tracked Iop on the client side for
            // loaded Ioc rows. The ioc_iop_fk constraint itself has no cascading action in the
            // database.
            entity.HasOne(d => d.Iop).WithMany(p => p.Iocs)
                .HasForeignKey(d => new { d.IocOrpNum, d.IocIopNum })
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("ioc_iop_fk");
        });
    }
}
