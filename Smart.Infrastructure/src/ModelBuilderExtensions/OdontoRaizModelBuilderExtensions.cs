/*
 * Maps the OdontoRaiz entity onto the odonto_raiz table for Entity Framework Core. It sets the
 * key, column names and types, and three foreign keys. Both ConfigureOdontoRaiz overloads lead to
 * Configure, which registers everything in a single Entity<OdontoRaiz> call. The parameterless
 * overload passes "image" as tipoBinario.
 */
using Microsoft.EntityFrameworkCore;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class OdontoRaizModelBuilderExtensions
{
    public static void ConfigureOdontoRaiz(this ModelBuilder modelBuilder)
    {
        // Called in static form on purpose: every sibling class in this namespace declares a
        // Configure extension with the same signature, so modelBuilder.Configure(...) would be
        // ambiguous, while this form binds to this class's own method.
        Configure(modelBuilder, "image");
    }
    public static void ConfigureOdontoRaiz(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Smart.Domain.Entities.OdontoRaiz>(entity =>
        {
            entity.HasKey(e => e.OdontoRaizCod).HasName("pk_odonto_raiz");
            entity.Property(e => e.OdontoRaizCodSu).HasColumnName("ODONTO_RAIZ_COD_SU");
            entity.Property(e => e.OdontoRaizCodSuDir).HasColumnName("ODONTO_RAIZ_COD_SU_DIR");
            entity.Property(e => e.OdontoRaizCodSuEsq).HasColumnName("ODONTO_RAIZ_COD_SU_ESQ");

            entity.ToTable("odonto_raiz");

            // With ValueGeneratedNever the code must be assigned before saving, because EF sends
            // whatever value the entity holds; a repeated code fails on pk_odonto_raiz.
            entity.Property(e => e.OdontoRaizCod)
                .ValueGeneratedNever()
                .HasColumnName("odonto_raiz_cod");
            entity.Property(e => e.DenteRaizCod).HasColumnName("dente_raiz_cod");
            entity.Property(e => e.DthrReg)
                .HasColumnType("datetime")
                .HasColumnName("dthr_reg");
            // Non-Unicode text of at most 200 characters. When Obs is null on insert, EF leaves
            // the column out of the INSERT so the database default applies.
            entity.Property(e => e.Obs)
                .HasMaxLength(200)
                .IsUnicode(false)
                .HasDefaultValue("")
                .HasColumnName("obs");
            entity.Property(e => e.OdontoCod).HasColumnName("odonto_cod");
            entity.Property(e => e.SituacaoCod).HasColumnName("situacao_cod");

            // ClientSetNull: deleting the principal nulls DenteRaizCod only on OdontoRaiz rows EF
            // is tracking. The constraint itself takes no action, so untracked referencing rows
            // make the delete fail. The two relationships below follow the same rule.
            entity.HasOne(d => d.DenteRaizCodNavigation).WithMany(p => p.OdontoRaizs)
                .HasForeignKey(d => d.DenteRaizCod)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_odonto_raiz_dente");

            entity.HasOne(d => d.OdontoCodNavigation).WithMany(p => p.OdontoRaizs)
                .HasForeignKey(d => d.OdontoCod)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_odonto_raiz_odonto");

            entity.HasOne(d => d.SituacaoCodNavigation).WithMany(p => p.OdontoRaizs)
                .HasForeignKey(d => d.SituacaoCod)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_odonto_raiz_situacao");
        });
        
    }
}
