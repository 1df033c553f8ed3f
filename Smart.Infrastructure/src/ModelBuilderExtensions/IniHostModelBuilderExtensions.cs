/*
 * Maps the IniHost entity onto the ini_host table for EF Core, keyed by host, ini_ing_cod and
 * ini_cod together. Both public ConfigureIniHost overloads call the private Configurar, so the
 * mapping is the same whichever one is used.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class IniHostModelBuilderExtensions
    {

        public static void ConfigureIniHost(this ModelBuilder modelBuilder)
        {
            Configurar(modelBuilder);
        }

        public static void ConfigureIniHost(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configurar(modelBuilder);
        }

        private static void Configurar(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<IniHost>(entity =>
            {
                // Composite key of three strings: one row per combination, so a second entity with
                // the same three values conflicts in the change tracker or on insert.
                entity.HasKey(e => new { e.IniHostHost, e.IniIngCod, e.IniCod })
                    .HasName("ini_host_pk");

                entity.ToTable("ini_host");

                // The key lengths here (15, 50 and 255) are wider than ini_ing_cod and ini_cod in
                // the INI mapping (10 each), so values taken from this table can exceed INI's
                // limits.
                entity.Property(e => e.IniHostHost)
                    .HasColumnName("ini_host_host")
                    .HasMaxLength(15)
                    .IsUnicode(false);

                entity.Property(e => e.IniIngCod)
                    .HasColumnName("ini_ing_cod")
                    .HasMaxLength(50)
                    .IsUnicode(false);

                entity.Property(e => e.IniCod)
                    .HasColumnName("ini_cod")
                    .HasMaxLength(255)
                    .IsUnicode(false);

                entity.Property(e => e.IniDescr)
                    .HasColumnName("ini_descr")
                    .HasMaxLength(255)
                    .IsUnicode(false);

                entity.Property(e => e.IniObs)
                    .HasColumnName("ini_obs")
                    .HasMaxLength(255)
                    .IsUnicode(false);

                // varchar(1) with no IsFixedLength and no default value, unlike INI_PADRAO in the
                // INI mapping.
                entity.Property(e => e.IniPadrao)
                    .HasColumnName("ini_padrao")
                    .HasMaxLength(1)
                    .IsUnicode(false);

                entity.Property(e => e.IniValid)
                    .HasColumnName("ini_valid")
                    .HasMaxLength(255)
                    .IsUnicode(false);

                entity.Property(e => e.IniValidTipo)
                    .HasColumnName("ini_valid_tipo")
                    .HasMaxLength(10)
                    .IsUnicode(false);

                // Neither a maximum length nor a column type is given, so on SQL Server this maps
                // to varchar(max), while INI and ini_usr use text.
                entity.Property(e => e.IniValor)
                    .HasColumnName("ini_valor")
                    .IsUnicode(false);

                entity.Property(e => e.IniValorSimples)
                    .HasColumnName("ini_valor_simples")
                    .HasMaxLength(255)
                    .IsUnicode(false);
            });
        }

    }


}
