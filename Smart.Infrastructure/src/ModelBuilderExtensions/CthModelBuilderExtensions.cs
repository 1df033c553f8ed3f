/*
 * Maps the Cth domain entity onto the cth table for Entity Framework Core. It sets a three-part
 * composite key, named secondary indexes, snake_case column names, fixed and variable string
 * widths, numeric precisions and two database defaults. Both ConfigureCth overloads hand off to
 * Configure, and the parameterless one passes the string "image". Configure registers everything
 * inside a single modelBuilder.Entity<Cth> callback. The calls must run while the ModelBuilder is
 * still building, before the model is finalized and its metadata becomes read-only.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
	/// <summary>
	/// Extensões para configuração da entidade Cth
	/// </summary>
	public static class CthModelBuilderExtensions
	{
		/// <summary>
		/// Configura o modelo de conta hospitalar (CTH)
		/// </summary>
		/// <param name="modelBuilder">ModelBuilder para construção</param>
		public static void ConfigureCth(this ModelBuilder modelBuilder)
		{
			// Forwards the fixed string "image" as tipoBinario, so callers with no value of their
			// own take the same path as the two-argument overload.
			Configure(modelBuilder, "image");
		}

		/// <summary>
		/// Configura o modelo de conta hospitalar (CTH) com tipo de binário customizado
		/// </summary>
		/// <param name="modelBuilder">ModelBuilder para construção</param>
		/// <param name="tipoBinario">Tipo para campos binários</param>
		public static void ConfigureCth(this ModelBuilder modelBuilder, string tipoBinario)
		{
			// Adds no logic of its own, so any change to the mapping belongs in Configure to keep
			// both overloads in step.
			Configure(modelBuilder, tipoBinario);
		}

		/// <summary>
		/// Configura o modelo de conta hospitalar (CTH)
		/// </summary>
		/// <param name="modelBuilder">ModelBuilder para construção</param>
		/// <param name="tipoBinario">Tipo para campos binários</param>
		public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
		{
			// Entity<Cth> returns the existing builder if Cth is already registered, so running
			// Configure again reapplies the same settings instead of adding a second mapping, and
			// later conflicting facets override earlier ones.
			modelBuilder.Entity<Cth>(entity =>
			{
				// A row is identified only by the full triple, so two rows may share CthPacReg and
				// CthHspNum if CthNum differs. Fill factor 80 is a SQL Server option that leaves
				// about 20% of each leaf page free when the index is built, which absorbs inserts
				// before pages split.
				entity.HasKey(e => new { e.CthPacReg, e.CthHspNum, e.CthNum })
					.HasFillFactor(80);

				// Declaring the trigger tells EF Core the table has one. On SQL Server it then
				// saves without a bare OUTPUT clause, which the server rejects on triggered
				// tables, so removing this can make SaveChanges fail.
				entity.ToTable("cth", tb => tb.HasTrigger("TG_CTH_LOG"));

				// Each index name is given explicitly so EF uses it instead of generating its own,
				// which keeps the model matching the names already in the database.
				entity.HasIndex(e => e.CthLibPagDthr, "cth_dt_lib_idx")
					.HasFillFactor(80);

				entity.HasIndex(e => e.CthDthrFin, "cth_dthr_fim_idx")
					.HasFillFactor(80);

				entity.HasIndex(e => e.CthDthrIni, "cth_dthr_ini_idx")
					.HasFillFactor(80);

				entity.HasIndex(e => e.CthDthrLib, "cth_dthr_lib_idx")
					.HasFillFactor(80);

				// Column order matters in this composite index. It can serve seeks on CthFatSerie
				// alone or on both columns, but not on CthFatNum alone.
				entity.HasIndex(e => new { e.CthFatSerie, e.CthFatNum }, "cth_fat_idx")
					.HasFillFactor(80);

				entity.HasIndex(e => new { e.CthLibPagNflSerie, e.CthLibPagNflNum }, "cth_nfl_idx")
					.HasFillFactor(80);

				// Unlike the other secondary indexes, this one sets no fill factor, so the server
				// default applies.
				entity.HasIndex(e => e.CthCtleCnv, "smm_cth_clte_idx");

				// Only the column name is set for the key parts, so their store types follow EF
				// conventions for the properties' CLR types.
				entity.Property(e => e.CthPacReg)
					.HasColumnName("cth_pac_reg");

				entity.Property(e => e.CthHspNum)
					.HasColumnName("cth_hsp_num");

				entity.Property(e => e.CthNum)
					.HasColumnName("cth_num");

				// Non-Unicode plus fixed length 8 maps to char(8) on SQL Server, which is
				// space-padded. A stored "A10" reads back as "A10" followed by five spaces, so
				// comparisons in C# must allow for the padding.
				entity.Property(e => e.CthAihCidCod)
					.IsUnicode(false)
					.IsFixedLength()
					.HasMaxLength(8)
					.HasColumnName("cth_aih_cid_cod");

				entity.Property(e => e.CthAihCidCod2)
					.IsUnicode(false)
					.IsFixedLength()
					.HasMaxLength(8)
					.HasColumnName("cth_aih_cid_cod_2");

				entity.Property(e => e.CthAihCidTip)
					.IsUnicode(false)
					.IsFixedLength()
					.HasMaxLength(1)
					.HasColumnName("cth_aih_cid_tip");

				entity.Property(e => e.CthAihCidTip2)
					.IsUnicode(false)
					.IsFixedLength()
					.HasMaxLength(1)
					.HasColumnName("cth_aih_cid_tip_2");

				// Without IsFixedLength this becomes varchar(20), so values keep their own length,
				// and the database refuses values longer than 20 characters.
				entity.Property(e => e.CthAihCnsAuditor)
					.IsUnicode(false)
					.HasMaxLength(20)
					.HasColumnName("cth_aih_cns_auditor");

				entity.Property(e => e.CthAihCompet)
					.IsUnicode(false)
					.HasMaxLength(6)
					.HasColumnName("cth_aih_compet");

				// SQL Server datetime has about 3.33 ms precision and starts at year 1753. .NET
				// DateTime values are rounded when stored, and DateTime.MinValue cannot be saved.
				entity.Property(e => e.CthAihDthrLib)
					.HasColumnType("datetime")
					.HasColumnName("cth_aih_dthr_lib");

				entity.Property(e => e.CthAihIndDocIgnorado)
					.IsUnicode(false)
					.IsFixedLength()
					.HasMaxLength(1)
					.HasColumnName("cth_aih_ind_doc_ignorado");

				entity.Property(e => e.CthAihPsvRealiz)
					.HasColumnName("cth_aih_psv_realiz");

				entity.Property(e => e.CthAihPsvSolic)
					.HasColumnName("cth_aih_psv_solic");

				entity.Property(e => e.CthAihSmkCodRealiz)
					.IsUnicode(false)
					.IsFixedLength()
					.HasMaxLength(8)
					.HasColumnName("cth_aih_smk_cod_realiz");

				entity.Property(e => e.CthAihSmkCodSolic)
					.IsUnicode(false)
					.IsFixedLength()
					.HasMaxLength(8)
					.HasColumnName("cth_aih_smk_cod_solic");

				entity.Property(e => e.CthAihSmkTipoRealiz)
					.IsUnicode(false)
					.IsFixedLength()
					.HasMaxLength(1)
					.HasColumnName("cth_aih_smk_tipo_realiz");

				entity.Property(e => e.CthAihSmkTipoSolic)
					.IsUnicode(false)
					.IsFixedLength()
					.HasMaxLength(1)
					.HasColumnName("cth_aih_smk_tipo_solic");

				entity.Property(e => e.CthClincCir)
					.IsUnicode(false)
					.IsFixedLength()
					.HasMaxLength(1)
					.HasColumnName("cth_clinc_cir");

				entity.Property(e => e.CthCnvCod)
					.IsUnicode(false)
					.IsFixedLength()
					.HasMaxLength(3)
					.HasColumnName("cth_cnv_cod");

				entity.Property(e => e.CthContaBase)
					.HasColumnName("cth_conta_base");

				entity.Property(e => e.CthCtleCnv)
					.IsUnicode(false)
					.HasMaxLength(30)
					.HasColumnName("cth_ctle_cnv");

				entity.Property(e => e.CthCustosPsvAssist)
					.HasColumnName("cth_custos_psv_assist");

				// numeric(10, 4) allows 6 digits before the point and 4 after, so the largest
				// value is 999999.9999, and extra decimals are rounded by the server.
				entity.Property(e => e.CthDescontoLinear)
					.HasColumnType("numeric(10, 4)")
					.HasColumnName("cth_desconto_linear");

				entity.Property(e => e.CthDthrAudit)
					.HasColumnType("datetime")
					.HasColumnName("cth_dthr_audit");

				entity.Property(e => e.CthDthrCalc)
					.HasColumnType("datetime")
					.HasColumnName("cth_dthr_calc");

				entity.Property(e => e.CthDthrFin)
					.HasColumnType("datetime")
					.HasColumnName("cth_dthr_fin");

				entity.Property(e => e.CthDthrIni)
					.HasColumnType("datetime")
					.HasColumnName("cth_dthr_ini");

				entity.Property(e => e.CthDthrLib)
					.HasColumnType("datetime")
					.HasColumnName("cth_dthr_lib");

				entity.Property(e => e.CthDthrQuebraAuto)
					.HasColumnType("datetime")
					.HasColumnName("cth_dthr_quebra_auto");

				entity.Property(e => e.CthExtra)
					.IsUnicode(false)
					.IsFixedLength()
					.HasMaxLength(1)
					.HasColumnName("cth_extra");

				entity.Property(e => e.CthFatNum)
					.HasColumnName("cth_fat_num");

				entity.Property(e => e.CthFatSerie)
					.HasColumnName("cth_fat_serie");

				entity.Property(e => e.CthGihDthrIni)
					.HasColumnType("datetime")
					.HasColumnName("cth_gih_dthr_ini");

				entity.Property(e => e.CthGmgCod)
					.HasColumnName("cth_gmg_cod");

				entity.Property(e => e.CthHpEdlBase)
					.IsUnicode(false)
					.IsFixedLength()
					.HasMaxLength(5)
					.HasColumnName("cth_hp_edl_base");

				entity.Property(e => e.CthIndContaCompl)
					.IsUnicode(false)
					.IsFixedLength()
					.HasMaxLength(1)
					.HasColumnName("cth_ind_conta_compl");

				entity.Property(e => e.CthIndContaCustos)
					.IsUnicode(false)
					.IsFixedLength()
					.HasMaxLength(1)
					.HasColumnName("cth_ind_conta_custos");

				entity.Property(e => e.CthIndCtleCnvContador)
					.IsUnicode(false)
					.IsFixedLength()
					.HasMaxLength(1)
					.HasColumnName("cth_ind_ctle_cnv_contador");

				// Sets the column default to "N". On insert EF leaves the column out when the
				// property holds its CLR default (null for a string), so the database fills in
				// "N", while any explicitly set value is written as given.
				entity.Property(e => e.CthIndDlgInterno)
					.IsUnicode(false)
					.IsFixedLength()
					.HasMaxLength(1)
					.HasDefaultValue("N")
					.HasColumnName("cth_ind_dlg_interno");

				entity.Property(e => e.CthIndPadraoCustos)
					.IsUnicode(false)
					.IsFixedLength()
					.HasMaxLength(1)
					.HasColumnName("cth_ind_padrao_custos");

				entity.Property(e => e.CthIndVerao)
					.IsUnicode(false)
					.IsFixedLength()
					.HasMaxLength(1)
					.HasColumnName("cth_ind_verao");

				entity.Property(e => e.CthLibPag)
					.IsUnicode(false)
					.IsFixedLength()
					.HasMaxLength(1)
					.HasColumnName("cth_lib_pag");

				entity.Property(e => e.CthLibPagDthr)
					.HasColumnType("datetime")
					.HasColumnName("cth_lib_pag_dthr");

				entity.Property(e => e.CthLibPagNflNum)
					.HasColumnName("cth_lib_pag_nfl_num");

				entity.Property(e => e.CthLibPagNflSerie)
					.IsUnicode(false)
					.HasMaxLength(5)
					.HasColumnName("cth_lib_pag_nfl_serie");

				// numeric(8, 0) holds whole numbers of up to 8 digits, so the largest value is
				// 99999999.
				entity.Property(e => e.CthLibPagNum)
					.HasColumnType("numeric(8, 0)")
					.HasColumnName("cth_lib_pag_num");

				entity.Property(e => e.CthLibPagSerie)
					.HasColumnType("numeric(8, 0)")
					.HasColumnName("cth_lib_pag_serie");

				entity.Property(e => e.CthLibPagUsrLogin)
					.IsUnicode(false)
					.IsFixedLength()
					.HasMaxLength(10)
					.HasColumnName("cth_lib_pag_usr_login");

				entity.Property(e => e.CthMcnv)
					.IsUnicode(false)
					.IsFixedLength()
					.HasMaxLength(30)
					.HasColumnName("cth_mcnv");

				entity.Property(e => e.CthMotivoSaida)
					.IsUnicode(false)
					.IsFixedLength()
					.HasMaxLength(2)
					.HasColumnName("cth_motivo_saida");

				entity.Property(e => e.CthNumSinistro)
					.IsUnicode(false)
					.HasMaxLength(30)
					.HasColumnName("cth_num_sinistro");

				entity.Property(e => e.CthObs)
					.IsUnicode(false)
					.HasMaxLength(255)
					.HasColumnName("cth_obs");

				entity.Property(e => e.CthOrdemConta)
					.HasColumnName("cth_ordem_conta");

				entity.Property(e => e.CthPacNome)
					.IsUnicode(false)
					.HasMaxLength(100)
					.HasColumnName("cth_pac_nome");

				// numeric(20, 10) splits evenly into up to 10 digits before the point and 10 after
				// it.
				entity.Property(e => e.CthPercCustoFixo)
					.HasColumnType("numeric(20, 10)")
					.HasColumnName("cth_perc_custo_fixo");

				entity.Property(e => e.CthPlanservRatDtEmis)
					.HasColumnType("datetime")
					.HasColumnName("cth_planserv_rat_dt_emis");

				entity.Property(e => e.CthPlanservRatEmpresa)
					.IsUnicode(false)
					.HasMaxLength(14)
					.HasColumnName("cth_planserv_rat_empresa");

				entity.Property(e => e.CthPlanservRatNumero)
					.IsUnicode(false)
					.HasMaxLength(20)
					.HasColumnName("cth_planserv_rat_numero");

				entity.Property(e => e.CthStatus)
					.IsUnicode(false)
					.IsFixedLength()
					.HasMaxLength(1)
					.HasColumnName("cth_status");

				entity.Property(e => e.CthSubordemConta)
					.HasColumnName("cth_subordem_conta");

				entity.Property(e => e.CthSusFator)
					.HasColumnType("numeric(20, 10)")
					.HasColumnName("cth_sus_fator");

				entity.Property(e => e.CthSusFatorSadt)
					.HasColumnType("numeric(20, 10)")
					.HasColumnName("cth_sus_fator_sadt");

				// numeric(10, 0) stores whole numbers up to 9999999999, which is beyond the range
				// of a 32-bit int.
				entity.Property(e => e.CthSusPontosSadtHosp)
					.HasColumnType("numeric(10, 0)")
					.HasColumnName("cth_sus_pontos_sadt_hosp");

				entity.Property(e => e.CthSusPontosSpHosp)
					.HasColumnType("numeric(10, 0)")
					.HasColumnName("cth_sus_pontos_sp_hosp");

				entity.Property(e => e.CthSusTotalPontos)
					.HasColumnType("numeric(10, 0)")
					.HasColumnName("cth_sus_total_pontos");

				entity.Property(e => e.CthSusTotalPontosSadt)
					.HasColumnType("numeric(10, 0)")
					.HasColumnName("cth_sus_total_pontos_sadt");

				// Follows the same default rule as cth_ind_dlg_interno, here with "I", so a null
				// CthTipoAudit on insert is omitted and the column gets "I".
				entity.Property(e => e.CthTipoAudit)
					.IsUnicode(false)
					.IsFixedLength()
					.HasMaxLength(1)
					.HasDefaultValue("I")
					.HasColumnName("cth_tipo_audit");

				entity.Property(e => e.CthUsrLoginAudit)
					.IsUnicode(false)
					.IsFixedLength()
					.HasMaxLength(10)
					.HasColumnName("cth_usr_login_audit");

				entity.Property(e => e.CthUsrLoginLib)
					.IsUnicode(false)
					.IsFixedLength()
					.HasMaxLength(10)
					.HasColumnName("cth_usr_login_lib");

				entity.Property(e => e.CthUtc)
					.IsUnicode(false)
					.HasMaxLength(20)
					.HasColumnName("cth_utc");

				// No column type is given for these value columns, so their store type and
				// precision come from the property's CLR type by EF convention.
				entity.Property(e => e.CthValDep)
					.HasColumnName("cth_val_dep");

				entity.Property(e => e.CthValExtra)
					.HasColumnName("cth_val_extra");

				entity.Property(e => e.CthValMatmed)
					.HasColumnName("cth_val_matmed");

				entity.Property(e => e.CthValServ)
					.HasColumnName("cth_val_serv");

				entity.Property(e => e.CthValorCustoTotal)
					.HasColumnType("numeric(20, 10)")
					.HasColumnName("cth_valor_custo_total");

				// This is the last mapping in the callback, and properties of Cth not configured
				// here are left to EF conventions.
				entity.Property(e => e.CthVlrIsencao)
					.HasColumnName("cth_vlr_isencao");
			});
		}
	}
}
