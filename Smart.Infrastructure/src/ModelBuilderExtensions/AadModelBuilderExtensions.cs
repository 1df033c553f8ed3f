/*
 * Maps the Aad entity onto the AAD table for Entity Framework Core, setting its key, its column
 * names and the sizes of its non-Unicode text columns. Both ConfigureAad overloads end in the same
 * Configure call, which registers the mapping on the ModelBuilder passed in, so one of them has to
 * run while the model is being built.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class AadModelBuilderExtensions
{
    /// <summary>
    /// Passes "image" as tipoBinario, so calling this with no argument is the same as calling the
    /// other overload with "image".
    /// </summary>
    public static void ConfigureAad(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureAad(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Aad>(entity =>
        {
            // The key is the single domain text column, so each domain can appear in only one row.
            // With no HasName, the key constraint takes the provider's default name.
            entity.HasKey(e => e.AadDominio);

            entity.ToTable("AAD");

            entity.Property(e => e.AadDominio)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("AAD_DOMINIO");
            entity.Property(e => e.AadAppId)
                .HasMaxLength(36)
                .IsUnicode(false)
                .HasColumnName("AAD_APP_ID");
            // No length or store type is set here, so this column uses the default mapping for the
            // property's CLR type.
            entity.Property(e => e.AadAutenticacaoSaml).HasColumnName("AAD_AUTENTICACAO_SAML");
            entity.Property(e => e.AadDominioId)
                .HasMaxLength(36)
                .IsUnicode(false)
                .HasColumnName("AAD_DOMINIO_ID");
            entity.Property(e => e.AadTokenApp)
                .HasMaxLength(300)
                .IsUnicode(false)
                .HasColumnName("AAD_TOKEN_APP");
            entity.Property(e => e.AadTokenDominio)
                .HasMaxLength(300)
                .IsUnicode(false)
                .HasColumnName("AAD_TOKEN_DOMINIO");
            entity.Property(e => e.AadTokenGrp)
                .HasMaxLength(300)
                .IsUnicode(false)
                .HasColumnName("AAD_TOKEN_GRP");
            entity.Property(e => e.AadUrlDominio)
                .HasMaxLength(500)
                .IsUnicode(false)
                .HasColumnName("AAD_URL_DOMINIO");
            entity.Property(e => e.AadUsrGrp)
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("AAD_USR_GRP");
        });
    }
}
