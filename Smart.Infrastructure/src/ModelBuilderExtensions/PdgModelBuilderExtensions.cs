/*
 * Maps the Pdg entity onto the PDG table for Entity Framework Core. It sets a two-part primary
 * key, a one-to-many link to the entities in Dpds, explicit column names, SQL types, lengths and
 * insert defaults for most properties, and leaves a handful of properties out of the model. Both
 * ConfigurePdg overloads forward to Configure, which registers everything inside a single
 * modelBuilder.Entity<Pdg> callback, so it takes effect while the context's model is being built.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class PdgModelBuilderExtensions
{
    /// <summary>
    /// Same as the two-argument overload with "image" fixed as tipoBinario.
    /// </summary>
    public static void ConfigurePdg(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }
    public static void ConfigurePdg(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }
    /// <summary>
    /// Call this through ConfigurePdg or as PdgModelBuilderExtensions.Configure.
    /// PeoModelBuilderExtensions in the same namespace declares an extension Configure with the
    /// identical signature, so modelBuilder.Configure(...) in extension syntax is ambiguous
    /// wherever both classes are in scope.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Pdg>(entity =>
        {
            // The key is PdgPac then PdgNum, and its constraint is named pdg_pk. The foreign key
            // declared for Dpds below pairs its properties with this key by position, so the order
            // of these two members matters.
            entity.HasKey(e => new { e.PdgPac, e.PdgNum })
                .HasName("pdg_pk");
            // These properties only get a column name. Their SQL type, nullability and length come
            // from EF Core conventions for the CLR type of each property.
            entity.Property(e => e.PdgDta).HasColumnName("PDG_DTA");
            entity.Property(e => e.PdgHra).HasColumnName("PDG_HRA");
            entity.Property(e => e.PdgOrdNum).HasColumnName("PDG_ORD_NUM");
            entity.Property(e => e.PdgOrdInst).HasColumnName("PDG_ORD_INST");
            entity.Property(e => e.PdgPeriodicidade).HasColumnName("PDG_PERIODICIDADE");
            entity.Property(e => e.PdgDiasDuracao).HasColumnName("PDG_DIAS_DURACAO");
            entity.Property(e => e.PdgUnico).HasColumnName("PDG_UNICO");
            entity.Property(e => e.PdgCidCod).HasColumnName("PDG_CID_COD");
            entity.Property(e => e.PdgObsCid).HasColumnName("PDG_OBS_CID");
            entity.Property(e => e.PdgSetorCid).HasColumnName("PDG_SETOR_CID");
            entity.Property(e => e.MotAltaCid).HasColumnName("MOT_ALTA_CID");
            entity.Property(e => e.MotAltaCidExt).HasColumnName("MOT_ALTA_CID_EXT");
            entity.Property(e => e.PdgIndicador).HasColumnName("PDG_INDICADOR");
            entity.Property(e => e.PdgDthrInterrompido).HasColumnName("PDG_DTHR_INTERROMPIDO");
            entity.Property(e => e.PdgUsrInterrompido).HasColumnName("PDG_USR_INTERROMPIDO");
            entity.Property(e => e.PdgMotInterrompido).HasColumnName("PDG_MOT_INTERROMPIDO");
            entity.Property(e => e.PdgObsInterrompido).HasColumnName("PDG_OBS_INTERROMPIDO");
            entity.Property(e => e.PdgHrInc).HasColumnName("PDG_HR_INC");
            entity.Property(e => e.PdgHrAlt).HasColumnName("PDG_HR_ALT");
            entity.Property(e => e.PdgOrig).HasColumnName("PDG_ORIG");
            entity.Property(e => e.PdgAutorTp).HasColumnName("PDG_AUTOR_TP");

            // Calls on the entity builder are not order-dependent, so mapping to PDG after the
            // property calls has the same effect as mapping it first.
            entity.ToTable("PDG");
            // Each dependent in Dpds points back through (DpdPacReg, DpdPdgNum), matched
            // positionally to (PdgPac, PdgNum). Swapping the two would pair DpdPacReg with PdgNum.
            // WithOne() with no argument means the dependent has no navigation back to Pdg in this
            // relationship.
            entity.HasMany(e => e.Dpds).WithOne().HasForeignKey(d => new { d.DpdPacReg, d.DpdPdgNum });

            entity.Property(e => e.PdgPac).HasColumnName("PDG_PAC");

            entity.Property(e => e.PdgNum).HasColumnName("PDG_NUM");

            // Ignored properties get no column. EF never loads or saves them, so a value set on
            // one is gone once the entity is read again from the database.
            entity.Ignore(e => e.PdgAguardandoAprovacao);

            // numeric(6, 0) holds whole numbers of at most six digits, up to 999999 in magnitude.
            // A seven-digit value such as 1234567 does not fit the column.
            entity.Property(e => e.PdgApqCod)
                .HasColumnName("PDG_APQ_COD")
                .HasColumnType("numeric(6, 0)");

            entity.Property(e => e.PdgCdgNum).HasColumnName("PDG_CDG_NUM");

            entity.Property(e => e.PdgCdgSerie).HasColumnName("PDG_CDG_SERIE");

            // Non-Unicode plus fixed length 8 gives char(8) on SQL Server, which pads stored
            // values with trailing spaces. For example, "A01" reads back as "A01" followed by five
            // spaces, so compare in C# after trimming.
            entity.Property(e => e.PdgCid)
                .IsUnicode(false)
                .HasColumnName("PDG_CID")
                .HasMaxLength(8)
                .IsFixedLength();

            entity.Property(e => e.PdgDataDd).HasColumnName("pdg_data_dd");

            entity.Property(e => e.PdgDataMm).HasColumnName("pdg_data_mm");

            entity.Property(e => e.PdgDataYyyy).HasColumnName("pdg_data_yyyy");

            // SQL Server datetime keeps time in steps of .000, .003 and .007 seconds. A value
            // written as 12:00:00.001 is stored and read back as 12:00:00.000, so exact equality
            // with the in-memory DateTime can fail.
            entity.Property(e => e.PdgDelDthr)
                .HasColumnName("PDG_DEL_DTHR")
                .HasColumnType("datetime");

            // When PdgDelLogica is null, its CLR default, EF omits it from the INSERT and the
            // database supplies "N". Any explicit value, including an empty string, is sent as
            // given.
            entity.Property(e => e.PdgDelLogica)
                .IsUnicode(false)
                .HasDefaultValue("N")
                .IsFixedLength()
                .HasColumnName("PDG_DEL_LOGICA")
                .HasMaxLength(1);

            entity.Property(e => e.PdgDelMotivo)
                .IsUnicode(false)
                .HasColumnName("PDG_DEL_MOTIVO")
                .HasMaxLength(255);

            entity.Property(e => e.PdgDelUsrLogin)
                .IsUnicode(false)
                .HasColumnName("PDG_DEL_USR_LOGIN")
                .HasMaxLength(10)
                .IsFixedLength();

            entity.Property(e => e.PdgDescr)
                .IsUnicode(false)
                .HasColumnName("PDG_DESCR")
                .HasMaxLength(255);

            entity.Property(e => e.PdgDthrAlter)
                .HasColumnName("PDG_DTHR_ALTER")
                .HasColumnType("datetime");

            // Like PdgAguardandoAprovacao, this value has no column and does not survive a round
            // trip.
            entity.Ignore(e => e.PdgDthrAprovacao);

            entity.Property(e => e.PdgDthrDiag)
                .HasColumnName("PDG_DTHR_DIAG")
                .HasColumnType("datetime");

            entity.Property(e => e.PdgDthrFim)
                .HasColumnName("PDG_DTHR_FIM")
                .HasColumnType("datetime");

            entity.Property(e => e.PdgDthrIni)
                .HasColumnName("PDG_DTHR_INI")
                .HasColumnType("datetime");

            entity.Property(e => e.PdgDthrReg)
                .HasColumnName("PDG_DTHR_REG")
                .HasColumnType("datetime");

            entity.Property(e => e.PdgEscalaDoenca)
                .IsUnicode(false)
                .HasColumnName("PDG_ESCALA_DOENCA")
                .HasMaxLength(1)
                .IsFixedLength();

            entity.Property(e => e.PdgHsp).HasColumnName("PDG_HSP");

            entity.Property(e => e.PdgIndAss)
                .IsUnicode(false)
                .HasColumnName("PDG_IND_ASS")
                .HasMaxLength(1)
                .IsFixedLength();

            // Same default pattern as PdgDelLogica: a null PdgIndFat is inserted as "S".
            entity.Property(e => e.PdgIndFat)
                .IsUnicode(false)
                .HasDefaultValue("S")
                .IsFixedLength()
                .HasColumnName("PDG_IND_FAT")
                .HasMaxLength(1);

            entity.Property(e => e.PdgIndVerao)
                .IsUnicode(false)
                .HasColumnName("pdg_ind_verao")
                .HasMaxLength(1)
                .IsFixedLength();

            entity.Property(e => e.PdgIndicacao)
                .IsUnicode(false)
                .HasColumnName("pdg_indicacao")
                .HasMaxLength(1)
                .IsFixedLength();

            entity.Property(e => e.PdgJustifRetroativa)
                .IsUnicode(false)
                .HasColumnName("pdg_justif_retroativa")
                .HasMaxLength(255);

            entity.Property(e => e.PdgJustificativa)
                .IsUnicode(false)
                .HasColumnName("pdg_justificativa")
                .HasMaxLength(255);

            entity.Property(e => e.PdgMedFim).HasColumnName("PDG_MED_FIM");

            entity.Property(e => e.PdgMedIni).HasColumnName("PDG_MED_INI");

            // This has no IsFixedLength, unlike the neighbouring one-character flags, so it maps
            // to varchar(1). An empty string is stored as empty, not padded to one space.
            entity.Property(e => e.PdgNotificacaoEnviada)
                .IsUnicode(false)
                .HasColumnName("pdg_notificacao_enviada")
                .HasMaxLength(1);

            entity.Property(e => e.PdgObs)
                .IsUnicode(false)
                .HasColumnName("PDG_OBS")
                .HasMaxLength(255);

            entity.Property(e => e.PdgObsResolvido)
                .IsUnicode(false)
                .HasColumnName("PDG_OBS_RESOLVIDO")
                .HasMaxLength(100);

            // Only this property and the other pdg_-prefixed lower-case columns are named in lower
            // case. Column names are sent exactly as written here.
            entity.Property(e => e.PdgPacVersao).HasColumnName("pdg_pac_versao");

            entity.Property(e => e.PdgPdgNum).HasColumnName("PDG_PDG_NUM");

            entity.Property(e => e.PdgPermanente)
                .IsUnicode(false)
                .HasColumnName("pdg_permanente")
                .HasMaxLength(1)
                .IsFixedLength();

            entity.Property(e => e.PdgPri).HasColumnName("PDG_PRI");

            entity.Property(e => e.PdgPrincipal)
                .IsUnicode(false)
                .HasColumnName("PDG_PRINCIPAL")
                .HasMaxLength(1)
                .IsFixedLength();

            entity.Property(e => e.PdgProced)
                .IsUnicode(false)
                .HasColumnName("PDG_PROCED")
                .HasMaxLength(3)
                .IsFixedLength();

            entity.Property(e => e.PdgPsvCodAssistente).HasColumnName("PDG_PSV_COD_ASSISTENTE");

            entity.Property(e => e.PdgPsvCodReferidor).HasColumnName("PDG_PSV_COD_REFERIDOR");

            // The approval-related values ignored here and below exist only in memory; code
            // reading them after a query sees whatever the entity's constructor or initializers
            // leave.
            entity.Ignore(e => e.PdgPsvVersao);

            entity.Property(e => e.PdgQstCod)
                .HasColumnName("PDG_QST_COD")
                .HasColumnType("numeric(6, 0)");

            entity.Property(e => e.PdgRelAlta)
                .IsUnicode(false)
                .HasColumnName("pdg_rel_alta")
                .HasMaxLength(1)
                .IsFixedLength();

            entity.Property(e => e.PdgScoId).HasColumnName("PDG_SCO_ID");

            entity.Property(e => e.PdgStat)
                .IsUnicode(false)
                .HasColumnName("PDG_STAT")
                .HasMaxLength(1)
                .IsFixedLength();

            entity.Property(e => e.PdgTempoDoenca).HasColumnName("PDG_TEMPO_DOENCA");

            entity.Property(e => e.PdgTip)
                .IsUnicode(false)
                .HasColumnName("PDG_TIP")
                .HasMaxLength(1)
                .IsFixedLength();

            entity.Property(e => e.PdgTipoAcidente).HasColumnName("PDG_TIPO_ACIDENTE");

            entity.Property(e => e.PdgTipoDoenca)
                .IsUnicode(false)
                .HasColumnName("PDG_TIPO_DOENCA")
                .HasMaxLength(1)
                .IsFixedLength();

            entity.Ignore(e => e.PdgUsrAprovacao);

            entity.Property(e => e.PdgUsrLoginAlter)
                .IsUnicode(false)
                .HasColumnName("PDG_USR_LOGIN_ALTER")
                .HasMaxLength(10)
                .IsFixedLength();

            entity.Property(e => e.PdgUsrLoginReg)
                .IsUnicode(false)
                .HasColumnName("PDG_USR_LOGIN_REG")
                .HasMaxLength(10)
                .IsFixedLength();

            // Variable length of at most 15 characters, without padding.
            entity.Property(e => e.PdgUtc)
                .IsUnicode(false)
                .HasColumnName("pdg_utc")
                .HasMaxLength(15);

            // This and the next two UTC-related properties are unmapped, while PdgUtc above is
            // stored.
            entity.Ignore(entity => entity.PdgUtcAprovacao);

            entity.Ignore(entity => entity.PdgUtcIni);

            entity.Ignore(entity => entity.PdgUtcIso);
        });
    }
}
