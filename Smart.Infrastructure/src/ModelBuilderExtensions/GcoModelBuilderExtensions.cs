/*
 * Maps the Gco entity onto the "gco" table for Entity Framework Core. Both ConfigureGco overloads
 * forward to Configure, which sets the table name, a five-column composite primary key, and the
 * column name, SQL type, requiredness and collation of each mapped property. It has to run while
 * the model is being built, typically from a DbContext's OnModelCreating.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class GcoModelBuilderExtensions
{
    /// <summary>
    /// The parameterless form passes "image" as tipoBinario.
    /// </summary>
    public static void ConfigureGco(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureGco(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Gco>(entity =>
                        {
                            entity.ToTable("gco");

                            // The member order of the anonymous type sets the key column order:
                            // GcoStrCod, GcoCnvCod, GcoPacReg, GcoPsvCod, GcoEspCod. A row is
                            // unique only on all five together, so two rows may share any four of
                            // them. HasName names the constraint gco_pk.
                            entity.HasKey(e => new
                            {
                                e.GcoStrCod,
                                e.GcoCnvCod,
                                e.GcoPacReg,
                                e.GcoPsvCod,
                                e.GcoEspCod
                            }).HasName("gco_pk");

                            // As a fixed-length, non-Unicode char(3) column, shorter values are
                            // stored space-padded, and SQL Server ignores trailing spaces when
                            // comparing, so "AB" matches "AB ". The case-insensitive collation
                            // makes "abc" equal "ABC", which also applies to key uniqueness.
                            entity.Property(e => e.GcoStrCod)
                                .IsRequired()
                                .IsFixedLength()
                                .IsUnicode(false)
                                .HasColumnType("char(3)")
                                .HasColumnName("gco_str_cod")
                                .UseCollation("Latin1_General_CI_AS");

                            entity.Property(e => e.GcoCnvCod)
                                .IsRequired()
                                .IsFixedLength()
                                .IsUnicode(false)
                                .HasColumnType("char(3)")
                                .HasColumnName("gco_cnv_cod")
                                .UseCollation("Latin1_General_CI_AS");

                            entity.Property(e => e.GcoPacReg)
                                .IsRequired()
                                .HasColumnType("int")
                                .HasColumnName("gco_pac_reg");

                            entity.Property(e => e.GcoPsvCod)
                                .IsRequired()
                                .HasColumnType("int")
                                .HasColumnName("gco_psv_cod");

                            // GcoCtfTipo and GcoCtfCod are required, but they are not part of the
                            // key.
                            entity.Property(e => e.GcoCtfTipo)
                                .IsRequired()
                                .IsFixedLength()
                                .IsUnicode(false)
                                .HasColumnType("char(1)")
                                .HasColumnName("gco_ctf_tipo")
                                .UseCollation("Latin1_General_CI_AS");

                            entity.Property(e => e.GcoCtfCod)
                                .IsRequired()
                                .IsFixedLength()
                                .IsUnicode(false)
                                .HasColumnType("char(5)")
                                .HasColumnName("gco_ctf_cod")
                                .UseCollation("Latin1_General_CI_AS");

                            entity.Property(e => e.GcoEspCod)
                                .IsRequired()
                                .IsFixedLength()
                                .IsUnicode(false)
                                .HasColumnType("char(3)")
                                .HasColumnName("gco_esp_cod")
                                .UseCollation("Latin1_General_CI_AS");

                            // SQL Server's datetime type rounds to about 3.33 ms and starts in the
                            // year 1753, so earlier DateTime values fail on save.
                            entity.Property(e => e.GcoDthr)
                                .IsRequired()
                                .HasColumnType("datetime")
                                .HasColumnName("gco_dthr");

                        });
    }

}
