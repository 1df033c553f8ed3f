/*
 * Maps the Aad model onto the AAD table for Entity Framework Core: a single-column key, the column
 * names, and length limits with non-Unicode storage for the text columns. Both ConfigureAad
 * overloads end in Configure, and the parameterless one passes "image" as tipoBinario. The mapping
 * takes effect only when it is called while the model is being built.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class AadModelBuilderExtensions
    {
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
                // The key is AadDominio itself, at up to 30 characters, so no two rows can share a
                // domain value. No HasName is given, so the key constraint gets the EF Core
                // default name.
                entity.HasKey(e => e.AadDominio);

                entity.ToTable("AAD");
                // IsUnicode(false) gives a non-Unicode column, and EF Core does not check
                // HasMaxLength on save, so the database enforces the 30-character limit.
                entity.Property(e => e.AadDominio)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("AAD_DOMINIO");

                entity.Property(e => e.AadAppId)
                .HasMaxLength(36)
                .IsUnicode(false)
                .HasColumnName("AAD_APP_ID");

                // No length or Unicode setting is given here, so the provider picks the column
                // type by convention from the property's CLR type.
                entity.Property(e => e.AadAutenticacaoSaml)
                .HasColumnName("AAD_AUTENTICACAO_SAML");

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
}
