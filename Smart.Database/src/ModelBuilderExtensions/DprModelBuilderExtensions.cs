/*
 * Maps Dpr to the dpr table with a composite key of code and IntBko code, length-limited
 * non-Unicode columns and a foreign key to IntBko. Both ConfigureDpr overloads forward to
 * Configure, and the parameterless one passes "image" as the binary type.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class DprModelBuilderExtensions
{
public static void ConfigureDpr(this ModelBuilder modelBuilder)
{
Configure(modelBuilder, "image");
}

public static void ConfigureDpr(this ModelBuilder modelBuilder, string tipoBinario)
{
Configure(modelBuilder, tipoBinario);
}

public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
{
modelBuilder.Entity<Dpr>(entity =>
{
entity.HasKey(e => new { e.DprCod, e.DprIntBkoCodigo }).HasName("pk_dpr");

entity.ToTable("dpr");

entity.Property(e => e.DprCod)
.HasMaxLength(10)
.IsUnicode(false)
.HasColumnName("dpr_cod");
entity.Property(e => e.DprIntBkoCodigo)
.HasMaxLength(2)
.IsUnicode(false)
.HasColumnName("dpr_int_bko_codigo");
entity.Property(e => e.DprDesc)
.HasMaxLength(100)
.IsUnicode(false)
.HasColumnName("dpr_desc");

// DprIntBkoCodigo is both part of the key and the foreign key, so its 2-character length matches
// int_bko_codigo.
entity.HasOne(d => d.DprIntBkoCodigoNavigation).WithMany(p => p.Dprs)
.HasForeignKey(d => d.DprIntBkoCodigo)
.OnDelete(DeleteBehavior.ClientSetNull)
.HasConstraintName("fk_int_bko2");
});

}
}
