/*
 * Maps the Lmed entity onto the lMed table for Entity Framework Core and adds the CTH_LOG_SEQ
 * sequence to the same model. Both ConfigureLmed overloads forward to Configure, which must run on
 * the ModelBuilder while the context builds its model, before the model is finalized. Configure
 * sets a four-column composite key, the column names and storage types, and a database default for
 * one flag column.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;


namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    /// <summary>
    /// Mapeamento do Model Builder para o Entity Framework Core
    /// </summary>
    public static class LmedModelBuilderExtensions
    {
        /// <summary>
        /// Configura o mapeamento para o Entity Framework
        /// </summary>
        /// <param name="modelBuilder">Construtor do modelo de dados</param>
        /// <remarks>
        /// Esse mÈtodo È chamado sobrescrevendo o mÈtodo OnModelCreating
        /// </remarks>
		public static void ConfigureLmed(this ModelBuilder modelBuilder)
		{
		    // The parameterless overload passes the literal "image" as tipoBinario, so callers
		    // that have no type to choose get that value.
		    Configure(modelBuilder, "image");
		}
		
		/// <summary>
        /// Configura o mapeamento para o Entity Framework
        /// </summary>
        /// <param name="modelBuilder">Construtor do modelo de dados</param>
        /// <param name="tipoBinario">String formatada como imagem</param>
        /// <remarks>
        /// Esse mÈtodo È chamado sobrescrevendo o mÈtodo OnModelCreating
        /// </remarks>
		public static void ConfigureLmed(this ModelBuilder modelBuilder, string tipoBinario)
		{
		     // Forwards the caller's tipoBinario unchanged to Configure.
		     Configure(modelBuilder, tipoBinario);
		}

        /// <summary>
        /// Builds the whole Lmed mapping in one call; running it again on the same builder
        /// reconfigures the same entity and sequence.
        /// </summary>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Lmed>(entity =>
            {
                // The order of the members in the anonymous type sets the column order of the
                // primary key named pk_lmed. The SQL Server fill factor of 80 leaves about 20%
                // free space in each key index page when the index is built.
                entity.HasKey(e => new { e.LmedAdpTipo, e.LmedAdpCod, e.LmedNum, e.LmedAsc })
                    .HasName("pk_lmed")
                    .HasFillFactor(80);
                // LmedMat and LmedAprq set only upper-case column names, so their store types come
                // from their CLR types by convention.
                entity.Property(e => e.LmedMat).HasColumnName("LMED_MAT");
                entity.Property(e => e.LmedAprq).HasColumnName("LMED_APRQ");

                // The table name keeps its mixed case, which matters on a database with a
                // case-sensitive collation.
                entity.ToTable("lMed");

                // With HasMaxLength(3), IsUnicode(false) and IsFixedLength() together, the column
                // is char(3). A two-character value such as "AB" is padded by the database and can
                // read back as "AB ".
                entity.Property(e => e.LmedAdpTipo)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("lmed_adp_tipo");

                entity.Property(e => e.LmedAdpCod)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("lmed_adp_cod");

                // LmedNum and LmedAsc are key columns with no length set, so their types also come
                // from their CLR types.
                entity.Property(e => e.LmedNum).HasColumnName("lmed_num");

                entity.Property(e => e.LmedAsc).HasColumnName("lmed_asc");

                entity.Property(e => e.LmedBmoCod)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("lmed_bmo_cod");

                entity.Property(e => e.LmedBulDiluente)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("lmed_bul_diluente");

                entity.Property(e => e.LmedBulGenerico)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("lmed_bul_generico");

                // Without IsFixedLength() this becomes varchar(255), so stored values are not
                // padded.
                entity.Property(e => e.LmedCalendario)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("lmed_calendario");

                entity.Property(e => e.LmedCnvModo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("lmed_cnv_modo");

                // Because this is char(50), short codes are stored padded with trailing spaces,
                // and comparisons in code must allow for that.
                entity.Property(e => e.LmedCod)
                    .HasMaxLength(50)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("lmed_cod");

                entity.Property(e => e.LmedConvenio)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("lmed_convenio");

                entity.Property(e => e.LmedDescr)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("lmed_descr");

                entity.Property(e => e.LmedDescrExtendida)
                    .HasMaxLength(120)
                    .IsUnicode(false)
                    .HasColumnName("lmed_descr_extendida");

                // numeric(8, 0) holds whole numbers of up to eight digits, from -99999999 to
                // 99999999, with no fractional part.
                entity.Property(e => e.LmedDiluenteQt)
                    .HasColumnType("numeric(8, 0)")
                    .HasColumnName("lmed_diluente_qt");

                entity.Property(e => e.LmedDose)
                    .HasMaxLength(15)
                    .IsUnicode(false)
                    .HasColumnName("lmed_dose");

                entity.Property(e => e.LmedDoseMax).HasColumnName("lmed_dose_max");

                entity.Property(e => e.LmedDoseMin).HasColumnName("lmed_dose_min");

                // When the property holds its CLR default (null) on insert, EF leaves the column
                // out, so the database fills in "S".
                entity.Property(e => e.LmedIncluir)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasDefaultValue("S")
                    .IsFixedLength()
                    .HasColumnName("lmed_incluir");

                entity.Property(e => e.LmedOrdem).HasColumnName("lmed_ordem");

                entity.Property(e => e.LmedQtd)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("lmed_qtd");

                entity.Property(e => e.LmedTapCod)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("lmed_tap_cod");

                entity.Property(e => e.LmedTipo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("lmed_tipo");

                entity.Property(e => e.LmedTp)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("lmed_tp");

                // text is a separate large-text SQL Server type, so this column has no length
                // limit from the model.
                entity.Property(e => e.LmedTxt)
                    .HasColumnType("text")
                    .HasColumnName("lmed_txt");

                entity.Property(e => e.LmedTxtPrescr)
                    .HasColumnType("text")
                    .HasColumnName("lmed_txt_prescr");

                entity.Property(e => e.LmedUnid)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("lmed_unid");

                entity.Property(e => e.LmedUnidqt)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("lmed_unidqt");

                entity.Property(e => e.LmedUso)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("lmed_uso");

                entity.Property(e => e.LmedVia)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("lmed_via");
            });

            // Adds a sequence to the model so that migrations create it. No property in this
            // mapping draws values from it, and it keeps the defaults of a long sequence that
            // starts at 1 and steps by 1.
            modelBuilder.HasSequence("CTH_LOG_SEQ");
        }
    }
}
