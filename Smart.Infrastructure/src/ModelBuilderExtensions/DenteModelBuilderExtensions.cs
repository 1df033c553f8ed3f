/*
 * Maps the `Dente` entity to the `dente` table in the Entity Framework Core model: its key, column
 * names, string column shapes, and eight required-style foreign keys. Both `ConfigureDente`
 * overloads only forward to `Configure`; the parameterless one passes "image". All configuration
 * happens inside one `Entity<Dente>` lambda, so it accumulates on a single entity type. That means
 * the order of statements inside the lambda does not change the resulting model.
 */
using Microsoft.EntityFrameworkCore;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

 /// <summary>
 /// Classe de extensão para tabela dente.
 /// </summary>
 public static class DenteModelBuilderExtensions
 {
    /// <summary>
    /// Método de extensão para tabela Dente.
    /// Padrão de configuração para binários de imagem.
    /// </summary>
    /// <param name="modelBuilder"></param>
    public static void ConfigureDente(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Método de extensão para tabela Dente.
    /// Necessário informar o padrão de configuração para binários.
    /// </summary>
    /// <param name="modelBuilder"></param>
    /// <param name="tipoBinario"></param>
    public static void ConfigureDente(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Configurando o modelo da tabela.
    /// </summary>
    /// <param name="modelBuilder"></param>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Domain.Entities.Dente>(entity =>
        {
            // The key constraint is named `pk_dente`. The key property `DenteCod` gets its column
            // name separately further down; both settings apply to the same property.
            entity.HasKey(e => e.DenteCod).HasName("pk_dente");
            // These upper-case names, including the accented `DENTE_SEQUÊNCIA`, are used exactly
            // as written. A column rename in the database must be mirrored in these strings, or
            // queries will reference a missing column.
            entity.Property(e => e.DenteExcluido).HasColumnName("DENTE_EXCLUIDO");
            entity.Property(e => e.DenteLimite).HasColumnName("DENTE_LIMITE");
            entity.Property(e => e.DenteArcad).HasColumnName("DENTE_ARCAD");
            entity.Property(e => e.DenteNumero).HasColumnName("DENTE_NUMERO");
            entity.Property(e => e.DenteSequência).HasColumnName("DENTE_SEQUÊNCIA");
            entity.Property(e => e.DenteInci).HasColumnName("DENTE_INCI");
            entity.Property(e => e.DenteTipo).HasColumnName("DENTE_TIPO");
            entity.Property(e => e.DenteGenerico).HasColumnName("DENTE_GENERICO");

            // Although it is placed after some property mappings, this table name applies to every
            // mapping in the lambda.
            entity.ToTable("dente");

            entity.Property(e => e.DenteArcada).HasColumnName("dente_arcada");
            // The column is fixed-length, non-Unicode and one character long. A value longer than
            // one character exceeds the declared size.
            entity.Property(e => e.DenteDeciduo)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("dente_deciduo");
            entity.Property(e => e.DenteFaceCenter).HasColumnName("dente_face_center");
            entity.Property(e => e.DenteFaceFundo).HasColumnName("dente_face_fundo");
            entity.Property(e => e.DenteFaceLeft).HasColumnName("dente_face_left");
            entity.Property(e => e.DenteFaceLow).HasColumnName("dente_face_low");
            entity.Property(e => e.DenteFaceRight).HasColumnName("dente_face_right");
            entity.Property(e => e.DenteFaceTop).HasColumnName("dente_face_top");
            entity.Property(e => e.DenteCod).HasColumnName("dente_cod");
            entity.Property(e => e.DenteGrupoCod).HasColumnName("dente_grupo_cod");
            entity.Property(e => e.DenteHemiarco).HasColumnName("dente_hemiarco");
            // The column is variable-length, non-Unicode and capped at 30 characters. Unlike
            // `DentePalmer` below, it is not fixed-length.
            entity.Property(e => e.DenteNome)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("dente_nome");
            entity.Property(e => e.DentePalmer)
                .IsFixedLength()
                .HasMaxLength(2)
                .IsUnicode(false)
                .HasColumnName("dente_palmer");
            entity.Property(e => e.DenteSextanteCod).HasColumnName("dente_sextante_cod");

            // Six relationships point from a tooth's face columns to the same principal type. Each
            // one names its own inverse collection, which lets Entity Framework pair every foreign
            // key with the right navigation instead of treating them as ambiguous. With
            // ClientSetNull, deleting a principal nulls the foreign key only on tracked
            // dependents; the database itself is not told to cascade.
            entity.HasOne(d => d.DenteFaceCenterNavigation).WithMany(p => p.DenteDenteFaceCenterNavigations)
                .HasForeignKey(d => d.DenteFaceCenter)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_dente_dente_face_center");

            entity.HasOne(d => d.DenteFaceFundoNavigation).WithMany(p => p.DenteDenteFaceFundoNavigations)
                .HasForeignKey(d => d.DenteFaceFundo)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_dente_dente_face_fundo");

            entity.HasOne(d => d.DenteFaceLeftNavigation).WithMany(p => p.DenteDenteFaceLeftNavigations)
                .HasForeignKey(d => d.DenteFaceLeft)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_dente_dente_face_left");

            entity.HasOne(d => d.DenteFaceLowNavigation).WithMany(p => p.DenteDenteFaceLowNavigations)
                .HasForeignKey(d => d.DenteFaceLow)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_dente_dente_face_low");

            entity.HasOne(d => d.DenteFaceRightNavigation).WithMany(p => p.DenteDenteFaceRightNavigations)
                .HasForeignKey(d => d.DenteFaceRight)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_dente_dente_face_right");

            entity.HasOne(d => d.DenteFaceTopNavigation).WithMany(p => p.DenteDenteFaceTopNavigations)
                .HasForeignKey(d => d.DenteFaceTop)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_dente_dente_face_top");

            // The group and sextant relationships both use an inverse collection named `Dentes` on
            // their own principal types. The constraint names must match the database for the
            // mapping to line up.
            entity.HasOne(d => d.DenteGrupoCodNavigation).WithMany(p => p.Dentes)
                .HasForeignKey(d => d.DenteGrupoCod)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_dente_dente_grupo");

            entity.HasOne(d => d.DenteSextanteCodNavigation).WithMany(p => p.Dentes)
                .HasForeignKey(d => d.DenteSextanteCod)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_dente_dente_sextante");
        });
    }
}
