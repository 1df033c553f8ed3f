/*
 * Maps Dpv to the dpv table with a five-column key and a composite foreign key to Dpr. Both
 * ConfigureDpv overloads forward to Configure, and the parameterless one passes "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class DpvModelBuilderExtensions
{
public static void ConfigureDpv(this ModelBuilder modelBuilder)
{
Configure(modelBuilder, "image");
}

public static void ConfigureDpv(this ModelBuilder modelBuilder, string tipoBinario)
{
Configure(modelBuilder, tipoBinario);
}

public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
{
modelBuilder.Entity<Dpv>(entity =>
{
// Every key column is required, and a row is unique only by the full combination, so the same
// external code may repeat under different DpvEmpCod values.
entity.HasKey(e => new { e.DpvDprCod, e.DpvCodExterno, e.DpvCodInterno, e.DpvDprIntBkoCodigo, e.DpvEmpCod }).HasName("PK__dpv__8AA6E03062DB39DA");

entity.ToTable("dpv");

entity.Property(e => e.DpvDprCod)
.HasMaxLength(10)
.IsUnicode(false)
.HasColumnName("dpv_dpr_cod");
entity.Property(e => e.DpvCodExterno)
.HasMaxLength(20)
.IsUnicode(false)
.HasColumnName("dpv_cod_externo");
entity.Property(e => e.DpvCodInterno)
.HasMaxLength(20)
.IsUnicode(false)
.HasColumnName("dpv_cod_interno");
entity.Property(e => e.DpvDprIntBkoCodigo)
.HasMaxLength(2)
.IsUnicode(false)
.HasColumnName("dpv_dpr_int_bko_codigo");
entity.Property(e => e.DpvEmpCod).HasColumnName("dpv_emp_cod");

// The foreign key columns follow the order of Dpr's key, code first and then IntBko code; swapping
// them would pair the wrong columns.
entity.HasOne(d => d.Dpr).WithMany(p => p.Dpvs)
.HasForeignKey(d => new { d.DpvDprCod, d.DpvDprIntBkoCodigo })
.OnDelete(DeleteBehavior.ClientSetNull)
.HasConstraintName("fk_dpr");
});

}
}
