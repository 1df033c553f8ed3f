/*
 * Maps the HPe entity to the H_PES table with Entity Framework Core's fluent API. It sets a
 * two-part primary key, the upper-case column names and explicit SQL types for the decimal, date
 * and text columns. Both ConfigureHPe overloads end in Configure, and the parameterless one passes
 * "image" as tipoBinario. Configure has to run while the context builds its model, before that
 * model is used.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class HPeModelBuilderExtensions
{
    public static void ConfigureHPe(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }
    
    public static void ConfigureHPe(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<HPe>(entity =>
        {
            // The key is composite, so a row is identified by the pair HPesPacReg and HPesId
            // together. The order of the anonymous type's members sets the key column order.
            entity.HasKey(e => new { e.HPesPacReg, e.HPesId }).HasName("h_pes_pk");

            entity.ToTable("H_PES");

            entity.Property(e => e.HPesPacReg).HasColumnName("H_PES_PAC_REG");
            entity.Property(e => e.HPesId).HasColumnName("H_PES_ID");
            // numeric(4, 2) keeps two decimals and at most two integer digits, so the largest
            // height it holds is 99.99.
            entity.Property(e => e.HPesAltura).HasColumnType("numeric(4, 2)").HasColumnName("H_PES_ALTURA");
            entity.Property(e => e.HPesDthr).HasColumnType("datetime").HasColumnName("H_PES_DTHR");
            entity
                .Property(e => e.HPesObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("H_PES_OBS");
            // numeric(6, 3) keeps three decimals with three integer digits, so weights run up to
            // 999.999.
            entity.Property(e => e.HPesPeso).HasColumnType("numeric(6, 3)").HasColumnName("H_PES_PESO");
            entity
                .Property(e => e.HPesRegDthr)
                .HasColumnType("datetime")
                .HasColumnName("H_PES_REG_DTHR");
            // Fixed length with IsUnicode(false) gives char(10) on SQL Server. A login shorter
            // than ten characters is stored padded with trailing spaces.
            entity
                .Property(e => e.HPesRegUsrLogin)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("H_PES_REG_USR_LOGIN");
        });
    }
}
