/*
 * Maps the Nan entity to table NAN in the EF Core model, keyed by a single fixed-length code.
 * ConfigureNan with no argument passes "image" to Configure, and the other overload passes its
 * argument through. Configure has to run during model building, before the model is used.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class NanModelBuilderExtensions
    {
        public static void ConfigureNan(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureNan(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Nan>(entity =>
            {
                // Single-column primary key named nan_pk, so every NanCod must be present and
                // unique.
                entity.HasKey(e => e.NanCod)
                    .HasName("nan_pk");

                entity.ToTable("NAN");

                entity.Property(e => e.NanCod)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("NAN_COD");

                entity.Property(e => e.NanCaracDefin)
                    .HasColumnType("text")
                    .HasColumnName("NAN_CARAC_DEFIN");

                entity.Property(e => e.NanDefinicao)
                    .HasColumnType("text")
                    .HasColumnName("NAN_DEFINICAO");

                // Database default "N": when an inserted entity leaves NanDelLogica null, EF omits
                // the column and the database fills in "N".
                entity.Property(e => e.NanDelLogica)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("N")
                    .HasColumnName("nan_del_logica");

                entity.Property(e => e.NanDescr)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("NAN_DESCR");

                // numeric(6, 0) holds whole numbers of up to six digits, so 999999 is the largest
                // value it accepts.
                entity.Property(e => e.NanQstCod)
                    .HasColumnType("numeric(6, 0)")
                    .HasColumnName("nan_qst_cod");
            });
        }
    }
}
