/*
 * Maps OdontoProcedimento onto table ODONTO_PROCEDIMENTO as a keyless entity with fifteen columns,
 * all prefixed ODONTO_PROCEDIMENTO_. ConfigureOdontoProcedimento forwards to Configure with a
 * fixed string. Every property name is the PascalCase form of its column name, but the binding
 * rests only on the string given to HasColumnName.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class OdontoProcedimentoModelBuilderExtensions
{
    public static void ConfigureOdontoProcedimento(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<OdontoProcedimento>(entity =>
        {
            // Keyless, so the context can query the table but SaveChanges cannot insert, update or
            // delete its rows.
            entity.HasNoKey();
            entity.Property(e => e.OdontoProcedimentoCirurgico).HasColumnName("ODONTO_PROCEDIMENTO_CIRURGICO");
            entity.Property(e => e.OdontoProcedimentoExterno).HasColumnName("ODONTO_PROCEDIMENTO_EXTERNO");
            entity.Property(e => e.OdontoProcedimentoDescricao).HasColumnName("ODONTO_PROCEDIMENTO_DESCRICAO");
            // The DTHR_LAN and DTHR_ALT columns, like OPERADOR_LAN and OPERADOR_ALT below, are
            // separate pairs mapped one column per property. No value is derived from another in
            // this mapping.
            entity.Property(e => e.OdontoProcedimentoDthrLan).HasColumnName("ODONTO_PROCEDIMENTO_DTHR_LAN");
            entity.Property(e => e.OdontoProcedimentoDthrAlt).HasColumnName("ODONTO_PROCEDIMENTO_DTHR_ALT");
            entity.Property(e => e.OdontoProcedimentoOperadorLan).HasColumnName("ODONTO_PROCEDIMENTO_OPERADOR_LAN");
            entity.Property(e => e.OdontoProcedimentoOperadorAlt).HasColumnName("ODONTO_PROCEDIMENTO_OPERADOR_ALT");
            entity.Property(e => e.OdontoProcedimentoCod).HasColumnName("ODONTO_PROCEDIMENTO_COD");
            // DENTE_SU and DENTE_SI are two distinct columns. Swapping the strings would silently
            // swap the data read into the two properties.
            entity.Property(e => e.OdontoProcedimentoDenteSu).HasColumnName("ODONTO_PROCEDIMENTO_DENTE_SU");
            entity.Property(e => e.OdontoProcedimentoDenteSi).HasColumnName("ODONTO_PROCEDIMENTO_DENTE_SI");
            entity.Property(e => e.OdontoProcedimentoStatus).HasColumnName("ODONTO_PROCEDIMENTO_STATUS");
            entity.Property(e => e.OdontoProcedimentoArcada).HasColumnName("ODONTO_PROCEDIMENTO_ARCADA");
            entity.Property(e => e.OdontoProcedimentoHemiarco).HasColumnName("ODONTO_PROCEDIMENTO_HEMIARCO");
            entity.Property(e => e.OdontoProcedimentoSextante).HasColumnName("ODONTO_PROCEDIMENTO_SEXTANTE");
            // Properties left out here map by convention to a column with the property's own name,
            // which rarely matches this upper-case scheme.
            entity.Property(e => e.OdontoProcedimentoOutros).HasColumnName("ODONTO_PROCEDIMENTO_OUTROS");

            entity.ToTable("ODONTO_PROCEDIMENTO");
        });
    }
}
