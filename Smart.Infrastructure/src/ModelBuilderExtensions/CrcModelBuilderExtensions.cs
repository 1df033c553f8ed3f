/*
 * Maps Crc onto the crc table, with primary key crc_pk on crc_id, three 200-character non-Unicode
 * text columns, a datetime column and a fixed 10-character column.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class CrcModelBuilderExtensions
    {
        public static void ConfigureCrc(this ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Crc>(entity =>
            {
                // A fill factor of 80 leaves about a fifth of each key index page empty when the
                // index is built or rebuilt, so later inserts have room before pages split.
                entity.HasKey(e => e.CrcId)
                    .HasName("crc_pk")
                    .HasFillFactor(80);

                entity.ToTable("crc");

                // EF Core treats crc_id as never generated, so the caller must set CrcId before
                // adding a row, and the property's value is inserted as it is.
                entity.Property(e => e.CrcId)
                    .ValueGeneratedNever()
                    .HasColumnName("crc_id");

                entity.Property(e => e.CrcCommonName)
                    .HasMaxLength(200)
                    .IsUnicode(false)
                    .HasColumnName("crc_common_name");

                entity.Property(e => e.CrcCommonNameEmissor)
                    .HasMaxLength(200)
                    .IsUnicode(false)
                    .HasColumnName("crc_common_name_emissor");

                entity.Property(e => e.CrcDthrReg)
                    .HasColumnType("datetime")
                    .HasColumnName("crc_dthr_reg");

                entity.Property(e => e.CrcHash)
                    .HasMaxLength(200)
                    .IsUnicode(false)
                    .HasColumnName("crc_hash");

                entity.Property(e => e.CrcUsrLoginReg)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("crc_usr_login_reg");

            });
        }
    }
}
