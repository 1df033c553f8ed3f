/*
 * Maps the ImgRcl entity onto the IMG_RCL table for Entity Framework Core: its key, column names
 * and SQL types, a four-column index and four relationships. Both ConfigureImgRcl overloads end in
 * Configure, which registers all of it in one modelBuilder.Entity call. The parameterless overload
 * supplies "image" as tipoBinario.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class ImgRclModelBuilderExtensions
    {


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
                // Single-column primary key; the constraint name matters only where EF creates or
                // compares the schema, as in migrations.
                entity.HasKey(e => e.ImgRclInd)
                    .HasName("pk_img_rcl");

                entity.ToTable("IMG_RCL");

                // The index lists the same four columns, in the same order, as the composite
                // foreign key to Rcl below, so finding the images of one Rcl can use it; keep both
                // lists in step if either changes.
                entity.HasIndex(e => new { e.ImgRclRclPac, e.ImgRclRclTpcod, e.ImgRclRclCod, e.ImgRclRclDthr }, "img_rcl_idx");

                // ValueGeneratedNever means EF neither generates ImgRclInd nor reads a database
                // value back, so the application must set it before insert, and two new rows left
                // with the same value collide on the key.
                entity.Property(e => e.ImgRclInd)
                    .HasColumnName("IMG_RCL_IND")
                    .ValueGeneratedNever();

                entity.Property(e => e.ImgRclAltura).HasColumnName("IMG_RCL_ALTURA");

                entity.Property(e => e.ImgRclCaxId).HasColumnName("img_rcl_cax_id");

                entity.Property(e => e.ImgRclDthrReg)
                    .HasColumnName("IMG_RCL_DTHR_REG")
                    .HasColumnType("datetime");

                // HasMaxLength(4) with IsUnicode(false) and IsFixedLength maps to char(4), so a
                // shorter value is padded with spaces: "ab" is read back as "ab  ".
                entity.Property(e => e.ImgRclExtensao)
                    .HasColumnName("IMG_RCL_EXTENSAO")
                    .HasMaxLength(4)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.ImgRclGimCod)
                    .HasColumnName("img_rcl_gim_cod")
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.ImgRclId).HasColumnName("IMG_RCL_ID");

                entity.Property(e => e.ImgRclImg)
                    .HasColumnName("IMG_RCL_IMG")
                    .HasColumnType("image");

                // numeric(8, 0) holds whole numbers of up to 8 digits; this column is also the
                // foreign key for ImgRclImgDesktopNavigation.
                entity.Property(e => e.ImgRclImgDesktop )
                    .HasColumnName("img_rcl_img_desktop")
                    .HasColumnType("numeric(8, 0)");

                entity.Property(e => e.ImgRclImpressao)
                    .HasColumnName("IMG_RCL_IMPRESSAO")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.ImgRclLargura).HasColumnName("IMG_RCL_LARGURA");

                entity.Property(e => e.ImgRclLaudoImportacao)
                    .HasColumnName("img_rcl_laudo_importacao")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.ImgRclLaudoImportacaonh)
                    .HasColumnName("img_rcl_laudo_importacaonh")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.ImgRclLoginUsrReg)
                    .HasColumnName("IMG_RCL_LOGIN_USR_REG")
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.ImgRclObs1)
                    .HasColumnName("IMG_RCL_OBS1")
                    .HasMaxLength(100)
                    .IsUnicode(false);

                entity.Property(e => e.ImgRclObs2)
                    .HasColumnName("IMG_RCL_OBS2")
                    .HasMaxLength(1000)
                    .IsUnicode(false);

                entity.Property(e => e.ImgRclPath)
                    .HasColumnName("IMG_RCL_PATH")
                    .HasMaxLength(255)
                    .IsUnicode(false);

                entity.Property(e => e.ImgRclRclCod)
                    .HasColumnName("IMG_RCL_RCL_COD")
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength();

                // SQL Server datetime rounds to .000, .003 or .007 seconds, and this column is the
                // last part of the key to Rcl, so the value set here must equal the referenced
                // value as stored.
                entity.Property(e => e.ImgRclRclDthr)
                    .HasColumnName("IMG_RCL_RCL_DTHR")
                    .HasColumnType("datetime");

                entity.Property(e => e.ImgRclRclPac).HasColumnName("IMG_RCL_RCL_PAC");

                entity.Property(e => e.ImgRclRclTpcod)
                    .HasColumnName("IMG_RCL_RCL_TPCOD")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.ImgRclTamanho).HasColumnName("IMG_RCL_TAMANHO");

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

                // The four foreign key properties are matched by position to Rcl's key, so their
                // order matters. ClientSetNull makes EF null them on tracked ImgRcl rows when
                // their Rcl is deleted, while the database constraint does not cascade, so
                // untracked rows still pointing at that Rcl make the delete fail.
                entity.HasOne(d => d.Rcl)
                    .WithMany(p => p.ImgRcls)
                    .HasForeignKey(d => new { d.ImgRclRclPac, d.ImgRclRclTpcod, d.ImgRclRclCod, d.ImgRclRclDthr })
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("fk_img_rcl_rcl");
            });



        }

    }


}
