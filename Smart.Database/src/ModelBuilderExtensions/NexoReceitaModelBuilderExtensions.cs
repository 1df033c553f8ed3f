/*
 * Maps NexoReceita onto the nexo_receita table with the EF Core fluent API: a primary key the
 * application supplies, and the column names and lengths of the text and numeric fields. Both
 * ConfigureNexoReceita overloads forward to Configure, the parameterless one passing "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class NexoReceitaModelBuilderExtensions
{
    public static void ConfigureNexoReceita(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureNexoReceita(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<NexoReceita>(entity =>
        {
            entity.HasKey(e => e.NexoReceitaId).HasName("pk_nexo_receita");

            entity.ToTable("nexo_receita");

            // With ValueGeneratedNever, EF inserts the NexoReceitaId the code sets and does not
            // read back a database value, so callers must assign a unique id first.
            entity.Property(e => e.NexoReceitaId)
                .ValueGeneratedNever()
                .HasColumnName("nexo_receita_id");
            // HasMaxLength with IsUnicode(false) maps to varchar(n) on SQL Server, so this column
            // holds up to 100 single-byte characters. EF does not truncate longer strings, so the
            // database rejects them on save.
            entity.Property(e => e.NexoReceitaComentario)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("nexo_receita_Comentario");
            entity.Property(e => e.NexoReceitaConcentracao)
                .HasMaxLength(500)
                .IsUnicode(false)
                .HasColumnName("nexo_receita_Concentracao");
            entity.Property(e => e.NexoReceitaEmbalagem).HasColumnName("nexo_receita_Embalagem");
            entity.Property(e => e.NexoReceitaLabel)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("nexo_receita_Label");
            entity.Property(e => e.NexoReceitaNexoPscId).HasColumnName("nexo_receita_nexo_psc_id");
            entity.Property(e => e.NexoReceitaNome)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("nexo_receita_Nome");
            entity.Property(e => e.NexoReceitaPosologia)
                .HasMaxLength(500)
                .IsUnicode(false)
                .HasColumnName("nexo_receita_Posologia");
            entity.Property(e => e.NexoReceitaQuantidade).HasColumnName("nexo_receita_Quantidade");
            entity.Property(e => e.NexoReceitaUnidade)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("nexo_receita_Unidade");
            // IsFixedLength makes this char(1). SQL Server pads shorter values, so an empty string
            // is stored and read back as a single space.
            entity.Property(e => e.NexoReceitaUsoContinuo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("nexo_receita_UsoContinuo");
            entity.Property(e => e.NexoReceitaViaAdministracao)
                .HasMaxLength(500)
                .IsUnicode(false)
                .HasColumnName("nexo_receita_ViaAdministracao");
        });
    }
}
