/*
 * Maps the Img entity onto table IMG. The mapping has a single numeric key, an IMG_IMAGEM binary
 * column whose SQL type comes from the caller, many short non-Unicode text and flag columns, and
 * two relationships whose principals each expose an Imgs collection. Both ConfigureImg overloads
 * forward to Configure, which applies everything in one ModelBuilder.Entity<Img> call. Column
 * names are given exactly as written, some upper case and some lower case.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class ImgModelBuilderExtensions
    {
        /// <summary>
        /// Defaults tipoBinario to "image", the type of the IMG_IMAGEM column below.
        /// </summary>
        public static void ConfigureImg(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

        /// <summary>
        /// Lets the caller choose another binary type for IMG_IMAGEM, such as varbinary(max). The
        /// string goes to HasColumnType unchanged and is not checked.
        /// </summary>
        public static void ConfigureImg(this ModelBuilder modelBuilder, string tipoBinario) => Configure(modelBuilder, tipoBinario);

        /// <summary>
        /// This method has the same name and extension signature as the Configure methods of the
        /// ImgCap, ImgPac and ImgPsv classes in this namespace. It is therefore reached through
        /// ConfigureImg or by naming the class, because an unqualified modelBuilder.Configure(...)
        /// call is ambiguous while those classes are in scope.
        /// </summary>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario) =>
            modelBuilder.Entity<Img>(entity =>
            {
                // HasName sets only the name of the primary key constraint, here the lower-case
                // form of the key column's name.
                entity.HasKey(e => e.ImgCod)
                    .HasName("img_cod");

                entity.ToTable("IMG");

                // numeric(8, 0) holds whole numbers of up to eight digits, at most 99,999,999. The
                // image-code columns of IMG_CAP, IMG_PAC and IMG_PSV use the same type.
                entity.Property(e => e.ImgCod)
                    .HasColumnName("IMG_COD")
                    .HasColumnType("numeric(8, 0)");

                // With no HasColumnType, the column type follows the property's CLR type by
                // provider convention, as for IMG_CAX_ID, IMG_LARGURA, IMG_TAMANHO and the other
                // plain properties.
                entity.Property(e => e.ImgAltura).HasColumnName("IMG_ALTURA");

                // Without IsFixedLength, this one-character column is variable length (varchar(1)
                // on SQL Server), while the flag columns with IsFixedLength are char(1).
                entity.Property(e => e.ImgAssinadoPor)
                    .IsUnicode(false)
                    .HasColumnName("img_assinado_por")
                    .HasMaxLength(1);

                entity.Property(e => e.ImgCaxId).HasColumnName("IMG_CAX_ID");

                // EF Core leaves a property at its CLR default out of the INSERT, so the database
                // fills in 'N' for a new row that never set this value.
                entity.Property(e => e.ImgDelLogica)
                    .IsUnicode(false)
                    .HasColumnName("IMG_DEL_LOGICA")
                    .HasMaxLength(1)
                    .HasDefaultValue("N")
                    .IsFixedLength();

                // SQL Server datetime rounds fractions of a second to steps of about 3.33 ms and
                // starts at year 1753, so an earlier DateTime fails on save. All four IMG_DTHR
                // columns share this type.
                entity.Property(e => e.ImgDthrAlter)
                    .HasColumnName("IMG_DTHR_ALTER")
                    .HasColumnType("datetime");

                entity.Property(e => e.ImgDthrDocRef)
                    .HasColumnName("img_dthr_doc_ref")
                    .HasColumnType("datetime");

                entity.Property(e => e.ImgDthrRef)
                    .HasColumnName("IMG_DTHR_REF")
                    .HasColumnType("datetime");

                entity.Property(e => e.ImgDthrReg)
                    .HasColumnName("IMG_DTHR_REG")
                    .HasColumnType("datetime");

                // Fixed length and non-Unicode give char(4). A shorter value such as "pdf" is
                // padded to "pdf " by the database and reads back with the trailing space.
                entity.Property(e => e.ImgExtensao)
                    .IsUnicode(false)
                    .HasColumnName("IMG_EXTENSAO")
                    .HasMaxLength(4)
                    .IsFixedLength();

                entity.Property(e => e.ImgGimCod)
                    .IsUnicode(false)
                    .HasColumnName("IMG_GIM_COD")
                    .HasMaxLength(10)
                    .IsFixedLength();

                entity.Property(e => e.ImgGrSesId).HasColumnName("IMG_GR_SES_ID");

                // The binary type passed in ("image" by default) stores the content inline.
                entity.Property(e => e.ImgImagem)
                    .HasColumnName("IMG_IMAGEM")
                    .HasColumnType(tipoBinario);

                entity.Property(e => e.ImgIndDestaque)
                    .IsUnicode(false)
                    .HasColumnName("IMG_IND_DESTAQUE")
                    .HasMaxLength(1)
                    .IsFixedLength();

                // Follows the same default rule as IMG_DEL_LOGICA: a row inserted with this
                // property unset gets 'N'.
                entity.Property(e => e.ImgIndPath)
                    .IsUnicode(false)
                    .HasColumnName("IMG_IND_PATH")
                    .HasMaxLength(1)
                    .HasDefaultValue("N")
                    .IsFixedLength();

                entity.Property(e => e.ImgIndPessoal)
                    .IsUnicode(false)
                    .HasColumnName("IMG_IND_PESSOAL")
                    .HasMaxLength(1)
                    .IsFixedLength();

                entity.Property(e => e.ImgLargura).HasColumnName("IMG_LARGURA");

                // Thirty-two fixed characters is exactly the length of an MD5 digest written in
                // hexadecimal, two characters for each of its 16 bytes.
                entity.Property(e => e.ImgMd5)
                    .IsUnicode(false)
                    .HasColumnName("IMG_MD5")
                    .HasMaxLength(32)
                    .IsFixedLength();

                // HasMaxLength without IsFixedLength gives varchar(n). SQL Server rejects a longer
                // value with a truncation error instead of cutting it, and EF Core does not check
                // the length before saving.
                entity.Property(e => e.ImgMsgStatus)
                    .IsUnicode(false)
                    .HasColumnName("img_msg_status")
                    .HasMaxLength(200);

                entity.Property(e => e.ImgNome)
                    .IsUnicode(false)
                    .HasColumnName("IMG_NOME")
                    .HasMaxLength(100);

                entity.Property(e => e.ImgObs)
                    .IsUnicode(false)
                    .HasColumnName("IMG_OBS")
                    .HasMaxLength(255);

                entity.Property(e => e.ImgPath)
                    .IsUnicode(false)
                    .HasColumnName("IMG_PATH")
                    .HasMaxLength(255);

                entity.Property(e => e.ImgProtocoloDoc)
                    .IsUnicode(false)
                    .HasColumnName("img_protocolo_doc")
                    .HasMaxLength(50);

                entity.Property(e => e.ImgRespCns)
                    .IsUnicode(false)
                    .HasColumnName("img_resp_cns")
                    .HasMaxLength(20);

                entity.Property(e => e.ImgRespCpf)
                    .IsUnicode(false)
                    .HasColumnName("img_resp_cpf")
                    .HasMaxLength(12);

                entity.Property(e => e.ImgRespGrauParente).HasColumnName("img_resp_grau_parente");

                entity.Property(e => e.ImgRespNome)
                    .IsUnicode(false)
                    .HasColumnName("img_resp_nome")
                    .HasMaxLength(40);

                entity.Property(e => e.ImgSmkCod)
                    .IsUnicode(false)
                    .HasColumnName("img_smk_cod")
                    .HasMaxLength(8)
                    .IsFixedLength();

                entity.Property(e => e.ImgSmkTipo)
                    .IsUnicode(false)
                    .HasColumnName("img_smk_tipo")
                    .HasMaxLength(1)
                    .IsFixedLength();

                entity.Property(e => e.ImgStatusDoc)
                    .IsUnicode(false)
                    .HasColumnName("img_status_doc")
                    .HasMaxLength(1);

                entity.Property(e => e.ImgTamanho).HasColumnName("IMG_TAMANHO");

                entity.Property(e => e.ImgTermoRes)
                    .IsUnicode(false)
                    .HasColumnName("img_termo_res")
                    .HasMaxLength(1)
                    .IsFixedLength();

                entity.Property(e => e.ImgTipoDoc)
                    .IsUnicode(false)
                    .HasColumnName("img_tipo_doc")
                    .HasMaxLength(3)
                    .IsFixedLength();

                entity.Property(e => e.ImgTrmLgpd)
                    .IsUnicode(false)
                    .HasColumnName("img_trm_lgpd")
                    .HasMaxLength(1)
                    .IsFixedLength();

                entity.Property(e => e.ImgUrlMidiaRetaguarda)
                    .IsUnicode(false)
                    .HasColumnName("img_url_midia_retaguarda")
                    .HasMaxLength(255);

                entity.Property(e => e.ImgUsrLoginAlter)
                    .IsUnicode(false)
                    .HasColumnName("IMG_USR_LOGIN_ALTER")
                    .HasMaxLength(10)
                    .IsFixedLength();

                entity.Property(e => e.ImgUsrLoginReg)
                    .IsUnicode(false)
                    .HasColumnName("IMG_USR_LOGIN_REG")
                    .HasMaxLength(10)
                    .IsFixedLength();

                // Ties ImgCaxId to the principal reached through ImgCax. Whether the relationship
                // is optional or required follows from whether ImgCaxId is nullable on the model
                // class. The constraint is named img_cax_fk.
                entity.HasOne(d => d.ImgCax)
                    .WithMany(p => p.Imgs)
                    .HasForeignKey(d => d.ImgCaxId)
                    .HasConstraintName("img_cax_fk");

                // No HasPrincipalKey is given, so this foreign key targets the principal's primary
                // key, which must have the same CLR type as the string ImgUsrLoginReg. Because of
                // the char(10) mapping above, logins shorter than ten characters are stored
                // padded.
                entity.HasOne(d => d.ImgUsrLoginRegNavigation)
                    .WithMany(p => p.Imgs)
                    .HasForeignKey(d => d.ImgUsrLoginReg)
                    .HasConstraintName("img_usr_fk");
            });
    }
}
