/*
 * Maps the Bul entity onto the "bul" table for an Entity Framework Core model. The two
 * ConfigureBul overloads and Configure are called on a ModelBuilder, usually from a DbContext's
 * OnModelCreating, and the parameterless ConfigureBul passes "image" into Configure. Configure
 * registers one Entity<Bul> lambda that sets the table and primary key names, the column name,
 * length, fixed-length, non-Unicode and decimal-precision settings and defaults of each property,
 * and five foreign-key relationships with named constraints. The settings only take effect if the
 * call happens before the model is finalized, which is when EF first builds the context's model.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    /// <summary>
    /// Bul Model Builder Extensions
    /// </summary>
    public static class BulModelBuilderExtensions
    {
        /// <summary>
        /// Configures the BUL entity with default BINARY column type for SQL Server.
        /// </summary>
        public static void ConfigureBul(this ModelBuilder modelBuilder)
        {
            // The parameterless overload hands Configure the literal "image", so both overloads go
            // through the same entity configuration.
            modelBuilder.Configure("image");
        }

        /// <summary>
        /// Configures the BUL entity with specified binary column type.
        /// </summary>
        /// <param name="tipoBinario">Tipo de coluna para campos binários. Use 'raw' para Oracle ou 'image' para SQL Server.</param>
        public static void ConfigureBul(this ModelBuilder modelBuilder, string tipoBinario)
        {
            // Passes the caller's string to Configure unchanged, with no check for null or empty
            // values.
            modelBuilder.Configure(tipoBinario);
        }

        /// <summary>
        /// Configures the BUL entity with the specified binary column type.
        /// </summary>
        /// <param name="tipoBinario">Tipo de coluna para campos binários. Use 'raw' para Oracle ou 'image' para SQL Server.</param>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {

            // Entity<Bul> returns the builder for the Bul entity type, creating it on the first
            // call. Settings in this lambda are applied to that one entity type, so a second call
            // sets the same values again rather than adding a second mapping.
            modelBuilder.Entity<Bul>(entity =>
            {
                // The explicit constraint name "pk_bul" keeps the primary key name that migrations
                // generate in line with the existing schema, instead of EF's default "PK_" naming.
                entity.HasKey(e => e.BulMed).HasName("pk_bul");

                // Without ToTable, EF would name the table after the DbSet property or the class,
                // not the lower-case "bul".
                entity.ToTable("bul");

                // Fixed length 8 with IsUnicode(false) gives a char-style column. The database
                // pads shorter values with spaces, so "AB" is stored as "AB" followed by six
                // spaces. Any column that references this key, such as BulBulMedDil, has the same
                // shape.
                entity.Property(e => e.BulMed)
                    .HasMaxLength(8)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("bul_med");
                // Without IsFixedLength this is a variable-length non-Unicode column of up to 20
                // characters, so stored values are not padded.
                entity.Property(e => e.BulAbrev)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("bul_abrev");
                // Single-character fixed-length columns like this one hold one-letter codes or
                // flags, and several of them get a default value further down.
                entity.Property(e => e.BulApmTipo)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("bul_apm_tipo");
                // BulApr is also the foreign key of the BulAprNavigation relationship configured
                // at the end, so its length and type must accept the referenced key values.
                entity.Property(e => e.BulApr)
                    .HasMaxLength(3)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("bul_apr");
                entity.Property(e => e.BulAssocDilMed)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("bul_assoc_dil_med");
                // BulBulMedDil has the same 8-character fixed, non-Unicode shape as the BulMed key
                // because it refers back to another row of this same table.
                entity.Property(e => e.BulBulMedDil)
                    .HasMaxLength(8)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("bul_bul_med_dil");
                // HasDefaultValue("S") puts a database default on the column. When the property
                // still holds its CLR default (null) on insert, EF leaves the column out of the
                // INSERT, so the row gets "S" and not null.
                entity.Property(e => e.BulCcihMonitor)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasDefaultValue("S")
                    .HasColumnName("bul_ccih_monitor");
                entity.Property(e => e.BulCcihPreAut)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("bul_ccih_pre_aut");
                // decimal(10, 4) allows ten digits in total with four after the point, so
                // 123456.7891 fits, but a value with seven digits before the point does not.
                entity.Property(e => e.BulConcent)
                    .HasColumnType("decimal(10, 4)")
                    .HasColumnName("bul_concent");
                // Properties with only a column name take their store type from the CLR property
                // type and the provider's defaults.
                entity.Property(e => e.BulCor).HasColumnName("bul_cor");
                // A scale of 0 stores whole numbers only, up to eight digits (at most 99999999).
                entity.Property(e => e.BulDilQt)
                    .HasColumnType("decimal(8, 0)")
                    .HasColumnName("bul_dil_qt");
                entity.Property(e => e.BulDose)
                    .HasMaxLength(6)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("bul_dose");
                entity.Property(e => e.BulDrogaSusBh)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .HasColumnName("bul_droga_sus_bh");
                entity.Property(e => e.BulEpoInd)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("bul_epo_ind");
                entity.Property(e => e.BulFarm1).HasColumnName("bul_farm1");
                entity.Property(e => e.BulFarm2).HasColumnName("bul_farm2");
                entity.Property(e => e.BulGpi)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("bul_gpi");
                entity.Property(e => e.BulGraficoTempo)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("bul_grafico_tempo");
                entity.Property(e => e.BulIdadeMax).HasColumnName("bul_idade_max");
                entity.Property(e => e.BulIdadeMin).HasColumnName("bul_idade_min");
                entity.Property(e => e.BulIdx)
                    .HasMaxLength(3)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("bul_idx");
                entity.Property(e => e.BulIndAppChkDireto)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("bul_ind_app_chk_direto");
                entity.Property(e => e.BulIndAppInfoDose)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("bul_ind_app_info_dose");
                entity.Property(e => e.BulIndAutoriz)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("bul_ind_autoriz");
                entity.Property(e => e.BulIndDiluente)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("bul_ind_diluente");
                // As with bul_ccih_monitor, an insert that leaves this property null lets the
                // database default "N" fill the column.
                entity.Property(e => e.BulIndDpCheck)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasDefaultValue("N")
                    .HasColumnName("bul_ind_dp_check");
                entity.Property(e => e.BulIndGenerico)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("bul_ind_generico");
                entity.Property(e => e.BulIndInstPsc)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("bul_ind_inst_psc");
                entity.Property(e => e.BulIndLasa)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("bul_ind_lasa");
                entity.Property(e => e.BulIndMav)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasDefaultValue("N")
                    .HasColumnName("bul_ind_mav");
                entity.Property(e => e.BulIndPadronizado)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("bul_ind_padronizado");
                entity.Property(e => e.BulIndVerao)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("bul_ind_verao");
                entity.Property(e => e.BulInstPsc)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("bul_inst_psc");
                entity.Property(e => e.BulMatCod).HasColumnName("bul_mat_cod");
                // decimal(14, 4) gives ten integer digits and four decimal places for this
                // conversion factor.
                entity.Property(e => e.BulMatFatorConv)
                    .HasColumnType("decimal(14, 4)")
                    .HasColumnName("bul_mat_fator_conv");
                entity.Property(e => e.BulModo)
                    .HasMaxLength(5)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("bul_modo");
                // The same null-on-insert rule applies here, so new rows default to "N".
                entity.Property(e => e.BulNaoExgPsc)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasDefaultValue("N")
                    .HasColumnName("bul_nao_exg_psc");
                entity.Property(e => e.BulNome)
                    .HasMaxLength(50)
                    .IsUnicode(false)
                    .HasColumnName("bul_nome");
                entity.Property(e => e.BulObmCod)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("bul_obm_cod");
                entity.Property(e => e.BulObmNome)
                    .HasMaxLength(500)
                    .IsUnicode(false)
                    .HasColumnName("bul_obm_nome");
                entity.Property(e => e.BulObmVersao)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("bul_obm_versao");
                // With no HasMaxLength, the provider maps this to its largest non-Unicode text
                // type, such as varchar(max) on SQL Server.
                entity.Property(e => e.BulObs)
                    .IsUnicode(false)
                    .HasColumnName("bul_obs");
                entity.Property(e => e.BulOrdem).HasColumnName("bul_ordem");
                // decimal(6, 0) limits this code to six whole digits, up to 999999.
                entity.Property(e => e.BulQstCod)
                    .HasColumnType("decimal(6, 0)")
                    .HasColumnName("bul_qst_cod");
                entity.Property(e => e.BulQt)
                    .HasMaxLength(8)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("bul_qt");
                entity.Property(e => e.BulRestCcih)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("bul_rest_ccih");
                // decimal(4, 0) holds whole numbers up to 9999.
                entity.Property(e => e.BulRestDias)
                    .HasColumnType("decimal(4, 0)")
                    .HasColumnName("bul_rest_dias");
                entity.Property(e => e.BulRestDoses)
                    .HasColumnType("decimal(8, 0)")
                    .HasColumnName("bul_rest_doses");
                entity.Property(e => e.BulRestDosesDia).HasColumnName("bul_rest_doses_dia");
                entity.Property(e => e.BulRotulo)
                    .HasMaxLength(50)
                    .IsUnicode(false)
                    .HasColumnName("bul_rotulo");
                entity.Property(e => e.BulSmeInd)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("bul_sme_ind");
                entity.Property(e => e.BulSmeSus)
                    .HasMaxLength(8)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("bul_sme_sus");
                entity.Property(e => e.BulSmkCod)
                    .HasMaxLength(8)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("bul_smk_cod");
                entity.Property(e => e.BulSmkSusCodUnico)
                    .HasMaxLength(15)
                    .IsUnicode(false)
                    .HasColumnName("bul_smk_sus_cod_unico");
                entity.Property(e => e.BulSmkTipo)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("bul_smk_tipo");
                entity.Property(e => e.BulStatus)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("bul_status");
                // Like bul_obs, this text column has no length limit set here, so it gets the
                // provider's unbounded non-Unicode type.
                entity.Property(e => e.BulTxt)
                    .IsUnicode(false)
                    .HasColumnName("bul_txt");
                // BulUnid is the foreign key of the BulUn relationship below and has the same
                // fixed 3-character shape as BulApr.
                entity.Property(e => e.BulUnid)
                    .HasMaxLength(3)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("bul_unid");
                // BulUso and BulVia (next) are 5-character fixed keys used by the last two
                // relationships.
                entity.Property(e => e.BulUso)
                    .HasMaxLength(5)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("bul_uso");
                entity.Property(e => e.BulUtc)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("bul_utc");
                entity.Property(e => e.BulVia)
                    .HasMaxLength(5)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("bul_via");

                // HasForeignKey without HasPrincipalKey makes EF match BulApr against the primary
                // key of the referenced entity. The constraint name fixes the database name of the
                // foreign key.
                entity.HasOne(d => d.BulAprNavigation).WithMany(p => p.BulBulAprNavigations)
                    .HasForeignKey(d => d.BulApr)
                    .HasConstraintName("bul_bun_fk2");

                // This is a self-reference: BulBulMedDil on one Bul row points to the BulMed of
                // another Bul row. InverseBulBulMedDilNavigation on the referenced row collects
                // every row that points to it.
                entity.HasOne(d => d.BulBulMedDilNavigation).WithMany(p => p.InverseBulBulMedDilNavigation)
                    .HasForeignKey(d => d.BulBulMedDil)
                    .HasConstraintName("bul_bul_fk");

                // BulUn uses its own inverse collection, BulBulUns, separate from
                // BulBulAprNavigations. This keeps EF from merging the BulUnid and BulApr
                // relationships into one.
                entity.HasOne(d => d.BulUn).WithMany(p => p.BulBulUns)
                    .HasForeignKey(d => d.BulUnid)
                    .HasConstraintName("bul_bun_fk1");

                // No OnDelete call is made for any of these relationships, so EF's default delete
                // behavior for each relationship applies.
                entity.HasOne(d => d.BulUsoNavigation).WithMany(p => p.Buls)
                    .HasForeignKey(d => d.BulUso)
                    .HasConstraintName("bul_bus_fk");

                // This is the last relationship, and like the others its constraint name is set
                // explicitly so the schema keeps the given foreign-key names.
                entity.HasOne(d => d.BulViaNavigation).WithMany(p => p.Buls)
                    .HasForeignKey(d => d.BulVia)
                    .HasConstraintName("bul_bvi_fk");
            });
        }
    }
}
