/*
 * Maps the Mma entity to the MMA table for Entity Framework Core, with a composite key, nine named
 * secondary indexes, and an explicit column name for each mapped property plus SQL type, length
 * and fixed-width or non-Unicode settings where needed. Both ConfigureMma overloads route into
 * Configure, and the parameterless one supplies "image" as the binary type string. The mapping
 * describes an existing schema, so the names written here are emitted verbatim in SQL and must
 * match the database exactly.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class MmaModelBuilderExtensions
{
    /// <summary>
    /// Parameterless entry point that forwards the fixed string "image" as tipoBinario, so it is
    /// equivalent to calling the other overload with that value.
    /// </summary>
    public static void ConfigureMma(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Overload for callers that pick the binary type string themselves; the argument is forwarded
    /// unchanged to Configure.
    /// </summary>
    public static void ConfigureMma(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// All Mma mapping rules live inside this single Entity&lt;Mma&gt; configuration callback.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Mma>(entity =>
        {
            // Rows are identified by the pair MmaSerie plus MmaNum, and mma_pk replaces EF Core's
            // generated constraint name. IsClustered(false) is a SQL Server setting that makes
            // this primary key nonclustered.
            entity.HasKey(e => new { e.MmaSerie, e.MmaNum }).HasName("mma_pk").IsClustered(false);

            entity.ToTable("MMA");

            // Column order inside each composite index matters because SQL Server seeks only on a
            // leading prefix. For example, mma_mat_idx (MmaMatCod, MmaDataMov) serves a lookup for
            // one material between two dates, while mma_data_idx (MmaDataMov, MmaMatCod) serves
            // searches that start from the date.
            entity.HasIndex(e => e.MmaCodBarra, "mma_cod_barra_idx");

            entity.HasIndex(e => new { e.MmaDataMov, e.MmaMatCod }, "mma_data_idx");

            entity.HasIndex(e => new { e.MmaDataAtual, e.MmaMatCod }, "mma_dt_atual_idx");

            entity.HasIndex(e => new { e.MmaEmpCod, e.MmaMatCod, e.MmaTipoOperacao, e.MmaDataMov }, "mma_emp_idx");

            entity.HasIndex(e => new { e.MmaIneFneCod, e.MmaIneNfeTipo, e.MmaIneNfeSerie, e.MmaIneNfeNum }, "mma_ine_idx");

            entity.HasIndex(e => new { e.MmaSmaSerie, e.MmaSmaNum, e.MmaIsmSeq }, "mma_ism_idx");

            entity.HasIndex(e => new { e.MmaMatCod, e.MmaLotNum, e.MmaDataMov }, "mma_lot_idx");

            entity.HasIndex(e => new { e.MmaMatCod, e.MmaDataAtual }, "mma_mat_a_idx");

            entity.HasIndex(e => new { e.MmaMatCod, e.MmaDataMov }, "mma_mat_idx");

            // Properties given no HasColumnType take their SQL type from the CLR type by EF Core
            // convention, so for these only the column name is pinned.
            entity.Property(e => e.MmaSerie).HasColumnName("MMA_SERIE");
            entity.Property(e => e.MmaNum).HasColumnName("MMA_NUM");
            // IsUnicode(false) maps the string to varchar instead of nvarchar, so this column is
            // varchar(200).
            entity.Property(e => e.MmaCodBarra).HasMaxLength(200).IsUnicode(false).HasColumnName("MMA_COD_BARRA");
            // IsFixedLength with IsUnicode(false) gives char(6), and SQL Server pads shorter
            // values with trailing spaces: a stored "12" reads back as "12" followed by four
            // spaces, which affects in-memory comparisons.
            entity.Property(e => e.MmaConsigFneCod).HasMaxLength(6).IsUnicode(false).IsFixedLength().HasColumnName("MMA_CONSIG_FNE_COD");
            entity.Property(e => e.MmaCopNumFatConsig).HasColumnName("MMA_COP_NUM_FAT_CONSIG");
            entity.Property(e => e.MmaCopSerieFatConsig).HasColumnName("MMA_COP_SERIE_FAT_CONSIG");
            // The datetime type stores roughly 3 ms precision and starts at year 1753, so saved
            // DateTime values lose finer precision and earlier dates are rejected.
            entity.Property(e => e.MmaDataAtual).HasColumnType("datetime").HasColumnName("MMA_DATA_ATUAL");
            entity.Property(e => e.MmaDataMov).HasColumnType("datetime").HasColumnName("MMA_DATA_MOV");
            entity.Property(e => e.MmaDoc).HasMaxLength(25).IsUnicode(false).HasColumnName("MMA_DOC");
            entity.Property(e => e.MmaDtEmprestPrev).HasColumnType("datetime").HasColumnName("MMA_DT_EMPREST_PREV");
            entity.Property(e => e.MmaDthrRecebido).HasColumnType("datetime").HasColumnName("MMA_DTHR_RECEBIDO");
            entity.Property(e => e.MmaEmpCod).HasColumnName("MMA_EMP_COD");
            // These two column names are lowercase, unlike most here, and must be kept as written
            // for case-sensitive collations.
            entity.Property(e => e.MmaEmprestMmaNum).HasColumnName("mma_emprest_mma_num");
            entity.Property(e => e.MmaEmprestMmaSerie).HasColumnName("mma_emprest_mma_serie");
            entity.Property(e => e.MmaGmmCod).HasMaxLength(3).IsUnicode(false).IsFixedLength().HasColumnName("MMA_GMM_COD");
            entity.Property(e => e.MmaGrSesId).HasColumnName("MMA_GR_SES_ID");
            entity.Property(e => e.MmaIcpSeqFatConsig).HasColumnName("MMA_ICP_SEQ_FAT_CONSIG");
            // A single-character fixed column becomes char(1).
            entity.Property(e => e.MmaIndAplicDireta).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("MMA_IND_APLIC_DIRETA");
            entity.Property(e => e.MmaIndAtivoFixo).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("MMA_IND_ATIVO_FIXO");
            entity.Property(e => e.MmaIndCancelada).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("MMA_IND_CANCELADA");
            entity.Property(e => e.MmaIndConsig).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("MMA_IND_CONSIG");
            entity.Property(e => e.MmaIndImpOpmConsig).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("MMA_IND_IMP_OPM_CONSIG");
            entity.Property(e => e.MmaIndRecebido).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("MMA_IND_RECEBIDO");
            entity.Property(e => e.MmaIndRomaneio).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("MMA_IND_ROMANEIO");
            entity.Property(e => e.MmaIneFneCod).HasMaxLength(6).IsUnicode(false).HasColumnName("MMA_INE_FNE_COD");
            entity.Property(e => e.MmaIneNfeNum).HasColumnName("MMA_INE_NFE_NUM");
            entity.Property(e => e.MmaIneNfeSerie).HasMaxLength(3).IsUnicode(false).HasColumnName("MMA_INE_NFE_SERIE");
            entity.Property(e => e.MmaIneNfeTipo).HasMaxLength(2).IsUnicode(false).HasColumnName("MMA_INE_NFE_TIPO");
            // numeric(3, 0) holds whole numbers from -999 to 999.
            entity.Property(e => e.MmaIneSeq).HasColumnType("numeric(3, 0)").HasColumnName("MMA_INE_SEQ");
            entity.Property(e => e.MmaIneSeqFatConsig).HasColumnName("MMA_INE_SEQ_FAT_CONSIG");
            entity.Property(e => e.MmaInfo).HasMaxLength(50).IsUnicode(false).HasColumnName("MMA_INFO");
            entity.Property(e => e.MmaIsmSeq).HasColumnName("MMA_ISM_SEQ");
            entity.Property(e => e.MmaLmaCod).HasMaxLength(5).IsUnicode(false).IsFixedLength().HasColumnName("mma_lma_cod");
            entity.Property(e => e.MmaLotNum).HasMaxLength(20).IsUnicode(false).IsFixedLength().HasColumnName("MMA_LOT_NUM");
            entity.Property(e => e.MmaMatCod).HasColumnName("MMA_MAT_COD");
            entity.Property(e => e.MmaMemCod).HasColumnName("MMA_MEM_COD");
            entity.Property(e => e.MmaObs).HasMaxLength(255).IsUnicode(false).HasColumnName("MMA_OBS");
            // numeric(14, 0) keeps no decimal places, so quantities are whole numbers of up to 14
            // digits.
            entity.Property(e => e.MmaQtd).HasColumnType("numeric(14, 0)").HasColumnName("MMA_QTD");
            entity.Property(e => e.MmaSbaCod).HasMaxLength(6).IsUnicode(false).IsFixedLength().HasColumnName("MMA_SBA_COD");
            entity.Property(e => e.MmaSbaTransf).HasMaxLength(6).IsUnicode(false).IsFixedLength().HasColumnName("MMA_SBA_TRANSF");
            // numeric(18, 2) allows 16 digits before the point and 2 after, so the largest value
            // is 9999999999999999.99.
            entity.Property(e => e.MmaSd).HasColumnType("numeric(18, 2)").HasColumnName("MMA_SD");
            entity.Property(e => e.MmaSdL).HasColumnType("numeric(18, 2)").HasColumnName("MMA_SD_L");
            entity.Property(e => e.MmaSmaNum).HasColumnName("MMA_SMA_NUM");
            entity.Property(e => e.MmaSmaSerie).HasColumnName("MMA_SMA_SERIE");
            entity.Property(e => e.MmaStrCod).HasMaxLength(3).IsUnicode(false).IsFixedLength().HasColumnName("MMA_STR_COD");
            entity.Property(e => e.MmaTipoEs).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("MMA_TIPO_ES");
            // numeric(2, 0) limits this factor to the range -99 to 99.
            entity.Property(e => e.MmaTipoEsFator).HasColumnType("numeric(2, 0)").HasColumnName("MMA_TIPO_ES_FATOR");
            entity.Property(e => e.MmaTipoOperacao).HasMaxLength(2).IsUnicode(false).IsFixedLength().HasColumnName("MMA_TIPO_OPERACAO");
            entity.Property(e => e.MmaTpdCod).HasMaxLength(3).IsUnicode(false).IsFixedLength().HasColumnName("MMA_TPD_COD");
            entity.Property(e => e.MmaUsrLogin).HasMaxLength(10).IsUnicode(false).IsFixedLength().HasColumnName("MMA_USR_LOGIN");
            entity.Property(e => e.MmaUsrLoginEntrega).HasMaxLength(10).IsUnicode(false).IsFixedLength().HasColumnName("MMA_USR_LOGIN_ENTREGA");
            entity.Property(e => e.MmaUsrLoginRecebido).HasMaxLength(10).IsUnicode(false).IsFixedLength().HasColumnName("MMA_USR_LOGIN_RECEBIDO");
            // numeric(20, 10) gives ten digits on each side of the point, so the largest value is
            // 9999999999.9999999999, and larger amounts cannot be stored.
            entity.Property(e => e.MmaVlrPm).HasColumnType("numeric(20, 10)").HasColumnName("MMA_VLR_PM");
            entity.Property(e => e.MmaValor).HasColumnType("numeric(20, 10)").HasColumnName("MMA_VALOR");
            entity.Property(e => e.MmaValorExterno).HasColumnType("numeric(20, 10)").HasColumnName("MMA_VALOR_EXTERNO");
            entity.Property(e => e.MmaValorOld).HasColumnType("numeric(20, 10)").HasColumnName("MMA_VALOR_OLD");
        });
    }
}
