/*
 * Maps the Emp entity onto the emp table in an Entity Framework Core model. For each property it
 * sets the column name, length, fixed or variable width, non-Unicode storage, decimal precision
 * and any database default, and it also sets the primary key, a composite index and a
 * self-referencing foreign key. Both ConfigureEmp overloads forward to Configure, which registers
 * a single Entity<Emp> builder callback holding the whole mapping. It must run while the model is
 * being built, typically from a DbContext's OnModelCreating, before that context type's model is
 * finalized and cached. Nothing here reads or writes data. The settings shape the SQL that EF
 * generates, the migration DDL and how inserts treat unset values.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

/// <summary>
/// Static holder for the extension methods. It keeps no state, so each call only adds settings to
/// the ModelBuilder it receives, and calls made from different contexts are independent of each
/// other.
/// </summary>
public static class EmpModelBuilderExtensions
{
    /// <summary>
    /// The overload without a type argument forwards the literal "image" as tipoBinario. A caller
    /// that needs a different value uses the two-argument form.
    /// </summary>
    public static void ConfigureEmp(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");
    /// <summary>
    /// Passes the caller's tipoBinario through unchanged, so calling this form behaves exactly like
    /// calling Configure directly with the same arguments.
    /// </summary>
    public static void ConfigureEmp(this ModelBuilder modelBuilder, string tipoBinario) => Configure(modelBuilder, tipoBinario);
    /// <summary>
    /// Configure is itself a public extension on ModelBuilder, so it can also be called directly.
    /// Entity&lt;Emp&gt; returns the builder for the same entity type on every call. Running this
    /// twice therefore reapplies the same settings to one entity rather than adding a second one,
    /// and a later call with different settings would overwrite the earlier values.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        // The lambda runs immediately against the EntityTypeBuilder<Emp>, and every call inside it
        // is recorded into the model. Anything not set here, such as nullability or the type of
        // the one-line mappings, comes from EF Core conventions applied to the CLR types of Emp's
        // properties.
        modelBuilder.Entity<Emp>(entity =>
        {
            // Makes EmpCod the single-column primary key, with the constraint named pk_emp in
            // generated DDL. Two tracked Emp instances with the same EmpCod in one context raise
            // an identity conflict before any SQL is sent. Inserting a duplicate that the context
            // does not track fails on the database constraint instead.
            entity.HasKey(e => e.EmpCod).HasName("pk_emp");
            // EF uses the column name exactly as given, uppercase here while the others are
            // lowercase. Fluent settings accumulate, so configuring this property before ToTable
            // makes no difference to the result.
            entity.Property(e => e.EmpOrdem).HasColumnName("EMP_ORDEM");

            // No schema is given, so the provider's or model's default schema applies to the emp
            // table.
            entity.ToTable("emp");

            // Creates a composite, non-unique index named emp_fne_cod_idx, with EmpFneCod as the
            // leading column and EmpRazSoc second. Because of that column order, the index can
            // serve queries filtered on EmpFneCod alone or on both columns, but not on EmpRazSoc
            // alone. IsUnique is not called, so many rows may share the same pair of values.
            entity.HasIndex(e => new { e.EmpFneCod, e.EmpRazSoc }, "emp_fne_cod_idx");

            // ValueGeneratedNever makes EF send whatever EmpCod holds on insert instead of
            // expecting the database to produce the key. The caller must assign a unique code
            // before SaveChanges. If the property still holds its CLR default, that default is
            // inserted as the key value, and a second such insert then collides on pk_emp.
            entity.Property(e => e.EmpCod)
                .ValueGeneratedNever()
                .HasColumnName("emp_cod");
            // Combining HasMaxLength with IsUnicode(false) and no IsFixedLength gives a
            // variable-length, non-Unicode column of up to 100 characters (varchar(100) style).
            // Stored values keep their exact length. EF Core does not check the length before
            // saving, so an over-long value is left for the database to reject. Characters outside
            // the column's code page may not round-trip.
            entity.Property(e => e.EmpAlvId)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("emp_alv_id");
            entity.Property(e => e.EmpAlvKey)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("emp_alv_key");
            entity.Property(e => e.EmpArrIss)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("emp_arr_iss");
            // A variable-width column of at most 60 characters. As with the other string limits
            // here, the limit shapes the schema and parameter sizes but is not enforced in memory.
            entity.Property(e => e.EmpAutenticTokenInteracao)
                .HasMaxLength(60)
                .IsUnicode(false)
                .HasColumnName("emp_autentic_token_interacao");
            // IsFixedLength makes this a fixed-width column (char(40) style), and the database
            // pads shorter values with trailing spaces. A 10-character value therefore reads back
            // as 10 characters followed by 30 spaces. Code that compares it with an unpadded
            // literal in memory sees a mismatch unless it trims the value first.
            entity.Property(e => e.EmpB2bCidPadrao)
                .HasMaxLength(40)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_b2b_cid_padrao");
            // A one-character fixed column, the pattern used for most single-letter flags in this
            // mapping. Any value of two or more characters exceeds the column width.
            entity.Property(e => e.EmpB2bConsultWs)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_b2b_consult_ws");
            entity.Property(e => e.EmpB2bDtcolOspreAut)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_b2b_dtcol_ospre_aut");
            // Unlike most of the neighbouring B2b columns, this one is variable-width, so a
            // 3-character code is stored and read back as exactly 3 characters with no padding.
            entity.Property(e => e.EmpB2bElbCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("emp_b2b_elb_cod");
            entity.Property(e => e.EmpB2bExpValor)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_b2b_exp_valor");
            entity.Property(e => e.EmpB2bGccCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_b2b_gcc_cod");
            entity.Property(e => e.EmpB2bGuiasAutomatico)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_b2b_guias_automatico");
            // HasDefaultValue marks the property as generated on add. If it is null when the
            // entity is inserted, EF leaves the column out of the INSERT, the database supplies
            // "S", and EF reads that value back into the entity after SaveChanges. A non-null
            // value is sent as is. The default is also written into migration DDL.
            entity.Property(e => e.EmpB2bImportaDtColeta)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("S")
                .HasColumnName("emp_b2b_importa_dt_coleta");
            entity.Property(e => e.EmpB2bImportaEtiqueta)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_b2b_importa_etiqueta");
            entity.Property(e => e.EmpB2bImportaResTexto)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_b2b_importa_res_texto");
            entity.Property(e => e.EmpB2bImportaValidarDuplic)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_b2b_importa_validar_duplic");
            entity.Property(e => e.EmpB2bLogin)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("emp_b2b_login");
            entity.Property(e => e.EmpB2bPadrao)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("emp_b2b_padrao");
            entity.Property(e => e.EmpB2bPathIntegracao)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("emp_b2b_path_integracao");
            // Uses the same default mechanism with "N". An Emp inserted with this property null
            // holds "N" after SaveChanges. Updates are not affected: setting the property to null
            // later writes NULL rather than restoring the default.
            entity.Property(e => e.EmpB2bRecoletaWs)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("emp_b2b_recoleta_ws");
            entity.Property(e => e.EmpB2bSendConcluir)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_b2b_send_concluir");
            entity.Property(e => e.EmpB2bSenha)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("emp_b2b_senha");
            entity.Property(e => e.EmpB2bSenhaDtlibAut)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_b2b_senha_dtlib_aut");
            // Another one-character fixed flag. None of these flags has a check constraint in this
            // mapping, so the model accepts any single character.
            entity.Property(e => e.EmpB2bSmmStatusExec)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_b2b_smm_status_exec");
            entity.Property(e => e.EmpB2bUrl)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("emp_b2b_url");
            // A one-character fixed column with no default. A null value is inserted as NULL,
            // unlike the columns above that carry HasDefaultValue.
            entity.Property(e => e.EmpB2bUrlIndWs)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_b2b_url_ind_ws");
            // A variable-width column of up to 8 characters, so shorter values keep their length.
            entity.Property(e => e.EmpB2bVersao)
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("emp_b2b_versao");
            entity.Property(e => e.EmpBaseConhecimento)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_base_conhecimento");
            // A fixed 5-character code column. This and the next four EmpCcr* properties share the
            // same shape, so a 3-character code reads back from any of them with two trailing
            // spaces.
            entity.Property(e => e.EmpCcrCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_ccr_cod");
            entity.Property(e => e.EmpCcrCodEncContas)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_ccr_cod_enc_contas");
            entity.Property(e => e.EmpCcrCodNpad)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_ccr_cod_npad");
            entity.Property(e => e.EmpCcrConsig)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_ccr_consig");
            entity.Property(e => e.EmpCcrTsFilial)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_ccr_ts_filial");
            // The explicit decimal(6, 0) type overrides what the provider would infer from the CLR
            // type. It allows whole numbers only, from -999999 to 999999. The EmpCctCod*
            // properties that follow use the same type, except for the one noted below.
            entity.Property(e => e.EmpCctCod)
                .HasColumnType("decimal(6, 0)")
                .HasColumnName("emp_cct_cod");
            entity.Property(e => e.EmpCctCodAdiant)
                .HasColumnType("decimal(6, 0)")
                .HasColumnName("emp_cct_cod_adiant");
            entity.Property(e => e.EmpCctCodAtivo)
                .HasColumnType("decimal(6, 0)")
                .HasColumnName("emp_cct_cod_ativo");
            entity.Property(e => e.EmpCctCodAtivoPj)
                .HasColumnType("decimal(6, 0)")
                .HasColumnName("emp_cct_cod_ativo_pj");
            entity.Property(e => e.EmpCctCodAtivoProv)
                .HasColumnType("decimal(6, 0)")
                .HasColumnName("emp_cct_cod_ativo_prov");
            entity.Property(e => e.EmpCctCodConsigTrans)
                .HasColumnType("decimal(6, 0)")
                .HasColumnName("emp_cct_cod_consig_trans");
            entity.Property(e => e.EmpCctCodCrComplemento)
                .HasColumnType("decimal(6, 0)")
                .HasColumnName("emp_cct_cod_cr_complemento");
            entity.Property(e => e.EmpCctCodEmprest)
                .HasColumnType("decimal(6, 0)")
                .HasColumnName("emp_cct_cod_emprest");
            entity.Property(e => e.EmpCctCodGlosa)
                .HasColumnType("decimal(6, 0)")
                .HasColumnName("emp_cct_cod_glosa");
            entity.Property(e => e.EmpCctCodNp)
                .HasColumnType("decimal(6, 0)")
                .HasColumnName("emp_cct_cod_np");
            entity.Property(e => e.EmpCctCodNr)
                .HasColumnType("decimal(6, 0)")
                .HasColumnName("emp_cct_cod_nr");
            entity.Property(e => e.EmpCctCodProvCr)
                .HasColumnType("decimal(6, 0)")
                .HasColumnName("emp_cct_cod_prov_cr");
            entity.Property(e => e.EmpCctCodReceita)
                .HasColumnType("decimal(6, 0)")
                .HasColumnName("emp_cct_cod_receita");
            // Unlike the EmpCctCod* properties around it, this one sets no HasColumnType, so its
            // column type comes from the provider's default mapping for the property's CLR type.
            entity.Property(e => e.EmpCctCodReceitaCaixaPj).HasColumnName("emp_cct_cod_receita_caixa_pj");
            entity.Property(e => e.EmpCctCodReceitaHeExt)
                .HasColumnType("decimal(6, 0)")
                .HasColumnName("emp_cct_cod_receita_he_ext");
            entity.Property(e => e.EmpCctCodReceitaRno)
                .HasColumnType("decimal(6, 0)")
                .HasColumnName("emp_cct_cod_receita_rno");
            entity.Property(e => e.EmpCctCodRomaneioEmprest)
                .HasColumnType("decimal(6, 0)")
                .HasColumnName("emp_cct_cod_romaneio_emprest");
            // Also decimal(6, 0), so it has the same whole-number range of up to six digits as the
            // EmpCctCod* columns.
            entity.Property(e => e.EmpCdeCod)
                .HasColumnType("decimal(6, 0)")
                .HasColumnName("emp_cde_cod");
            // Fixed at 14 characters, the same width as EmpFax and EmpFone below. An 11-character
            // value reads back followed by 3 spaces.
            entity.Property(e => e.EmpCelular)
                .HasMaxLength(14)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_celular");
            // Fixed at 9 characters, so an 8-character value comes back padded with one trailing
            // space.
            entity.Property(e => e.EmpCep)
                .HasMaxLength(9)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_cep");
            // The widest code column in this stretch, variable-width and up to 200 characters.
            entity.Property(e => e.EmpCertificadoSerialnumber)
                .HasMaxLength(200)
                .IsUnicode(false)
                .HasColumnName("emp_certificado_serialnumber");
            entity.Property(e => e.EmpCfoCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_cfo_cod");
            entity.Property(e => e.EmpCfoCodCofins)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_cfo_cod_cofins");
            entity.Property(e => e.EmpCfoCodCsll)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_cfo_cod_csll");
            entity.Property(e => e.EmpCfoCodInss)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_cfo_cod_inss");
            entity.Property(e => e.EmpCfoCodIrrf)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_cfo_cod_irrf");
            entity.Property(e => e.EmpCfoCodIss)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_cfo_cod_iss");
            entity.Property(e => e.EmpCfoCodPis)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_cfo_cod_pis");
            entity.Property(e => e.EmpCfopCod)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("emp_cfop_cod");
            // A variable-width column of at most 16 characters. EmpCgcApac below has the same
            // shape.
            entity.Property(e => e.EmpCgc)
                .HasMaxLength(16)
                .IsUnicode(false)
                .HasColumnName("emp_cgc");
            entity.Property(e => e.EmpCgcApac)
                .HasMaxLength(16)
                .IsUnicode(false)
                .HasColumnName("emp_cgc_apac");
            // This column is fixed at 16 characters, whereas EmpCgc and EmpCgcApac are
            // variable-width. The same 14-character value therefore reads back with two trailing
            // spaces here but unpadded from the other two columns.
            entity.Property(e => e.EmpCgcCliParceira)
                .HasMaxLength(16)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_cgc_cli_parceira");
            entity.Property(e => e.EmpChaveSline)
                .HasMaxLength(40)
                .IsUnicode(false)
                .HasColumnName("emp_chave_sline");
            entity.Property(e => e.EmpClassifcEbm)
                .HasMaxLength(20)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_classifc_ebm");
            // A variable-width code of up to 10 characters. Length is the only restriction the
            // model places on it.
            entity.Property(e => e.EmpCnae)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("emp_cnae");
            entity.Property(e => e.EmpCnes)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("emp_cnes");
            entity.Property(e => e.EmpCnpjMantenedora)
                .HasMaxLength(16)
                .IsUnicode(false)
                .HasColumnName("emp_cnpj_mantenedora");
            entity.Property(e => e.EmpCnvCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_cnv_cod");
            // The export-code columns here and EmpCodfilExportacao below are both variable-width,
            // 20 characters.
            entity.Property(e => e.EmpCodExportacao)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("emp_cod_exportacao");
            entity.Property(e => e.EmpCodExterno)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("emp_cod_externo");
            entity.Property(e => e.EmpCodIpasgo)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_cod_ipasgo");
            entity.Property(e => e.EmpCodRemessa)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("emp_cod_remessa");
            // Fixed at 2 characters, so a one-character value gains a trailing space when read
            // back.
            entity.Property(e => e.EmpCodUfSus)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_cod_uf_sus");
            entity.Property(e => e.EmpCodfilExportacao)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("emp_codfil_exportacao");
            // Uses decimal(10, 2): ten digits, two of them after the point, for a maximum of
            // 99999999.99. Only two decimal places are kept, so a value such as 3.651 cannot be
            // stored exactly. EmpCsslPadrao, EmpInssPadrao, EmpIrrfPadrao and EmpPisPadrao use the
            // same type.
            entity.Property(e => e.EmpCofinsPadrao)
                .HasColumnType("decimal(10, 2)")
                .HasColumnName("emp_cofins_padrao");
            // Fixed at 40 characters, the same width and padding behaviour as EmpEnd.
            entity.Property(e => e.EmpComp)
                .HasMaxLength(40)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_comp");
            entity.Property(e => e.EmpContato)
                .HasMaxLength(30)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_contato");
            // Fixed at 16 characters, whereas EmpContratoEct below is variable-width at 20.
            entity.Property(e => e.EmpContrato)
                .HasMaxLength(16)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_contrato");
            entity.Property(e => e.EmpContratoEct)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("emp_contrato_ect");
            entity.Property(e => e.EmpCpf)
                .HasMaxLength(16)
                .IsUnicode(false)
                .HasColumnName("emp_cpf");
            entity.Property(e => e.EmpCpiCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_cpi_cod");
            // A one-character fixed flag with no default, so it stays NULL when the caller leaves
            // it null.
            entity.Property(e => e.EmpCprb)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_cprb");
            // Default 100, stored as decimal(20, 10): up to ten integer digits and ten decimal
            // places. If the CLR property is a non-nullable decimal, EF cannot tell an explicit 0
            // from an unset value. An Emp saved with 0 is then inserted without the column and
            // reads back as 100. If the property is nullable, only null triggers the default.
            entity.Property(e => e.EmpCrFluxoPerc)
                .HasDefaultValue(100m)
                .HasColumnType("decimal(20, 10)")
                .HasColumnName("emp_cr_fluxo_perc");
            entity.Property(e => e.EmpCrModeloImport)
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("emp_cr_modelo_import");
            // Only the column name is set. Type, length and nullability follow EF conventions for
            // the property's CLR type, as for every other one-line mapping in this file.
            entity.Property(e => e.EmpCro).HasColumnName("emp_cro");
            entity.Property(e => e.EmpCsslPadrao)
                .HasColumnType("decimal(10, 2)")
                .HasColumnName("emp_cssl_padrao");
            // Fixed at 2 characters. EmpCstPis, the next property, uses the same shape.
            entity.Property(e => e.EmpCstCofins)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_cst_cofins");
            entity.Property(e => e.EmpCstPis)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_cst_pis");
            entity.Property(e => e.EmpDelLogica)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_del_logica");
            // Variable-width at 50 characters. The related EmpDiretor* columns below differ: the
            // CNS and CPF columns are variable-width at 20, while e-mail and telephone are
            // fixed-width.
            entity.Property(e => e.EmpDiretor)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("emp_diretor");
            entity.Property(e => e.EmpDiretorCns)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("emp_diretor_cns");
            entity.Property(e => e.EmpDiretorCpf)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("emp_diretor_cpf");
            // Fixed at 100 characters, so a 20-character address reads back as those 20 characters
            // followed by 80 spaces. Code that compares or uses the value must trim it first.
            entity.Property(e => e.EmpDiretorEmail)
                .HasMaxLength(100)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_diretor_email");
            // Fixed at 11 characters, so a 10-character value reads back with one trailing space.
            entity.Property(e => e.EmpDiretorTelefone)
                .HasMaxLength(11)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_diretor_telefone");
            // These date and time properties take their column types from conventions. Whether
            // they accept NULL depends on whether the CLR properties are nullable.
            entity.Property(e => e.EmpDtReg).HasColumnName("emp_dt_reg");
            entity.Property(e => e.EmpDtVencAlvara).HasColumnName("emp_dt_venc_alvara");
            entity.Property(e => e.EmpDthrEdit).HasColumnName("emp_dthr_edit");
            entity.Property(e => e.EmpDuracaoContrato).HasColumnName("emp_duracao_contrato");
            // Variable-width at 255 characters, wider than the 100 characters allowed for the
            // other e-mail columns here.
            entity.Property(e => e.EmpEmail)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("emp_email");
            entity.Property(e => e.EmpEmailFinanceiro)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("emp_email_financeiro");
            entity.Property(e => e.EmpEmailRevisor)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("emp_email_revisor");
            // The foreign-key column for the self-referencing relationship configured at the end
            // of the builder. Its value must be null or the EmpCod of an existing Emp row.
            entity.Property(e => e.EmpEmpregador).HasColumnName("emp_empregador");
            entity.Property(e => e.EmpEmsEspecDoc)
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("emp_ems_espec_doc");
            // Fixed at 40 characters. The other address parts that follow are variable-width, so
            // only this one reads back padded.
            entity.Property(e => e.EmpEnd)
                .HasMaxLength(40)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_end");
            entity.Property(e => e.EmpEndBairro)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("emp_end_bairro");
            // EmpEndComp (60) and EmpEndComplemento (255) are separate columns with separate
            // limits. A value stored in one is not reflected in the other.
            entity.Property(e => e.EmpEndComp)
                .HasMaxLength(60)
                .IsUnicode(false)
                .HasColumnName("emp_end_comp");
            entity.Property(e => e.EmpEndComplemento)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("emp_end_complemento");
            entity.Property(e => e.EmpEndNum)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("emp_end_num");
            // Fixed at 3 characters, so a 2-character value gains one trailing space.
            entity.Property(e => e.EmpEndTpLog)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_end_tp_log");
            entity.Property(e => e.EmpEnviarB2bOnLine)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_enviar_b2b_on_line");
            entity.Property(e => e.EmpExportarSmmIndTerc)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_exportar_smm_ind_terc");
            entity.Property(e => e.EmpFax)
                .HasMaxLength(14)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_fax");
            entity.Property(e => e.EmpFisJur)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_fis_jur");
            // The leading column of emp_fne_cod_idx. Because it is fixed at 6 characters, a
            // 4-character code is stored, and indexed, padded with two spaces.
            entity.Property(e => e.EmpFneCod)
                .HasMaxLength(6)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_fne_cod");
            // Variable-width at 2 characters, so a one-character value is kept without padding,
            // unlike the fixed 2-character columns elsewhere.
            entity.Property(e => e.EmpFneFormPag)
                .HasMaxLength(2)
                .IsUnicode(false)
                .HasColumnName("emp_fne_form_pag");
            entity.Property(e => e.EmpFone)
                .HasMaxLength(14)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_fone");
            entity.Property(e => e.EmpGemCod)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_gem_cod");
            entity.Property(e => e.EmpGrupoTecnospeed)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("emp_grupo_tecnospeed");
            entity.Property(e => e.EmpHomepage)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("emp_homepage");
            // This column and EmpHoraFuncionamentoIni below are both fixed at 5 characters. Values
            // shorter than 5 read back padded, and the model does not enforce any format.
            entity.Property(e => e.EmpHoraFuncionamentoFim)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_hora_funcionamento_fim");
            entity.Property(e => e.EmpHoraFuncionamentoIni)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_hora_funcionamento_ini");
            entity.Property(e => e.EmpIdDeposito)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("emp_id_deposito");
            // Uses decimal(8, 0): whole numbers of up to eight digits, so 99999999 is the largest
            // value.
            entity.Property(e => e.EmpImgCod)
                .HasColumnType("decimal(8, 0)")
                .HasColumnName("emp_img_cod");
            // Length 1 without IsFixedLength. It has the same capacity as the fixed flags nearby
            // but is mapped as variable-width.
            entity.Property(e => e.EmpImpRet)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("emp_imp_ret");
            // Defaults to "N" when the property is null on insert, and EF reads the value back
            // into the entity after SaveChanges.
            entity.Property(e => e.EmpIncentivadorCultural)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("emp_incentivador_cultural");
            entity.Property(e => e.EmpIndAbc)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_ind_abc");
            entity.Property(e => e.EmpIndCadastroCompleto)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_ind_cadastro_completo");
            entity.Property(e => e.EmpIndCooperativa)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_ind_cooperativa");
            entity.Property(e => e.EmpIndCpgExpContab)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_ind_cpg_exp_contab");
            entity.Property(e => e.EmpIndCrExigeNf)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_ind_cr_exige_nf");
            entity.Property(e => e.EmpIndHospital)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_ind_hospital");
            // Defaults to "S" on insert when the property is null. EmpIndPccRet, the next
            // property, follows the same rule with the same default.
            entity.Property(e => e.EmpIndIrrfRet)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("S")
                .HasColumnName("emp_ind_irrf_ret");
            entity.Property(e => e.EmpIndPccRet)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("S")
                .HasColumnName("emp_ind_pcc_ret");
            entity.Property(e => e.EmpIndSmkEtiContador)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_ind_smk_eti_contador");
            entity.Property(e => e.EmpIndSusExpBpai)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_ind_sus_exp_bpai");
            entity.Property(e => e.EmpIndTissXmlComent)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_ind_tiss_xml_coment");
            // EmpInscEst and EmpInscMun are variable-width at 20 characters each.
            entity.Property(e => e.EmpInscEst)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("emp_insc_est");
            entity.Property(e => e.EmpInscMun)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("emp_insc_mun");
            entity.Property(e => e.EmpInssPadrao)
                .HasColumnType("decimal(10, 2)")
                .HasColumnName("emp_inss_padrao");
            // Fixed at 2 characters. EmpInst2Boleto uses the same shape.
            entity.Property(e => e.EmpInst1Boleto)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_inst1_boleto");
            entity.Property(e => e.EmpInst2Boleto)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_inst2_boleto");
            // There is no HasMaxLength, so the column is an unbounded non-Unicode text type
            // (varchar(max) style). It is the only IsUnicode(false) property here without a
            // length.
            entity.Property(e => e.EmpInstFature)
                .IsUnicode(false)
                .HasColumnName("emp_inst_fature");
            entity.Property(e => e.EmpInstruc)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("emp_instruc");
            entity.Property(e => e.EmpIrrfPadrao)
                .HasColumnType("decimal(10, 2)")
                .HasColumnName("emp_irrf_padrao");
            // Defaults to "T" on insert when the property is null. A non-null value is sent as is.
            entity.Property(e => e.EmpIssEscopo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("T")
                .HasColumnName("emp_iss_escopo");
            // Uses decimal(13, 5): five decimal places and up to eight integer digits. A value
            // like 2.12345 is kept exactly, whereas the decimal(10, 2) tax columns would keep only
            // 2.12.
            entity.Property(e => e.EmpIssPadrao)
                .HasColumnType("decimal(13, 5)")
                .HasColumnName("emp_iss_padrao");
            entity.Property(e => e.EmpIssRetLivroe)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("S")
                .HasColumnName("emp_iss_ret_livroe");
            // A one-character variable-width column with no default.
            entity.Property(e => e.EmpLabApoio)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("emp_lab_apoio");
            // Uses decimal(8, 6): eight digits, six of them decimal. That leaves two integer
            // digits, so values run from -99.999999 to 99.999999, and -23.550520 fits.
            entity.Property(e => e.EmpLatitude)
                .HasColumnType("decimal(8, 6)")
                .HasColumnName("emp_latitude");
            entity.Property(e => e.EmpLayoutArqXmlBaseCon).HasColumnName("emp_layout_arq_xml_base_con");
            // Uses decimal(12, 2): at most 9999999999.99.
            entity.Property(e => e.EmpLimiteContrib)
                .HasColumnType("decimal(12, 2)")
                .HasColumnName("emp_limite_contrib");
            entity.Property(e => e.EmpLinkWeblaudos)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("emp_link_weblaudos");
            entity.Property(e => e.EmpLinkWeblaudosBackup)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("emp_link_weblaudos_backup");
            // Uses the same decimal(8, 6) type as EmpLatitude.
            entity.Property(e => e.EmpLongitude)
                .HasColumnType("decimal(8, 6)")
                .HasColumnName("emp_longitude");
            entity.Property(e => e.EmpMatriz)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_matriz");
            entity.Property(e => e.EmpMicrosigaContaPassivo)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("emp_microsiga_conta_passivo");
            entity.Property(e => e.EmpMicrosigaNatureza)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("emp_microsiga_natureza");
            entity.Property(e => e.EmpMotNaoRetIss)
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("emp_mot_nao_ret_iss");
            // The EmpMtc* columns that follow mix variable-width strings of 60 and 255 characters
            // with fixed one-character flags. Each limit is set independently.
            entity.Property(e => e.EmpMtcCodLab)
                .HasMaxLength(60)
                .IsUnicode(false)
                .HasColumnName("emp_mtc_cod_lab");
            entity.Property(e => e.EmpMtcDominio)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("emp_mtc_dominio");
            entity.Property(e => e.EmpMtcEnviarFtr)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_mtc_enviar_ftr");
            entity.Property(e => e.EmpMtcLogin)
                .HasMaxLength(60)
                .IsUnicode(false)
                .HasColumnName("emp_mtc_login");
            entity.Property(e => e.EmpMtcSenha)
                .HasMaxLength(60)
                .IsUnicode(false)
                .HasColumnName("emp_mtc_senha");
            entity.Property(e => e.EmpMtcUrl)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("emp_mtc_url");
            entity.Property(e => e.EmpMtcUrlApi)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("emp_mtc_url_api");
            entity.Property(e => e.EmpMtcUrlCons)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("emp_mtc_url_cons");
            entity.Property(e => e.EmpMtcUrlGrant)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("emp_mtc_url_grant");
            entity.Property(e => e.EmpMtcUrlProces)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("emp_mtc_url_proces");
            entity.Property(e => e.EmpMtcUrlToken)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("emp_mtc_url_token");
            entity.Property(e => e.EmpMtcWs)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_mtc_ws");
            // Variable-width at 20 characters. The two tributação and serviço columns below allow
            // 30.
            entity.Property(e => e.EmpNaturezaOperacao)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("emp_natureza_operacao");
            entity.Property(e => e.EmpNfeCodTributacao)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("emp_nfe_cod_tributacao");
            entity.Property(e => e.EmpNfeIndSorocabaIss)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_nfe_ind_sorocaba_iss");
            entity.Property(e => e.EmpNfeItemServico)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("emp_nfe_item_servico");
            // Uses decimal(5, 2): at most 999.99, so 12.50 fits and 1000 does not.
            entity.Property(e => e.EmpNfePercDesc)
                .HasColumnType("decimal(5, 2)")
                .HasColumnName("emp_nfe_perc_desc");
            entity.Property(e => e.EmpNire)
                .HasMaxLength(11)
                .IsUnicode(false)
                .HasColumnName("emp_nire");
            entity.Property(e => e.EmpNomeFantasia)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("emp_nome_fantasia");
            entity.Property(e => e.EmpNomeResposavelFinanceiro)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("emp_nome_resposavel_financeiro");
            entity.Property(e => e.EmpNomeRevisor)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("emp_nome_revisor");
            // Mapped by convention. The column type and nullability follow the CLR type.
            entity.Property(e => e.EmpNumFuncionarios).HasColumnName("emp_num_funcionarios");
            entity.Property(e => e.EmpNumPisPasepNit)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("emp_num_pis_pasep_nit");
            entity.Property(e => e.EmpObs)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("emp_obs");
            // Defaults to "N" when the property is null on insert.
            entity.Property(e => e.EmpOptanteSimples)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("emp_optante_simples");
            entity.Property(e => e.EmpOrgaoPublic)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_orgao_public");
            entity.Property(e => e.EmpOrizonCodPrestador)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("emp_orizon_cod_prestador");
            entity.Property(e => e.EmpOrizonLogin)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("emp_orizon_login");
            entity.Property(e => e.EmpOrizonSenha)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("emp_orizon_senha");
            entity.Property(e => e.EmpOrizonTerminal)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("emp_orizon_terminal");
            entity.Property(e => e.EmpPacReg).HasColumnName("emp_pac_reg");
            // Fixed at 4 characters, so a 2-character value reads back with two trailing spaces.
            entity.Property(e => e.EmpPaiSigla)
                .HasMaxLength(4)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_pai_sigla");
            entity.Property(e => e.EmpPensaoEmpCod).HasColumnName("emp_pensao_emp_cod");
            entity.Property(e => e.EmpPfNumDep).HasColumnName("emp_pf_num_dep");
            // Uses decimal(10, 4): up to 999999.9999, keeping four decimals such as 33.3333.
            entity.Property(e => e.EmpPfPercPensao)
                .HasColumnType("decimal(10, 4)")
                .HasColumnName("emp_pf_perc_pensao");
            // The bank columns here are variable-width: agency, bank and account at 15 characters,
            // agency name at 40 and the key at 80. Only the two type flags that follow are fixed
            // at one character.
            entity.Property(e => e.EmpPgAgencia)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("emp_pg_agencia");
            entity.Property(e => e.EmpPgAgenciaNome)
                .HasMaxLength(40)
                .IsUnicode(false)
                .HasColumnName("emp_pg_agencia_nome");
            entity.Property(e => e.EmpPgBanco)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("emp_pg_banco");
            entity.Property(e => e.EmpPgChavePix)
                .HasMaxLength(80)
                .IsUnicode(false)
                .HasColumnName("emp_pg_chave_pix");
            entity.Property(e => e.EmpPgConta)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("emp_pg_conta");
            entity.Property(e => e.EmpPgTipoChavePix)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_pg_tipo_chave_pix");
            entity.Property(e => e.EmpPgTpConta)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_pg_tp_conta");
            // Uses the same decimal(10, 2) type as the other default tax columns, maximum
            // 99999999.99.
            entity.Property(e => e.EmpPisPadrao)
                .HasColumnType("decimal(10, 2)")
                .HasColumnName("emp_pis_padrao");
            entity.Property(e => e.EmpPorte)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_porte");
            entity.Property(e => e.EmpPrazoRecursoGlosa).HasColumnName("emp_prazo_recurso_glosa");
            entity.Property(e => e.EmpPsvCod).HasColumnName("emp_psv_cod");
            entity.Property(e => e.EmpPsvCodRevisor).HasColumnName("emp_psv_cod_revisor");
            // The second column of emp_fne_cod_idx. It is variable-width at 100 characters, so
            // index entries hold the exact text.
            entity.Property(e => e.EmpRazSoc)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("emp_raz_soc");
            entity.Property(e => e.EmpRazSocExtendida)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("emp_raz_soc_extendida");
            entity.Property(e => e.EmpRegimeTributacao).HasColumnName("emp_regime_tributacao");
            entity.Property(e => e.EmpReinfIsenImun).HasColumnName("emp_reinf_isen_imun");
            entity.Property(e => e.EmpRepasseColeta)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_repasse_coleta");
            entity.Property(e => e.EmpRespTecnico).HasColumnName("emp_resp_tecnico");
            // Defaults to "N" on insert when the property is null.
            entity.Property(e => e.EmpResultPdf)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("emp_result_pdf");
            entity.Property(e => e.EmpRpsAuten)
                .HasMaxLength(60)
                .IsUnicode(false)
                .HasColumnName("emp_rps_auten");
            entity.Property(e => e.EmpRpsPswrd)
                .HasMaxLength(60)
                .IsUnicode(false)
                .HasColumnName("emp_rps_pswrd");
            // These range columns are mapped by convention only. This mapping declares no relation
            // or check among them.
            entity.Property(e => e.EmpRpsRangeAlerta).HasColumnName("emp_rps_range_alerta");
            entity.Property(e => e.EmpRpsRangeContador).HasColumnName("emp_rps_range_contador");
            entity.Property(e => e.EmpRpsRangeDtValidade).HasColumnName("emp_rps_range_dt_validade");
            entity.Property(e => e.EmpRpsRangeFim).HasColumnName("emp_rps_range_fim");
            entity.Property(e => e.EmpRpsRangeIni).HasColumnName("emp_rps_range_ini");
            // Variable-width at 5 characters.
            entity.Property(e => e.EmpRpsRangeSerie)
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("emp_rps_range_serie");
            entity.Property(e => e.EmpSenhaTecnospeed)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("emp_senha_tecnospeed");
            // The SPED columns mix convention-mapped properties with two short variable-width
            // strings.
            entity.Property(e => e.EmpSpedCodIncTrib).HasColumnName("emp_sped_cod_inc_trib");
            entity.Property(e => e.EmpSpedCodReceita)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("emp_sped_cod_receita");
            entity.Property(e => e.EmpSpedCodTipoCont).HasColumnName("emp_sped_cod_tipo_cont");
            entity.Property(e => e.EmpSpedIndAproCred).HasColumnName("emp_sped_ind_apro_cred");
            entity.Property(e => e.EmpSpedIndNatRetencao)
                .HasMaxLength(2)
                .IsUnicode(false)
                .HasColumnName("emp_sped_ind_nat_retencao");
            // A one-character fixed column with no default, so a null value stays NULL.
            entity.Property(e => e.EmpStatus)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_status");
            entity.Property(e => e.EmpSuframa)
                .HasMaxLength(9)
                .IsUnicode(false)
                .HasColumnName("emp_suframa");
            entity.Property(e => e.EmpSupDecClinica)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_sup_dec_clinica");
            entity.Property(e => e.EmpSusCodUps)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("emp_sus_cod_ups");
            // This column is fixed at 20 characters, while EmpSusCodUps above is variable-width at
            // 20. The same value can therefore read back padded here and unpadded there.
            entity.Property(e => e.EmpSusCodUpsApac)
                .HasMaxLength(20)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_sus_cod_ups_apac");
            entity.Property(e => e.EmpTerceirizada)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_terceirizada");
            entity.Property(e => e.EmpTesCod)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_tes_cod");
            entity.Property(e => e.EmpTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_tipo");
            // Integer default 9. If the property is a non-nullable int, 0 counts as unset: an Emp
            // inserted with 0 is written without the column and reads back as 9, so 0 can only be
            // stored later by an update. If the property is nullable, only null gets 9.
            entity.Property(e => e.EmpTipoIcms)
                .HasDefaultValue(9)
                .HasColumnName("emp_tipo_icms");
            entity.Property(e => e.EmpTipoPagLabet)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_tipo_pag_labet");
            entity.Property(e => e.EmpTissCodAutorize)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("emp_tiss_cod_autorize");
            entity.Property(e => e.EmpTissCodOper)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("emp_tiss_cod_oper");
            // Defaults to "N" on insert when the property is null. The next two TissInd properties
            // use the same rule.
            entity.Property(e => e.EmpTissIndLoteContador)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("emp_tiss_ind_lote_contador");
            entity.Property(e => e.EmpTissIndLoteExplicito)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("emp_tiss_ind_lote_explicito");
            entity.Property(e => e.EmpTissIndNamespace)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("emp_tiss_ind_namespace");
            entity.Property(e => e.EmpTissIndNrLoteGuias)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_tiss_ind_nr_lote_guias");
            // Mapped by convention, with type and nullability taken from the CLR property.
            entity.Property(e => e.EmpTissLoteDelta).HasColumnName("emp_tiss_lote_delta");
            // Fixed at 7 characters, so a 5-character value reads back with two trailing spaces.
            entity.Property(e => e.EmpTissVersao)
                .HasMaxLength(7)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_tiss_versao");
            entity.Property(e => e.EmpTpCertTecnospeed).HasColumnName("emp_tp_cert_tecnospeed");
            // Fixed at 2 characters.
            entity.Property(e => e.EmpUfeSigla)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_ufe_sigla");
            entity.Property(e => e.EmpUnidSusSihd)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("emp_unid_sus_sihd");
            entity.Property(e => e.EmpUnimedBh)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("emp_unimed_bh");
            entity.Property(e => e.EmpUrlDetalhesInteracao)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("emp_url_detalhes_interacao");
            entity.Property(e => e.EmpUrlInfobutton)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("emp_url_infobutton");
            // Fixed at 10 characters, so a 6-character value reads back followed by 4 spaces.
            entity.Property(e => e.EmpUsrLoginEdit)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_usr_login_edit");
            entity.Property(e => e.EmpUsuTecnospeed)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("emp_usu_tecnospeed");
            // Mapped by convention. EmpVencimentoContrato below is mapped the same way.
            entity.Property(e => e.EmpUtc).HasColumnName("emp_utc");
            entity.Property(e => e.EmpUuidPrestadorMaida)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("emp_uuid_prestador_maida");
            entity.Property(e => e.EmpVencimentoContrato).HasColumnName("emp_vencimento_contrato");
            // Fixed at 3 characters.
            entity.Property(e => e.EmpWeblaudosTpImport)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("emp_weblaudos_tp_import");
            // A self-referencing one-to-many relationship. Each Emp may point through
            // EmpEmpregador to another Emp, exposed as EmpEmpregadorNavigation, and that target
            // lists every Emp pointing at it in InverseEmpEmpregadorNavigation. For example, Emp
            // 10 with EmpEmpregador 3 appears in Emp 3's collection. The constraint is named
            // emp_empreg. With no OnDelete, EF's default applies: an optional relationship nulls
            // the FK on tracked dependents, and a required one cascades.
            entity.HasOne(d => d.EmpEmpregadorNavigation).WithMany(p => p.InverseEmpEmpregadorNavigation)
                .HasForeignKey(d => d.EmpEmpregador)
                .HasConstraintName("emp_empreg");
        });
    }
}
