/*
 * Maps the OdontoPlano entity onto the odonto_plano table: its caller-assigned key, column names,
 * string lengths and fixed-width non-Unicode columns, database defaults for status and flag
 * columns, six single-column foreign keys and one composite foreign key. Both ConfigureOdontoPlano
 * overloads forward to Configure, and the parameterless one passes "image", so calling any one of
 * them configures the entity once.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class OdontoPlanoModelBuilderExtensions
{
    public static void ConfigureOdontoPlano(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureOdontoPlano(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<OdontoPlano>(entity =>
        {
            // PlanoCod is the primary key. The five properties mapped here get upper-case column
            // names, unlike the lower-case snake_case names below, so they must match the database
            // exactly where identifiers are compared case-sensitively.
            entity.HasKey(e => e.PlanoCod).HasName("pk_odonto_plano");
            entity.Property(e => e.PlanoDescr).HasColumnName("PLANO_DESCR");
            entity.Property(e => e.Qtde).HasColumnName("QTDE");
            entity.Property(e => e.PlanoValOrcGlosa).HasColumnName("PLANO_VAL_ORC_GLOSA");
            entity.Property(e => e.Psv).HasColumnName("PSV");
            entity.Property(e => e.PlanoRclCod).HasColumnName("PLANO_RCL_COD");

            entity.ToTable("odonto_plano");

            // The database never generates PlanoCod, so a new plan needs it assigned before it is
            // saved.
            entity.Property(e => e.PlanoCod)
                .ValueGeneratedNever()
                .HasColumnName("plano_cod");
            entity.Property(e => e.IopNum).HasColumnName("iop_num");
            // At most 200 non-Unicode characters. When Observacao is null, EF leaves it out of the
            // INSERT, and the default SQL (NULL) stores NULL.
            entity.Property(e => e.Observacao)
                .HasMaxLength(200)
                .IsUnicode(false)
                .HasDefaultValueSql("(NULL)")
                .HasColumnName("observacao");
            entity.Property(e => e.OdontoArcadaCod).HasColumnName("odonto_arcada_cod");
            entity.Property(e => e.OdontoCod).HasColumnName("odonto_cod");
            entity.Property(e => e.DenteCod).HasColumnName("dente_cod");
            entity.Property(e => e.OdontoHemiarcoCod).HasColumnName("odonto_hemiarco_cod");
            entity.Property(e => e.OdontoLocalCod).HasColumnName("odonto_local_cod");
            entity.Property(e => e.OdontoLocalTexto)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("odonto_local_texto");
            entity.Property(e => e.OdontoRaizCod).HasColumnName("odonto_raiz_cod");
            entity.Property(e => e.PsvCod).HasColumnName("psv_cod");
            // A fixed-width column of length 3, so a shorter value is stored padded to three
            // characters and can read back with trailing spaces.
            entity.Property(e => e.OdontoSetor)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("odonto_setor");
            entity.Property(e => e.OdontoSextanteCod).HasColumnName("odonto_sextante_cod");
            entity.Property(e => e.OgpCod).HasColumnName("ogp_cod");
            entity.Property(e => e.OrpNum).HasColumnName("orp_num");
            // Stored as the datetime column type rather than the provider's default date-time
            // type, so values take on that type's range and precision.
            entity.Property(e => e.PlanoDthr)
                .HasColumnType("datetime")
                .HasColumnName("plano_dthr");
            entity.Property(e => e.PlanoDthrExecucao)
                .HasColumnType("datetime")
                .HasColumnName("plano_dthr_execucao");
            entity.Property(e => e.PlanoDthrInicioExecucao)
                .HasColumnType("datetime")
                .HasColumnName("plano_dthr_inicio_execucao");
            // When PlanoStatus is null on insert, EF omits the column and the database fills in
            // "A". A non-null value is sent as is.
            entity.Property(e => e.PlanoStatus)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("A")
                .HasColumnName("plano_status");
            // The same null-means-default rule gives "N" to this flag, to SincronizadoOrpPagamento
            // and to StatusPagamento.
            entity.Property(e => e.SincronizadoSigop)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("sincronizado_sigop");
            entity.Property(e => e.SincronizadoOrpPagamento)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("sincronizado_orp_pagamento");
            entity.Property(e => e.StatusPagamento)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("status_pagamento");
            // A false ProcedimentoExterno is left out of the INSERT, so the database default,
            // false, applies.
            entity.Property(e => e.ProcedimentoExterno)
                .HasDefaultValue(false)
                .HasColumnName("procedimento_externo");
            entity.Property(e => e.SmkCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("smk_cod");
            entity.Property(e => e.SmkTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("smk_tipo");
            // decimal(10, 3) holds 10 digits with 3 after the point, so the largest value is
            // 9999999.999. A value of 0 is left to the database default of 0.
            entity.Property(e => e.SmkValor)
                .HasDefaultValue(0m)
                .HasColumnType("decimal(10, 3)")
                .HasColumnName("smk_valor");
            entity.Property(e => e.OsmSerie).HasColumnName("osm_serie");
            entity.Property(e => e.OsmNum).HasColumnName("osm_num");
            entity.Property(e => e.SmmNum).HasColumnName("smm_num");

            // HasConstraintName keeps EF's foreign key names equal to the fk_plano_* constraint
            // names in the database.
            entity.HasOne(d => d.OdontoArcadaCodNavigation).WithMany(p => p.OdontoPlanos)
                .HasForeignKey(d => d.OdontoArcadaCod)
                .HasConstraintName("fk_plano_arcada");

            // With ClientSetNull, deleting a tracked principal makes EF null OdontoCod on plans it
            // has loaded. The database constraint itself takes no action, so unloaded plans that
            // still reference it block the delete.
            entity.HasOne(d => d.OdontoCodNavigation).WithMany(p => p.OdontoPlanos)
                .HasForeignKey(d => d.OdontoCod)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_plano_odonto");

            entity.HasOne(d => d.OdontoHemiarcoCodNavigation).WithMany(p => p.OdontoPlanos)
                .HasForeignKey(d => d.OdontoHemiarcoCod)
                .HasConstraintName("fk_plano_hemiarco");

            entity.HasOne(d => d.OdontoRaizCodNavigation).WithMany(p => p.OdontoPlanos)
                .HasForeignKey(d => d.OdontoRaizCod)
                .HasConstraintName("fk_plano_raiz");

            entity.HasOne(d => d.OdontoSextanteCodNavigation).WithMany(p => p.OdontoPlanos)
                .HasForeignKey(d => d.OdontoSextanteCod)
                .HasConstraintName("fk_plano_sextante");

            // OgpCod follows the same ClientSetNull rule as OdontoCod above.
            entity.HasOne(d => d.OgpCodNavigation).WithMany(p => p.OdontoPlanos)
                .HasForeignKey(d => d.OgpCod)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_plano_ogp");

            // The composite key pairs by position: DenteCod matches DenteCod, and OdontoCod
            // matches OdontogramaCod, so both must match one principal row. OdontoCod therefore
            // also takes part in fk_plano_odonto. HasPrincipalKey makes the pair an alternate key
            // on the principal, and WithMany() gives the principal no collection back to plans.
            entity.HasOne(d => d.OdontoDenteCodNavigation)
                .WithMany()
                .HasForeignKey(d => new { d.DenteCod, d.OdontoCod })
                .HasPrincipalKey(od => new { od.DenteCod, od.OdontogramaCod });
        });
    }
}
