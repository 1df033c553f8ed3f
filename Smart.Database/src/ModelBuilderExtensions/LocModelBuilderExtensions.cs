/*
 * Maps the Loc entity onto the LOC table for Entity Framework Core. It names the primary key
 * constraint and sets each column's name, length and fixed-width non-Unicode storage. It gives
 * three flag columns a database default and wires five foreign keys: one points back to LOC itself
 * and one uses two columns. Both ConfigureLoc overloads forward to Configure, and the
 * parameterless one supplies "image"; the ModelBuilder must call one of them while the model is
 * being built, before it is finalized.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class LocModelBuilderExtensions
    {
        public static void ConfigureLoc(this ModelBuilder modelBuilder, string tipoBinario) { Configure(modelBuilder, tipoBinario); }
        /// <summary>
        /// The unqualified Configure here binds to this class's own static Configure, because
        /// simple-name lookup finds members of the enclosing class first, so other extension
        /// classes with a Configure of the same shape do not interfere.
        /// </summary>
        public static void ConfigureLoc(this ModelBuilder modelBuilder) { Configure(modelBuilder, "image"); }

        public static void Configure(this ModelBuilder modelBuilder, String tipoBinario) {
            modelBuilder.Entity<Loc>(entity =>
            {
                // The key is LocCod alone, and naming it pk_loc keeps the model's constraint name
                // equal to the one in the database, which matters whenever migrations or scripts
                // are generated from this model.
                entity.HasKey(e => e.LocCod)
                    .HasName("pk_loc");

                entity.ToTable("LOC");

                // IsFixedLength, HasMaxLength(3) and IsUnicode(false) together map to a
                // fixed-width non-Unicode column, char(3) on SQL Server, so shorter values are
                // stored padded with trailing spaces, e.g. "AB" reads back as "AB ".
                entity.Property(e => e.LocCod)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("LOC_COD");

                // HasDefaultValue sets a database default of "N"; EF Core leaves the column out of
                // an INSERT while the property still holds null, so a new row gets "N" unless code
                // assigns a value first.
                entity.Property(e => e.LocBloqFms)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("N")
                    .HasColumnName("LOC_BLOQ_FMS");

                // No facets are given, so the column type follows from the property's CLR type by
                // convention.
                entity.Property(e => e.LocBloqPacFmsId).HasColumnName("LOC_BLOQ_PAC_FMS_ID");

                entity.Property(e => e.LocCcihSigla)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("LOC_CCIH_SIGLA");

                entity.Property(e => e.LocCleCod)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("LOC_CLE_COD");

                entity.Property(e => e.LocCnvCod)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("LOC_CNV_COD");

                entity.Property(e => e.LocCodExterno)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("LOC_COD_EXTERNO");

                entity.Property(e => e.LocCtfCod)
                    .IsFixedLength()
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .HasColumnName("LOC_CTF_COD");

                entity.Property(e => e.LocCtfTipo)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("LOC_CTF_TIPO");

                entity.Property(e => e.LocDelLogica)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("LOC_DEL_LOGICA");

                // Unlike the other columns, this name is lower case and is passed exactly as
                // written.
                entity.Property(e => e.LocDicomStationAetitle)
                    .HasMaxLength(40)
                    .IsUnicode(false)
                    .HasColumnName("loc_dicom_station_aetitle");

                entity.Property(e => e.LocEspCod)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("LOC_ESP_COD");

                entity.Property(e => e.LocFilaEspera)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("LOC_FILA_ESPERA");

                // The two bed-id columns are both char(10), so values copied between them keep the
                // same width and padding.
                entity.Property(e => e.LocLeitoId)
                    .IsFixedLength()
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("LOC_LEITO_ID");

                entity.Property(e => e.LocLocCod)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("LOC_LOC_COD");

                entity.Property(e => e.LocNome)
                    .IsFixedLength()
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("LOC_NOME");

                entity.Property(e => e.LocObs)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("LOC_OBS");

                entity.Property(e => e.LocPac).HasColumnName("LOC_PAC");

                entity.Property(e => e.LocRamal)
                    .IsFixedLength()
                    .HasMaxLength(4)
                    .IsUnicode(false)
                    .HasColumnName("LOC_RAMAL");

                entity.Property(e => e.LocRamal2)
                    .IsFixedLength()
                    .HasMaxLength(4)
                    .IsUnicode(false)
                    .HasColumnName("LOC_RAMAL2");

                entity.Property(e => e.LocRest)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("LOC_REST");

                entity.Property(e => e.LocRnLeitoId)
                    .IsFixedLength()
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("LOC_RN_LEITO_ID");

                entity.Property(e => e.LocSmkCod)
                    .IsFixedLength()
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .HasColumnName("LOC_SMK_COD");

                entity.Property(e => e.LocSmkTipo)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("LOC_SMK_TIPO");

                entity.Property(e => e.LocSmtCod).HasColumnName("LOC_SMT_COD");

                entity.Property(e => e.LocStatus)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("LOC_STATUS");

                entity.Property(e => e.LocStr)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("LOC_STR");

                // Unlike the other one-character flags this one is not fixed-length, so it maps to
                // varchar(1) instead of char(1) and reads back without padding.
                entity.Property(e => e.LocTamIndSalaCurativo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("LOC_TAM_IND_SALA_CURATIVO");

                entity.Property(e => e.LocTipo)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("LOC_TIPO");

                entity.Property(e => e.LocTrakAlaCod)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("LOC_TRAK_ALA_COD");

                entity.Property(e => e.LocTrakId)
                    .HasMaxLength(220)
                    .IsUnicode(false)
                    .HasColumnName("LOC_TRAK_ID");

                // Same database default of "N" as LOC_BLOQ_FMS; it applies only when the property
                // is left null on insert.
                entity.Property(e => e.LocTrakIndMultPac)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("N")
                    .HasColumnName("LOC_TRAK_IND_MULT_PAC");

                entity.Property(e => e.LocTrakIndSalaEspera)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("N")
                    .HasColumnName("LOC_TRAK_IND_SALA_ESPERA");

                entity.Property(e => e.LocTrakLeitoCod)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("LOC_TRAK_LEITO_COD");

                entity.Property(e => e.LocTrakQuartoCod)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("LOC_TRAK_QUARTO_COD");

                entity.Property(e => e.LocTrakQuartoId)
                    .HasMaxLength(220)
                    .IsUnicode(false)
                    .HasColumnName("LOC_TRAK_QUARTO_ID");

                entity.Property(e => e.LocTrakStatusLeito)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("LOC_TRAK_STATUS_LEITO");

                // Each HasConstraintName must match the foreign key name already in the database.
                // No OnDelete is set on this relationship, so EF Core's default for its
                // requiredness applies.
                entity.HasOne(d => d.LocCnvCodNavigation)
                    .WithMany(p => p.Locs)
                    .HasForeignKey(d => d.LocCnvCod)
                    .HasConstraintName("loc_cnv_fk");

                // Self-referencing: LOC_LOC_COD holds the LocCod of another LOC row, and that row
                // lists the rows pointing at it in InverseLocLocCodNavigation. Both sides are
                // char(3), so the values match in width.
                entity.HasOne(d => d.LocLocCodNavigation)
                    .WithMany(p => p.InverseLocLocCodNavigation)
                    .HasForeignKey(d => d.LocLocCod)
                    .HasConstraintName("loc_loc_fk");

                entity.HasOne(d => d.LocPacNavigation)
                    .WithMany(p => p.Locs)
                    .HasForeignKey(d => d.LocPac)
                    .HasConstraintName("loc_pac_fk");

                // With ClientSetNull, deleting the referenced row makes EF Core null LocStr only
                // on Loc rows it is tracking. The database constraint has no cascade, so any
                // untracked row still pointing at it makes the delete fail.
                entity.HasOne(d => d.LocStrNavigation)
                    .WithMany(p => p.Locs)
                    .HasForeignKey(d => d.LocStr)
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("loc_str_fk");

                // Composite foreign key: the anonymous type's member order, LocSmkTipo then
                // LocSmkCod, must match the order of the principal key. The lengths 1 and 8 are
                // the same ones LWDW uses for its smk columns.
                entity.HasOne(d => d.Smk)
                    .WithMany(p => p.Locs)
                    .HasForeignKey(d => new { d.LocSmkTipo, d.LocSmkCod })
                    .HasConstraintName("loc_smk_fk");
            });
        }
    }
}
