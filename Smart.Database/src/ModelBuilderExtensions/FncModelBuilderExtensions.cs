/*
 * Maps the Fnc entity onto the FNC table for Entity Framework Core by giving each property its
 * column name and, for text, a maximum length plus whether it is non-Unicode or fixed-width. Both
 * ConfigureFnc overloads forward to Configure, and the parameterless one passes "image" as
 * tipoBinario, so all three entry points produce the same mapping. It must run on the ModelBuilder
 * while the context's model is being built.
 */
namespace Smart.Database.ModelBuilderExtensions
{
    using Microsoft.EntityFrameworkCore;
    using Smart.Database.Models;

    public static class FncModelBuilderExtensions
    {
        public static void ConfigureFnc(this ModelBuilder modelBuilder)
        {
            // Inside this class the unqualified Configure call binds to this class's own
            // Configure, not to the same-named Configure methods in the other extension classes.
            Configure(modelBuilder, "image");
        }

        public static void ConfigureFnc(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Fnc>(entity =>
            {
                // The primary-key constraint is named pk_fnc, and FncCod alone identifies a row.
                entity.HasKey(e => e.FncCod)
                    .HasName("pk_fnc");

                entity.ToTable("FNC");

                // IsUnicode(false) together with IsFixedLength gives char(8) on SQL Server, so a
                // shorter value such as "AB12" is stored padded with trailing spaces to eight
                // characters and is read back padded.
                entity.Property(e => e.FncCod)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .HasColumnName("FNC_COD")
                    .IsFixedLength();

                entity.Property(e => e.FncArea)
                    .HasMaxLength(40)
                    .IsUnicode(false)
                    .HasColumnName("FNC_AREA");

                entity.Property(e => e.FncBloq)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("FNC_BLOQ");

                entity.Property(e => e.FncDataobject)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("FNC_DATAOBJECT");

                // The column is char(25), so descriptions shorter than 25 characters come back
                // with trailing spaces.
                entity.Property(e => e.FncDescr)
                    .HasMaxLength(25)
                    .IsUnicode(false)
                    .HasColumnName("FNC_DESCR")
                    .IsFixedLength();

                entity.Property(e => e.FncDwCampos)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("FNC_DW_CAMPOS");

                entity.Property(e => e.FncDwTipo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("FNC_DW_TIPO")
                    .IsFixedLength();

                entity.Property(e => e.FncExec)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("FNC_EXEC");

                entity.Property(e => e.FncFunctionChave)
                    .HasMaxLength(32)
                    .IsUnicode(false)
                    .HasColumnName("fnc_function_chave");

                entity.Property(e => e.FncIndWeb)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("FNC_IND_WEB")
                    .IsFixedLength();

                entity.Property(e => e.FncModuloChave)
                    .HasMaxLength(32)
                    .IsUnicode(false)
                    .HasColumnName("FNC_MODULO_CHAVE");

                entity.Property(e => e.FncObs)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("FNC_OBS");

                // No length or store type is set here, so the column type follows the property's
                // CLR type by provider convention.
                entity.Property(e => e.FncQuant).HasColumnName("fnc_quant");

                entity.Property(e => e.FncVersaoMin)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("FNC_VERSAO_MIN");
            });
        }
    }
}
