/*
 * Maps the Ldw entity onto the LDW table, which has a three-part primary key. ConfigureLdw with no
 * argument calls Configure with "image", and the other overload forwards its argument. The columns
 * are fixed char codes, a datetime stamp, a text body and a varchar title.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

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
            // The key is composite in the order type, code, number, so a row is identified only by
            // all three values. Two rows may share type and code as long as LdwNum differs.
            entity.HasKey(e => new { e.LdwSmkTipo, e.LdwSmkCod, e.LdwNum }).HasName("ldw_pk");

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
            // LdwNum gets no extra settings, so EF Core picks its column type from the property's
            // CLR type by convention.
            entity.Property(e => e.LdwNum).HasColumnName("LDW_NUM");
            entity.Property(e => e.LdwDelLogica)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("LDW_DEL_LOGICA");
            entity.Property(e => e.LdwDthrReg)
                .HasColumnType("datetime")
                .HasColumnName("LDW_DTHR_REG");
            // HasDefaultValue("A") lets the database fill LDW_SEXO when EF Core leaves the column
            // out of the insert, which happens when the property holds null. An explicit value is
            // sent as given.
            entity.Property(e => e.LdwSexo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("A")
                .HasColumnName("LDW_SEXO");
            entity.Property(e => e.LdwSyntax)
                .HasColumnType("text")
                .HasColumnName("LDW_SYNTAX");
            entity.Property(e => e.LdwTitulo)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("LDW_TITULO");
            // char(10) means a shorter user name is stored padded with spaces to ten characters.
            entity.Property(e => e.LdwUsrReg)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("LDW_USR_REG");
        });
    }
}
