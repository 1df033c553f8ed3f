using Microsoft.EntityFrameworkCore;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

 /// <summary>
 /// Classe de extensão para tabela dente sexante.
 /// </summary>
 public static class DenteSextanteModelBuilderExtensions
 {
    /// <summary>
    /// Método de extensão para tabela DenteSextante.
    /// Padrão de configuração para binários de imagem.
    /// </summary>
    /// <param name="modelBuilder"></param>
    public static void ConfigureDenteSextante(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Método de extensão para tabela DenteSextante.
    /// Necessário informar o padrão de configuração para binários.
    /// </summary>
    /// <param name="modelBuilder"></param>
    /// <param name="tipoBinario"></param>
    public static void ConfigureDenteSextante(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Configurando o modelo da tabela.
    /// </summary>
    /// <param name="modelBuilder"></param>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        // Sextant codes are fixed reference values referenced by dente_sextante_cod, so the key
        // comes from the data rather than from the database.
        modelBuilder.Entity<Domain.Entities.DenteSextante>(entity =>
        {
            entity.HasKey(e => e.DenteSextanteCod).HasName("pk_dente_sextante");

            entity.ToTable("dente_sextante");

            // ValueGeneratedNever means an insert always sends the code as set on the entity;
            // leaving it unset sends the type's default value as the key.
            entity.Property(e => e.DenteSextanteCod)
                .ValueGeneratedNever()
                .HasColumnName("dente_sextante_cod");
            // Fixed length 2, non-Unicode; a shorter name may read back padded with a space.
            entity.Property(e => e.DenteSextanteNome)
                .IsFixedLength()
                .HasMaxLength(2)
                .IsUnicode(false)
                .HasColumnName("dente_sextante_nome");
        });
    }
}
