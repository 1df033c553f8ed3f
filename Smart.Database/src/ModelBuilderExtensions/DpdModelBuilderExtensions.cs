/*
 * Maps the Dpd entity onto table DPD with a three-column composite key, fixed-length codes, a
 * variable-length description and datetime columns. It also sets a foreign key from DpdPatCod to a
 * principal entity that exposes the Dpds collection. Both ConfigureDpd overloads go through
 * Configure, which has to run on the ModelBuilder before the model is finalised.
 */
using Microsoft.EntityFrameworkCore;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class DpdModelBuilderExtensions
    {
        /// <summary>
        /// Uses "image" as the binary type name, which matches the Dic configuration's default.
        /// </summary>
        public static void ConfigureDpd(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }
        public static void ConfigureDpd(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Database.Models.Dpd>(entity =>
            {
                // Rows are identified by the triple DpdPacReg, DpdPdgNum and DpdNum. Generated
                // schemas and migrations name this constraint dpd_pk.
                entity.HasKey(e => new { e.DpdPacReg, e.DpdPdgNum, e.DpdNum })
                    .HasName("dpd_pk");

                // Upper-case names here sit beside the lower-case dpd_conduta_* columns. Each name
                // has to match the existing column exactly wherever the database collation is
                // case-sensitive.
                entity.ToTable("DPD");

                entity.Property(e => e.DpdPacReg).HasColumnName("DPD_PAC_REG");

                entity.Property(e => e.DpdPdgNum).HasColumnName("DPD_PDG_NUM");

                entity.Property(e => e.DpdNum).HasColumnName("DPD_NUM");

                entity.Property(e => e.DpdCidCod)
                    .HasColumnName("DPD_CID_COD")
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.DpdCidTip)
                    .HasColumnName("DPD_CID_TIP")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.DpdCondutaPri).HasColumnName("dpd_conduta_pri");

                entity.Property(e => e.DpdCondutaStatus)
                    .HasColumnName("dpd_conduta_status")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                // Unlike the fixed-length codes, DPD_DESCR is variable-length. Values are stored
                // unpadded, up to 255 non-Unicode characters.
                entity.Property(e => e.DpdDescr)
                    .HasColumnName("DPD_DESCR")
                    .HasMaxLength(255)
                    .IsUnicode(false);

                // On SQL Server, datetime has a narrower range and a coarser precision than EF's
                // default datetime2. DateTime values written to these three columns are rounded to
                // datetime's resolution of about 3 ms.
                entity.Property(e => e.DpdDthrEstad)
                    .HasColumnName("DPD_DTHR_ESTAD")
                    .HasColumnType("datetime");

                entity.Property(e => e.DpdDthrFim)
                    .HasColumnName("DPD_DTHR_FIM")
                    .HasColumnType("datetime");

                entity.Property(e => e.DpdDthrIni)
                    .HasColumnName("DPD_DTHR_INI")
                    .HasColumnType("datetime");

                entity.Property(e => e.DpdEtdCidCod)
                    .HasColumnName("DPD_ETD_CID_COD")
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.DpdEtdCidTip)
                    .HasColumnName("DPD_ETD_CID_TIP")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.DpdEtdCod)
                    .HasColumnName("DPD_ETD_COD")
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.DpdEtdTipo)
                    .HasColumnName("DPD_ETD_TIPO")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.DpdIdxN1).HasColumnName("DPD_IDX_N1");

                // DpdPatCod also serves as the foreign key below. Its fixed length of 3 and
                // non-Unicode type must therefore match the principal entity's key column.
                entity.Property(e => e.DpdPatCod)
                    .HasColumnName("DPD_PAT_COD")
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.DpdPsvFim).HasColumnName("DPD_PSV_FIM");

                entity.Property(e => e.DpdPsvIni).HasColumnName("DPD_PSV_INI");

                entity.Property(e => e.DpdTipo)
                    .HasColumnName("DPD_TIPO")
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength();

                // Each Dpd refers to at most one principal through DpdPatCod, and that principal
                // lists its Dpd rows in Dpds. Whether the link is required depends on whether
                // DpdPatCod is nullable. The database constraint is named dpd_pat_fk.
                entity.HasOne(d => d.DpdPatCodNavigation)
                    .WithMany(p => p.Dpds)
                    .HasForeignKey(d => d.DpdPatCod)
                    .HasConstraintName("dpd_pat_fk");
            });
        }
    }
}
