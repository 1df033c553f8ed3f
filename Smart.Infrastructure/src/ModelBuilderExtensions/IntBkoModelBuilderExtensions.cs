/*
 * Maps the IntBko entity onto the int_bko table for EF Core as a two-character code and a
 * description. The parameterless ConfigureIntBko passes "image" to Configure, and the other
 * overload forwards its argument.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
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
                // The key constraint name is set explicitly, so the model uses this exact name
                // instead of EF's default PK_int_bko.
                entity.HasKey(e => e.IntBkoCodigo)
                    .HasName("PK__int_bko__BEB39EB87859F00C");

                entity.ToTable("int_bko");

                entity.Property(e => e.IntBkoCodigo)
                    .HasColumnName("int_bko_codigo")
                    .HasMaxLength(2)
                    .IsUnicode(false);

                entity.Property(e => e.IntBkoDescricao)
                    .HasColumnName("int_bko_descricao")
                    .HasMaxLength(255)
                    .IsUnicode(false);
            });

         

        }

    }

}
