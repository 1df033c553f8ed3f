/*
 * Maps the Ism entity onto the ISM table for Entity Framework Core: a three-part primary key, five
 * named secondary indexes, and an explicit column name plus length, fixed-length flag, Unicode
 * flag or SQL type for the mapped properties. Both ConfigureIsm overloads only forward to
 * Configure; the parameterless one supplies the string "image". Configure does all the work inside
 * one Entity<Ism> builder callback. It has to be called on the ModelBuilder while the model is
 * being built, so that the mapping is part of the finished model.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class IsmModelBuilderExtensions
{
    /// <summary>
    /// Parameterless entry point, equivalent to calling Configure(modelBuilder, "image").
    /// </summary>
    public static void ConfigureIsm(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Lets the caller choose the tipoBinario string instead of "image"; otherwise it behaves
    /// exactly like the parameterless overload.
    /// </summary>
    public static void ConfigureIsm(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Configure is public and an extension method, so it can be called directly. Entity&lt;Ism&gt;
    /// returns the builder for the entity type already in the model, so calling Configure twice on
    /// one builder reconfigures the same Ism entity rather than adding a second one.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Ism>(entity =>
        {
            // The key order is IsmSmaSerie, IsmSmaNum, IsmSeq, and a row is identified only by all
            // three together. For example, (A, 10, 1) and (A, 10, 2) are distinct rows. ism_pk
            // becomes the constraint name in the database.
            entity.HasKey(e => new { e.IsmSmaSerie, e.IsmSmaNum, e.IsmSeq })
                .HasName("ism_pk");

            entity.ToTable("ISM");

            // The string argument is the database index name. Because of the column order, lookups
            // on IsmCopSerie alone, or on IsmCopSerie plus IsmCopNum, can use this index, but
            // lookups on IsmIcpSeq alone cannot.
            entity.HasIndex(e => new { e.IsmCopSerie, e.IsmCopNum, e.IsmIcpSeq }, "ism_cop_idx");

            // This line and the two after it add single-column indexes on IsmDataAplicacao,
            // IsmDthrReserva and IsmLipId, each with its own explicit name.
            entity.HasIndex(e => e.IsmDataAplicacao, "ism_dt_aplic_idx");

            entity.HasIndex(e => e.IsmDthrReserva, "ism_dthr_reserva_idx");

            entity.HasIndex(e => e.IsmLipId, "ism_lip_idx");

            // IsmMatCod comes first, so queries filtering by IsmMatCod, with or without IsmStatus,
            // can seek on ism_mat_idx, while filtering on IsmStatus alone cannot.
            entity.HasIndex(e => new { e.IsmMatCod, e.IsmStatus }, "ism_mat_idx");

            entity.Property(e => e.IsmSmaSerie).HasColumnName("ISM_SMA_SERIE");
            entity.Property(e => e.IsmSmaNum).HasColumnName("ISM_SMA_NUM");
            entity.Property(e => e.IsmSeq).HasColumnName("ISM_SEQ");
            // HasMaxLength(1) combined with IsFixedLength and IsUnicode(false) gives a
            // fixed-width, non-Unicode char(1) column rather than a variable Unicode one. The same
            // trio is reused below for every short fixed-length code or flag column.
            entity.Property(e => e.IsmAbertaGerouOs)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ISM_ABERTA_GEROU_OS");
            // Fixed-length columns are padded. Storing "AB" in this five-character column reads
            // back as "AB" followed by three spaces.
            entity.Property(e => e.IsmBviCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ISM_BVI_COD");
            // Without IsFixedLength this column is variable length, so values of up to 200
            // characters are stored without padding, and a longer string does not fit the column.
            entity.Property(e => e.IsmCodBarra)
                .HasMaxLength(200)
                .IsUnicode(false)
                .HasColumnName("ISM_COD_BARRA");
            entity.Property(e => e.IsmCodBarraSeparado)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("ISM_COD_BARRA_SEPARADO");
            entity.Property(e => e.IsmContaDestino)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ISM_CONTA_DESTINO");
            entity.Property(e => e.IsmCopNum).HasColumnName("ISM_COP_NUM");
            entity.Property(e => e.IsmCopSerie).HasColumnName("ISM_COP_SERIE");
            // The datetime type is set explicitly on every date property, so the provider's
            // default type for DateTime is not used for these columns.
            entity.Property(e => e.IsmDataAplicacao)
                .HasColumnType("datetime")
                .HasColumnName("ISM_DATA_APLICACAO");
            entity.Property(e => e.IsmDevolMmaNum).HasColumnName("ISM_DEVOL_MMA_NUM");
            entity.Property(e => e.IsmDevolMmaSerie).HasColumnName("ISM_DEVOL_MMA_SERIE");
            entity.Property(e => e.IsmDtPrev)
                .HasColumnType("datetime")
                .HasColumnName("ISM_DT_PREV");
            entity.Property(e => e.IsmDthrAgenda)
                .HasColumnType("datetime")
                .HasColumnName("ISM_DTHR_AGENDA");
            entity.Property(e => e.IsmDthrPend)
                .HasColumnType("datetime")
                .HasColumnName("ISM_DTHR_PEND");
            entity.Property(e => e.IsmDthrReserva)
                .HasColumnType("datetime")
                .HasColumnName("ISM_DTHR_RESERVA");
            // text is a large-object type with no length set here. That distinguishes IsmFalhaOs
            // from the 255-character observation columns further down.
            entity.Property(e => e.IsmFalhaOs)
                .HasColumnType("text")
                .HasColumnName("ISM_FALHA_OS");
            entity.Property(e => e.IsmGcpCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ISM_GCP_COD");
            entity.Property(e => e.IsmIcpSeq).HasColumnName("ISM_ICP_SEQ");
            entity.Property(e => e.IsmIndAgenda)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ISM_IND_AGENDA");
            entity.Property(e => e.IsmIndAplicDireta)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ISM_IND_APLIC_DIRETA");
            entity.Property(e => e.IsmIndAplicRep)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ISM_IND_APLIC_REP");
            entity.Property(e => e.IsmIndEstoquePrt)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ISM_IND_ESTOQUE_PRT");
            entity.Property(e => e.IsmIndSeparado)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ISM_IND_SEPARADO");
            // Properties given only a column name, such as this one, take their SQL type and
            // nullability from the CLR property type by EF Core convention.
            entity.Property(e => e.IsmIsmSeqFatConsig).HasColumnName("ISM_ISM_SEQ_FAT_CONSIG");
            entity.Property(e => e.IsmIvtId).HasColumnName("ISM_IVT_ID");
            entity.Property(e => e.IsmJustifLanc)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("ISM_JUSTIF_LANC");
            entity.Property(e => e.IsmKmtCod).HasColumnName("ISM_KMT_COD");
            // numeric(6, 0) holds whole numbers of up to six digits, so 999999 is the largest
            // magnitude that fits and no fractional digits are kept.
            entity.Property(e => e.IsmKmtNum)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("ISM_KMT_NUM");
            entity.Property(e => e.IsmLipId).HasColumnName("ISM_LIP_ID");
            entity.Property(e => e.IsmLotNum)
                .HasMaxLength(20)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ISM_LOT_NUM");
            entity.Property(e => e.IsmMatCod).HasColumnName("ISM_MAT_COD");
            entity.Property(e => e.IsmMatDescExtra)
                .HasMaxLength(60)
                .IsUnicode(false)
                .HasColumnName("ISM_MAT_DESC_EXTRA");
            // numeric(3, 0) allows whole numbers up to 999 in magnitude.
            entity.Property(e => e.IsmMcoCod)
                .HasColumnType("numeric(3, 0)")
                .HasColumnName("ISM_MCO_COD");
            entity.Property(e => e.IsmNaoAtendeMotCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ISM_NAO_ATENDE_MOT_COD");
            entity.Property(e => e.IsmNaoAtendeMotTipo)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ISM_NAO_ATENDE_MOT_TIPO");
            entity.Property(e => e.IsmNaoAtendeObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("ISM_NAO_ATENDE_OBS");
            entity.Property(e => e.IsmObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("ISM_OBS");
            entity.Property(e => e.IsmObsPend)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("ISM_OBS_PEND");
            entity.Property(e => e.IsmOrigemFechamento)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ISM_ORIGEM_FECHAMENTO");
            entity.Property(e => e.IsmPaiSeq).HasColumnName("ISM_PAI_SEQ");
            entity.Property(e => e.IsmPriCod)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ISM_PRI_COD");
            entity.Property(e => e.IsmPscNum).HasColumnName("ISM_PSC_NUM");
            entity.Property(e => e.IsmQtAplic).HasColumnName("ISM_QT_APLIC");
            // numeric(20, 10) gives ten digits before and ten after the decimal point. For
            // example, 1234567890.0123456789 fits exactly, while 12345678901, with eleven integer
            // digits, overflows. All eight quantity columns below share this precision.
            entity.Property(e => e.IsmQtdeBaixa)
                .HasColumnType("numeric(20, 10)")
                .HasColumnName("ISM_QTDE_BAIXA");
            entity.Property(e => e.IsmQtdeCobra)
                .HasColumnType("numeric(20, 10)")
                .HasColumnName("ISM_QTDE_COBRA");
            entity.Property(e => e.IsmQtdeCompra)
                .HasColumnType("numeric(20, 10)")
                .HasColumnName("ISM_QTDE_COMPRA");
            entity.Property(e => e.IsmQtdeSeparado)
                .HasColumnType("numeric(20, 10)")
                .HasColumnName("ISM_QTDE_SEPARADO");
            entity.Property(e => e.IsmQtdeSolicExtra)
                .HasColumnType("numeric(20, 10)")
                .HasColumnName("ISM_QTDE_SOLIC_EXTRA");
            entity.Property(e => e.IsmQtdeSolicFrac)
                .HasColumnType("numeric(20, 10)")
                .HasColumnName("ISM_QTDE_SOLIC_FRAC");
            entity.Property(e => e.IsmQtdeSolicOriginal)
                .HasColumnType("numeric(20, 10)")
                .HasColumnName("ISM_QTDE_SOLIC_ORIGINAL");
            entity.Property(e => e.IsmQtdeSolicitada)
                .HasColumnType("numeric(20, 10)")
                .HasColumnName("ISM_QTDE_SOLICITADA");
            entity.Property(e => e.IsmSbaRep)
                .HasMaxLength(6)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ISM_SBA_REP");
            entity.Property(e => e.IsmSmaNumFatConsig).HasColumnName("ISM_SMA_NUM_FAT_CONSIG");
            entity.Property(e => e.IsmSmaSerieFatConsig).HasColumnName("ISM_SMA_SERIE_FAT_CONSIG");
            // IsmStatus is a single fixed character and is also the second column of ism_mat_idx.
            entity.Property(e => e.IsmStatus)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ISM_STATUS");
            entity.Property(e => e.IsmStrCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ISM_STR_COD");
            entity.Property(e => e.IsmUnmCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ISM_UNM_COD");
            entity.Property(e => e.IsmUsrLoginPend)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ISM_USR_LOGIN_PEND");
            // This column name is lower case, unlike its neighbours. It is passed as given, so on
            // a case-sensitive database it must match the table's actual column name exactly.
            entity.Property(e => e.IsmValFarmMtrId).HasColumnName("ism_val_farm_mtr_id");
        });
    }
}
