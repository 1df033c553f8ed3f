/*
 * Maps the Usr entity onto the USR table with Entity Framework Core's fluent API. It sets the key,
 * a unique index, each property's column name, store type, length and default, and four
 * many-to-one relationships. Both ConfigureUsr overloads end in Configure, which does all the work
 * inside a single modelBuilder.Entity<Usr> callback; the no-argument overload passes "image" as
 * tipoBinario. Nothing is kept between calls: each call only adds settings to the ModelBuilder it
 * receives. The mapping has to be applied while the model is being built, because EF builds the
 * model once per context type and then reuses it.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    /// <summary>
    /// Static holder for the extension methods. It has no fields, so each method depends only on
    /// its arguments.
    /// </summary>
    public static class UsrModelBuilderExtensions
    {
        /// <summary>
        /// Shorthand overload that forwards the literal "image" as tipoBinario. Calling it gives
        /// the same result as ConfigureUsr(modelBuilder, "image").
        /// </summary>
        public static void ConfigureUsr(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }
        /// <summary>
        /// Passes tipoBinario straight to Configure and adds nothing of its own. For the same
        /// argument, this overload and a direct Configure call build the same mapping.
        /// </summary>
        public static void ConfigureUsr(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }
        /// <summary>
        /// Configure is itself a public extension method, so modelBuilder.Configure(x) also
        /// compiles. If another imported static class declares an extension with the same
        /// signature, that call becomes ambiguous and will not compile.
        /// </summary>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            // EF collects every setting made in this callback into the model. The order of the
            // calls inside it does not change the result. A later call for the same facet of the
            // same property replaces the earlier value.
            modelBuilder.Entity<Usr>(entity =>
            {
                // The key constraint gets the explicit name pk_usr instead of EF's conventional
                // PK_ name built from the table name. This lets generated migrations use the name
                // pk_usr.
                entity.HasKey(e => e.UsrLogin).HasName("pk_usr");
                // Properties configured only by column name take their CLR type and nullability
                // from the Usr class by convention. Only the column name is fixed here.
                entity.Property(e => e.UsrReg).HasColumnName("USR_REG");
                entity.Property(e => e.UsrAtivoSn).HasColumnName("USR_ATIVO_SN");
                entity.Property(e => e.UsrNum).HasColumnName("USR_NUM");

                // No schema argument is given, so the model's default schema applies. Without this
                // call EF would take the table name from the DbSet or the class name.
                entity.ToTable("USR");

                // EF does not check uniqueness in memory. A second row with the same UsrCod is
                // rejected by the database during SaveChanges, and the failure reaches the caller
                // as a DbUpdateException.
                entity.HasIndex(e => e.UsrCod, "usr_cod_idx").IsUnique();

                // IsFixedLength together with IsUnicode(false) and HasMaxLength(10) gives char(10)
                // on a provider such as SQL Server. Shorter values are space-padded by the
                // database: "abc" is read back as "abc" followed by seven spaces. SQL Server
                // ignores trailing spaces in equality comparisons, but code comparing logins in
                // memory must allow for the padding.
                entity.Property(e => e.UsrLogin)
                    .IsFixedLength()
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("USR_LOGIN");
                // HasDefaultValue puts default N on the column. EF leaves a column out of the
                // INSERT when the property still holds its CLR default, which is null for a
                // string. So a new Usr saved with UsrBloqFms unset is stored as N, and null cannot
                // be inserted for this column through EF.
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
                // numeric(6, 0) holds whole numbers of up to six digits, so 999999 fits and values
                // beyond that cannot be stored.
                entity.Property(e => e.UsrCdeCod)
                    .HasColumnType("numeric(6, 0)")
                    .HasColumnName("USR_CDE_COD");
                // Without IsFixedLength this becomes varchar(14), with no padding. EF does not
                // enforce HasMaxLength itself, so a 15-character value reaches the database and is
                // rejected there by a provider such as SQL Server.
                entity.Property(e => e.UsrCelular)
                    .HasMaxLength(14)
                    .IsUnicode(false)
                    .HasColumnName("USR_CELULAR");
                entity.Property(e => e.UsrCep)
                    .HasMaxLength(9)
                    .IsUnicode(false)
                    .HasColumnName("USR_CEP");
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
                entity.Property(e => e.UsrCpPrazoVenc).HasColumnName("USR_CP_PRAZO_VENC");
                entity.Property(e => e.UsrCpf)
                    .HasMaxLength(12)
                    .IsUnicode(false)
                    .HasColumnName("USR_CPF");
                // The lower-case name is emitted exactly as written, like the other lower-case
                // names here. The datetime type keeps only about 3.33 ms precision on SQL Server,
                // so a value read back can differ in its milliseconds from the one saved.
                // DateTime.MinValue is outside the type's range.
                entity.Property(e => e.UsrDtAceiteTermoUso)
                    .HasColumnType("datetime")
                    .HasColumnName("usr_dt_aceite_termo_uso");
                entity.Property(e => e.UsrDtAlterSenha)
                    .HasColumnType("datetime")
                    .HasColumnName("USR_DT_ALTER_SENHA");
                entity.Property(e => e.UsrDtLastLogin)
                    .HasColumnType("datetime")
                    .HasColumnName("usr_dt_last_login");
                entity.Property(e => e.UsrDtLastLoginFail)
                    .HasColumnType("datetime")
                    .HasColumnName("usr_dt_last_login_fail");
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
                entity.Property(e => e.UsrGmgCod).HasColumnName("USR_GMG_COD");
                entity.Property(e => e.UsrGrp)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("USR_GRP");
                // UsrImgCodFoto is also the foreign key of usr_img_fk below. Its numeric(8, 0)
                // type must stay compatible with the referenced key column if either one changes.
                entity.Property(e => e.UsrImgCodFoto)
                    .HasColumnType("numeric(8, 0)")
                    .HasColumnName("USR_IMG_COD_FOTO");
                entity.Property(e => e.UsrIndAutorizaCompra)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("USR_IND_AUTORIZA_COMPRA");
                entity.Property(e => e.UsrIndAutorizaSr)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("USR_IND_AUTORIZA_SR");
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
                // This uses the same default mechanism as UsrBloqFms but with S: an unset value on
                // insert is stored as S.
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
                // numeric(8, 2) allows six digits before the point and two after. 999999.99 is the
                // largest value that fits, and no more than two decimal places are kept.
                entity.Property(e => e.UsrLimiteCompra)
                    .HasColumnType("numeric(8, 2)")
                    .HasColumnName("USR_LIMITE_COMPRA");
                entity.Property(e => e.UsrLimiteCompraBase)
                    .HasColumnType("numeric(8, 2)")
                    .HasColumnName("USR_LIMITE_COMPRA_BASE");
                entity.Property(e => e.UsrLimiteCompraDiario)
                    .HasColumnType("numeric(8, 2)")
                    .HasColumnName("usr_limite_compra_diario");
                entity.Property(e => e.UsrLoginFailCount).HasColumnName("USR_LOGIN_FAIL_COUNT");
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
                // This is char(20), so a shorter name comes back space-padded to 20 characters,
                // the same way UsrLogin is padded.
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
                entity.Property(e => e.UsrPrimeiroLogin)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("N")
                    .HasColumnName("usr_primeiro_login");
                entity.Property(e => e.UsrPsv).HasColumnName("USR_PSV");
                entity.Property(e => e.UsrPsvSurpervisor).HasColumnName("usr_psv_surpervisor");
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
                // An unset value on insert is stored as N, by the same rule as UsrBloqFms.
                entity.Property(e => e.UsrSobSupervisao)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("N")
                    .HasColumnName("usr_sob_supervisao");
                entity.Property(e => e.UsrSsu).HasColumnName("usr_ssu");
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
                // This column has the same char(10) shape as USR_LOGIN. No relationship is
                // configured for it in this mapping, so EF treats it as a plain column.
                entity.Property(e => e.UsrSurpervisor)
                    .IsFixedLength()
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("usr_surpervisor");
                entity.Property(e => e.UsrTokenEmail)
                    .HasMaxLength(300)
                    .IsUnicode(false)
                    .HasColumnName("usr_token_email");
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

                // UsrGrp points each Usr at one principal whose Usrs collection is the inverse.
                // With ClientSetNull, the database constraint does not cascade. When the principal
                // is deleted, EF nulls UsrGrp only on Usr rows it is tracking. Any untracked row
                // that still references the principal makes the delete fail in the database.
                entity.HasOne(d => d.UsrGrpNavigation).WithMany(p => p.Usrs)
                    .HasForeignKey(d => d.UsrGrp)
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("usr_grp_fk");

                // No OnDelete is given for this relationship or the two below, so EF chooses from
                // the nullability of the foreign key. It uses Cascade if the property is required
                // and ClientSetNull if it is optional. Deleting a referenced principal therefore
                // either deletes the dependent Usr rows or nulls their key.
                entity.HasOne(d => d.UsrImgCodFotoNavigation).WithMany(p => p.Usrs)
                    .HasForeignKey(d => d.UsrImgCodFoto)
                    .HasConstraintName("usr_img_fk");

                // UsrPsv was mapped above by column name only, so its store type comes from
                // convention. It must be compatible with the referenced key for usr_psv_fk to be
                // created.
                entity.HasOne(d => d.UsrPsvNavigation).WithMany(p => p.Usrs)
                    .HasForeignKey(d => d.UsrPsv)
                    .HasConstraintName("usr_psv_fk");

                // UsrStrCod is char(3), so a value such as "ab" is read back padded with a
                // trailing space. Joins in the database match despite the padding, but in-memory
                // comparisons with the principal's key must allow for it.
                entity.HasOne(d => d.UsrStrCodNavigation).WithMany(p => p.Usrs)
                    .HasForeignKey(d => d.UsrStrCod)
                    .HasConstraintName("usr_str_fk");
            });
        }
    }
}
