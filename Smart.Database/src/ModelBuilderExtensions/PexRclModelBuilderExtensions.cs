/*
 * Maps PexRcl to the pex_rcl table, keyed by PexRclId, with two datetime columns and two
 * fixed-length codes. Both ConfigurePexRcl overloads forward to Configure, and the parameterless
 * one passes "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class PexRclModelBuilderExtensions
{
public static void ConfigurePexRcl(this ModelBuilder modelBuilder)
{
Configure(modelBuilder, "image");
}

public static void ConfigurePexRcl(this ModelBuilder modelBuilder, string tipoBinario)
{
Configure(modelBuilder, tipoBinario);
}

public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
{
modelBuilder.Entity<PexRcl>(entity =>
{
entity.HasKey(e => e.PexRclId).HasName("pk_pex_rcl");

entity.ToTable("pex_rcl");

// With ValueGeneratedNever, EF sends the id exactly as set, so the caller must assign a unique
// PexRclId before saving.
entity.Property(e => e.PexRclId)
.ValueGeneratedNever()
.HasColumnName("pex_rcl_id");
entity.Property(e => e.PexRclPexDthr)
.HasColumnType("datetime")
.HasColumnName("pex_rcl_pex_dthr");
entity.Property(e => e.PexRclPexPac).HasColumnName("pex_rcl_pex_pac");
entity.Property(e => e.PexExsItemId).HasColumnName("pex_exs_item_id");
// The column is fixed-length and non-Unicode, so on SQL Server it is char(8), and a shorter code
// such as "AB" is padded with spaces to 8 characters.
entity.Property(e => e.PexRclRclCod)
.IsFixedLength()
.HasMaxLength(8)
.IsUnicode(false)
.HasColumnName("pex_rcl_rcl_cod");
entity.Property(e => e.PexRclRclDthr)
.HasColumnType("datetime")
.HasColumnName("pex_rcl_rcl_dthr");
entity.Property(e => e.PexRclRclTpcod)
.IsFixedLength()
.HasMaxLength(1)
.IsUnicode(false)
.HasColumnName("pex_rcl_rcl_tpcod");
});

}
}
