/*
 * Maps the Usi entity onto the USI table for Entity Framework Core. It sets a single-column key,
 * three named indexes, and the column names, sizes, types and defaults. Unlike UAF and USG, no
 * relationships are configured for it. The ConfigureUsi overloads lead into Configure, and the
 * parameterless one passes "image". This must run while the EF model is being built.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class UsiModelBuilderExtensions
    {
        #region .methods
        /// <summary>
        /// Configure da entidade Usi usando o FluentsApi Padrão
        /// </summary>
        /// <param name="modelBuilder">modelBuilder</param>
        public static void ConfigureUsi(this ModelBuilder modelBuilder)
        {
            // This is a plain static call, so it resolves to this class's own Configure among the
            // sibling extensions of the same name.
            Configure(modelBuilder, "image");
        }

        /// <summary>
        /// Configure da entidade Usi usando o FluentsApi
        /// </summary>
        /// <param name="modelBuilder">modelBuilder</param>
        /// <param name="tipoBinario">image | byte[]</param>
        public static void ConfigureUsi(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        /// <summary>
        /// Configure da entidade Usi usando o FluentsApi
        /// </summary>
        /// <param name="modelBuilder">modelBuilder</param>
        /// <param name="tipoBinario">image | byte[]</param>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Usi>(entity =>
            {
                // The key is UsiLogin alone, so each login string identifies exactly one USI row.
                entity.HasKey(e => e.UsiLogin)
                    .HasName("usi_pk");

                entity.ToTable("USI");

                // These three are named, non-unique indexes, so several rows can share a UsiCodN,
                // UsiGruCod or UsiUsrLogin value.
                entity.HasIndex(e => e.UsiCodN, "usi_cod_idx");

                entity.HasIndex(e => e.UsiGruCod, "usi_gru_idx");

                entity.HasIndex(e => e.UsiUsrLogin, "usi_usr_idx");

                // The key is variable-length varchar(30), not fixed char, so the login is stored
                // exactly as given without trailing padding.
                entity.Property(e => e.UsiLogin)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("USI_LOGIN");

                // No size or type is set for this column, so EF derives them from the property's
                // CLR type by convention.
                entity.Property(e => e.UsiAcessos).HasColumnName("USI_ACESSOS");

                entity.Property(e => e.UsiCodN).HasColumnName("USI_COD_N");

                // A fixed length of 20 pads a shorter code with spaces up to 20 characters when it
                // is read back.
                entity.Property(e => e.UsiCodS)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("USI_COD_S");

                entity.Property(e => e.UsiCtfCod)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("usi_ctf_cod");

                entity.Property(e => e.UsiCtfTipo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("usi_ctf_tipo");

                // Like the other datetime columns here, this rounds to about 1/300 of a second and
                // cannot hold dates before 1753.
                entity.Property(e => e.UsiDthrAcesso)
                    .HasColumnType("datetime")
                    .HasColumnName("USI_DTHR_ACESSO");

                entity.Property(e => e.UsiDthrAlterSenha)
                    .HasColumnType("datetime")
                    .HasColumnName("USI_DTHR_ALTER_SENHA");

                entity.Property(e => e.UsiDthrReg)
                    .HasColumnType("datetime")
                    .HasColumnName("USI_DTHR_REG");

                entity.Property(e => e.UsiDthrSenhaTemp)
                    .HasColumnType("datetime")
                    .HasColumnName("usi_dthr_senha_temp");

                // At most 255 non-Unicode characters, so characters outside the column's code page
                // may not survive a round trip.
                entity.Property(e => e.UsiEmailCvita)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("usi_email_cvita");

                entity.Property(e => e.UsiGruCod).HasColumnName("USI_GRU_COD");

                // HasDefaultValue makes EF leave this column out of the INSERT when the property
                // still holds its CLR default. For example, a new Usi whose UsiIndAcessoConta is
                // null is stored as "N" by the database.
                entity.Property(e => e.UsiIndAcessoConta)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("N")
                    .HasColumnName("USI_IND_ACESSO_CONTA");

                // This follows the same default rule as the column above: it is left unset on
                // insert and stored as "N".
                entity.Property(e => e.UsiIndAcessoPront)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("N")
                    .HasColumnName("USI_IND_ACESSO_PRONT");

                // A fixed length of 50 pads every name with spaces up to 50 characters, so a name
                // read back needs trimming before it is compared or shown.
                entity.Property(e => e.UsiNome)
                    .HasMaxLength(50)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("USI_NOME");

                entity.Property(e => e.UsiPayloadId).HasColumnName("usi_payload_id");

                entity.Property(e => e.UsiPerfil)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("USI_PERFIL");

                entity.Property(e => e.UsiRegId)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("USI_REG_ID");

                // This is variable-length text of up to 30 characters; longer values are rejected
                // or truncated by the database, not by this mapping.
                entity.Property(e => e.UsiSenha)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("USI_SENHA");

                entity.Property(e => e.UsiSenhaTemp)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("usi_senha_temp");

                entity.Property(e => e.UsiStatus)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("USI_STATUS");

                entity.Property(e => e.UsiTipo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("USI_TIPO");

                // This has the same char(10) shape as the login columns in UAF and USG, and it is
                // indexed by usi_usr_idx, but no foreign key is declared for it here.
                entity.Property(e => e.UsiUsrLogin)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("USI_USR_LOGIN");

                // This is a one-character fixed column with no default configured, so a new row
                // gets whatever the property holds, null included.
                entity.Property(e => e.UsiViewTermo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("usi_view_termo");
            });
        }        
    
    }
    #endregion .methods
}
