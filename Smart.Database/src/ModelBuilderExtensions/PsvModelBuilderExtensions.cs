/*
 * Maps the Psv entity onto the PSV table for Entity Framework Core. A single Entity<Psv> block
 * declares its key, one index, column names, length, Unicode and fixed-width settings, column
 * types, database defaults and six foreign-key relationships. Both ConfigurePsv overloads forward
 * to Configure, and the parameterless one supplies "image" as tipoBinario, so all three entry
 * points run the same lambda. EF Core only accepts such calls while the model is being built, as
 * from OnModelCreating. Repeated configuration of one entity is merged, so calling several entry
 * points on one ModelBuilder re-applies the same settings rather than adding a second mapping.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    /// <summary>
    /// Static, non-generic holder: C# requires both for the this-parameter methods below to be
    /// called as instance-style extensions on a ModelBuilder.
    /// </summary>
    public static class PsvModelBuilderExtensions
    {
        /// <summary>
        /// Takes no arguments and passes the string "image" as tipoBinario to Configure. Otherwise
        /// it matches the overload below, so the two differ only in who chooses that argument.
        /// </summary>
        public static void ConfigurePsv(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }
        /// <summary>
        /// Adds nothing of its own and forwards the caller's tipoBinario straight to Configure. Any
        /// change to the mapping therefore belongs in Configure, not in either ConfigurePsv
        /// overload.
        /// </summary>
        public static void ConfigurePsv(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }
        /// <summary>
        /// Also an extension method, so callers can reach it as modelBuilder.Configure(tipoBinario)
        /// without the ConfigurePsv names. modelBuilder must not be null, because it is
        /// dereferenced at once by the Entity call.
        /// </summary>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            // Entity<Psv> registers Psv in the model and hands the lambda an EntityTypeBuilder.
            // Fluent settings made here take precedence over EF Core conventions and over any data
            // annotations on the Psv class for the same aspects.
            modelBuilder.Entity<Psv>(entity =>
            {
                // PsvCod alone is the primary key. The constraint name pk_psv is what migrations
                // and schema comparisons expect, so renaming it here makes the next generated
                // migration alter the key constraint.
                entity.HasKey(e => e.PsvCod)
                    .HasName("pk_psv");

                // Explicit table name. Without it, EF Core would derive the table name from the
                // DbSet property or the class name, and that name need not match PSV.
                entity.ToTable("PSV");

                // IsUnique is not called, so psv_cpf_idx is non-unique. Two rows may hold the same
                // PsvCpf, and a lookup by CPF can return several rows.
                entity.HasIndex(e => e.PsvCpf, "psv_cpf_idx");

                // ValueGeneratedNever means EF Core never expects the database to produce PsvCod,
                // so the application must assign it before SaveChanges. An unset key is sent as
                // whatever default the property holds. Two tracked Psv instances with the same
                // PsvCod are refused by the change tracker, and a duplicate against an existing
                // row fails on pk_psv.
                entity.Property(e => e.PsvCod)
                    .HasColumnName("PSV_COD")
                    .ValueGeneratedNever();

                // The pattern used throughout this block: HasMaxLength(20) caps the column at 20
                // characters, IsUnicode(false) selects a non-Unicode character type, and
                // IsFixedLength makes it fixed-width, like char(20) instead of varchar(20). EF
                // Core does not check the length before saving, so a 25-character PsvApel is sent
                // to the database and rejected or cut there.
                entity.Property(e => e.PsvApel)
                    .HasColumnName("PSV_APEL")
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .IsFixedLength();

                // A fixed-width character column pads shorter values with trailing spaces, as
                // standard SQL CHAR does. An eight-wide PsvBip holding "123" can therefore read
                // back as "123" plus five spaces, and code comparing such values in memory should
                // allow for that.
                entity.Property(e => e.PsvBip)
                    .HasColumnName("PSV_BIP")
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength();

                // This column has no IsFixedLength, so it is variable-width: values keep their own
                // length up to 100 characters and are not padded. The lower-case name is used
                // verbatim, so it must match the real column exactly wherever identifiers are
                // case-sensitive.
                entity.Property(e => e.PsvBoaconsultaId)
                    .HasColumnName("psv_boaconsulta_id")
                    .HasMaxLength(100)
                    .IsUnicode(false);

                // HasDefaultValue("N") creates a database default and marks the property as
                // generated on add. If a new Psv is inserted with PsvBoaconsultaIndAtivo still
                // null, EF Core leaves the column out of the INSERT, the database stores "N", and
                // EF Core reads "N" back into the entity. So null cannot be used to store NULL
                // here on insert.
                entity.Property(e => e.PsvBoaconsultaIndAtivo)
                    .HasColumnName("psv_boaconsulta_ind_ativo")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("N");

                // The 2000-character cap is enforced only by the database. A longer URL passes
                // through EF Core and fails when the INSERT or UPDATE runs.
                entity.Property(e => e.PsvBoaconsultaUrlFoto)
                    .HasColumnName("psv_boaconsulta_url_foto")
                    .HasMaxLength(2000)
                    .IsUnicode(false);

                // Only the column name is set, so the store type comes by convention from the CLR
                // type of PsvCargaHorAmb. The same holds for every other property in this block
                // that is configured with HasColumnName alone.
                entity.Property(e => e.PsvCargaHorAmb)
                    .HasColumnName("PSV_CARGA_HOR_AMB");

                entity.Property(e => e.PsvCargaHorHos)
                    .HasColumnName("PSV_CARGA_HOR_HOS");

                entity.Property(e => e.PsvCargaHorOut)
                    .HasColumnName("PSV_CARGA_HOR_OUT");

                entity.Property(e => e.PsvCartaoSus)
                    .HasColumnName("PSV_CARTAO_SUS")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                entity.Property(e => e.PsvCc)
                    .HasColumnName("PSV_CC")
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength();

                // numeric(6, 0) stores whole numbers of at most six digits, from -999999 to
                // 999999. A seven-digit value such as 1234567 is rejected by the database, not by
                // EF Core.
                entity.Property(e => e.PsvCctCod)
                    .HasColumnName("PSV_CCT_COD")
                    .HasColumnType("numeric(6, 0)");

                entity.Property(e => e.PsvCdeCod)
                    .HasColumnName("PSV_CDE_COD")
                    .HasColumnType("numeric(6, 0)");

                entity.Property(e => e.PsvCelular)
                    .HasColumnName("PSV_CELULAR")
                    .HasMaxLength(14)
                    .IsUnicode(false)
                    .IsFixedLength();

                // Nine characters, fixed width. An eight-character value is stored with one
                // trailing space.
                entity.Property(e => e.PsvCep)
                    .HasColumnName("PSV_CEP")
                    .HasMaxLength(9)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvCerCod)
                    .HasColumnName("PSV_CER_COD")
                    .HasMaxLength(2)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvCerComarca)
                    .HasColumnName("PSV_CER_COMARCA")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                // The explicit datetime type overrides the provider's default mapping for this
                // property. Every other property given datetime in this block shares that same
                // store type.
                entity.Property(e => e.PsvCerDtEmis)
                    .HasColumnName("PSV_CER_DT_EMIS")
                    .HasColumnType("datetime");

                entity.Property(e => e.PsvCerFolha)
                    .HasColumnName("PSV_CER_FOLHA");

                entity.Property(e => e.PsvCerLivro)
                    .HasColumnName("PSV_CER_LIVRO")
                    .HasMaxLength(10)
                    .IsUnicode(false);

                entity.Property(e => e.PsvCerNum)
                    .HasColumnName("PSV_CER_NUM")
                    .HasMaxLength(50)
                    .IsUnicode(false);

                entity.Property(e => e.PsvCerSubdist)
                    .HasColumnName("PSV_CER_SUBDIST")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                // One fixed character, like the other HasMaxLength(1) columns in this block. EF
                // Core keeps no list of allowed values for it, so any single character the entity
                // holds is written as is.
                entity.Property(e => e.PsvCert)
                    .HasColumnName("psv_cert")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvCertisignRemoteSenha)
                    .HasColumnName("psv_certisign_remote_senha")
                    .HasMaxLength(100)
                    .IsUnicode(false);

                entity.Property(e => e.PsvCertisignRemoteStatus)
                    .HasColumnName("psv_certisign_remote_status")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvChaveSline)
                    .HasColumnName("PSV_CHAVE_SLINE")
                    .HasMaxLength(40)
                    .IsUnicode(false);

                entity.Property(e => e.PsvCid)
                    .HasColumnName("PSV_CID")
                    .HasMaxLength(40)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvCidUf)
                    .HasColumnName("PSV_CID_UF")
                    .HasMaxLength(2)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvCnes)
                    .HasColumnName("PSV_CNES")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                // Sixteen characters, fixed width and non-Unicode. A value longer than 16 is left
                // for the database to refuse.
                entity.Property(e => e.PsvCnpjSolic)
                    .HasColumnName("PSV_CNPJ_SOLIC")
                    .HasMaxLength(16)
                    .IsUnicode(false)
                    .IsFixedLength();

                // Variable-width up to 100 characters, so unlike the fixed columns around it,
                // stored values come back without padding.
                entity.Property(e => e.PsvCodExterno)
                    .HasColumnName("PSV_COD_EXTERNO")
                    .HasMaxLength(100)
                    .IsUnicode(false);

                entity.Property(e => e.PsvCojCod)
                    .HasColumnName("PSV_COJ_COD")
                    .HasMaxLength(2)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvColorBotaoTotem)
                    .HasColumnName("psv_color_botao_totem")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                entity.Property(e => e.PsvComp)
                    .HasColumnName("PSV_COMP")
                    .HasMaxLength(40)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvConselho)
                    .HasColumnName("PSV_CONSELHO")
                    .HasMaxLength(15)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvContNorm)
                    .HasColumnName("PSV_CONT_NORM");

                entity.Property(e => e.PsvContPrio)
                    .HasColumnName("PSV_CONT_PRIO");

                entity.Property(e => e.PsvCorBotaoTotem)
                    .HasColumnName("PSV_COR_BOTAO_TOTEM")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                // PsvCpf is the indexed column of psv_cpf_idx. Changing its width or type here
                // also changes what the index is built on in the next migration.
                entity.Property(e => e.PsvCpf)
                    .HasColumnName("PSV_CPF")
                    .HasMaxLength(14)
                    .IsUnicode(false)
                    .IsFixedLength();

                // No length or type is given, so both follow the CLR type of PsvCrm by convention.
                entity.Property(e => e.PsvCrm)
                    .HasColumnName("PSV_CRM");

                entity.Property(e => e.PsvCrmGenerico)
                    .HasColumnName("psv_crm_generico")
                    .HasMaxLength(15)
                    .IsUnicode(false);

                entity.Property(e => e.PsvCrmStatus)
                    .HasColumnName("PSV_CRM_STATUS")
                    .HasMaxLength(30)
                    .IsUnicode(false);

                entity.Property(e => e.PsvCtpsDtEmissao)
                    .HasColumnName("PSV_CTPS_DT_EMISSAO")
                    .HasColumnType("datetime");

                entity.Property(e => e.PsvCtpsNumero)
                    .HasColumnName("PSV_CTPS_NUMERO")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                entity.Property(e => e.PsvCtpsSerie)
                    .HasColumnName("PSV_CTPS_SERIE")
                    .HasMaxLength(10)
                    .IsUnicode(false);

                entity.Property(e => e.PsvCtpsUf)
                    .HasColumnName("PSV_CTPS_UF")
                    .HasMaxLength(2)
                    .IsUnicode(false)
                    .IsFixedLength();

                // Lower-case column names such as this one are kept exactly as written. EF Core
                // does not normalise case between the property name and the column name.
                entity.Property(e => e.PsvDataEmissaoPassaporte)
                    .HasColumnName("psv_data_emissao_passaporte")
                    .HasColumnType("datetime");

                entity.Property(e => e.PsvDataEntradaBrasil)
                    .HasColumnName("PSV_DATA_ENTRADA_BRASIL")
                    .HasColumnType("datetime");

                entity.Property(e => e.PsvDataNaturalizacao)
                    .HasColumnName("PSV_DATA_NATURALIZACAO")
                    .HasColumnType("datetime");

                entity.Property(e => e.PsvDataValidadePassaporte)
                    .HasColumnName("psv_data_validade_passaporte")
                    .HasColumnType("datetime");

                entity.Property(e => e.PsvDtNasc)
                    .HasColumnName("PSV_DT_NASC")
                    .HasColumnType("datetime");

                entity.Property(e => e.PsvDthrReg)
                    .HasColumnName("PSV_DTHR_REG")
                    .HasColumnType("datetime");

                entity.Property(e => e.PsvEcdCod)
                    .HasColumnName("PSV_ECD_COD")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvEmail)
                    .HasColumnName("PSV_EMAIL")
                    .HasMaxLength(100)
                    .IsUnicode(false);

                entity.Property(e => e.PsvEmergesSmkCod)
                    .HasColumnName("psv_emerges_smk_cod")
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvEmergesSmkTipo)
                    .HasColumnName("psv_emerges_smk_tipo")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                // Store type follows the CLR type by convention, as with the other bare
                // HasColumnName mappings.
                entity.Property(e => e.PsvEmpCod)
                    .HasColumnName("PSV_EMP_COD");

                entity.Property(e => e.PsvEmpCodDest)
                    .HasColumnName("psv_emp_cod_dest");

                entity.Property(e => e.PsvEmpCodRhp)
                    .HasColumnName("PSV_EMP_COD_RHP");

                entity.Property(e => e.PsvEnd)
                    .HasColumnName("PSV_END")
                    .HasMaxLength(40)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvEndBairro)
                    .HasColumnName("PSV_END_BAIRRO")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                entity.Property(e => e.PsvEndCepTit)
                    .HasColumnName("PSV_END_CEP_TIT")
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvEndNum)
                    .HasColumnName("PSV_END_NUM")
                    .HasMaxLength(5)
                    .IsUnicode(false);

                entity.Property(e => e.PsvEspCod)
                    .HasColumnName("psv_esp_cod")
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvFax)
                    .HasColumnName("PSV_FAX")
                    .HasMaxLength(14)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvFilaEscopo)
                    .HasColumnName("PSV_FILA_ESCOPO")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvFilaNome)
                    .HasColumnName("PSV_FILA_NOME")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                entity.Property(e => e.PsvFilaSenhaPrefixo)
                    .HasColumnName("PSV_FILA_SENHA_PREFIXO")
                    .HasMaxLength(5)
                    .IsUnicode(false);

                entity.Property(e => e.PsvFilaSmkCod)
                    .HasColumnName("PSV_FILA_SMK_COD")
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvFilaSmkTipo)
                    .HasColumnName("PSV_FILA_SMK_TIPO")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                // numeric(4, 1) allows four digits in total, one of them after the decimal point,
                // so the largest magnitude is 999.9. For example, 12.3 fits but 1234.5 does not,
                // and the database rejects it.
                entity.Property(e => e.PsvFilaTempoMax)
                    .HasColumnName("PSV_FILA_TEMPO_MAX")
                    .HasColumnType("numeric(4, 1)");

                entity.Property(e => e.PsvFlagMaeDesconhecida)
                    .HasColumnName("psv_flag_mae_desconhecida")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvFlagNomeSocial)
                    .HasColumnName("psv_flag_nome_social")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvFone1)
                    .HasColumnName("PSV_FONE1")
                    .HasMaxLength(14)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvFone2)
                    .HasColumnName("PSV_FONE2")
                    .HasMaxLength(14)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvFone3)
                    .HasColumnName("PSV_FONE3")
                    .HasMaxLength(14)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvFonebip)
                    .HasColumnName("PSV_FONEBIP")
                    .HasMaxLength(14)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvGenero)
                    .HasColumnName("psv_genero")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvGmrCod)
                    .HasColumnName("PSV_GMR_COD");

                // numeric(8, 0) holds whole numbers up to 99999999. This property is also the
                // foreign key of psv_img_fk2 below, so its store type has to stay compatible with
                // the key it references, or the constraint cannot be created.
                entity.Property(e => e.PsvImgCodAssinat)
                    .HasColumnName("PSV_IMG_COD_ASSINAT")
                    .HasColumnType("numeric(8, 0)");

                // Same numeric(8, 0) shape as the signature column above. It is the foreign key of
                // psv_img_fk below.
                entity.Property(e => e.PsvImgCodFoto)
                    .HasColumnName("PSV_IMG_COD_FOTO")
                    .HasColumnType("numeric(8, 0)");

                // Database default "N", as with psv_boaconsulta_ind_ativo: a null value at insert
                // is omitted from the INSERT and comes back as "N".
                entity.Property(e => e.PsvIndBoaConsulta)
                    .HasColumnName("psv_ind_boa_consulta")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("N");

                entity.Property(e => e.PsvIndBoaConsultaWl)
                    .HasColumnName("PSV_IND_BOA_CONSULTA_WL")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvIndBrasileiro)
                    .HasColumnName("PSV_IND_BRASILEIRO")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                // Defaults to "S" rather than "N": a new Psv with PsvIndCoAss left null is stored
                // and read back as "S". The default applies only on insert, so setting null on an
                // existing row sends NULL in the UPDATE.
                entity.Property(e => e.PsvIndCoAss)
                    .HasColumnName("PSV_IND_CO_ASS")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("S");

                entity.Property(e => e.PsvIndCrnProv)
                    .HasColumnName("psv_ind_crn_prov")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvIndEmailPac)
                    .HasColumnName("psv_ind_email_pac")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvIndFilaExigeHsp)
                    .HasColumnName("PSV_IND_FILA_EXIGE_HSP")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvIndFrequentaEscola)
                    .HasColumnName("PSV_IND_FREQUENTA_ESCOLA")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvIndMarcMult)
                    .HasColumnName("PSV_IND_MARC_MULT")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvIndMedicoVip)
                    .HasColumnName("PSV_IND_MEDICO_VIP")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvIndRevisorLabet)
                    .HasColumnName("psv_ind_revisor_labet")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvIndVerao)
                    .HasColumnName("psv_ind_verao")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                // Also defaults to "S" when left null on insert, through the same omission from
                // the INSERT.
                entity.Property(e => e.PsvIndViewForaHab)
                    .HasColumnName("PSV_IND_VIEW_FORA_HAB")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("S");

                entity.Property(e => e.PsvIndWebLaudoAgd)
                    .HasColumnName("PSV_IND_WEB_LAUDO_AGD")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvLaminasCqDia)
                    .HasColumnName("PSV_LAMINAS_CQ_DIA");

                entity.Property(e => e.PsvLaminasDia)
                    .HasColumnName("PSV_LAMINAS_DIA");

                entity.Property(e => e.PsvLaminasSuspDia)
                    .HasColumnName("PSV_LAMINAS_SUSP_DIA");

                entity.Property(e => e.PsvNacionalidadePaiSigla)
                    .HasColumnName("PSV_NACIONALIDADE_PAI_SIGLA")
                    .HasMaxLength(4)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvNaturalidadeCdeCod)
                    .HasColumnName("PSV_NATURALIDADE_CDE_COD")
                    .HasColumnType("numeric(6, 0)");

                entity.Property(e => e.PsvNaturalizacaoPortaria)
                    .HasColumnName("PSV_NATURALIZACAO_PORTARIA")
                    .HasMaxLength(10)
                    .IsUnicode(false);

                entity.Property(e => e.PsvNit)
                    .HasColumnName("PSV_NIT")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                // Fifty characters, fixed width. A shorter PsvNome is padded to 50 in the column,
                // which matters when comparing stored names in memory.
                entity.Property(e => e.PsvNome)
                    .HasColumnName("PSV_NOME")
                    .HasMaxLength(50)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvNomeMae)
                    .HasColumnName("PSV_NOME_MAE")
                    .HasMaxLength(40)
                    .IsUnicode(false);

                entity.Property(e => e.PsvNomePai)
                    .HasColumnName("PSV_NOME_PAI")
                    .HasMaxLength(40)
                    .IsUnicode(false);

                entity.Property(e => e.PsvNomeSocial)
                    .HasColumnName("psv_nome_social")
                    .HasMaxLength(100)
                    .IsUnicode(false);

                entity.Property(e => e.PsvNumPassaporte)
                    .HasColumnName("psv_num_passaporte")
                    .HasMaxLength(10)
                    .IsUnicode(false);

                // A text column type with no HasMaxLength, so PsvObs carries no length limit in
                // the model.
                entity.Property(e => e.PsvObs)
                    .HasColumnName("PSV_OBS")
                    .HasColumnType("text");

                entity.Property(e => e.PsvObsCad)
                    .HasColumnName("PSV_OBS_CAD")
                    .HasMaxLength(255)
                    .IsUnicode(false);

                entity.Property(e => e.PsvOcup)
                    .HasColumnName("psv_ocup")
                    .HasColumnType("numeric(6, 0)");

                entity.Property(e => e.PsvPais)
                    .HasColumnName("psv_pais")
                    .HasMaxLength(4)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvPaisEmissorPassaporte)
                    .HasColumnName("psv_pais_emissor_passaporte")
                    .HasMaxLength(4)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvPaisNasc)
                    .HasColumnName("psv_pais_nasc")
                    .HasMaxLength(4)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvPerfilConsult)
                    .HasColumnName("PSV_PERFIL_CONSULT")
                    .HasMaxLength(30)
                    .IsUnicode(false);

                entity.Property(e => e.PsvPerfilConsultFilaDest)
                    .HasColumnName("PSV_PERFIL_CONSULT_FILA_DEST");

                // Variable-width up to 2000 characters. As elsewhere, the limit is enforced by the
                // database alone.
                entity.Property(e => e.PsvPerfilOrdemConsult)
                    .HasColumnName("PSV_PERFIL_ORDEM_CONSULT")
                    .HasMaxLength(2000)
                    .IsUnicode(false);

                entity.Property(e => e.PsvPgAgencia)
                    .HasColumnName("PSV_PG_AGENCIA")
                    .HasMaxLength(15)
                    .IsUnicode(false);

                entity.Property(e => e.PsvPgBanco)
                    .HasColumnName("PSV_PG_BANCO")
                    .HasMaxLength(15)
                    .IsUnicode(false);

                entity.Property(e => e.PsvPgConta)
                    .HasColumnName("PSV_PG_CONTA")
                    .HasMaxLength(15)
                    .IsUnicode(false);

                entity.Property(e => e.PsvPisPasep)
                    .HasColumnName("PSV_PIS_PASEP")
                    .HasMaxLength(30)
                    .IsUnicode(false);

                entity.Property(e => e.PsvPosProf)
                    .HasColumnName("PSV_POS_PROF")
                    .HasMaxLength(10)
                    .IsUnicode(false);

                // Foreign key of psv_precep_psv_fk below. Its CLR type has to match the key it
                // points to for EF Core to accept the relationship.
                entity.Property(e => e.PsvPreceptorPsvCod)
                    .HasColumnName("psv_preceptor_psv_cod");

                entity.Property(e => e.PsvPsvCodDest)
                    .HasColumnName("psv_psv_cod_dest");

                entity.Property(e => e.PsvPsvCodFila)
                    .HasColumnName("PSV_PSV_COD_FILA");

                entity.Property(e => e.PsvPsvResp)
                    .HasColumnName("PSV_PSV_RESP");

                entity.Property(e => e.PsvQtNorm)
                    .HasColumnName("PSV_QT_NORM");

                entity.Property(e => e.PsvQtPrio)
                    .HasColumnName("PSV_QT_PRIO");

                entity.Property(e => e.PsvRacCod)
                    .HasColumnName("PSV_RAC_COD")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvRegistroFuncional)
                    .HasColumnName("psv_registro_funcional")
                    .HasMaxLength(30)
                    .IsUnicode(false);

                entity.Property(e => e.PsvRg)
                    .HasColumnName("PSV_RG")
                    .HasMaxLength(15)
                    .IsUnicode(false);

                entity.Property(e => e.PsvRgComplemento)
                    .HasColumnName("psv_rg_complemento")
                    .HasMaxLength(255)
                    .IsUnicode(false);

                entity.Property(e => e.PsvRgEmissao)
                    .HasColumnName("PSV_RG_EMISSAO")
                    .HasColumnType("datetime");

                entity.Property(e => e.PsvRgOrg)
                    .HasColumnName("PSV_RG_ORG")
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvRgUf)
                    .HasColumnName("PSV_RG_UF")
                    .HasMaxLength(2)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvSEtniaCod)
                    .HasColumnName("psv_s_etnia_cod")
                    .HasMaxLength(4)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvSexo)
                    .HasColumnName("PSV_SEXO")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                // Third column with database default "N". Leaving PsvSobSupervisao null on insert
                // stores "N" and refreshes the entity with it.
                entity.Property(e => e.PsvSobSupervisao)
                    .HasColumnName("psv_sob_supervisao")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("N");

                // Three characters, fixed width. This column is the foreign key of psv_str_cod_fk
                // below, so its width and type must agree with the referenced key.
                entity.Property(e => e.PsvStrCod)
                    .HasColumnName("PSV_STR_COD")
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvSupervisor)
                    .HasColumnName("psv_supervisor");

                entity.Property(e => e.PsvSurpervisor)
                    .HasColumnName("psv_surpervisor");

                entity.Property(e => e.PsvSusCnpj)
                    .HasColumnName("PSV_SUS_CNPJ")
                    .HasMaxLength(16)
                    .IsUnicode(false);

                entity.Property(e => e.PsvSusIndReceb)
                    .HasColumnName("PSV_SUS_IND_RECEB")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvSusNivelSupSa04z)
                    .HasColumnName("PSV_SUS_NIVEL_SUP_SA04Z")
                    .HasMaxLength(14)
                    .IsUnicode(false);

                entity.Property(e => e.PsvSusVinculo)
                    .HasColumnName("PSV_SUS_VINCULO")
                    .HasMaxLength(2)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvTipo)
                    .HasColumnName("PSV_TIPO")
                    .HasMaxLength(2)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvTipoNacionalidade)
                    .HasColumnName("psv_tipo_nacionalidade")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvTituloEleitor)
                    .HasColumnName("PSV_TITULO_ELEITOR")
                    .HasMaxLength(30)
                    .IsUnicode(false);

                entity.Property(e => e.PsvTituloEleitorSecao)
                    .HasColumnName("PSV_TITULO_ELEITOR_SECAO")
                    .HasMaxLength(5)
                    .IsUnicode(false);

                entity.Property(e => e.PsvTituloEleitorZona)
                    .HasColumnName("PSV_TITULO_ELEITOR_ZONA")
                    .HasMaxLength(5)
                    .IsUnicode(false);

                entity.Property(e => e.PsvTolifeForward)
                    .HasColumnName("psv_tolife_forward");

                entity.Property(e => e.PsvTrat)
                    .HasColumnName("PSV_TRAT")
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvUf)
                    .HasColumnName("PSV_UF")
                    .HasMaxLength(2)
                    .IsUnicode(false)
                    .IsFixedLength();

                // Variable-width up to 20 characters, non-Unicode. Characters outside the column's
                // code page may not survive a round trip.
                entity.Property(e => e.PsvUnimed7lCod)
                    .HasColumnName("psv_unimed7l_cod")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                entity.Property(e => e.PsvUnimedbhCod)
                    .HasColumnName("PSV_UNIMEDBH_COD")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                entity.Property(e => e.PsvUtc)
                    .HasColumnName("psv_utc")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                entity.Property(e => e.PsvUuidMaida)
                    .HasColumnName("psv_uuid_maida")
                    .HasMaxLength(255)
                    .IsUnicode(false);

                entity.Property(e => e.PsvVinCCod)
                    .HasColumnName("PSV_VIN_C_COD")
                    .HasMaxLength(2)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvVinSCod)
                    .HasColumnName("PSV_VIN_S_COD")
                    .HasMaxLength(2)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvVinTCod)
                    .HasColumnName("PSV_VIN_T_COD")
                    .HasMaxLength(2)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.PsvVinc)
                    .HasColumnName("PSV_VINC")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                // Names both navigations and the foreign key property explicitly, so EF Core does
                // not have to pair them by convention. No HasPrincipalKey is given, so the
                // principal's primary key is referenced. No OnDelete is set, so delete behaviour
                // follows EF Core's convention, which depends on whether the foreign key is
                // nullable.
                entity.HasOne(d => d.PsvImgCodAssinatNavigation)
                    .WithMany(p => p.PsvPsvImgCodAssinatNavigations)
                    .HasForeignKey(d => d.PsvImgCodAssinat)
                    .HasConstraintName("psv_img_fk2");

                // Same shape as the signature relationship above but through PsvImgCodFoto and its
                // own collection. The constraint name psv_img_fk distinguishes it from psv_img_fk2
                // in the schema.
                entity.HasOne(d => d.PsvImgCodFotoNavigation)
                    .WithMany(p => p.PsvPsvImgCodFotoNavigations)
                    .HasForeignKey(d => d.PsvImgCodFoto)
                    .HasConstraintName("psv_img_fk");

                // PsvPreceptorPsvCod points at the principal's primary key. Its inverse collection
                // is InversePsvPreceptorPsvCodNavigation, which lets a principal list the rows
                // referencing it through this key.
                entity.HasOne(d => d.PsvPreceptorPsvCodNavigation)
                    .WithMany(p => p.InversePsvPreceptorPsvCodNavigation)
                    .HasForeignKey(d => d.PsvPreceptorPsvCod)
                    .HasConstraintName("psv_precep_psv_fk");

                // Built like the relationship above but through PsvPsvCodFila, with its own
                // inverse collection and the constraint name psv_psv_fila_fk.
                entity.HasOne(d => d.PsvPsvCodFilaNavigation)
                    .WithMany(p => p.InversePsvPsvCodFilaNavigation)
                    .HasForeignKey(d => d.PsvPsvCodFila)
                    .HasConstraintName("psv_psv_fila_fk");

                // PsvStrCod, fixed at three characters, references the principal's primary key.
                // The principal exposes the matching rows through its Psvs collection.
                entity.HasOne(d => d.PsvStrCodNavigation)
                    .WithMany(p => p.Psvs)
                    .HasForeignKey(d => d.PsvStrCod)
                    .HasConstraintName("psv_str_cod_fk");

                // Composite foreign key: EF Core pairs the anonymous type's members with the
                // principal's key properties by position, so PsvFilaSmkTipo goes to the first key
                // property and PsvFilaSmkCod to the second. Swapping them would pair the
                // one-character column with the wrong key part, and the model or the constraint
                // would then fail to build.
                entity.HasOne(d => d.Smk)
                    .WithMany(p => p.Psvs)
                    .HasForeignKey(d => new { d.PsvFilaSmkTipo, d.PsvFilaSmkCod })
                    .HasConstraintName("psv_fila_smk_fk");
            });
        }
    }
}
