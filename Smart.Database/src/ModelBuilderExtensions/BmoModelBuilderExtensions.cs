/*
 * Maps the Bmo entity onto the bmo table with EF Core's fluent API. It sets bmo_cod as a
 * single-column key and gives each column its name, length and type. Both ConfigureBmo overloads
 * forward to Configure, which registers everything in one Entity<Bmo> call.
 */
using Smart.Database.Models;
using Microsoft.EntityFrameworkCore;

namespace Smart.Database.ModelBuilderExtensions;

public static class BmoModelBuilderExtensions
{
    /// <summary>
    /// The overload without a type argument passes "image" to Configure as tipoBinario. Configure
    /// has the same extension signature as AudModelBuilderExtensions.Configure, so call it through
    /// ConfigureBmo or with the class name.
    /// </summary>
    public static void ConfigureBmo(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureBmo(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        // Bmo modelagem manual completa (sem anotações)
        modelBuilder.Entity<Bmo>(entity =>
        {
            // The key column is char(5), and non-Unicode because of IsFixedLength and
            // IsUnicode(false). A shorter code such as "AB" is padded with spaces to fill five
            // characters in the column.
            entity.HasKey(e => e.BmoCod)
                  .HasName("bmo_pk");

            // This table name is lower case, unlike "AUD". bmo_ordem is decimal(6, 0), so it holds
            // whole numbers only, from -999999 to 999999.
            entity.ToTable("bmo");

            // Coluna BMO_COD (char(5)) → asciistring
            entity.Property(e => e.BmoCod)
                  .HasColumnName("bmo_cod")
                  .HasMaxLength(5)
                  .IsFixedLength()
                  .IsUnicode(false);

            // Coluna BMO_ABREV (varchar(20))
            entity.Property(e => e.BmoAbrev)
                  .HasColumnName("bmo_abrev")
                  .HasMaxLength(20)
                  .IsUnicode(false);

            // Coluna BMO_NOME (varchar(20))
            entity.Property(e => e.BmoNome)
                  .HasColumnName("bmo_nome")
                  .HasMaxLength(20)
                  .IsUnicode(false);

            // Coluna BMO_ORDEM (decimal(6, 0))
            entity.Property(e => e.BmoOrdem)
                  .HasColumnName("bmo_ordem")
                  .HasColumnType("decimal(6, 0)");

            // Coluna BMO_STATUS (char(1))
            entity.Property(e => e.BmoStatus)
                  .HasColumnName("bmo_status")
                  .HasMaxLength(1)
                  .IsFixedLength()
                  .IsUnicode(false);
        });
    }
}
