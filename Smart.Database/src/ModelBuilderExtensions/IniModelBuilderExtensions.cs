/*
 * Maps the Ini entity onto the INI table for Entity Framework Core. It has a composite key of
 * IniIngCod and IniCod plus description, validation and value columns. Both ConfigureIni overloads
 * delegate to Configure, which makes one Entity<Ini> call on the ModelBuilder during model
 * building.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;
    public static class IniModelBuilderExtensions
    {
        public static void ConfigureIni(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureIni(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Ini>(entity =>
        {
            // The key column order sets the order in the generated ini_pk constraint: IniIngCod
            // first, then IniCod. Both are varchar(10).
            entity.HasKey(e => new { e.IniIngCod, e.IniCod }).HasName("ini_pk");

            entity.ToTable("INI");

            entity.Property(e => e.IniIngCod)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("INI_ING_COD");
            entity.Property(e => e.IniCod)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("INI_COD");
            entity.Property(e => e.IniDescr)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("INI_DESCR");
            entity.Property(e => e.IniObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("INI_OBS");
            // HasDefaultValue("S") adds a database default. On insert, EF leaves out a property
            // that still holds its CLR default (null here), so the database fills in S.
            entity.Property(e => e.IniPadrao)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasDefaultValue("S")
                .HasColumnName("INI_PADRAO");
            entity.Property(e => e.IniValid)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("INI_VALID");
            entity.Property(e => e.IniValidTipo)
                .IsFixedLength()
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("INI_VALID_TIPO");
            // IniValor is mapped to the unbounded text type with no length limit, unlike
            // IniValorSimples, which is capped at 255 characters.
            entity.Property(e => e.IniValor)
                .HasColumnName("INI_VALOR")
                .HasColumnType("text");
            entity.Property(e => e.IniValorSimples)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("INI_VALOR_SIMPLES");
        });
        }
    }
