/*
 * Maps the FdiExm entity onto the SQL Server table FDI_EXM with a two-part key and upper-case
 * column names. Its overloads funnel into Configure, and the parameterless one passes "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class FdiExmModelBuilderExtensions
{
    public static void ConfigureFdiExm(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureFdiExm(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<FdiExm>(entity =>
        {
            // The key order is FDI_FDL_ID then FDI_EXM_COD, so each pair may appear only once.
            entity.HasKey(e => new { e.FdiFdlId, e.FdiExmCod })
                .HasName("fdi_exm_pk");

            entity.ToTable("FDI_EXM");

            entity.Property(e => e.FdiFdlId).HasColumnName("FDI_FDL_ID");

            entity.Property(e => e.FdiExmCod)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("FDI_EXM_COD");

            // char(1) holds exactly one non-Unicode character, so an empty string is stored as a
            // single space.
            entity.Property(e => e.FdiPedInterno)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("FDI_PED_INTERNO");

            // char(5) pads shorter codes with trailing spaces, so "AB" comes back as "AB   ".
            entity.Property(e => e.FdiTapCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("FDI_TAP_COD");
        });
    }
}
