/*
 * Maps the Loc entity onto the LOC table for Entity Framework Core. The mapping covers column
 * names, widths, fixed-length and non-Unicode flags, database defaults, the primary key and five
 * foreign-key relationships. Both ConfigureLoc overloads lead into Configure, and the
 * parameterless one passes "image". Configure records everything in a single Entity<Loc> call, so
 * it has to run while the ModelBuilder is still building the model.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    /// <summary>
    /// Static, so its methods can serve as extension methods on ModelBuilder. It keeps no state, so
    /// a second call reapplies the same settings to the same Loc entity builder.
    /// </summary>
    public static class LocModelBuilderExtensions
    {
        /// <summary>
        /// Supplies "image" as tipoBinario when the caller has none, so this call gives the same
        /// result as ConfigureLoc(modelBuilder, "image").
        /// </summary>
        public static void ConfigureLoc(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        /// <summary>
        /// Passes tipoBinario to Configure unchanged, so the two ConfigureLoc overloads differ only
        /// in where that string comes from.
        /// </summary>
        public static void ConfigureLoc(this ModelBuilder modelBuilder,
            string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        /// <summary>
        /// Public and an extension method itself, so callers can reach the same mapping through
        /// this name as well as through ConfigureLoc.
        /// </summary>
        public static void Configure(this ModelBuilder modelBuilder,
            string tipoBinario)
        {
            modelBuilder.Entity<Loc>(entity =>
            {
                // LocCod alone is the primary key, named pk_loc in the database. Its width and
                // column name are set further down; the order of these calls does not matter,
                // because the builder collects them all before the model is finished.
                entity.HasKey(e => e.LocCod)
                    .HasName("pk_loc");
                // Only the column name is set, so the column type follows EF Core conventions for
                // the property's CLR type. The same holds for LocBloqPacFmsId, LocPac and
                // LocSmtCod.
                entity.Property(e => e.LocReg).HasColumnName("LOC_REG");

                // Every column name is given explicitly, so renaming a C# property leaves the
                // table schema unchanged.
                entity.ToTable("LOC");

                // The key is a three-character, fixed-length, non-Unicode column. LocLocCod points
                // back at this key and is configured the same way, so the two must change
                // together.
                entity.Property(e => e.LocCod)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("LOC_COD");

                // HasDefaultValue makes the database fill in "N" when EF leaves the column out of
                // an INSERT. EF does that while the property still holds null, the CLR default for
                // a string. A value set explicitly is sent as given.
                entity.Property(e => e.LocBloqFms)
                    .IsFixedLength()
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("N")
                    .HasColumnName("LOC_BLOQ_FMS");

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

                // Also the foreign key behind LocCnvCodNavigation, so its width has to stay
                // compatible with the key of the referenced entity.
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

                // This column name is lowercase, unlike the rest. It must be kept exactly as
                // written wherever the database compares identifiers case-sensitively.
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

                // Fixed-length, so on providers that pad char columns a shorter name such as "UTI"
                // can come back as "UTI" followed by 17 spaces.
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

                // Also the foreign key for LocStrNavigation, configured below with its own delete
                // behaviour.
                entity.Property(e => e.LocStr)
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("LOC_STR");

                // Unlike the other one-character flags, this one is not fixed-length, so it maps
                // to a variable-length column of at most one character.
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

                // Same database default of "N" as LocBloqFms, applied only when EF omits the
                // column on insert.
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

                // Each HasOne/WithMany pair links one reference navigation on Loc to a collection
                // on the other entity. HasConstraintName only names the constraint in the
                // generated schema.
                entity.HasOne(d => d.LocCnvCodNavigation)
                    .WithMany(p => p.Locs)
                    .HasForeignKey(d => d.LocCnvCod)
                    .HasConstraintName("loc_cnv_fk");

                // Self-reference: a Loc points to a parent Loc through LocLocCod, and the parent
                // lists its children in InverseLocLocCodNavigation.
                entity.HasOne(d => d.LocLocCodNavigation)
                    .WithMany(p => p.InverseLocLocCodNavigation)
                    .HasForeignKey(d => d.LocLocCod)
                    .HasConstraintName("loc_loc_fk");

                entity.HasOne(d => d.LocPacNavigation)
                    .WithMany(p => p.Locs)
                    .HasForeignKey(d => d.LocPac)
                    .HasConstraintName("loc_pac_fk");

                // With ClientSetNull, deleting a tracked principal makes EF Core set LocStr to
                // null on Loc rows it has loaded. The database constraint gets no cascade, so rows
                // that are not loaded and still reference the principal make the delete fail.
                entity.HasOne(d => d.LocStrNavigation)
                    .WithMany(p => p.Locs)
                    .HasForeignKey(d => d.LocStr)
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("loc_str_fk");

                // A composite foreign key whose properties must line up, in this order (tipo, then
                // cod), with the key of the entity behind Smk; swapping them would pair the wrong
                // columns.
                entity.HasOne(d => d.Smk)
                    .WithMany(p => p.Locs)
                    .HasForeignKey(d => new { d.LocSmkTipo, d.LocSmkCod })
                    .HasConstraintName("loc_smk_fk");
            });
        }
    }
}
