/*
 * Maps the OdontoRaiz entity onto the odonto_raiz table in the Entity Framework Core model. It
 * sets the key, column names, the obs length and default, and three foreign keys. Both
 * ConfigureOdontoRaiz overloads forward to Configure, and the parameterless one supplies "image"
 * as tipoBinario.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class OdontoRaizModelBuilderExtensions
{
    public static void ConfigureOdontoRaiz(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }
    
    public static void ConfigureOdontoRaiz(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<OdontoRaiz>(entity =>
        {
            entity.HasKey(e => e.OdontoRaizCod).HasName("pk_odonto_raiz");

            entity.ToTable("odonto_raiz");

            // The key is never generated by the database, so the application must assign
            // OdontoRaizCod before insert.
            entity.Property(e => e.OdontoRaizCod)
                .ValueGeneratedNever()
                .HasColumnName("odonto_raiz_cod");
            entity.Property(e => e.DenteRaizCod).HasColumnName("dente_raiz_cod");
            entity.Property(e => e.DthrReg)
                .HasColumnType("datetime")
                .HasColumnName("dthr_reg");
            // Obs is limited to 200 non-Unicode characters. If Obs is null on insert, EF omits the
            // column and the database default applies.
            entity.Property(e => e.Obs)
                .HasMaxLength(200)
                .IsUnicode(false)
                .HasDefaultValue("")
                .HasColumnName("obs");
            entity.Property(e => e.OdontoCod).HasColumnName("odonto_cod");
            entity.Property(e => e.SituacaoCod).HasColumnName("situacao_cod");

            // All three relationships use ClientSetNull. Deleting a tracked principal nulls the
            // matching key on tracked OdontoRaiz rows, while the database constraint gets no
            // cascading action.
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
