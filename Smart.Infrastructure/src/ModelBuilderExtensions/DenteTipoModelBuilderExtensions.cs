using Microsoft.EntityFrameworkCore;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

 /// <summary>
 /// Classe de extensão para tabela dente tipo.
 /// </summary>
 public static class DenteTipoModelBuilderExtensions
 {
    /// <summary>
    /// Método de extensão para tabela DenteTipo.
    /// Padrão de configuração para binários de imagem.
    /// </summary>
    /// <param name="modelBuilder"></param>
    public static void ConfigureDenteTipo(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Método de extensão para tabela DenteTipo.
    /// Necessário informar o padrão de configuração para binários.
    /// </summary>
    /// <param name="modelBuilder"></param>
    /// <param name="tipoBinario"></param>
    public static void ConfigureDenteTipo(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Configurando o modelo da tabela.
    /// </summary>
    /// <param name="modelBuilder"></param>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        // Tooth types use a caller-supplied code as key, the same pattern as the sextant table.
        modelBuilder.Entity<Domain.Entities.DenteTipo>(entity =>
        {
            entity.HasKey(e => e.DenteTipoCod).HasName("pk_dente_tipo");

            entity.ToTable("dente_tipo");

            // The database does not generate this code, so every new row must set DenteTipoCod,
            // and two rows with the same code conflict on pk_dente_tipo.
            entity.Property(e => e.DenteTipoCod)
                .ValueGeneratedNever()
                .HasColumnName("dente_tipo_cod");
            // Variable length up to 20 non-Unicode characters; longer names are rejected or
            // truncated by the database, not by this mapping.
            entity.Property(e => e.DenteTipoNome)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("dente_tipo_nome");
        });
    }
}
