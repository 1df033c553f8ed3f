/*
 * Maps the Img entity onto the IMG table for EF Core, setting its key, column names and SQL types,
 * string widths, defaults for two flag columns and two foreign-key relationships. Both
 * ConfigureImg overloads only forward to Configure. The parameterless one passes "image" as the
 * column type of the binary content column, so a caller chooses between that type and one of its
 * own. Configure only records settings on the ModelBuilder, so it takes effect only if it is
 * called before the model is built. Because Entity<Img> refers to the same entity type each time,
 * settings made elsewhere for Img merge with these.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class ImgModelBuilderExtensions
{
    /// <summary>
    /// Default entry point, which keeps the binary content column as "image".
    /// </summary>
    public static void ConfigureImg(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Lets a caller pick another binary column type, for example "varbinary(max)", while the rest
    /// of the mapping stays the same.
    /// </summary>
    public static void ConfigureImg(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Public as well, so calling it directly has the same effect as the two-argument ConfigureImg.
    /// Most properties are configured through two Property calls. EF returns the builder for the
    /// same property both times, so the facets and the column name add up rather than replace each
    /// other.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Img>(entity =>
        {
            // HasName sets the primary key constraint name, img_cod, that EF uses when it creates
            // the schema.
            entity.HasKey(e => e.ImgCod).HasName("img_cod");
            entity.ToTable("IMG");
            // numeric(8, 0) holds whole numbers up to 99,999,999, so a larger key fails at the
            // database when it is saved.
            entity.Property(e => e.ImgCod).HasColumnType("numeric(8, 0)");
            entity.Property(e => e.ImgCod).HasColumnName("IMG_COD");
            entity.Property(e => e.ImgAltura).HasColumnName("IMG_ALTURA");
            // A max length of 1 without IsFixedLength maps to varchar(1) on SQL Server, unlike the
            // char(1) flag columns below.
            entity.Property(e => e.ImgAssinadoPor)
                .HasMaxLength(1)
                .IsUnicode(false);
            entity.Property(e => e.ImgAssinadoPor)
                .HasColumnName("img_assinado_por");
            entity.Property(e => e.ImgCaxId)
                .HasColumnName("IMG_CAX_ID");
            // This is char(1) with a database default of "N". When the property is null, EF leaves
            // the column out of the INSERT, so the new row gets "N". A non-null value is sent as
            // given.
            entity.Property(e => e.ImgDelLogica)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasDefaultValue("N")
                .IsFixedLength(true);
            entity.Property(e => e.ImgDelLogica)
                .HasColumnName("IMG_DEL_LOGICA");
            // datetime has a narrower range and coarser precision than EF's usual datetime2 for
            // dates, so values outside its range fail on save.
            entity.Property(e => e.ImgDthrAlter)
                .HasColumnType("datetime");
            entity.Property(e => e.ImgDthrAlter)
                .HasColumnName("IMG_DTHR_ALTER");
            entity.Property(e => e.ImgDthrDocRef)
                .HasColumnType("datetime");
            entity.Property(e => e.ImgDthrDocRef)
                .HasColumnName("img_dthr_doc_ref");
            entity.Property(e => e.ImgDthrRef)
                .HasColumnType("datetime");
            entity.Property(e => e.ImgDthrRef)
                .HasColumnName("IMG_DTHR_REF");
            entity.Property(e => e.ImgDthrReg)
                .HasColumnType("datetime");
            entity.Property(e => e.ImgDthrReg)
                .HasColumnName("IMG_DTHR_REG");
            // Fixed length 4 means SQL Server pads shorter values with spaces, so "jpg" reads back
            // as "jpg " and in-memory string comparisons see the padding.
            entity.Property(e => e.ImgExtensao)
                .HasMaxLength(4)
                .IsUnicode(false)
                .IsFixedLength(true);
            entity.Property(e => e.ImgExtensao)
                .HasColumnName("IMG_EXTENSAO");
            entity.Property(e => e.ImgGimCod)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength(true);
            entity.Property(e => e.ImgGimCod)
                .HasColumnName("IMG_GIM_COD");
            entity.Property(e => e.ImgGrSesId)
                .HasColumnName("IMG_GR_SES_ID");
            // Stored in the binary type passed in; the parameterless overload passes the legacy
            // SQL Server image type. This differs from the varbinary(max)
            // mapping EF would pick by default.
            entity.Property(e => e.ImgImagem)
                .HasColumnType(tipoBinario);
            entity.Property(e => e.ImgImagem)
                .HasColumnName("IMG_IMAGEM");
            entity.Property(e => e.ImgIndDestaque)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength(true);
            entity.Property(e => e.ImgIndDestaque)
                .HasColumnName("IMG_IND_DESTAQUE");
            // Follows the same rule as ImgDelLogica: a null value on insert lets the database fill
            // in "N".
            entity.Property(e => e.ImgIndPath)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasDefaultValue("N")
                .IsFixedLength(true);
            entity.Property(e => e.ImgIndPath)
                .HasColumnName("IMG_IND_PATH");
            entity.Property(e => e.ImgIndPessoal)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength(true);
            entity.Property(e => e.ImgIndPessoal)
                .HasColumnName("IMG_IND_PESSOAL");
            entity.Property(e => e.ImgLargura)
                .HasColumnName("IMG_LARGURA");
            // Fixed at 32 single-byte characters; a longer value fails at the database on save and
            // a shorter one is space-padded.
            entity.Property(e => e.ImgMd5)
                .HasMaxLength(32)
                .IsUnicode(false)
                .IsFixedLength(true);
            entity.Property(e => e.ImgMd5)
                .HasColumnName("IMG_MD5");
            // Max length 200 without IsFixedLength gives varchar(200), so stored text keeps its
            // own length without padding.
            entity.Property(e => e.ImgMsgStatus)
                .HasMaxLength(200)
                .IsUnicode(false);
            entity.Property(e => e.ImgMsgStatus)
                .HasColumnName("img_msg_status");
            entity.Property(e => e.ImgNome)
                .HasMaxLength(100)
                .IsUnicode(false);
            entity.Property(e => e.ImgNome)
                .HasColumnName("IMG_NOME");
            entity.Property(e => e.ImgObs)
                .HasMaxLength(255)
                .IsUnicode(false);
            entity.Property(e => e.ImgObs)
                .HasColumnName("IMG_OBS");
            entity.Property(e => e.ImgPath)
                .HasMaxLength(255)
                .IsUnicode(false);
            entity.Property(e => e.ImgPath)
                .HasColumnName("IMG_PATH");
            entity.Property(e => e.ImgProtocoloDoc)
                .HasMaxLength(50)
                .IsUnicode(false);
            entity.Property(e => e.ImgProtocoloDoc)
                .HasColumnName("img_protocolo_doc");
            entity.Property(e => e.ImgRespCns)
                .HasMaxLength(20)
                .IsUnicode(false);
            entity.Property(e => e.ImgRespCns)
                .HasColumnName("img_resp_cns");
            entity.Property(e => e.ImgRespCpf)
                .HasMaxLength(12)
                .IsUnicode(false);
            entity.Property(e => e.ImgRespCpf)
                .HasColumnName("img_resp_cpf");
            entity.Property(e => e.ImgRespGrauParente)
                .HasColumnName("img_resp_grau_parente");
            entity.Property(e => e.ImgRespNome)
                .HasMaxLength(40)
                .IsUnicode(false);
            entity.Property(e => e.ImgRespNome)
                .HasColumnName("img_resp_nome");
            entity.Property(e => e.ImgSmkCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength(true);
            entity.Property(e => e.ImgSmkCod)
                .HasColumnName("img_smk_cod");
            entity.Property(e => e.ImgSmkTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength(true);
            entity.Property(e => e.ImgSmkTipo)
                .HasColumnName("img_smk_tipo");
            entity.Property(e => e.ImgStatusDoc)
                .HasMaxLength(1)
                .IsUnicode(false);
            entity.Property(e => e.ImgStatusDoc)
                .HasColumnName("img_status_doc");
            entity.Property(e => e.ImgTamanho)
                .HasColumnName("IMG_TAMANHO");
            entity.Property(e => e.ImgTermoRes)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength(true);
            entity.Property(e => e.ImgTermoRes)
                .HasColumnName("img_termo_res");
            entity.Property(e => e.ImgTipoDoc)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength(true);
            entity.Property(e => e.ImgTipoDoc)
                .HasColumnName("img_tipo_doc");
            entity.Property(e => e.ImgTrmLgpd)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength(true);
            entity.Property(e => e.ImgTrmLgpd)
                .HasColumnName("img_trm_lgpd");
            entity.Property(e => e.ImgUrlMidiaRetaguarda)
                .HasMaxLength(255)
                .IsUnicode(false);
            entity.Property(e => e.ImgUrlMidiaRetaguarda)
                .HasColumnName("img_url_midia_retaguarda");
            entity.Property(e => e.ImgUsrLoginAlter)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength(true);
            entity.Property(e => e.ImgUsrLoginAlter)
                .HasColumnName("IMG_USR_LOGIN_ALTER");
            entity.Property(e => e.ImgUsrLoginReg)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength(true);
            entity.Property(e => e.ImgUsrLoginReg)
                .HasColumnName("IMG_USR_LOGIN_REG");

            // Each Img may point to one ImgCax through ImgCaxId, and that entity lists its images
            // in Imgs. No OnDelete is set, so EF's convention for the foreign key's nullability
            // decides what deleting the parent does.
            entity.HasOne(d => d.ImgCax).WithMany(p => p.Imgs)
                .HasForeignKey(d => d.ImgCaxId)
                .HasConstraintName("img_cax_fk");

            // Links the registering user through the char(10) ImgUsrLoginReg. With no principal
            // key named, EF pairs it with the primary key of the navigation's entity, so that key
            // must be a matching string. ImgUsrLoginAlter gets no such relationship here.
            entity.HasOne(d => d.ImgUsrLoginRegNavigation).WithMany(p => p.Imgs)
                .HasForeignKey(d => d.ImgUsrLoginReg)
                .HasConstraintName("img_usr_fk");
        });
    }
}
