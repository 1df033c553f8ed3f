/*
 * Maps the Ldw entity onto the table "LDW" for Entity Framework Core. The table has a three-part
 * composite key and columns for a logical-delete flag, the registration time and user, a
 * one-character field that defaults to "A", a title and a text body. Both ConfigureLdw overloads
 * route to Configure, and the parameterless one supplies "image". The mapping goes through
 * modelBuilder.Entity, so it must run while the model is being built.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class LdwModelBuilderExtensions
    {
        public static void ConfigureLdw(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureLdw(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Ldw>(entity =>
            {
                // The key order is LdwSmkTipo, LdwSmkCod, LdwNum, and key lookups take their
                // values in that order, e.g. Find(tipo, cod, num). Rows may share type and code as
                // long as LdwNum differs.
                entity.HasKey(e => new { e.LdwSmkTipo, e.LdwSmkCod, e.LdwNum }).HasName("ldw_pk");

                // Table and column names are given in upper case here, so they must match exactly
                // on a database that compares names case-sensitively.
                entity.ToTable("LDW");

                entity.Property(e => e.LdwSmkTipo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("LDW_SMK_TIPO");
                entity.Property(e => e.LdwSmkCod)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("LDW_SMK_COD");
                // No type or length is set, so the column type follows from the CLR type of LdwNum
                // by convention.
                entity.Property(e => e.LdwNum).HasColumnName("LDW_NUM");
                entity.Property(e => e.LdwDelLogica)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("LDW_DEL_LOGICA");
                entity.Property(e => e.LdwDthrReg)
                    .HasColumnType("datetime")
                    .HasColumnName("LDW_DTHR_REG");
                // When LdwSexo is left null, which is the CLR default for a string, EF leaves it
                // out of the INSERT and the database fills in "A".
                entity.Property(e => e.LdwSexo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("A")
                    .HasColumnName("LDW_SEXO");
                entity.Property(e => e.LdwSyntax).HasColumnType("text")
                    .HasColumnName("LDW_SYNTAX");
                // The title is variable-length, up to 50 non-Unicode characters, and is not
                // padded.
                entity.Property(e => e.LdwTitulo)
                    .HasMaxLength(50)
                    .IsUnicode(false)
                    .HasColumnName("LDW_TITULO");
                entity.Property(e => e.LdwUsrReg)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("LDW_USR_REG");
            });
        }
    }
}
