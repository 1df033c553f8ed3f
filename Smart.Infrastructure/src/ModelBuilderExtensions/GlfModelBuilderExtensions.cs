/*
 * Maps the Glf entity onto the glf table for Entity Framework Core, setting its primary key, eight
 * secondary indexes and the column name, SQL type and length of each mapped property. Both
 * ConfigureGlf overloads only forward to Configure, and the parameterless one passes "image".
 * Configure registers everything in one modelBuilder.Entity callback, so it must run while the
 * model is being built, before the model is finalized.
 */
#nullable disable
using Microsoft.EntityFrameworkCore;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class GlfModelBuilderExtensions
    {
        /// <summary>
        /// Parameterless entry point that behaves exactly like calling the overload below with
        /// "image".
        /// </summary>
        public static void ConfigureGlf(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureGlf(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Smart.Domain.Entities.Glf>(entity =>
            {
                // Primary key on GlfNum alone; HasName gives the constraint the name GLF_PK
                // instead of the name EF would derive by convention.
                entity.HasKey(e => e.GlfNum)
                    .HasName("GLF_PK");

                entity.ToTable("glf");

                // Every index here uses fill factor 80, which on SQL Server leaves about 20
                // percent of each leaf page free for later inserts before pages split. Column
                // order in a composite index matters: this one serves lookups by GlfNdeMnsSerie
                // alone or by serie plus num, but not by num alone.
                entity.HasIndex(e => new { e.GlfNdeMnsSerie, e.GlfNdeMnsNum }, "GLF_NDE_MNS_IDX")
                    .HasFillFactor(80);

                entity.HasIndex(e => e.GlfDthrReg, "glf_dthr_reg_idx")
                    .HasFillFactor(80);

                entity.HasIndex(e => new { e.GlfFatSerie, e.GlfFatNum }, "glf_fat_idx")
                    .HasFillFactor(80);

                entity.HasIndex(e => new { e.GlfMnsSerie, e.GlfMnsNum }, "glf_mns_ix")
                    .HasFillFactor(80);

                // A seek on this three-column index needs GlfNfsTipo, its leading column, in the
                // filter.
                entity.HasIndex(e => new { e.GlfNfsTipo, e.GlfNfsSerie, e.GlfNfsNum }, "glf_nfs_idx")
                    .HasFillFactor(80);

                entity.HasIndex(e => new { e.GlfOsmSerie, e.GlfOsmNum, e.GlfSmmNum }, "glf_osm_idx")
                    .HasFillFactor(80);

                entity.HasIndex(e => new { e.GlfHspPac, e.GlfHspNum, e.GlfCthNum }, "glf_pac_idx")
                    .HasFillFactor(80);

                entity.HasIndex(e => e.GlfDthrPrev, "glf_prev_idx")
                    .HasFillFactor(80);

                // numeric(18, 0) stores whole numbers of up to 18 digits, so the largest key is
                // 999999999999999999.
                entity.Property(e => e.GlfNum)
                    .HasColumnType("numeric(18, 0)")
                    .HasColumnName("glf_num");
                // Properties mapped only by name take their SQL type from their CLR type by EF
                // convention.
                entity.Property(e => e.GlfCthNum).HasColumnName("glf_cth_num");
                entity.Property(e => e.GlfDthrPrev)
                    .HasColumnType("datetime")
                    .HasColumnName("glf_dthr_prev");
                entity.Property(e => e.GlfDthrReg)
                    .HasColumnType("datetime")
                    .HasColumnName("glf_dthr_reg");
                entity.Property(e => e.GlfDthrSol)
                    .HasColumnType("datetime")
                    .HasColumnName("glf_dthr_sol");
                // Max length 1 with IsUnicode(false) and IsFixedLength maps to char(1) on SQL
                // Server; the same settings without IsFixedLength, as for GlfIndDev below, give
                // varchar(1).
                entity.Property(e => e.GlfEscopo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("glf_escopo");
                entity.Property(e => e.GlfExtMnsNum).HasColumnName("glf_ext_mns_num");
                entity.Property(e => e.GlfExtMnsSerie).HasColumnName("glf_ext_mns_serie");
                entity.Property(e => e.GlfFatNum).HasColumnName("glf_fat_num");
                entity.Property(e => e.GlfFatSerie).HasColumnName("glf_fat_serie");
                entity.Property(e => e.GlfHspNum).HasColumnName("glf_hsp_num");
                entity.Property(e => e.GlfHspPac).HasColumnName("glf_hsp_pac");
                entity.Property(e => e.GlfIndDev)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("glf_ind_dev");
                // Non-Unicode text of up to 4000 characters, stored as varchar(4000).
                entity.Property(e => e.GlfJustific)
                    .HasMaxLength(4000)
                    .IsUnicode(false)
                    .HasColumnName("glf_justific");
                entity.Property(e => e.GlfMnsNum).HasColumnName("glf_mns_num");
                entity.Property(e => e.GlfMnsSerie).HasColumnName("glf_mns_serie");
                entity.Property(e => e.GlfMogCod).HasColumnName("glf_mog_cod");
                entity.Property(e => e.GlfMogCod2).HasColumnName("glf_mog_cod2");
                entity.Property(e => e.GlfMogCod3).HasColumnName("glf_mog_cod3");
                entity.Property(e => e.GlfNdeMnsNum).HasColumnName("glf_nde_mns_num");
                entity.Property(e => e.GlfNdeMnsSerie).HasColumnName("glf_nde_mns_serie");
                entity.Property(e => e.GlfNfsNum).HasColumnName("glf_nfs_num");
                entity.Property(e => e.GlfNfsSerie)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("glf_nfs_serie");
                entity.Property(e => e.GlfNfsTipo)
                    .HasMaxLength(2)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("glf_nfs_tipo");
                entity.Property(e => e.GlfObs)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("glf_obs");
                entity.Property(e => e.GlfObs2)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("glf_obs_2");
                entity.Property(e => e.GlfOsmNum).HasColumnName("glf_osm_num");
                entity.Property(e => e.GlfOsmSerie).HasColumnName("glf_osm_serie");
                // numeric(4, 0) allows whole numbers only, from -9999 to 9999.
                entity.Property(e => e.GlfQtdItem)
                    .HasColumnType("numeric(4, 0)")
                    .HasColumnName("glf_qtd_item");
                entity.Property(e => e.GlfSmmNum)
                    .HasColumnType("numeric(4, 0)")
                    .HasColumnName("glf_smm_num");
                // char(3) pads shorter values with trailing spaces on storage, so writing "AB"
                // reads back as "AB " and comparisons in code may need trimming.
                entity.Property(e => e.GlfStrResp)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("glf_str_resp");
                entity.Property(e => e.GlfTipo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("glf_tipo");
                // Fixed-length char(10), like the other two login columns, so a login such as
                // "ab12" comes back padded to ten characters.
                entity.Property(e => e.GlfUsrLoginReg)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("glf_usr_login_reg");
                entity.Property(e => e.GlfUsrLoginResp)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("glf_usr_login_resp");
                entity.Property(e => e.GlfUsrLoginSol)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("glf_usr_login_sol");
                // numeric(20, 10) keeps 10 digits after the point and 10 before it, so the largest
                // value is 9999999999.9999999999.
                entity.Property(e => e.GlfVlrItem)
                    .HasColumnType("numeric(20, 10)")
                    .HasColumnName("glf_vlr_item");
            });
        }
    }
}
