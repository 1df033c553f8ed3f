/*
 * Maps the Esq entity onto the ESQ table for Entity Framework Core. The mapping has a four-column
 * composite key, fixed-length and variable-length non-Unicode text columns, two unbounded text
 * columns, one numeric column and a default of "S" for EsqIncluir. No relationships are declared
 * in this mapping. Both ConfigureEsq overloads delegate to Configure, and the parameterless one
 * supplies "image" for tipoBinario.
 */
using Microsoft.EntityFrameworkCore;

using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class EsqModelBuilderExtensions
{
    public static void ConfigureEsq(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void ConfigureEsq(this ModelBuilder modelBuilder, string tipoBinario) => Configure(modelBuilder, tipoBinario);

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Esq>(entity =>
        {
            // The key is ordered EsqAdpTipo, EsqAdpCod, EsqNum, EsqAsc and named pk_esq. A row is
            // identified only by all four values together, so two rows may share EsqAdpTipo and
            // EsqAdpCod as long as EsqNum or EsqAsc differ. Find takes the key values in this same
            // order.
            entity.HasKey(e => new { e.EsqAdpTipo, e.EsqAdpCod, e.EsqNum, e.EsqAsc }).HasName("pk_esq");

            entity.ToTable("ESQ");

            entity.Property(e => e.EsqAdpTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ESQ_ADP_TIPO");
            entity.Property(e => e.EsqAdpCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ESQ_ADP_COD");
            // EsqNum and EsqAsc carry only column names, so their types come from the CLR
            // properties, and as key parts EF Core treats them as required.
            entity.Property(e => e.EsqNum).HasColumnName("ESQ_NUM");
            entity.Property(e => e.EsqAsc).HasColumnName("ESQ_ASC");
            entity.Property(e => e.EsqBmoCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ESQ_BMO_COD");
            entity.Property(e => e.EsqBulDiluente)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ESQ_BUL_DILUENTE");
            entity.Property(e => e.EsqBulGenerico)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ESQ_BUL_GENERICO");
            entity.Property(e => e.EsqCalendario)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("ESQ_CALENDARIO");
            entity.Property(e => e.EsqCnvModo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ESQ_CNV_MODO");
            // EsqCod is an ordinary column, not part of the key, and this mapping puts no
            // uniqueness on it.
            entity.Property(e => e.EsqCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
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
            // numeric(8, 0) holds whole numbers of up to eight digits, so a value with a
            // fractional part such as 2.5 cannot be stored exactly.
            entity.Property(e => e.EsqDiluenteQt)
                .HasColumnType("numeric(8, 0)")
                .HasColumnName("ESQ_DILUENTE_QT");
            entity.Property(e => e.EsqDose)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ESQ_DOSE");
            // If EsqIncluir is null when the row is inserted, EF Core leaves the column out and
            // the database stores the default "S".
            entity.Property(e => e.EsqIncluir)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("S")
                .HasColumnName("ESQ_INCLUIR");
            entity.Property(e => e.EsqOrdem).HasColumnName("ESQ_ORDEM");
            entity.Property(e => e.EsqQtd)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ESQ_QTD");
            entity.Property(e => e.EsqTapCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ESQ_TAP_COD");
            entity.Property(e => e.EsqTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ESQ_TIPO");
            // The text store type is unbounded, so no maximum length is set on this column or on
            // EsqTxtPrescr below.
            entity.Property(e => e.EsqTxt)
                .HasColumnType("text")
                .HasColumnName("ESQ_TXT");
            entity.Property(e => e.EsqTxtPrescr)
                .HasColumnType("text")
                .HasColumnName("ESQ_TXT_PRESCR");
            entity.Property(e => e.EsqUnid)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ESQ_UNID");
            entity.Property(e => e.EsqUnidqt)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ESQ_UNIDQT");
            entity.Property(e => e.EsqUso)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ESQ_USO");
            entity.Property(e => e.EsqVia)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ESQ_VIA");
        });
    }
}
