/*
 * Maps the Dpd entity to the DPD table in Entity Framework Core's model builder. Both ConfigureDpd
 * overloads forward to Configure, and the parameterless one passes "image" as tipoBinario.
 * Configure sets the three-column key, column names and types, and the link from DpdPatCod to the
 * principal's Dpds collection. None of this takes effect unless one of these methods is called
 * while the model is being built, before the context is used.
 */
using Smart.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class DpdModelBuilderExtensions
    {
        /// <summary>
        /// Parameterless shortcut that passes "image" as tipoBinario to the same mapping.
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
            // Entity<Dpd> returns the builder for the one Dpd entity type, so a second call
            // reapplies the same settings rather than adding another entity.
            modelBuilder.Entity<Dpd>(entity =>
            {
                // A row is identified by all three columns together, so two rows may share
                // DpdPacReg and DpdPdgNum as long as DpdNum differs; dpd_pk is the name migrations
                // give the primary key constraint.
                entity.HasKey(e => new { e.DpdPacReg, e.DpdPdgNum, e.DpdNum })
                    .HasName("dpd_pk");
                // These properties get only a column name, so their SQL type, length and
                // nullability follow the Dpd property types and the provider's defaults.
                entity.Property(e => e.DpdTituloExtra).HasColumnName("DPD_TITULO_EXTRA");
                entity.Property(e => e.DpdParam).HasColumnName("DPD_PARAM");
                entity.Property(e => e.DpdLet).HasColumnName("DPD_LET");
                entity.Property(e => e.DpdCod).HasColumnName("DPD_COD");
                entity.Property(e => e.DpdUsoCod).HasColumnName("DPD_USO_COD");
                entity.Property(e => e.DpdDelLogica).HasColumnName("DPD_DEL_LOGICA");
                entity.Property(e => e.DpdDth).HasColumnName("DPD_DTH");

                // The builder applies every setting in this lambda together, so the table mapping
                // coming after some properties doesn't change the resulting model.
                entity.ToTable("DPD");

                entity.Property(e => e.DpdPacReg).HasColumnName("DPD_PAC_REG");

                entity.Property(e => e.DpdPdgNum).HasColumnName("DPD_PDG_NUM");

                entity.Property(e => e.DpdNum).HasColumnName("DPD_NUM");

                // Fixed-length non-Unicode column of 8 characters, so a shorter code such as "A01"
                // is stored padded with trailing spaces to 8 characters, and reads can return
                // those spaces.
                entity.Property(e => e.DpdCidCod)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("DPD_CID_COD");

                entity.Property(e => e.DpdCidTip)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("DPD_CID_TIP");

                entity.Property(e => e.DpdCondutaPri).HasColumnName("dpd_conduta_pri");

                entity.Property(e => e.DpdCondutaStatus)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("dpd_conduta_status");

                // Variable-length column of up to 255 non-Unicode characters, so values are not
                // padded like the fixed-length code columns around it.
                entity.Property(e => e.DpdDescr)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("DPD_DESCR");

                // The explicit datetime type keeps this column at that SQL type instead of the
                // provider's default type for date and time values.
                entity.Property(e => e.DpdDthrEstad)
                    .HasColumnType("datetime")
                    .HasColumnName("DPD_DTHR_ESTAD");

                entity.Property(e => e.DpdDthrFim)
                    .HasColumnType("datetime")
                    .HasColumnName("DPD_DTHR_FIM");

                entity.Property(e => e.DpdDthrIni)
                    .HasColumnType("datetime")
                    .HasColumnName("DPD_DTHR_INI");

                entity.Property(e => e.DpdEtdCidCod)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("DPD_ETD_CID_COD");

                entity.Property(e => e.DpdEtdCidTip)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("DPD_ETD_CID_TIP");

                entity.Property(e => e.DpdEtdCod)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("DPD_ETD_COD");

                entity.Property(e => e.DpdEtdTipo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("DPD_ETD_TIPO");

                entity.Property(e => e.DpdIdxN1).HasColumnName("DPD_IDX_N1");

                // Three-character fixed-length code that is also the foreign key configured below,
                // so a value stored here must match a key on the principal side for dpd_pat_fk to
                // accept it.
                entity.Property(e => e.DpdPatCod)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("DPD_PAT_COD");

                entity.Property(e => e.DpdPsvFim).HasColumnName("DPD_PSV_FIM");

                entity.Property(e => e.DpdPsvIni).HasColumnName("DPD_PSV_INI");

                entity.Property(e => e.DpdTipo)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("DPD_TIPO");

                // Each Dpd refers to at most one principal through DpdPatCod, and that principal
                // lists its rows in Dpds. No OnDelete is set, so delete behaviour follows EF
                // Core's default for this foreign key's nullability.
                entity.HasOne(d => d.DpdPatCodNavigation)
                    .WithMany(p => p.Dpds)
                    .HasForeignKey(d => d.DpdPatCod)
                    .HasConstraintName("dpd_pat_fk");

            });
        }
    }
}
