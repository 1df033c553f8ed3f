/*
 * Maps Hie onto table hie as a keyless entity with five columns. Unlike the neighbouring
 * extensions, it has a single ConfigureHie method with no overloads.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class HieModelBuilderExtensions
    {
        public static void ConfigureHie(this ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Hie>(entity =>
            {
                // HasNoKey makes the entity read-only to EF: it can be queried but is never
                // tracked, so SaveChanges cannot insert, update or delete hie rows.
                entity.HasNoKey();

                entity.ToTable("hie");

                entity.Property(e => e.HieDthrIni)
                    .HasColumnName("hie_dthr_ini");

                entity.Property(e => e.HieDthrFim)
                    .HasColumnName("hie_dthr_fim");

                entity.Property(e => e.HieProc)
                    .HasColumnName("hie_proc");

                entity.Property(e => e.HiePacReg)
                    .HasColumnName("hie_pac_reg");

                entity.Property(e => e.HieEmpCod)
                    .HasColumnName("hie_emp_cod");
            });
        }
    }
}
