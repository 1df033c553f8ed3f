/*
 * Maps IniUsr onto the lowercase ini_usr table. It repeats the INI column set and adds a user
 * login that leads a three-column key. Both ConfigureIniUsr overloads delegate to Configure, which
 * makes a single Entity<IniUsr> call on the ModelBuilder. No relationships are declared here, so
 * EF treats this table on its own.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

    public static class IniUsrModelBuilderExtensions { 
		public static void ConfigureIniUsr(this ModelBuilder modelBuilder) { Configure(modelBuilder, "image");}

			public static void ConfigureIniUsr(this ModelBuilder modelBuilder, string tipoBinario) {Configure(modelBuilder, tipoBinario);}

			public static void Configure(this ModelBuilder modelBuilder, string tipoBinario) {
	modelBuilder.Entity<IniUsr>(entity =>
        {
            // The key allows one row per combination of login, IniIngCod and IniCod. A second row
            // with the same three values fails the pk_ini_usr constraint.
            entity.HasKey(e => new { e.IniUsrLogin, e.IniIngCod, e.IniCod }).HasName("pk_ini_usr");

            entity.ToTable("ini_usr");

            // The login is fixed-length char(10), so shorter logins are space-padded, unlike the
            // varchar code columns that follow.
            entity.Property(e => e.IniUsrLogin)
                .IsFixedLength()
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("ini_usr_login");
            entity.Property(e => e.IniIngCod)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("ini_ing_cod");
            entity.Property(e => e.IniCod)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("ini_cod");
            entity.Property(e => e.IniDescr)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("ini_descr");
            entity.Property(e => e.IniObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("ini_obs");
            // Unlike INI_PADRAO in the Ini mapping, ini_padrao here is neither fixed-length nor
            // given a database default, so inserts send whatever the property holds.
            entity.Property(e => e.IniPadrao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("ini_padrao");
            entity.Property(e => e.IniValid)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("ini_valid");
            entity.Property(e => e.IniValidTipo)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("ini_valid_tipo");
            entity.Property(e => e.IniValor)
                .HasColumnName("ini_valor")
                .HasColumnType("text");
            entity.Property(e => e.IniValorSimples)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("ini_valor_simples");
        });
    		}
	}
