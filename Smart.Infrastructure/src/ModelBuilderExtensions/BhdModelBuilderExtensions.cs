/*
 * Tells Entity Framework Core how the Bhd entity maps onto the BHD table, including a four-part
 * composite key, column names and SQL Server types for the text, date and numeric fields. Both
 * ConfigureBhd overloads end in Configure, and the parameterless one passes "image" as
 * tipoBinario. Configure does all of its work in a single Entity<Bhd> call on the ModelBuilder, so
 * it only has an effect if it runs while the model is being built.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class BhdModelBuilderExtensions
{
    public static void ConfigureBhd(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void ConfigureBhd(this ModelBuilder modelBuilder, string tipoBinario) =>
        Configure(modelBuilder, tipoBinario);

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Bhd>(entity =>
        {
            // Key columns follow the order of the anonymous type: BhdPac, then BhdHsp, BhdLiq and
            // BhdDthr. A row is unique only on all four together. BhdDthr is a datetime, which SQL
            // Server rounds to steps of about 3 ms, so two rows that differ only by less than that
            // collide.
            entity.HasKey(e => new { e.BhdPac, e.BhdHsp, e.BhdLiq, e.BhdDthr })
                .HasName("pk_bhd");

            entity.ToTable("BHD");

            entity.Property(e => e.BhdPac)
                .HasColumnName("BHD_PAC");

            entity.Property(e => e.BhdHsp)
                .HasColumnName("BHD_HSP");

            // A fixed-length, non-Unicode string becomes char(5) on SQL Server, so a shorter value
            // comes back padded with spaces; for example, "AB" reads back as "AB   ".
            entity.Property(e => e.BhdLiq)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("BHD_LIQ");

            entity.Property(e => e.BhdDthr)
                .HasColumnType("datetime")
                .HasColumnName("BHD_DTHR");

            entity.Property(e => e.BhdDelDthr)
                .HasColumnType("datetime")
                .HasColumnName("BHD_DEL_DTHR");

            // If this property is null on insert, EF Core leaves the column out of the INSERT and
            // the database fills in "N". An explicit value is sent as it is.
            entity.Property(e => e.BhdDelLogica)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasDefaultValue("N")
                .HasColumnName("BHD_DEL_LOGICA");

            entity.Property(e => e.BhdDelUsrLogin)
                .IsFixedLength()
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("BHD_DEL_USR_LOGIN");

            entity.Property(e => e.BhdDthrReg)
                .HasColumnType("datetime")
                .HasColumnName("BHD_DTHR_REG");

            // numeric(14, 4) keeps four decimal places and ten integer digits, so its largest
            // value is 9999999999.9999. BHD_OUT, BHD_TDIA and BHD_TOT use the same type.
            entity.Property(e => e.BhdIn)
                .HasColumnType("numeric(14, 4)")
                .HasColumnName("BHD_IN");

            entity.Property(e => e.BhdInAlfanum)
                .IsFixedLength()
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("BHD_IN_ALFANUM");

            entity.Property(e => e.BhdObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("BHD_OBS");

            entity.Property(e => e.BhdOut)
                .HasColumnType("numeric(14, 4)")
                .HasColumnName("BHD_OUT");

            entity.Property(e => e.BhdOutAlfanum)
                .IsFixedLength()
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("BHD_OUT_ALFANUM");

            entity.Property(e => e.BhdTdia)
                .HasColumnType("numeric(14, 4)")
                .HasColumnName("BHD_TDIA");

            entity.Property(e => e.BhdTipo)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("BHD_TIPO");

            entity.Property(e => e.BhdTot)
                .HasColumnType("numeric(14, 4)")
                .HasColumnName("BHD_TOT");

            entity.Property(e => e.BhdUsrLogin)
                .IsFixedLength()
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("BHD_USR_LOGIN");
        });
    }
}
