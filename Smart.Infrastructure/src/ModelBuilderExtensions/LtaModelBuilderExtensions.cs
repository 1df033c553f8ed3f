/*
 * Maps the Lta entity onto the "lta" table for Entity Framework Core. A single Entity<Lta>
 * callback sets the primary key, three named indexes, the column settings of each property, three
 * database defaults and a self-referencing foreign key. After that callback the method declares
 * the CTH_LOG_SEQ sequence on the model. All of this is model metadata, and the database is only
 * reached when the model is used for migrations or queries.
 */
namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

public static class LtaModelBuilderExtensions
{
    public static void ConfigureLta(this ModelBuilder modelBuilder)
	{
		modelBuilder.Entity<Lta>(entity =>
		{
			// LtaCod alone is the key, and the constraint is named lta_pk, so migrations emit that
			// name instead of EF's default PK_lta.
			entity.HasKey(e => e.LtaCod).HasName("lta_pk");

			entity.ToTable("lta");

			// Column order matters in these composite indexes: (LtaCnvCod, LtaDesc) in
			// lta_desc_idx is the leading prefix of this one, so reordering either list changes
			// which lookups each index can serve.
			entity.HasIndex(e => new { e.LtaCnvCod, e.LtaDesc, e.LtaCnpj }, "lta_cnpj_idx");

			// HasFillFactor is a SQL Server setting: 80 leaves about 20 percent of each leaf page
			// free for later inserts, while lta_cnpj_idx sets none and takes the server default.
			entity.HasIndex(e => new { e.LtaCnvCod, e.LtaDesc }, "lta_desc_idx").HasFillFactor(80);

			entity.HasIndex(e => new { e.LtaCnvCodMae, e.LtaCnvCod }, "lta_teste_idx").HasFillFactor(80);

			// IsFixedLength with HasMaxLength(8) and IsUnicode(false) maps to char(8) on SQL
			// Server, so a shorter code is stored padded with trailing spaces; properties without
			// IsFixedLength map to varchar(n) instead.
			entity.Property(e => e.LtaCod)
				.IsFixedLength()
				.HasMaxLength(8)
				.IsUnicode(false)
				.HasColumnName("lta_cod");
			entity.Property(e => e.LtaAsoExibeMedCoord)
				.IsFixedLength()
				.HasMaxLength(1)
				.IsUnicode(false)
				.HasColumnName("lta_aso_exibe_med_coord");
			// The text type is set explicitly, so the column becomes SQL Server's text type rather
			// than the nvarchar(max) EF would pick by default for an unbounded string.
			entity.Property(e => e.LtaAsoInst)
				.HasColumnType("text")
				.HasColumnName("lta_aso_inst");
			entity.Property(e => e.LtaCnpj)
				.HasMaxLength(20)
				.IsUnicode(false)
				.HasColumnName("lta_cnpj");
			entity.Property(e => e.LtaCnvCod)
				.IsFixedLength()
				.HasMaxLength(3)
				.IsUnicode(false)
				.HasColumnName("lta_cnv_cod");
			entity.Property(e => e.LtaCnvCodMae)
				.IsFixedLength()
				.HasMaxLength(3)
				.IsUnicode(false)
				.HasColumnName("lta_cnv_cod_mae");
			entity.Property(e => e.LtaCodExterno)
				.HasMaxLength(20)
				.IsUnicode(false)
				.HasColumnName("lta_cod_externo");
			entity.Property(e => e.LtaCritConv)
				.IsFixedLength()
				.HasMaxLength(3)
				.IsUnicode(false)
				.HasColumnName("lta_crit_conv");
			entity.Property(e => e.LtaDesc)
				.HasMaxLength(100)
				.IsUnicode(false)
				.HasColumnName("lta_desc");
			entity.Property(e => e.LtaDescExtendida)
				.HasMaxLength(255)
				.IsUnicode(false)
				.HasColumnName("lta_desc_extendida");
			entity.Property(e => e.LtaDescrAtividades)
				.HasColumnType("text")
				.HasColumnName("lta_descr_atividades");
			entity.Property(e => e.LtaDtValidPcmso)
				.HasColumnType("datetime")
				.HasColumnName("lta_dt_valid_pcmso");
			entity.Property(e => e.LtaEndAsoCoord)
				.HasMaxLength(255)
				.IsUnicode(false)
				.HasColumnName("lta_end_aso_coord");
			entity.Property(e => e.LtaEpiCondicoesFunc)
				.HasMaxLength(1)
				.IsUnicode(false)
				.HasColumnName("lta_epi_condicoes_func");
			entity.Property(e => e.LtaEpiHigienizacao)
				.HasMaxLength(1)
				.IsUnicode(false)
				.HasColumnName("lta_epi_higienizacao");
			entity.Property(e => e.LtaEpiMedidasProtecao)
				.HasMaxLength(1)
				.IsUnicode(false)
				.HasColumnName("lta_epi_medidas_protecao");
			entity.Property(e => e.LtaEpiPeriodicidadeTroca)
				.HasMaxLength(1)
				.IsUnicode(false)
				.HasColumnName("lta_epi_periodicidade_troca");
			entity.Property(e => e.LtaEpiPrazoValidade)
				.HasMaxLength(1)
				.IsUnicode(false)
				.HasColumnName("lta_epi_prazo_validade");
			entity.Property(e => e.LtaFormatoMatricSd2000)
				.HasMaxLength(30)
				.IsUnicode(false)
				.HasColumnName("lta_formato_matric_sd2000");
			entity.Property(e => e.LtaIndAsoExamValid)
				.IsFixedLength()
				.HasMaxLength(1)
				.IsUnicode(false)
				.HasColumnName("lta_ind_aso_exam_valid");
			// HasDefaultValue("N") gives the column a default of 'N'. When the property is null on
			// insert, EF leaves it out of the INSERT, so the new row gets 'N'. Any other value is
			// sent as is.
			entity.Property(e => e.LtaIndAsoExcel)
				.HasMaxLength(1)
				.IsUnicode(false)
				.HasDefaultValue("N")
				.IsFixedLength()
				.HasColumnName("lta_ind_aso_excel");
			entity.Property(e => e.LtaIndSempreEmitir)
				.HasMaxLength(1)
				.IsUnicode(false)
				.HasDefaultValue("N")
				.IsFixedLength()
				.HasColumnName("lta_ind_sempre_emitir");
			entity.Property(e => e.LtaIndVerao)
				.IsFixedLength()
				.HasMaxLength(1)
				.IsUnicode(false)
				.HasColumnName("lta_ind_verao");
			entity.Property(e => e.LtaLocAmb)
				.HasMaxLength(1)
				.IsUnicode(false)
				.HasColumnName("lta_loc_amb");
			entity.Property(e => e.LtaLtaCod)
				.IsFixedLength()
				.HasMaxLength(8)
				.IsUnicode(false)
				.HasColumnName("lta_lta_cod");
			entity.Property(e => e.LtaNefroTipo)
				.HasMaxLength(5)
				.IsUnicode(false)
				.HasColumnName("lta_nefro_tipo");
			entity.Property(e => e.LtaNrInsc)
				.HasMaxLength(20)
				.IsUnicode(false)
				.HasColumnName("lta_nrInsc");
			entity.Property(e => e.LtaObs)
				.HasColumnType("text")
				.HasColumnName("lta_obs");
			entity.Property(e => e.LtaPsvCoord1).HasColumnName("lta_psv_coord_1");
			entity.Property(e => e.LtaPsvCoord2).HasColumnName("lta_psv_coord_2");
			entity.Property(e => e.LtaSaudedCod)
				.HasMaxLength(15)
				.IsUnicode(false)
				.HasColumnName("lta_sauded_cod");
			entity.Property(e => e.LtaSoIndMedicoInterno)
				.HasMaxLength(1)
				.IsUnicode(false)
				.HasDefaultValue("N")
				.IsFixedLength()
				.HasColumnName("lta_so_ind_medico_interno");
			entity.Property(e => e.LtaSoPcmso)
				.IsFixedLength()
				.HasMaxLength(1)
				.IsUnicode(false)
				.HasColumnName("lta_so_pcmso");
			entity.Property(e => e.LtaSoTemPpp)
				.IsFixedLength()
				.HasMaxLength(1)
				.IsUnicode(false)
				.HasColumnName("lta_so_tem_ppp");
			entity.Property(e => e.LtaSoViasAso).HasColumnName("lta_so_vias_aso");
			entity.Property(e => e.LtaStatus)
				.IsFixedLength()
				.HasMaxLength(1)
				.IsUnicode(false)
				.HasColumnName("lta_status");
			entity.Property(e => e.LtaTamMatricSd2000).HasColumnName("lta_tam_matric_sd2000");
			entity.Property(e => e.LtaTipInscr)
				.HasMaxLength(1)
				.IsUnicode(false)
				.HasColumnName("lta_tip_inscr");
			entity.Property(e => e.LtaUnidSaudedCod)
				.HasMaxLength(15)
				.IsUnicode(false)
				.HasColumnName("lta_unid_sauded_cod");
			entity.Property(e => e.LtaUtc)
				.HasMaxLength(20)
				.IsUnicode(false)
				.HasColumnName("lta_utc");

			// In this self-reference, LtaLtaCod holds another row's LtaCod, LtaLtaCodNavigation
			// loads that parent, and InverseLtaLtaCodNavigation holds the rows that point back to
			// this one; no principal key is named, so the primary key is the target.
			entity
				.HasOne(d => d.LtaLtaCodNavigation)
				.WithMany(p => p.InverseLtaLtaCodNavigation)
				.HasForeignKey(d => d.LtaLtaCod)
				.HasConstraintName("lta_lta_fk");
		});

		// The sequence is declared on the model as a whole, outside the Lta callback, with EF's
		// default start and increment because no further options are chained.
		modelBuilder.HasSequence("CTH_LOG_SEQ");
	}
}
