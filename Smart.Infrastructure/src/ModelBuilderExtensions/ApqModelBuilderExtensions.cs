/*
 * Maps the Apq entity onto the APQ table for Entity Framework Core through an extension method on
 * ModelBuilder, so a context can call ConfigureApq while building its model. The method sets a
 * two-column primary key, then gives each property its column name and, for many, a store type,
 * maximum length, fixed width or non-Unicode text. Properties that get only a column name keep the
 * type the provider infers from their CLR type.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Oracle.EntityFrameworkCore.Metadata;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class ApqModelBuilderExtensions
{
    /// <summary>
    /// Call this while the model is being built; Entity&lt;Apq&gt; finds or adds the entity type,
    /// so a second call adjusts the same mapping instead of adding another.
    /// </summary>
    public static void ConfigureApq(this ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<Apq>(entity =>
        {
            // The composite key orders ApqQstCod before ApqCod, and EF treats both as required, so
            // neither part can be null.
            entity.HasKey(e => new { e.ApqQstCod, e.ApqCod })
                .HasName("pk_apq");

            entity.ToTable("APQ");

            // Precision 6 with scale 0 holds whole numbers of up to six digits, for example
            // 999999; the numeric(10, 0) columns below allow up to ten digits.
            entity.Property(e => e.ApqQstCod)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("APQ_QST_COD");
            entity.Property(e => e.ApqCod)
                .HasColumnType("numeric(10, 0)")
                .HasColumnName("APQ_COD");
            entity.Property(e => e.ApqDthr)
                .HasColumnType("datetime")
                .HasColumnName("APQ_DTHR");
            entity.Property(e => e.ApqQuestionadoC)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("APQ_QUESTIONADO_C");
            entity.Property(e => e.ApqQuestionadoN)
                .HasColumnType("numeric(10, 0)")
                .HasColumnName("APQ_QUESTIONADO_N");
            entity.Property(e => e.ApqQuestionadoNome)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("APQ_QUESTIONADO_NOME");
            // IsFixedLength makes this a fixed-width character column, so the database pads
            // shorter values with spaces up to 255 characters. Code that compares values read back
            // should allow for that padding.
            entity.Property(e => e.ApqConceito)
                .HasMaxLength(255)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("APQ_CONCEITO");
            entity.Property(e => e.ApqNota)
                .HasColumnType("numeric(10, 0)")
                .HasColumnName("APQ_NOTA");
            entity.Property(e => e.ApqNotaMaxima)
                .HasColumnType("numeric(10, 0)")
                .HasColumnName("APQ_NOTA_MAXIMA");
            entity.Property(e => e.ApqDoc)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("APQ_DOC");
            entity.Property(e => e.ApqUsrLogin)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("APQ_USR_LOGIN");
            // Only the column name is set here, so the store type follows the property's CLR type
            // by convention.
            entity.Property(e => e.ApqOsmSerie).HasColumnName("APQ_OSM_SERIE");
            entity.Property(e => e.ApqOsmNum).HasColumnName("APQ_OSM_NUM");
            entity.Property(e => e.ApqSmmNum).HasColumnName("APQ_SMM_NUM");
            entity.Property(e => e.ApqDthrReg)
                .HasColumnType("datetime")
                .HasColumnName("APQ_DTHR_REG");
            entity.Property(e => e.ApqDthrAlter)
                .HasColumnType("datetime")
                .HasColumnName("APQ_DTHR_ALTER");
            entity.Property(e => e.ApqUsrLoginReg)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("APQ_USR_LOGIN_REG");
            entity.Property(e => e.ApqHspNum).HasColumnName("APQ_HSP_NUM");
            entity.Property(e => e.ApqCapNum).HasColumnName("APQ_CAP_NUM");
            entity.Property(e => e.ApqRciSerie).HasColumnName("APQ_RCI_SERIE");
            entity.Property(e => e.ApqRciNum).HasColumnName("APQ_RCI_NUM");
            entity.Property(e => e.ApqPexId).HasColumnName("APQ_PEX_ID");
            entity.Property(e => e.ApqDelDthr)
                .HasColumnType("datetime")
                .HasColumnName("APQ_DEL_DTHR");
            // This column is one fixed-width, non-Unicode character wide.
            entity.Property(e => e.ApqDelLogica)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("APQ_DEL_LOGICA");
            entity.Property(e => e.ApqDelUsrLogin)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("APQ_DEL_USR_LOGIN");
            // These column names are lowercase while most others are uppercase; each name must
            // match the database exactly wherever identifiers are case-sensitive.
            entity.Property(e => e.ApqApmPac).HasColumnName("apq_apm_pac");
            entity.Property(e => e.ApqApmNum).HasColumnName("apq_apm_num");
            // Unlike the login columns, this is variable-width, so values are not padded up to 100
            // characters.
            entity.Property(e => e.ApqQuestionadoNomesocial)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("apq_questionado_nomesocial");
        });

    }
}
