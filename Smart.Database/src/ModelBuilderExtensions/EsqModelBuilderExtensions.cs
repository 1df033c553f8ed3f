/*
 * Maps the Esq entity onto the ESQ table while Entity Framework Core builds its model. Both
 * ConfigureEsq overloads forward to Configure, and the overload without arguments supplies "image"
 * as the binary type. Configure sets a four-part composite key, then each column's name, length
 * and encoding, explicit store types for the numeric and text columns, and one database default.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Database.Models;


namespace Smart.Database.ModelBuilderExtensions;
/// <summary>
/// Extensão para Model Esquema de Prescrição (ESQ)
/// </summary>
public static class EsqModelBuilderExtensions
{
    #region ModelCreating  

    /// <summary>
    /// Chamar aqui na onModelCreating no DbContext para ativar extensions
    /// </summary>
    /// <param name="modelBuilder"></param>
    public static void ConfigureEsq(this ModelBuilder modelBuilder)
    {
        // The static call form binds to this class's Configure. Extension syntax would be
        // ambiguous, because several Configure methods with the same signature share this
        // namespace.
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Chamar aqui na onModelCreating no DbContext para ativar extensions
    /// </summary>
    /// <param name="modelBuilder"></param>
    /// <param name="tipoBinario"></param>
    public static void ConfigureEsq(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }


    /// <summary>
    /// Fluent API para Models - Esquema de Prescrição (Esq)
    /// </summary>
    /// <param name="modelBuilder"></param>
    /// <param name="tipoBinario">Para o tipo da coluna binária: image, blob ou longblob</param>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Esq>(entity =>
        {

            // The key is composite, and its column order is EsqAdpTipo, EsqAdpCod, EsqNum, EsqAsc.
            // DbSet.Find and any foreign key that targets ESQ must supply values in that order.
            // Only the full combination is unique, so two rows may share EsqNum when EsqAdpCod
            // differs.
            entity.HasKey(e => new { e.EsqAdpTipo, e.EsqAdpCod, e.EsqNum, e.EsqAsc })
                .HasName("pk_esq");

            entity.ToTable("ESQ");

            entity.Property(e => e.EsqAdpTipo)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("ESQ_ADP_TIPO");

            entity.Property(e => e.EsqAdpCod)
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("ESQ_ADP_COD");

            // No length or store type is set, so EsqNum and EsqAsc follow the provider's default
            // mapping for their CLR types.
            entity.Property(e => e.EsqNum).HasColumnName("ESQ_NUM");

            entity.Property(e => e.EsqAsc).HasColumnName("ESQ_ASC");

            entity.Property(e => e.EsqBmoCod)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("ESQ_BMO_COD");

            entity.Property(e => e.EsqBulDiluente)
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("ESQ_BUL_DILUENTE");

            entity.Property(e => e.EsqBulGenerico)
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("ESQ_BUL_GENERICO");

            // A variable-length non-Unicode column of up to 255 characters, unlike the padded
            // fixed-length code columns around it.
            entity.Property(e => e.EsqCalendario)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("ESQ_CALENDARIO");

            entity.Property(e => e.EsqCnvModo)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("ESQ_CNV_MODO");

            entity.Property(e => e.EsqCod)
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("ESQ_COD");

            entity.Property(e => e.EsqConvenio)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("ESQ_CONVENIO");

            entity.Property(e => e.EsqDescr)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("ESQ_DESCR");

            entity.Property(e => e.EsqDescrExtendida)
                .HasMaxLength(120)
                .IsUnicode(false)
                .HasColumnName("ESQ_DESCR_EXTENDIDA");

            // The explicit store type numeric(8, 0) holds up to 8 digits with no fractional part,
            // so a value such as 2.5 cannot be stored as it is.
            entity.Property(e => e.EsqDiluenteQt)
                .HasColumnType("numeric(8, 0)")
                .HasColumnName("ESQ_DILUENTE_QT");

            entity.Property(e => e.EsqDose)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("ESQ_DOSE");

            // Database default "S": when an inserted entity leaves EsqIncluir null, EF Core leaves
            // the column out of the INSERT and the database stores "S".
            entity.Property(e => e.EsqIncluir)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasDefaultValue("S")
                .HasColumnName("ESQ_INCLUIR");

            entity.Property(e => e.EsqOrdem).HasColumnName("ESQ_ORDEM");

            // EsqQtd is a fixed-length char(8) text column rather than a numeric one. Its values
            // are stored as padded strings, unlike the numeric EsqDiluenteQt.
            entity.Property(e => e.EsqQtd)
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("ESQ_QTD");

            entity.Property(e => e.EsqTapCod)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("ESQ_TAP_COD");

            entity.Property(e => e.EsqTipo)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("ESQ_TIPO");

            // "text" is set directly as the store type, and no maximum length is configured. The
            // target database must accept that type name.
            entity.Property(e => e.EsqTxt)
                .HasColumnType("text")
                .HasColumnName("ESQ_TXT");

            entity.Property(e => e.EsqTxtPrescr)
                .HasColumnType("text")
                .HasColumnName("ESQ_TXT_PRESCR");

            entity.Property(e => e.EsqUnid)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("ESQ_UNID");

            entity.Property(e => e.EsqUnidqt)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("ESQ_UNIDQT");

            entity.Property(e => e.EsqUso)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("ESQ_USO");

            entity.Property(e => e.EsqVia)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("ESQ_VIA");

        });

    }

    #endregion

}
