/*
 * Maps Hab onto table hab. The two ConfigureHab overloads forward to Configure, and the
 * parameterless one passes "image". Configure declares the three-part key, a secondary index, the
 * column names and the database defaults. Register it from OnModelCreating, where it adds to
 * whatever else the model already configures for Hab.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class HabModelBuilderExtensions
{

    public static void ConfigureHab(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void ConfigureHab(this ModelBuilder modelBuilder, string tipoBinario) => Configure(modelBuilder, tipoBinario);

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Hab>(entity =>
        {
            // The key order is HabMed, HabTpctf, HabCtf, so the pair (HabTpctf, HabCtf) may repeat
            // across different HabMed values.
            entity.HasKey(e => new { e.HabMed, e.HabTpctf, e.HabCtf }).HasName("pk_hab");

            entity.ToTable("hab");

            // The primary key starts with HabMed, so a search on HabTpctf and HabCtf alone cannot
            // seek on it, and this index covers that case. A fill factor of 80 leaves about a
            // fifth of each SQL Server index page free for later inserts.
            entity.HasIndex(e => new { e.HabTpctf, e.HabCtf }, "hab_ctf_idx").HasFillFactor(80);

            entity.Property(e => e.HabMed).HasColumnName("hab_med");
            entity.Property(e => e.HabTpctf)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("hab_tpctf");
            entity.Property(e => e.HabCtf)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("hab_ctf");
            // HasDefaultValue makes the database supply "S" on insert when the property still
            // holds its CLR default of null, because EF then leaves the column out of the INSERT.
            // Any explicit value, including another letter, is written as given.
            entity.Property(e => e.HabIndAgdWeb)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("S")
                .HasColumnName("hab_ind_agd_web");
            entity.Property(e => e.HabIndVerao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("hab_ind_verao");
            entity.Property(e => e.HabInt1).HasColumnName("hab_int1");
            entity.Property(e => e.HabInt2).HasColumnName("hab_int2");
            entity.Property(e => e.HabInt3).HasColumnName("hab_int3");
            // The default "A" follows the same rule, so only a null value lets the database fill
            // it in. HabTipoGrade below does the same with "I".
            entity.Property(e => e.HabListaEscopo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("A")
                .HasColumnName("hab_lista_escopo");
            entity.Property(e => e.HabMesclarSuperior)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("hab_mesclar_superior");
            entity.Property(e => e.HabTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("hab_tipo");
            entity.Property(e => e.HabTipoGrade)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("I")
                .HasColumnName("hab_tipo_grade");
            entity.Property(e => e.HabUtc)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("hab_utc");
        });
    }
}
