/*
 * Maps NexoReceita to table nexo_receita with an application-assigned id key, bounded non-Unicode
 * text columns, a few columns typed by EF conventions and a one-character flag.
 * ConfigureNexoReceita without arguments passes "image" to Configure, and the other overload
 * forwards its argument. Configure registers the mapping on the ModelBuilder and has to run while
 * the model is built.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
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
                entity.HasKey(e => e.NexoReceitaId)
                    .HasName("pk_nexo_receita");

                entity.ToTable("nexo_receita");

                // ValueGeneratedNever means EF neither generates this key nor expects the database
                // to, so callers must set NexoReceitaId before inserting. Without it, a numeric
                // key would by convention be treated as database-generated.
                entity.Property(e => e.NexoReceitaId)
                    .ValueGeneratedNever()
                    .HasColumnName("nexo_receita_id");

                // HasMaxLength with IsUnicode(false) gives a varchar column of that size, here
                // varchar(100). EF does not check the length before saving.
                entity.Property(e => e.NexoReceitaComentario)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("nexo_receita_Comentario");

                entity.Property(e => e.NexoReceitaConcentracao)
                    .HasMaxLength(500)
                    .IsUnicode(false)
                    .HasColumnName("nexo_receita_Concentracao");

                // Only the column name is set here, so the column type follows EF conventions for
                // the property's CLR type.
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

                // Stored as a single fixed-length non-Unicode character, and no database default
                // is configured for it.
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
}
