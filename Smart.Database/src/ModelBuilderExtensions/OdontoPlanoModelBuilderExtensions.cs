/*
 * Maps the OdontoPlano entity onto the odonto_plano table in the Entity Framework Core model. It
 * sets the key, column names, text lengths, char-style storage, database defaults and seven
 * foreign keys into tooth-structure and related tables. Both ConfigureOdontoPlano overloads
 * forward to Configure, and the parameterless one supplies "image" as tipoBinario. The mapping
 * takes effect only if one of these methods runs on the ModelBuilder while the context's model is
 * being built.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class OdontoPlanoModelBuilderExtensions
{
    /// <summary>
    /// Parameterless entry point that passes "image" as tipoBinario.
    /// </summary>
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
            // Giving the key constraint an explicit name makes migrations create and reference
            // pk_odonto_plano by that name.
            entity.HasKey(e => e.PlanoCod).HasName("pk_odonto_plano");

            entity.ToTable("odonto_plano");

            // With ValueGeneratedNever, EF does not expect the database to produce plano_cod. The
            // application must set PlanoCod before SaveChanges, and EF sends whatever value the
            // property holds.
            entity.Property(e => e.PlanoCod)
                .ValueGeneratedNever()
                .HasColumnName("plano_cod");
            entity.Property(e => e.IopNum).HasColumnName("iop_num");
            // The default is the SQL expression NULL. When Observacao still holds its CLR default
            // on insert, EF leaves the column out of the INSERT and the database supplies NULL.
            entity.Property(e => e.Observacao)
                .HasMaxLength(200)
                .IsUnicode(false)
                .HasDefaultValueSql("(NULL)")
                .HasColumnName("observacao");
            entity.Property(e => e.OdontoArcadaCod).HasColumnName("odonto_arcada_cod");
            entity.Property(e => e.OdontoCod).HasColumnName("odonto_cod");
            entity.Property(e => e.OdontoDenteCod).HasColumnName("odonto_dente_cod");
            entity.Property(e => e.OdontoHemiarcoCod).HasColumnName("odonto_hemiarco_cod");
            entity.Property(e => e.OdontoLocalCod).HasColumnName("odonto_local_cod");
            entity.Property(e => e.OdontoLocalTexto)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("odonto_local_texto");
            entity.Property(e => e.OdontoRaizCod).HasColumnName("odonto_raiz_cod");
            entity.Property(e => e.PsvCod).HasColumnName("psv_cod");
            // Fixed length, non-Unicode and length 3 give a char(3) column. A shorter value such
            // as "AB" is stored space-padded as "AB ".
            entity.Property(e => e.OdontoSetor)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("odonto_setor");
            entity.Property(e => e.OdontoSextanteCod).HasColumnName("odonto_sextante_cod");
            entity.Property(e => e.OgpCod).HasColumnName("ogp_cod");
            entity.Property(e => e.OrpNum).HasColumnName("orp_num");
            entity.Property(e => e.PlanoDthr)
                .HasColumnType("datetime")
                .HasColumnName("plano_dthr");
            entity.Property(e => e.PlanoDthrExecucao)
                .HasColumnType("datetime")
                .HasColumnName("plano_dthr_execucao");
            entity.Property(e => e.PlanoDthrInicioExecucao)
                .HasColumnType("datetime")
                .HasColumnName("plano_dthr_inicio_execucao");
            // PlanoStatus is a one-character flag. If it is left at its CLR default on insert, EF
            // omits the column and the database stores 'A'.
            entity.Property(e => e.PlanoStatus)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("A")
                .HasColumnName("plano_status");
            // The three sync and payment flags below follow the same pattern with a database
            // default of 'N'.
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
            // Because the default is false, an unset value and an explicit false both end up
            // stored as false.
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
            // decimal(10, 3) allows 7 integer digits and 3 decimal places, so the largest value is
            // 9999999.999.
            entity.Property(e => e.SmkValor)
                .HasDefaultValue(0.0m)
                .HasColumnType("decimal(10, 3)")
                .HasColumnName("smk_valor");
            entity.Property(e => e.OsmSerie).HasColumnName("osm_serie");
            entity.Property(e => e.OsmNum).HasColumnName("osm_num");
            entity.Property(e => e.SmmNum).HasColumnName("smm_num");

            // Each reference below pairs with an OdontoPlanos collection on the principal.
            // Relationships without OnDelete get EF's conventional delete behavior: ClientSetNull
            // when the foreign key is nullable, Cascade when it is required.
            entity.HasOne(d => d.OdontoArcadaCodNavigation).WithMany(p => p.OdontoPlanos)
                .HasForeignKey(d => d.OdontoArcadaCod)
                .HasConstraintName("fk_plano_arcada");

            // With ClientSetNull, deleting a tracked OdontoCodNavigation makes EF null OdontoCod
            // on tracked dependents. The database constraint itself gets no cascading action.
            entity.HasOne(d => d.OdontoCodNavigation).WithMany(p => p.OdontoPlanos)
                .HasForeignKey(d => d.OdontoCod)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_plano_odonto");

            entity.HasOne(d => d.OdontoDenteCodNavigation).WithMany(p => p.OdontoPlanos)
                .HasForeignKey(d => d.OdontoDenteCod)
                .HasConstraintName("fk_plano_dente");

            entity.HasOne(d => d.OdontoHemiarcoCodNavigation).WithMany(p => p.OdontoPlanos)
                .HasForeignKey(d => d.OdontoHemiarcoCod)
                .HasConstraintName("fk_plano_hemiarco");

            entity.HasOne(d => d.OdontoRaizCodNavigation).WithMany(p => p.OdontoPlanos)
                .HasForeignKey(d => d.OdontoRaizCod)
                .HasConstraintName("fk_plano_raiz");

            entity.HasOne(d => d.OdontoSextanteCodNavigation).WithMany(p => p.OdontoPlanos)
                .HasForeignKey(d => d.OdontoSextanteCod)
                .HasConstraintName("fk_plano_sextante");

            // Same ClientSetNull behavior as fk_plano_odonto, applied to OgpCod.
            entity.HasOne(d => d.OgpCodNavigation).WithMany(p => p.OdontoPlanos)
                .HasForeignKey(d => d.OgpCod)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_plano_ogp");
        });
    }
}
