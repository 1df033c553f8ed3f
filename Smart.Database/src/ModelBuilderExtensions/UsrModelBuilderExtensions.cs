/*
 * Maps the Usr entity onto the USR table for Entity Framework Core: its key, a unique index, each
 * column's name, size, type and default, and four foreign-key relationships. Both ConfigureUsr
 * overloads only forward a string to Configure, and the parameterless one passes "image".
 * Configure does all its work in one Entity<Usr> call. It must run on a ModelBuilder while the
 * model is still being built, before the model is finalized and used by a context.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    /// <summary>
    /// Holds extension methods that add the Usr mapping to a model. The class keeps no state, so
    /// repeated calls just configure the same entity again.
    /// </summary>
    public static class UsrModelBuilderExtensions
    {
        /// <summary>
        /// Forwards "image" as the string argument, so callers with no value of their own get the
        /// same mapping as ConfigureUsr(modelBuilder, "image").
        /// </summary>
        public static void ConfigureUsr(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        /// <summary>
        /// Passes the caller's string straight to Configure without checking it, so null or empty
        /// values reach Configure unchanged.
        /// </summary>
        public static void ConfigureUsr(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        /// <summary>
        /// Is public and an extension method too, so callers can use it directly instead of
        /// ConfigureUsr. Calling more than one of these on the same builder configures the same
        /// entity again, and EF keeps the last value set for each facet.
        /// </summary>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            // All Usr settings go through this one entity builder. A later Entity<Usr> call
            // elsewhere can override any facet set here.
            modelBuilder.Entity<Usr>(entity =>
            {
                // The primary key is the login string, not a generated number. EF does not
                // generate values for string keys by convention, so UsrLogin must be set before an
                // insert.
                entity.HasKey(e => e.UsrLogin)
                    .HasName("pk_usr");

                // The table name has no schema, so the provider's default schema applies.
                entity.ToTable("USR");

                // Saving a second row with a UsrCod value already in the table fails in the
                // database, not in EF's change tracker.
                entity.HasIndex(e => e.UsrCod, "usr_cod_idx")
                    .IsUnique();

                // Fixed length, 10 and non-Unicode make a char(10)-style column. Shorter values
                // are padded with spaces in the database, so "ana" is read back as "ana" followed
                // by seven spaces.
                entity.Property(e => e.UsrLogin)
                    .IsFixedLength()
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("USR_LOGIN");

                // This is a database default. When the property is null at insert, EF leaves the
                // column out of the INSERT and the row gets "N". So a new Usr with no value set is
                // stored with UsrBloqFms = "N".
                entity.Property(e => e.UsrBloqFms)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("N")
                    .HasColumnName("USR_BLOQ_FMS");

                entity.Property(e => e.UsrCcrCodRecep)
                    .IsFixedLength()
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .HasColumnName("USR_CCR_COD_RECEP");

                // numeric(6, 0) holds whole numbers of up to six digits, so the largest value is
                // 999999.
                entity.Property(e => e.UsrCdeCod)
                    .HasColumnType("numeric(6, 0)")
                    .HasColumnName("USR_CDE_COD");

                entity.Property(e => e.UsrCelular)
                    .HasMaxLength(14)
                    .IsUnicode(false)
                    .HasColumnName("USR_CELULAR");

                // With no IsFixedLength, this is a variable-length column of up to 9 characters,
                // so values are stored without padding.
                entity.Property(e => e.UsrCep)
                    .HasMaxLength(9)
                    .IsUnicode(false)
                    .HasColumnName("USR_CEP");

                // Only the column name is given, so the store type comes from the property's CLR
                // type by convention.
                entity.Property(e => e.UsrCod).HasColumnName("USR_COD");

                entity.Property(e => e.UsrCodExterno)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("USR_COD_EXTERNO");

                entity.Property(e => e.UsrComp)
                    .HasMaxLength(40)
                    .IsUnicode(false)
                    .HasColumnName("USR_COMP");

                entity.Property(e => e.UsrCompradorFax)
                    .HasMaxLength(14)
                    .IsUnicode(false)
                    .HasColumnName("USR_COMPRADOR_FAX");

                entity.Property(e => e.UsrCompradorFone)
                    .HasMaxLength(14)
                    .IsUnicode(false)
                    .HasColumnName("USR_COMPRADOR_FONE");

                entity.Property(e => e.UsrCompradorMail)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("USR_COMPRADOR_MAIL");

                entity.Property(e => e.UsrCorreioAss)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("USR_CORREIO_ASS");

                entity.Property(e => e.UsrCpPrazoVenc)
                    .HasColumnName("USR_CP_PRAZO_VENC");

                entity.Property(e => e.UsrCpf)
                    .HasMaxLength(12)
                    .IsUnicode(false)
                    .HasColumnName("USR_CPF");

                // Column names are passed to the provider exactly as written. The mix of
                // lower-case and upper-case names must match the existing table wherever
                // identifiers are compared by case.
                entity.Property(e => e.UsrDtAceiteTermoUso)
                    .HasColumnType("datetime").HasColumnName("usr_dt_aceite_termo_uso");

                // In SQL Server, datetime stores time in steps of about 3 ms, so DateTime values
                // read back after a save can differ slightly in the last milliseconds.
                entity.Property(e => e.UsrDtAlterSenha)
                    .HasColumnType("datetime")
                    .HasColumnName("USR_DT_ALTER_SENHA");

                entity.Property(e => e.UsrDtLastLogin)
                    .HasColumnType("datetime").HasColumnName("usr_dt_last_login");

                entity.Property(e => e.UsrDtLastLoginFail)
                    .HasColumnType("datetime").HasColumnName("usr_dt_last_login_fail");

                entity.Property(e => e.UsrDtNasc)
                    .HasColumnType("datetime")
                    .HasColumnName("USR_DT_NASC");

                entity.Property(e => e.UsrDthrValid)
                    .HasColumnType("datetime")
                    .HasColumnName("USR_DTHR_VALID");

                entity.Property(e => e.UsrEmail)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("USR_EMAIL");

                entity.Property(e => e.UsrEnd)
                    .HasMaxLength(40)
                    .IsUnicode(false)
                    .HasColumnName("USR_END");

                entity.Property(e => e.UsrEndCepTit)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("USR_END_CEP_TIT");

                entity.Property(e => e.UsrEpsv)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("USR_EPSV");

                entity.Property(e => e.UsrFilaCmtCod)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .HasColumnName("USR_FILA_CMT_COD");

                entity.Property(e => e.UsrFilaTcmCod)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .HasColumnName("USR_FILA_TCM_COD");

                entity.Property(e => e.UsrFone)
                    .HasMaxLength(14)
                    .IsUnicode(false)
                    .HasColumnName("USR_FONE");

                entity.Property(e => e.UsrGmgCod)
                    .HasColumnName("USR_GMG_COD");

                entity.Property(e => e.UsrGrp)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("USR_GRP");

                // This column is also the foreign key set up at the end of Configure. Its
                // numeric(8, 0) type must fit the key it refers to.
                entity.Property(e => e.UsrImgCodFoto)
                    .HasColumnType("numeric(8, 0)")
                    .HasColumnName("USR_IMG_COD_FOTO");

                // Length 1 with no fixed length gives a one-character variable-length column,
                // unlike the fixed one-character flags around it.
                entity.Property(e => e.UsrIndAutorizaCompra)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("USR_IND_AUTORIZA_COMPRA");

                entity.Property(e => e.UsrIndAutorizaSr)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("USR_IND_AUTORIZA_SR");

                // The database fills in "N" when the property is null at insert.
                entity.Property(e => e.UsrIndBoasvindasFacelift)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("N")
                    .HasColumnName("USR_IND_BOASVINDAS_FACELIFT");

                entity.Property(e => e.UsrIndCompraCurvaAbc)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("USR_IND_COMPRA_CURVA_ABC");

                entity.Property(e => e.UsrIndComprador)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("USR_IND_COMPRADOR");

                entity.Property(e => e.UsrIndDelegar)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("usr_ind_delegar");

                entity.Property(e => e.UsrIndDig)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("usr_ind_dig");

                entity.Property(e => e.UsrIndDuploFator)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("usr_ind_duplo_fator");

                // The default here is "S", not "N", so an unset value is stored as "S".
                entity.Property(e => e.UsrIndIntegracaoPacs)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("S")
                    .HasColumnName("usr_ind_integracao_pacs");

                entity.Property(e => e.UsrIndMsgTermoRes)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("usr_ind_msg_termo_res");

                // This also defaults to "S" in the database when the property is null at insert.
                entity.Property(e => e.UsrIndRecebMsgAuto)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("S")
                    .HasColumnName("USR_IND_RECEB_MSG_AUTO");

                entity.Property(e => e.UsrIndSenhaExpira)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("N")
                    .HasColumnName("USR_IND_SENHA_EXPIRA");

                entity.Property(e => e.UsrIndValid)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("USR_IND_VALID");

                entity.Property(e => e.UsrIndVerao)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("usr_ind_verao");

                // numeric(8, 2) allows six digits before the decimal point and two after, so the
                // largest value is 999999.99. Any extra decimals are cut back to two by the
                // database.
                entity.Property(e => e.UsrLimiteCompra)
                    .HasColumnType("numeric(8, 2)")
                    .HasColumnName("USR_LIMITE_COMPRA");

                entity.Property(e => e.UsrLimiteCompraBase)
                    .HasColumnType("numeric(8, 2)")
                    .HasColumnName("USR_LIMITE_COMPRA_BASE");

                entity.Property(e => e.UsrLimiteCompraDiario)
                    .HasColumnType("numeric(8, 2)")
                    .HasColumnName("usr_limite_compra_diario");

                // The store type comes from the property type by convention, as no column type is
                // given.
                entity.Property(e => e.UsrLoginFailCount)
                    .HasColumnName("USR_LOGIN_FAIL_COUNT");

                entity.Property(e => e.UsrLoginRede)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("usr_login_rede");

                entity.Property(e => e.UsrLoginResUnimed)
                    .HasMaxLength(70)
                    .IsUnicode(false)
                    .HasColumnName("usr_login_res_unimed");

                entity.Property(e => e.UsrMatricRh)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("USR_MATRIC_RH");

                entity.Property(e => e.UsrNivel)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("USR_NIVEL");

                // This is fixed at 20 characters, while UsrNomeCompleto below is variable up to
                // 50. Values read from this column keep their trailing spaces.
                entity.Property(e => e.UsrNome)
                    .IsFixedLength()
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("USR_NOME");

                entity.Property(e => e.UsrNomeCompleto)
                    .HasMaxLength(50)
                    .IsUnicode(false)
                    .HasColumnName("USR_NOME_COMPLETO");

                entity.Property(e => e.UsrNovo)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("usr_novo");

                entity.Property(e => e.UsrPager)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("USR_PAGER");

                // The database fills in "N" at insert when the property is null.
                entity.Property(e => e.UsrPrimeiroLogin)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("N")
                    .HasColumnName("usr_primeiro_login");

                // This is the foreign key for the UsrPsvNavigation relationship configured below,
                // and its type is left to convention.
                entity.Property(e => e.UsrPsv)
                    .HasColumnName("USR_PSV");

                entity.Property(e => e.UsrPsvSurpervisor)
                    .HasColumnName("usr_psv_surpervisor");

                entity.Property(e => e.UsrQuerDicas)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("USR_QUER_DICAS");

                entity.Property(e => e.UsrRg)
                    .HasMaxLength(15)
                    .IsUnicode(false)
                    .HasColumnName("USR_RG");

                entity.Property(e => e.UsrSaltHash)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("usr_salt_hash");

                // Fixed length 30 means stored values come back padded with spaces. Any in-memory
                // comparison with the read value must allow for the trailing blanks.
                entity.Property(e => e.UsrSenha)
                    .IsFixedLength()
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("USR_SENHA");

                entity.Property(e => e.UsrSenhaHash)
                    .HasMaxLength(32)
                    .IsUnicode(false)
                    .HasColumnName("USR_SENHA_HASH");

                entity.Property(e => e.UsrSenhaPacs)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("USR_SENHA_PACS");

                entity.Property(e => e.UsrSexo)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("USR_SEXO");

                // The database fills in "N" at insert when the property is null.
                entity.Property(e => e.UsrSobSupervisao)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("N")
                    .HasColumnName("usr_sob_supervisao");

                entity.Property(e => e.UsrSsu)
                    .HasColumnName("usr_ssu");

                entity.Property(e => e.UsrStatus)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("USR_STATUS");

                entity.Property(e => e.UsrStrCod)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("USR_STR_COD");

                entity.Property(e => e.UsrSurpervisor)
                    .IsFixedLength()
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("usr_surpervisor");

                entity.Property(e => e.UsrTokenEmail)
                    .HasMaxLength(300)
                    .IsUnicode(false)
                    .HasColumnName("usr_token_email");

                // numeric(8, 0) limits this to whole numbers of up to eight digits.
                entity.Property(e => e.UsrTxUserDic)
                    .HasColumnType("numeric(8, 0)")
                    .HasColumnName("USR_TX_USER_DIC");

                entity.Property(e => e.UsrUltimaSenha)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("usr_ultima_senha");

                entity.Property(e => e.UsrUltimoSsu)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("usr_ultimo_ssu");

                entity.Property(e => e.UsrUsaApliccs)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("usr_usa_apliccs");

                entity.Property(e => e.UsrUtc)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("usr_utc");

                entity.Property(e => e.UsrUtcLastFail)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("usr_utc_last_fail");

                // UsrGrp, a fixed three-character column, is the foreign key. With ClientSetNull,
                // deleting a tracked group makes EF set UsrGrp to null on tracked users, while the
                // database constraint itself does not cascade.
                entity.HasOne(d => d.UsrGrpNavigation)
                    .WithMany(p => p.Usrs)
                    .HasForeignKey(d => d.UsrGrp)
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("usr_grp_fk");

                // No OnDelete is given, so EF's convention decides. It cascades when UsrImgCodFoto
                // is required and uses client set-null when it is nullable.
                entity.HasOne(d => d.UsrImgCodFotoNavigation)
                    .WithMany(p => p.Usrs)
                    .HasForeignKey(d => d.UsrImgCodFoto)
                    .HasConstraintName("usr_img_fk");

                // The delete behavior again follows convention from the nullability of UsrPsv. The
                // principal type must expose a Usrs collection for WithMany.
                entity.HasOne(d => d.UsrPsvNavigation)
                    .WithMany(p => p.Usrs)
                    .HasForeignKey(d => d.UsrPsv)
                    .HasConstraintName("usr_psv_fk");

                // UsrStrCod is fixed at three characters, so it must match its principal key in
                // type and length. The delete behavior here also follows convention.
                entity.HasOne(d => d.UsrStrCodNavigation)
                    .WithMany(p => p.Usrs)
                    .HasForeignKey(d => d.UsrStrCod)
                    .HasConstraintName("usr_str_fk");
            });
        }
    }
}
