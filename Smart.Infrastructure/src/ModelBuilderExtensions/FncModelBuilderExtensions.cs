/*
 * Maps the Fnc entity to the FNC table through EF Core's fluent API, setting its key, column
 * names, lengths and character storage. Both ConfigureFnc overloads forward to Configure, and the
 * parameterless one supplies "image" as tipoBinario. One of them must run while the ModelBuilder
 * is still building the model, before the model is finalized.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class FncModelBuilderExtensions
{
    public static void ConfigureFnc(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }
    public static void ConfigureFnc(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }
    /// <summary>
    /// Callers should go through ConfigureFnc. The Fpc and Gcc classes in this namespace declare
    /// Configure with the same extension signature, so calling modelBuilder.Configure(...) in
    /// extension form is ambiguous and does not compile.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Fnc>(entity =>
        {
            // The single-column primary key gets the constraint name pk_fnc, which replaces EF's
            // default PK_ name in generated schema.
            entity.HasKey(e => e.FncCod).HasName("pk_fnc");

            entity.ToTable("FNC");

            // Max length 8, non-Unicode and fixed length together give a char(8) column on SQL
            // Server. A shorter code such as "AB" is stored, and read back, padded with six
            // trailing spaces.
            entity.Property(e => e.FncCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("FNC_COD");
            // Without IsFixedLength this becomes a varchar(40) column, which keeps values at their
            // own length. The database rejects longer strings instead of cutting them.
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
            entity.Property(e => e.FncDescr)
                .HasMaxLength(25)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("FNC_DESCR");
            entity.Property(e => e.FncDwCampos)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("FNC_DW_CAMPOS");
            entity.Property(e => e.FncDwTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("FNC_DW_TIPO");
            entity.Property(e => e.FncExec)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("FNC_EXEC");
            // Unlike its neighbours, this column name is lowercase. EF emits the string exactly as
            // given, so it must match the real column spelling if the collation is case-sensitive.
            entity.Property(e => e.FncFunctionChave)
                .HasMaxLength(32)
                .IsUnicode(false)
                .HasColumnName("fnc_function_chave");
            entity.Property(e => e.FncIndWeb)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("FNC_IND_WEB");
            entity.Property(e => e.FncModuloChave)
                .HasMaxLength(32)
                .IsUnicode(false)
                .HasColumnName("FNC_MODULO_CHAVE");
            entity.Property(e => e.FncObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("FNC_OBS");
            // Only a column name is set here, so EF derives the column type from the property's
            // CLR type by convention.
            entity.Property(e => e.FncQuant).HasColumnName("fnc_quant");
            entity.Property(e => e.FncVersaoMin)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("FNC_VERSAO_MIN");
        });


    }
}
