/*
 * Maps the ImgRcl entity onto the IMG_RCL table for Entity Framework Core. The mapping covers its
 * single-column key, a four-column index, column names, types and lengths, and four many-to-one
 * relationships. Both ConfigureImgRcl overloads delegate to Configure, which registers everything
 * in one Entity<ImgRcl> call on the supplied ModelBuilder. It has to run while the model is being
 * built. The principals it links to (the ImgRclCax, desktop, user and Rcl navigations) must be
 * part of the same model for the relationships to resolve.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

    public static class ImgRclModelBuilderExtensions
{
        /// <summary>
        /// Parameterless entry point; passes "image" as tipoBinario to Configure.
        /// </summary>
        public static void ConfigureImgRcl(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureImgRcl(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<ImgRcl>(entity =>
            {
                // pk_img_rcl is the constraint name EF emits for the primary key when it generates
                // schema.
                entity.HasKey(e => e.ImgRclInd).HasName("pk_img_rcl");

                entity.ToTable("IMG_RCL");

                // The index uses the same four columns, in the same order, as the composite
                // foreign key to Rcl further down. Queries that look up images by their Rcl parent
                // can therefore use it.
                entity.HasIndex(e => new { e.ImgRclRclPac, e.ImgRclRclTpcod, e.ImgRclRclCod, e.ImgRclRclDthr }, "img_rcl_idx");

                // ValueGeneratedNever means EF never asks the database for a key value. The caller
                // must set ImgRclInd before inserting, or the CLR default is sent as-is.
                entity.Property(e => e.ImgRclInd)
                    .ValueGeneratedNever()
                    .HasColumnName("IMG_RCL_IND");

                entity.Property(e => e.ImgRclAltura).HasColumnName("IMG_RCL_ALTURA");

                entity.Property(e => e.ImgRclCaxId).HasColumnName("img_rcl_cax_id");

                entity.Property(e => e.ImgRclDthrReg)
                    .HasColumnName("IMG_RCL_DTHR_REG")
                    .HasColumnType("datetime");

                // IsFixedLength with IsUnicode(false) and length 3 gives char(3). Shorter values
                // are space-padded by the database, so reads may come back with trailing blanks.
                entity.Property(e => e.ImgRclExtensao)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("IMG_RCL_EXTENSAO");

                entity.Property(e => e.ImgRclGimCod)
                    .IsFixedLength()
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("img_rcl_gim_cod");

                entity.Property(e => e.ImgRclId).HasColumnName("IMG_RCL_ID");
                // The binary content is stored in the SQL Server image column type.
                entity.Property(e => e.ImgRclImg)
                    .HasColumnName("IMG_RCL_IMG")
                    .HasColumnType("image");

                // numeric(8, 0) holds whole numbers of up to eight digits. This column is the
                // foreign key for ImgRclImgDesktopNavigation below.
                entity.Property(e => e.ImgRclImgDesktop)
                    .HasColumnName("img_rcl_img_desktop")
                    .HasColumnType("numeric(8, 0)");

                entity.Property(e => e.ImgRclImpressao)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("IMG_RCL_IMPRESSAO");

                entity.Property(e => e.ImgRclLargura).HasColumnName("IMG_RCL_LARGURA");

                entity.Property(e => e.ImgRclLaudoImportacao)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("img_rcl_laudo_importacao");

                entity.Property(e => e.ImgRclLaudoImportacaonh)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("img_rcl_laudo_importacaonh");

                entity.Property(e => e.ImgRclLoginUsrReg)
                    .IsFixedLength()
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("IMG_RCL_LOGIN_USR_REG");

                entity.Property(e => e.ImgRclObs1)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("IMG_RCL_OBS1");

                entity.Property(e => e.ImgRclObs2)
                    .HasMaxLength(1000)
                    .IsUnicode(false)
                    .HasColumnName("IMG_RCL_OBS2");

                entity.Property(e => e.ImgRclPath)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("IMG_RCL_PATH");

                entity.Property(e => e.ImgRclRclCod)
                    .IsFixedLength()
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .HasColumnName("IMG_RCL_RCL_COD");

                entity.Property(e => e.ImgRclRclDthr)
                    .HasColumnName("IMG_RCL_RCL_DTHR")
                    .HasColumnType("datetime");

                entity.Property(e => e.ImgRclRclPac).HasColumnName("IMG_RCL_RCL_PAC");

                entity.Property(e => e.ImgRclRclTpcod)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("IMG_RCL_RCL_TPCOD");

                entity.Property(e => e.ImgRclTamanho).HasColumnName("IMG_RCL_TAMANHO");

                // Each of the four relationships is many-to-one: an image row points to one
                // principal, and that principal's ImgRcls collection lists its images.
                entity.HasOne(d => d.ImgRclCax)
                    .WithMany(p => p.ImgRcls)
                    .HasForeignKey(d => d.ImgRclCaxId)
                    .HasConstraintName("img_rcl_cax_fk");

                entity.HasOne(d => d.ImgRclImgDesktopNavigation)
                    .WithMany(p => p.ImgRcls)
                    .HasForeignKey(d => d.ImgRclImgDesktop)
                    .HasConstraintName("fk_img_rcl_img_desktop");

                entity.HasOne(d => d.ImgRclLoginUsrRegNavigation)
                    .WithMany(p => p.ImgRcls)
                    .HasForeignKey(d => d.ImgRclLoginUsrReg)
                    .HasConstraintName("fk_imgrcl_usr");

                // With ClientSetNull, deleting a tracked Rcl makes EF null these four foreign-key
                // properties on loaded images instead of deleting them. The database constraint
                // itself gets no cascading action.
                entity.HasOne(d => d.Rcl)
                    .WithMany(p => p.ImgRcls)
                    .HasForeignKey(d => new { d.ImgRclRclPac, d.ImgRclRclTpcod, d.ImgRclRclCod, d.ImgRclRclDthr })
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("fk_img_rcl_rcl");
            });
        }
}
