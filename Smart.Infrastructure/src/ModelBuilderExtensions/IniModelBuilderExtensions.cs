/*
 * Maps the Ini entity onto the INI table for EF Core, with a two-part string key, column sizes and
 * a database default for INI_PADRAO. ConfigureIni without arguments passes "image" to Configure,
 * the overload with tipoBinario passes its argument on, and Configure does all the registration.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class IniModelBuilderExtensions
    {


        public static void ConfigureIni(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureIni(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }



        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Ini>(entity =>
            {
                // The key is INI_ING_COD plus INI_COD, so the same INI_COD may repeat under
                // different INI_ING_COD values but not under the same one.
                entity.HasKey(e => new { e.IniIngCod, e.IniCod })
                    .HasName("ini_pk");

                entity.ToTable("INI");

                entity.Property(e => e.IniIngCod)
                    .HasColumnName("INI_ING_COD")
                    .HasMaxLength(10)
                    .IsUnicode(false);

                entity.Property(e => e.IniCod)
                    .HasColumnName("INI_COD")
                    .HasMaxLength(10)
                    .IsUnicode(false);

                entity.Property(e => e.IniDescr)
                    .HasColumnName("INI_DESCR")
                    .HasMaxLength(30)
                    .IsUnicode(false);

                entity.Property(e => e.IniObs)
                    .HasColumnName("INI_OBS")
                    .HasMaxLength(255)
                    .IsUnicode(false);

                // With HasDefaultValue, EF leaves this column out of the INSERT when IniPadrao is
                // null, so the database stores "S", and EF reads the stored value back after the
                // insert.
                entity.Property(e => e.IniPadrao)
                    .HasColumnName("INI_PADRAO")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("S");

                entity.Property(e => e.IniValid)
                    .HasColumnName("INI_VALID")
                    .HasMaxLength(255)
                    .IsUnicode(false);

                entity.Property(e => e.IniValidTipo)
                    .HasColumnName("INI_VALID_TIPO")
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength();

                // Mapped to the SQL Server text type, which has no length limit declared, unlike
                // the sized varchar columns around it.
                entity.Property(e => e.IniValor)
                    .HasColumnName("INI_VALOR")
                    .HasColumnType("text");

                entity.Property(e => e.IniValorSimples)
                    .HasColumnName("INI_VALOR_SIMPLES")
                    .HasMaxLength(255)
                    .IsUnicode(false);
            });



        }

    }

}
