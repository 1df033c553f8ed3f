/*
 * Maps the Dente entity onto the dente table and wires its lookup relationships. The key DenteSu
 * is supplied by the application, and short codes are stored as non-Unicode text, fixed-length
 * where marked. The six face columns, plus the grupo and sextante codes, are foreign keys, each
 * with a named constraint and client-side set-null on delete. As in the other mappings, both
 * ConfigureDente overloads reach one Configure, and the parameterless one passes "image".
 */
using Microsoft.EntityFrameworkCore;
namespace Smart.Database.ModelBuilderExtensions;
public static class DenteModelBuilderExtensions
{
    public static void ConfigureDente(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }
    public static void ConfigureDente(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Models.Dente>(entity =>
        {
            entity.HasKey(e => e.DenteSu).HasName("pk_dente");

            entity.ToTable("dente");

            entity.Property(e => e.DenteSu)
                .ValueGeneratedNever()
                .HasColumnName("dente_su");
            // DenteArcada, and DenteHemiarco below, are mapped as plain columns. Unlike the grupo
            // and sextante codes, this method declares no relationship for them.
            entity.Property(e => e.DenteArcada)
                .HasColumnName("dente_arcada");
            entity.Property(e => e.DenteDeciduo)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("dente_deciduo");
            // Each face column is only named here. Its link is configured with the relationships
            // further down.
            entity.Property(e => e.DenteFaceCenter).HasColumnName("dente_face_center");
            entity.Property(e => e.DenteFaceFundo).HasColumnName("dente_face_fundo");
            entity.Property(e => e.DenteFaceLeft).HasColumnName("dente_face_left");
            entity.Property(e => e.DenteFaceLow).HasColumnName("dente_face_low");
            entity.Property(e => e.DenteFaceRight).HasColumnName("dente_face_right");
            entity.Property(e => e.DenteFaceTop).HasColumnName("dente_face_top");
            entity.Property(e => e.DenteFdi).HasColumnName("dente_fdi");
            entity.Property(e => e.DenteGrupoCod).HasColumnName("dente_grupo_cod");
            entity.Property(e => e.DenteHemiarco).HasColumnName("dente_hemiarco");
            entity.Property(e => e.DenteNome)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("dente_nome");
            // Fixed length 2 and non-Unicode give char(2) on SQL Server, so a one-character value
            // is read back with a trailing space.
            entity.Property(e => e.DentePalmer)
                .IsFixedLength()
                .HasMaxLength(2)
                .IsUnicode(false)
                .HasColumnName("dente_palmer");
            entity.Property(e => e.DenteSextanteCod).HasColumnName("dente_sextante_cod");

            // Each face foreign key gets its own navigation and its own inverse collection, which
            // keeps the six face relationships distinct. ClientSetNull makes EF Core null this key
            // on tracked Dente rows when the referenced row is deleted. The database constraint
            // takes no action, so untracked rows still referencing it make the delete fail.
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

            // The Dentes collections on the grupo and sextante sides list the teeth that reference
            // each code. These links use the same client-side set-null delete behaviour.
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
