using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    /// <summary>
    /// Classe de extensão de RetCabModelBuilder.
    /// </summary>
    public static class RetCabModelBuilderExtensions
    {
        /// <summary>
        /// Método de configuração de RetCabModelBuilder com tipo de binário padrão.
        /// </summary>
        public static void ConfigureRetCab(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        /// <summary>
        /// Método de configuração do RetCabModelBuilder.
        /// </summary>
        public static void ConfigureRetCab(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        /// <summary>
        /// Método de configuração do RetCabModelBuilder.
        /// </summary>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<RetCab>(entity =>
            {
                // The composite key means each CabRetNum can have at most one row per CabTipo
                // value.
                entity.HasKey(e => new { e.CabRetNum, e.CabTipo })
                    .HasName("pk_ret_cab");

                entity.ToTable("ret_cab");

                entity.Property(e => e.CabRetNum)
                    .HasColumnName("cab_ret_num");
                // Unlike most one-character codes in these mappings, this one is not fixed-length,
                // so no padding is applied.
                entity.Property(e => e.CabTipo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("cab_tipo");
                entity.Property(e => e.CabDthr)
                    .HasColumnName("cab_dthr");
                // No maximum length is set, so this maps to the provider's unbounded non-Unicode
                // text type.
                entity.Property(e => e.CabRte)
                    .IsUnicode(false)
                    .HasColumnName("cab_rte");
            });
        }
    }
}
