/*
 * Maps IntBko to the int_bko table with a single 2-character non-Unicode code as key and a
 * description of up to 255 characters. Both ConfigureIntBko overloads forward to Configure, and
 * the parameterless one passes "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class IntBkoModelBuilderExtensions
{
public static void ConfigureIntBko(this ModelBuilder modelBuilder)
{
Configure(modelBuilder, "image");
}

public static void ConfigureIntBko(this ModelBuilder modelBuilder, string tipoBinario)
{
Configure(modelBuilder, tipoBinario);
}

public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
{
modelBuilder.Entity<IntBko>(entity =>
{
// Dpr references this key through dpr_int_bko_codigo.
entity.HasKey(e => e.IntBkoCodigo).HasName("PK__int_bko__BEB39EB87859F00C");

entity.ToTable("int_bko");

entity.Property(e => e.IntBkoCodigo)
.HasMaxLength(2)
.IsUnicode(false)
.HasColumnName("int_bko_codigo");
entity.Property(e => e.IntBkoDescricao)
.HasMaxLength(255)
.IsUnicode(false)
.HasColumnName("int_bko_descricao");
});

}
}
