/*
 * Maps the IniUsr entity onto the ini_usr table for EF Core, with the same column set as the INI
 * mapping plus a user login that joins the key. ConfigureIniUsr without arguments passes "image"
 * to Configure, and the other overload forwards its tipoBinario.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class IniUsrModelBuilderExtensions
    {



        public static void ConfigureIniUsr(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureIniUsr(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }



        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<IniUsr>(entity =>
            {
                // Three-part key of login, ini_ing_cod and ini_cod, allowing at most one row per
                // login for each pair of setting codes.
                entity.HasKey(e => new { e.IniUsrLogin, e.IniIngCod, e.IniCod })
                    .HasName("pk_ini_usr");

                entity.ToTable("ini_usr");

                // char(10): a login shorter than 10 characters is stored padded with spaces, which
                // comparisons made in code must take into account.
                entity.Property(e => e.IniUsrLogin)
                    .HasColumnName("ini_usr_login")
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.IniIngCod)
                    .HasColumnName("ini_ing_cod")
                    .HasMaxLength(10)
                    .IsUnicode(false);

                entity.Property(e => e.IniCod)
                    .HasColumnName("ini_cod")
                    .HasMaxLength(10)
                    .IsUnicode(false);

                entity.Property(e => e.IniDescr)
                    .HasColumnName("ini_descr")
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    ;

                entity.Property(e => e.IniObs)
                    .HasColumnName("ini_obs")
                    .HasMaxLength(255)
                    .IsUnicode(false);

                // varchar(1) with no IsFixedLength and no default value, so, unlike INI_PADRAO in
                // the INI mapping, a null IniPadrao is sent to the database as null.
                entity.Property(e => e.IniPadrao)
                    .HasColumnName("ini_padrao")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    ;

                entity.Property(e => e.IniValid)
                    .HasColumnName("ini_valid")
                    .HasMaxLength(255)
                    .IsUnicode(false);

                entity.Property(e => e.IniValidTipo)
                    .HasColumnName("ini_valid_tipo")
                    .HasMaxLength(10)
                    .IsUnicode(false);

                // text column type, the same as INI_VALOR in the INI mapping, while the ini_host
                // mapping leaves this property as varchar(max).
                entity.Property(e => e.IniValor)
                    .HasColumnName("ini_valor")
                    .HasColumnType("text");

                entity.Property(e => e.IniValorSimples)
                    .HasColumnName("ini_valor_simples")
                    .HasMaxLength(255)
                    .IsUnicode(false);

            });



        }

    }

}
