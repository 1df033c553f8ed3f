/*
 * Maps the Psv domain entity onto the PSV table using Entity Framework Core's fluent model
 * builder. Both ConfigurePsv overloads forward to Configure; the parameterless one passes the
 * string "image". Configure registers one Entity<Psv> block that sets the primary key, the table
 * name and one index. It also sets each property's column name, size, store type and default, and
 * six foreign-key relationships. These calls only record metadata while the model is being built,
 * so changes here take effect when the model is rebuilt.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;


/// <summary>
/// A static class, so its methods can be extension methods on ModelBuilder. It holds no state, and
/// running the configuration twice on one builder reapplies the same settings to the same entity
/// without duplicating anything.
/// </summary>
public static class PsvModelBuilderExtensions
{
    /// <summary>
    /// Parameterless entry point that passes the fixed string "image" to Configure. Callers needing
    /// a different value use the overload below.
    /// </summary>
    public static void ConfigurePsv(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    /// <summary>
    /// Same as the overload above, except the caller chooses the string handed to Configure.
    /// </summary>
    public static void ConfigurePsv(this ModelBuilder modelBuilder, string tipoBinario) => Configure(modelBuilder, tipoBinario);

    /// <summary>
    /// Also an extension method, so modelBuilder.Configure(...) works directly. All work happens
    /// inside one Entity&lt;Psv&gt; lambda, and the order of the calls inside it does not change
    /// the final model. Each fluent call only records metadata, which Entity Framework resolves
    /// when the model is finalized.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {

        // Entity<Psv> returns the single builder for Psv in this model. If Psv is configured
        // anywhere else, a later setting for the same property replaces an earlier one, so a
        // mapping here can be overridden.
        modelBuilder.Entity<Psv>(entity =>
        {
            // PsvCod is the single-column primary key. HasName only sets the constraint name
            // "pk_psv" used when the schema is created or compared; it has no effect on queries.
            entity.HasKey(e => e.PsvCod).HasName("pk_psv");
            // A property configured with only a column name gets its store type from Entity
            // Framework conventions, based on the CLR type, nullability and provider. Changing
            // that property's type in Psv therefore changes the column type a new migration would
            // produce.
            entity.Property(e => e.PsvDthr).HasColumnName("PSV_DTHR");
            entity.Property(e => e.PsvPac).HasColumnName("PSV_PAC");
            entity.Property(e => e.PsvCobraHonor).HasColumnName("PSV_COBRA_HONOR");
            entity.Property(e => e.PsvORegion).HasColumnName("PSV_OREGION");
            entity.Property(e => e.PsvTpcod).HasColumnName("PSV_TPCOD");
            entity.Property(e => e.PsvUsr).HasColumnName("PSV_USR");

            // Explicit table name. Without it, the table name would come from the DbSet property
            // name or the class name instead of "PSV".
            entity.ToTable("PSV");

            // Non-unique index on PsvCpf named psv_cpf_idx. IsUnique is not called, so the model
            // allows several rows with the same value. Queries that filter on this column can use
            // the index.
            entity.HasIndex(e => e.PsvCpf, "psv_cpf_idx");

            // ValueGeneratedNever tells Entity Framework not to expect a database-generated key
            // and not to create a temporary one. The caller must set PsvCod before Add. A new
            // entity left at the CLR default is inserted with that value as is. Two new entities
            // with the same value in one context make change tracking throw.
            entity.Property(e => e.PsvCod)
                .ValueGeneratedNever()
                .HasColumnName("PSV_COD");
            // HasMaxLength(20), IsUnicode(false) and IsFixedLength() together describe a
            // non-Unicode fixed-length character column such as char(20). Fixed-length columns pad
            // shorter values with spaces, so "ABC" written here reads back followed by 17 spaces.
            // Comparisons in code may need to trim.
            entity.Property(e => e.PsvApel)
                .HasMaxLength(20)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_APEL");
            // Same fixed-length pattern at width 8. Any stored value comes back exactly 8
            // characters long, with padding after shorter input.
            entity.Property(e => e.PsvBip)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_BIP");
            // Without IsFixedLength the column is variable-length non-Unicode, such as
            // varchar(100), so values keep their exact length. Entity Framework does not check the
            // 100-character limit before saving; whether overlong input fails depends on the
            // database.
            entity.Property(e => e.PsvBoaconsultaId)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("psv_boaconsulta_id");
            // HasDefaultValue("N") makes the database supply "N" on insert. Entity Framework
            // leaves this column out of the INSERT whenever the property still holds its CLR
            // default, which is null for a string. So setting it to null on a new entity stores
            // "N", not null, while a non-null value such as "S" is sent as given.
            entity.Property(e => e.PsvBoaconsultaIndAtivo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("psv_boaconsulta_ind_ativo");
            // Variable-length column of up to 2000 non-Unicode characters. Any string up to that
            // length fits without padding.
            entity.Property(e => e.PsvBoaconsultaUrlFoto)
                .HasMaxLength(2000)
                .IsUnicode(false)
                .HasColumnName("psv_boaconsulta_url_foto");
            // These three columns use the convention mapping described above, so their types
            // follow the matching Psv property types.
            entity.Property(e => e.PsvCargaHorAmb).HasColumnName("PSV_CARGA_HOR_AMB");
            entity.Property(e => e.PsvCargaHorHos).HasColumnName("PSV_CARGA_HOR_HOS");
            entity.Property(e => e.PsvCargaHorOut).HasColumnName("PSV_CARGA_HOR_OUT");
            // Variable-length, so unlike the fixed-length columns nearby, a shorter value is
            // stored and read back without trailing spaces.
            entity.Property(e => e.PsvCartaoSus)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("PSV_CARTAO_SUS");
            entity.Property(e => e.PsvCc)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_CC");
            // numeric(6, 0) holds whole numbers of at most six digits, from -999999 to 999999. A
            // value with seven digits or a fractional part cannot be stored as is.
            entity.Property(e => e.PsvCctCod)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("PSV_CCT_COD");
            entity.Property(e => e.PsvCdeCod)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("PSV_CDE_COD");
            // Fixed width of 14. A shorter entry such as a 9-character value comes back padded
            // with 5 spaces.
            entity.Property(e => e.PsvCelular)
                .HasMaxLength(14)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_CELULAR");
            entity.Property(e => e.PsvCep)
                .HasMaxLength(9)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_CEP");
            entity.Property(e => e.PsvCerCod)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_CER_COD");
            entity.Property(e => e.PsvCerComarca)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("PSV_CER_COMARCA");
            // The datetime store type is set explicitly, so values keep that type's precision
            // instead of whatever date-time type the provider would choose by convention.
            entity.Property(e => e.PsvCerDtEmis)
                .HasColumnType("datetime")
                .HasColumnName("PSV_CER_DT_EMIS");
            entity.Property(e => e.PsvCerFolha).HasColumnName("PSV_CER_FOLHA");
            entity.Property(e => e.PsvCerLivro)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("PSV_CER_LIVRO");
            entity.Property(e => e.PsvCerNum)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("PSV_CER_NUM");
            entity.Property(e => e.PsvCerSubdist)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("PSV_CER_SUBDIST");
            // A one-character fixed column, so every stored value is exactly one character wide. A
            // longer string does not fit the column, and this mapping does not shorten it.
            entity.Property(e => e.PsvCert)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psv_cert");
            entity.Property(e => e.PsvCertisignRemoteSenha)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("psv_certisign_remote_senha");
            entity.Property(e => e.PsvCertisignRemoteStatus)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psv_certisign_remote_status");
            entity.Property(e => e.PsvChaveSline)
                .HasMaxLength(40)
                .IsUnicode(false)
                .HasColumnName("PSV_CHAVE_SLINE");
            entity.Property(e => e.PsvCid)
                .HasMaxLength(40)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_CID");
            entity.Property(e => e.PsvCidUf)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_CID_UF");
            entity.Property(e => e.PsvCnes)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("PSV_CNES");
            entity.Property(e => e.PsvCnpjSolic)
                .HasMaxLength(16)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_CNPJ_SOLIC");
            entity.Property(e => e.PsvCodExterno)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("PSV_COD_EXTERNO");
            entity.Property(e => e.PsvCojCod)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_COJ_COD");
            entity.Property(e => e.PsvColorBotaoTotem)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("psv_color_botao_totem");
            entity.Property(e => e.PsvComp)
                .HasMaxLength(40)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_COMP");
            entity.Property(e => e.PsvConselho)
                .HasMaxLength(15)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_CONSELHO");
            // These counters carry only a column name, so their store types follow the CLR
            // property types.
            entity.Property(e => e.PsvContNorm).HasColumnName("PSV_CONT_NORM");
            entity.Property(e => e.PsvContPrio).HasColumnName("PSV_CONT_PRIO");
            entity.Property(e => e.PsvCorBotaoTotem)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_COR_BOTAO_TOTEM");
            // This is the column covered by psv_cpf_idx above. Because it is fixed at 14
            // characters, stored values are padded to that width, and a search with a shorter
            // value relies on how the database compares trailing spaces.
            entity.Property(e => e.PsvCpf)
                .HasMaxLength(14)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_CPF");
            entity.Property(e => e.PsvCrm).HasColumnName("PSV_CRM");
            entity.Property(e => e.PsvCrmGenerico)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("psv_crm_generico");
            entity.Property(e => e.PsvCrmStatus)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("PSV_CRM_STATUS");
            entity.Property(e => e.PsvCtpsDtEmissao)
                .HasColumnType("datetime")
                .HasColumnName("PSV_CTPS_DT_EMISSAO");
            entity.Property(e => e.PsvCtpsNumero)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("PSV_CTPS_NUMERO");
            entity.Property(e => e.PsvCtpsSerie)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("PSV_CTPS_SERIE");
            entity.Property(e => e.PsvCtpsUf)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_CTPS_UF");
            entity.Property(e => e.PsvDataEmissaoPassaporte)
                .HasColumnType("datetime")
                .HasColumnName("psv_data_emissao_passaporte");
            entity.Property(e => e.PsvDataEntradaBrasil)
                .HasColumnType("datetime")
                .HasColumnName("PSV_DATA_ENTRADA_BRASIL");
            entity.Property(e => e.PsvDataNaturalizacao)
                .HasColumnType("datetime")
                .HasColumnName("PSV_DATA_NATURALIZACAO");
            entity.Property(e => e.PsvDataValidadePassaporte)
                .HasColumnType("datetime")
                .HasColumnName("psv_data_validade_passaporte");
            // Same explicit datetime type as the other date columns, so all of them share one
            // precision and range.
            entity.Property(e => e.PsvDtNasc)
                .HasColumnType("datetime")
                .HasColumnName("PSV_DT_NASC");
            entity.Property(e => e.PsvDthrReg)
                .HasColumnType("datetime")
                .HasColumnName("PSV_DTHR_REG");
            entity.Property(e => e.PsvEcdCod)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_ECD_COD");
            entity.Property(e => e.PsvEmail)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("PSV_EMAIL");
            entity.Property(e => e.PsvEmergesSmkCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psv_emerges_smk_cod");
            entity.Property(e => e.PsvEmergesSmkTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psv_emerges_smk_tipo");
            entity.Property(e => e.PsvEmpCod).HasColumnName("PSV_EMP_COD");
            entity.Property(e => e.PsvEmpCodDest).HasColumnName("psv_emp_cod_dest");
            entity.Property(e => e.PsvEmpCodRhp).HasColumnName("PSV_EMP_COD_RHP");
            entity.Property(e => e.PsvEnd)
                .HasMaxLength(40)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_END");
            entity.Property(e => e.PsvEndBairro)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("PSV_END_BAIRRO");
            entity.Property(e => e.PsvEndCepTit)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_END_CEP_TIT");
            entity.Property(e => e.PsvEndNum)
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("PSV_END_NUM");
            entity.Property(e => e.PsvEspCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psv_esp_cod");
            entity.Property(e => e.PsvFax)
                .HasMaxLength(14)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_FAX");
            entity.Property(e => e.PsvFilaEscopo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_FILA_ESCOPO");
            entity.Property(e => e.PsvFilaNome)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("PSV_FILA_NOME");
            entity.Property(e => e.PsvFilaSenhaPrefixo)
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("PSV_FILA_SENHA_PREFIXO");
            entity.Property(e => e.PsvFilaSmkCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_FILA_SMK_COD");
            entity.Property(e => e.PsvFilaSmkTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_FILA_SMK_TIPO");
            // numeric(4, 1) allows three digits before the decimal point and one after, giving a
            // range of -999.9 to 999.9. A value of 12.34 would be kept with only one fractional
            // digit.
            entity.Property(e => e.PsvFilaTempoMax)
                .HasColumnType("numeric(4, 1)")
                .HasColumnName("PSV_FILA_TEMPO_MAX");
            entity.Property(e => e.PsvFlagMaeDesconhecida)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psv_flag_mae_desconhecida");
            entity.Property(e => e.PsvFlagNomeSocial)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psv_flag_nome_social");
            entity.Property(e => e.PsvFone1)
                .HasMaxLength(14)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_FONE1");
            entity.Property(e => e.PsvFone2)
                .HasMaxLength(14)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_FONE2");
            entity.Property(e => e.PsvFone3)
                .HasMaxLength(14)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_FONE3");
            entity.Property(e => e.PsvFonebip)
                .HasMaxLength(14)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_FONEBIP");
            entity.Property(e => e.PsvGenero)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psv_genero");
            entity.Property(e => e.PsvGmrCod).HasColumnName("PSV_GMR_COD");
            // numeric(8, 0) whole number used as the foreign key of psv_img_fk2 at the end. Its
            // type must stay compatible with the referenced entity's key for Entity Framework to
            // accept the relationship.
            entity.Property(e => e.PsvImgCodAssinat)
                .HasColumnType("numeric(8, 0)")
                .HasColumnName("PSV_IMG_COD_ASSINAT");
            // Same shape as the signature image code above; the psv_img_fk relationship below uses
            // it.
            entity.Property(e => e.PsvImgCodFoto)
                .HasColumnType("numeric(8, 0)")
                .HasColumnName("PSV_IMG_COD_FOTO");
            entity.Property(e => e.PsvIndBoaConsulta)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("psv_ind_boa_consulta");
            entity.Property(e => e.PsvIndBoaConsultaWl)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_IND_BOA_CONSULTA_WL");
            entity.Property(e => e.PsvIndBrasileiro)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_IND_BRASILEIRO");
            // Unlike the "N" defaults above, this column gets "S" from the database when the
            // property is left null on insert.
            entity.Property(e => e.PsvIndCoAss)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("S")
                .HasColumnName("PSV_IND_CO_ASS");
            entity.Property(e => e.PsvIndCrnProv)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psv_ind_crn_prov");
            entity.Property(e => e.PsvIndEmailPac)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psv_ind_email_pac");
            entity.Property(e => e.PsvIndFilaExigeHsp)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_IND_FILA_EXIGE_HSP");
            entity.Property(e => e.PsvIndFrequentaEscola)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_IND_FREQUENTA_ESCOLA");
            entity.Property(e => e.PsvIndMarcMult)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_IND_MARC_MULT");
            entity.Property(e => e.PsvIndMedicoVip)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_IND_MEDICO_VIP");
            entity.Property(e => e.PsvIndRevisorLabet)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psv_ind_revisor_labet");
            entity.Property(e => e.PsvIndVerao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psv_ind_verao");
            // Because a database default makes the property generated on add, Entity Framework
            // reads the stored value back after the insert. A new entity saved with null here
            // shows "S" once SaveChanges completes.
            entity.Property(e => e.PsvIndViewForaHab)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("S")
                .HasColumnName("PSV_IND_VIEW_FORA_HAB");
            entity.Property(e => e.PsvIndWebLaudoAgd)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_IND_WEB_LAUDO_AGD");
            entity.Property(e => e.PsvLaminasCqDia).HasColumnName("PSV_LAMINAS_CQ_DIA");
            entity.Property(e => e.PsvLaminasDia).HasColumnName("PSV_LAMINAS_DIA");
            entity.Property(e => e.PsvLaminasSuspDia).HasColumnName("PSV_LAMINAS_SUSP_DIA");
            entity.Property(e => e.PsvNacionalidadePaiSigla)
                .HasMaxLength(4)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_NACIONALIDADE_PAI_SIGLA");
            entity.Property(e => e.PsvNaturalidadeCdeCod)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("PSV_NATURALIDADE_CDE_COD");
            entity.Property(e => e.PsvNaturalizacaoPortaria)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("PSV_NATURALIZACAO_PORTARIA");
            entity.Property(e => e.PsvNit)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("PSV_NIT");
            // Fixed at 50 characters, so names are padded to that width on storage. A name longer
            // than 50 characters does not fit the column.
            entity.Property(e => e.PsvNome)
                .HasMaxLength(50)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_NOME");
            // Variable-length, so unlike PsvNome above, values here come back without padding.
            entity.Property(e => e.PsvNomeMae)
                .HasMaxLength(40)
                .IsUnicode(false)
                .HasColumnName("PSV_NOME_MAE");
            entity.Property(e => e.PsvNomePai)
                .HasMaxLength(40)
                .IsUnicode(false)
                .HasColumnName("PSV_NOME_PAI");
            entity.Property(e => e.PsvNomeSocial)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("psv_nome_social");
            entity.Property(e => e.PsvNumPassaporte)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("psv_num_passaporte");
            // The text store type is used here instead of a bounded varchar, and this mapping sets
            // no length limit for it.
            entity.Property(e => e.PsvObs)
                .HasColumnType("text")
                .HasColumnName("PSV_OBS");
            entity.Property(e => e.PsvObsCad)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("PSV_OBS_CAD");
            entity.Property(e => e.PsvOcup)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("psv_ocup");
            entity.Property(e => e.PsvPais)
                .HasMaxLength(4)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psv_pais");
            entity.Property(e => e.PsvPaisEmissorPassaporte)
                .HasMaxLength(4)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psv_pais_emissor_passaporte");
            entity.Property(e => e.PsvPaisNasc)
                .HasMaxLength(4)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psv_pais_nasc");
            entity.Property(e => e.PsvPerfilConsult)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("PSV_PERFIL_CONSULT");
            entity.Property(e => e.PsvPerfilConsultFilaDest).HasColumnName("PSV_PERFIL_CONSULT_FILA_DEST");
            // Wide variable-length column with the same 2000-character limit as the photo address
            // column above.
            entity.Property(e => e.PsvPerfilOrdemConsult)
                .HasMaxLength(2000)
                .IsUnicode(false)
                .HasColumnName("PSV_PERFIL_ORDEM_CONSULT");
            entity.Property(e => e.PsvPgAgencia)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("PSV_PG_AGENCIA");
            entity.Property(e => e.PsvPgBanco)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("PSV_PG_BANCO");
            entity.Property(e => e.PsvPgConta)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("PSV_PG_CONTA");
            entity.Property(e => e.PsvPisPasep)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("PSV_PIS_PASEP");
            entity.Property(e => e.PsvPosProf)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("PSV_POS_PROF");
            // This column and PSV_PSV_COD_FILA hold codes of other Psv rows. The self-referencing
            // relationships at the end use them as foreign keys.
            entity.Property(e => e.PsvPreceptorPsvCod).HasColumnName("psv_preceptor_psv_cod");
            entity.Property(e => e.PsvPsvCodDest).HasColumnName("psv_psv_cod_dest");
            entity.Property(e => e.PsvPsvCodFila).HasColumnName("PSV_PSV_COD_FILA");
            entity.Property(e => e.PsvPsvResp).HasColumnName("PSV_PSV_RESP");
            entity.Property(e => e.PsvQtNorm).HasColumnName("PSV_QT_NORM");
            entity.Property(e => e.PsvQtPrio).HasColumnName("PSV_QT_PRIO");
            entity.Property(e => e.PsvRacCod)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_RAC_COD");
            entity.Property(e => e.PsvRegistroFuncional)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("psv_registro_funcional");
            entity.Property(e => e.PsvRg)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("PSV_RG");
            entity.Property(e => e.PsvRgComplemento)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("psv_rg_complemento");
            entity.Property(e => e.PsvRgEmissao)
                .HasColumnType("datetime")
                .HasColumnName("PSV_RG_EMISSAO");
            entity.Property(e => e.PsvRgOrg)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_RG_ORG");
            entity.Property(e => e.PsvRgUf)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_RG_UF");
            entity.Property(e => e.PsvSEtniaCod)
                .HasMaxLength(4)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psv_s_etnia_cod");
            entity.Property(e => e.PsvSexo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_SEXO");
            entity.Property(e => e.PsvSobSupervisao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("psv_sob_supervisao");
            entity.Property(e => e.PsvStrCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_STR_COD");
            entity.Property(e => e.PsvSupervisor).HasColumnName("psv_supervisor");
            entity.Property(e => e.PsvSurpervisor).HasColumnName("psv_surpervisor");
            entity.Property(e => e.PsvSusCnpj)
                .HasMaxLength(16)
                .IsUnicode(false)
                .HasColumnName("PSV_SUS_CNPJ");
            entity.Property(e => e.PsvSusIndReceb)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_SUS_IND_RECEB");
            entity.Property(e => e.PsvSusNivelSupSa04z)
                .HasMaxLength(14)
                .IsUnicode(false)
                .HasColumnName("PSV_SUS_NIVEL_SUP_SA04Z");
            entity.Property(e => e.PsvSusVinculo)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_SUS_VINCULO");
            entity.Property(e => e.PsvTipo)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_TIPO");
            entity.Property(e => e.PsvTipoNacionalidade)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("psv_tipo_nacionalidade");
            entity.Property(e => e.PsvTituloEleitor)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("PSV_TITULO_ELEITOR");
            entity.Property(e => e.PsvTituloEleitorSecao)
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("PSV_TITULO_ELEITOR_SECAO");
            entity.Property(e => e.PsvTituloEleitorZona)
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("PSV_TITULO_ELEITOR_ZONA");
            entity.Property(e => e.PsvTolifeForward).HasColumnName("psv_tolife_forward");
            entity.Property(e => e.PsvTrat)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_TRAT");
            entity.Property(e => e.PsvUf)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_UF");
            entity.Property(e => e.PsvUnimed7lCod)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("psv_unimed7l_cod");
            entity.Property(e => e.PsvUnimedbhCod)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("PSV_UNIMEDBH_COD");
            entity.Property(e => e.PsvUtc)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("psv_utc");
            entity.Property(e => e.PsvUuidMaida)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("psv_uuid_maida");
            entity.Property(e => e.PsvVinCCod)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_VIN_C_COD");
            entity.Property(e => e.PsvVinSCod)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_VIN_S_COD");
            entity.Property(e => e.PsvVinTCod)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_VIN_T_COD");
            entity.Property(e => e.PsvVinc)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("PSV_VINC");

            // Links Psv to the entity behind PsvImgCodAssinatNavigation. WithMany names the
            // inverse collection, so when both sides are tracked, Entity Framework fills each side
            // from the other. HasConstraintName only names the foreign-key constraint.
            entity.HasOne(d => d.PsvImgCodAssinatNavigation).WithMany(p => p.PsvPsvImgCodAssinatNavigations)
                .HasForeignKey(d => d.PsvImgCodAssinat)
                .HasConstraintName("psv_img_fk2");

            // A second relationship to the same principal type, with its own foreign key and
            // inverse collection. Both relationships must name their navigations explicitly,
            // because Entity Framework cannot pair two relationships between the same types by
            // convention.
            entity.HasOne(d => d.PsvImgCodFotoNavigation).WithMany(p => p.PsvPsvImgCodFotoNavigations)
                .HasForeignKey(d => d.PsvImgCodFoto)
                .HasConstraintName("psv_img_fk");

            // Self-reference: one Psv row points to another through PsvPreceptorPsvCod, and the
            // Inverse collection lists the rows that point back to it. No delete behavior is
            // configured, so Entity Framework's default for this relationship applies when a
            // referenced row is deleted.
            entity.HasOne(d => d.PsvPreceptorPsvCodNavigation).WithMany(p => p.InversePsvPreceptorPsvCodNavigation)
                .HasForeignKey(d => d.PsvPreceptorPsvCod)
                .HasConstraintName("psv_precep_psv_fk");

            // A second self-reference on the same table, kept separate from the preceptor link by
            // its own foreign key and inverse collection.
            entity.HasOne(d => d.PsvPsvCodFilaNavigation).WithMany(p => p.InversePsvPsvCodFilaNavigation)
                .HasForeignKey(d => d.PsvPsvCodFila)
                .HasConstraintName("psv_psv_fila_fk");

            // PsvStrCod is a fixed-length three-character column. The principal key of the entity
            // behind PsvStrCodNavigation must have a matching type for Entity Framework to accept
            // it as the foreign key.
            entity.HasOne(d => d.PsvStrCodNavigation).WithMany(p => p.Psvs)
                .HasForeignKey(d => d.PsvStrCod)
                .HasConstraintName("psv_str_cod_fk");

            // Composite foreign key. The anonymous type's order, PsvFilaSmkTipo first and
            // PsvFilaSmkCod second, is matched position by position against Smk's key, so swapping
            // them pairs each column with the wrong key part. Entity Framework treats the row as
            // related to an Smk only when both parts are non-null.
            entity.HasOne(d => d.Smk).WithMany(p => p.Psvs)
                .HasForeignKey(d => new { d.PsvFilaSmkTipo, d.PsvFilaSmkCod })
                .HasConstraintName("psv_fila_smk_fk");
        });
    }
}
