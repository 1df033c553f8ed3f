/*
 * Registers the EF Core mapping of Domain.Entities.Ioc on a ModelBuilder: table ioc, a
 * three-column composite key, column names and SQL types, and a link to Iop. ConfigureIoc with no
 * argument calls Configure with "image", the other overload passes its argument through, and
 * Configure holds the whole mapping.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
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
            modelBuilder.Entity<Domain.Entities.Ioc>(entity =>
            {
                // The first two key columns are also the foreign key below, so each Iop row can
                // have at most one Ioc per IocCnvCod.
                entity.HasKey(e => new { e.IocOrpNum, e.IocIopNum, e.IocCnvCod })
                    .HasName("ioc_pk");

                entity.ToTable("ioc");

                entity.Property(e => e.IocOrpNum).HasColumnName("ioc_orp_num");

                entity.Property(e => e.IocIopNum).HasColumnName("ioc_iop_num");

                // This maps to char(3), so a shorter code such as "AB" is stored and read back as
                // "AB " with a trailing space.
                entity.Property(e => e.IocCnvCod)
                    .HasColumnName("ioc_cnv_cod")
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.IocDthrAlter)
                    .HasColumnName("ioc_dthr_alter")
                    .HasColumnType("datetime");

                entity.Property(e => e.IocDthrReg)
                    .HasColumnName("ioc_dthr_reg")
                    .HasColumnType("datetime");

                entity.Property(e => e.IocValor)
                    .HasColumnName("ioc_valor")
                    .HasColumnType("numeric(14, 2)");

                // These two columns bind by position to Iop's key (IopOrpNum, IopNum).
                // ClientSetNull gives the constraint no cascade in the database.
                entity.HasOne(d => d.Iop)
                    .WithMany(p => p.Iocs)
                    .HasForeignKey(d => new { d.IocOrpNum, d.IocIopNum })
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("ioc_iop_fk");
            });
        }
    }
}
