using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;


namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    /// <summary>
    /// Mapeamento do Model Builder para o Entity Framework Core
    /// </summary>
    public static class LiqModelBuilderExtensions
    {
        /// <summary>
        /// Configura o mapeamento para o Entity Framework
        /// </summary>
        /// <param name="modelBuilder">Construtor do modelo de dados</param>
        /// <remarks>
        /// Esse mÈtodo È chamado sobrescrevendo o mÈtodo OnModelCreating
        /// </remarks>
		public static void ConfigureLiq(this ModelBuilder modelBuilder)
		{
		    // The parameterless overload always passes "image" as the binary type name.
		    Configure(modelBuilder, "image");
		}
		
		/// <summary>
        /// Configura o mapeamento para o Entity Framework
        /// </summary>
        /// <param name="modelBuilder">Construtor do modelo de dados</param>
        /// <param name="tipoBinario">String formatada como imagem</param>
        /// <remarks>
        /// Esse mÈtodo È chamado sobrescrevendo o mÈtodo OnModelCreating
        /// </remarks>
		public static void ConfigureLiq(this ModelBuilder modelBuilder, string tipoBinario)
		{
		     Configure(modelBuilder, tipoBinario);
		}

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            // Maps the Liq entity onto the existing LIQ table so its key, lengths and defaults
            // match the database.
            modelBuilder.Entity<Liq>(entity =>
            {
                // The key constraint name is fixed so that generated schema matches the existing
                // "liq_pk" constraint.
                entity.HasKey(e => e.LiqCod)
                    .HasName("liq_pk");

                entity.ToTable("LIQ");

                // Fixed length and non-Unicode map the key to char(5). A shorter code is stored
                // padded with spaces, so "AB" reads back as "AB   ".
                entity.Property(e => e.LiqCod)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("LIQ_COD");

                // When the property is left null, EF Core leaves the column out of the INSERT and
                // the database stores "N". An explicit null therefore cannot be saved through an
                // insert.
                entity.Property(e => e.LiqAlfnum)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("N")
                    .IsFixedLength()
                    .HasColumnName("LIQ_ALFNUM");

                entity.Property(e => e.LiqDelLogica)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("LIQ_DEL_LOGICA");

                // A variable-length column, so no padding is added. Longer text is rejected by the
                // database, not trimmed.
                entity.Property(e => e.LiqDescr)
                    .HasMaxLength(50)
                    .IsUnicode(false)
                    .HasColumnName("LIQ_DESCR");

                entity.Property(e => e.LiqIndSangue)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("N")
                    .IsFixedLength()
                    .HasColumnName("LIQ_IND_SANGUE");

                entity.Property(e => e.LiqInfoObs)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("LIQ_INFO_OBS");

                entity.Property(e => e.LiqTipo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("LIQ_TIPO");
            });

        }
    }
}
