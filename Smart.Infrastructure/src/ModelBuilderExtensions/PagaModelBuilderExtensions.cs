/*
 * Maps Paga onto table PAGA as a keyless entity with sixty-three explicitly named columns, all
 * prefixed PAGA_. ConfigurePaga calls Configure with a fixed string. Configure adds the table, the
 * missing key and each property-to-column binding to the ModelBuilder it receives, so it takes
 * effect only if called while that model is built. Each column is bound independently, so adding,
 * removing or reordering lines changes nothing but the affected mapping.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class PagaModelBuilderExtensions
{
    /// <summary>
    /// Expression-bodied wrapper, so callers can write modelBuilder.ConfigurePaga() without
    /// supplying the string.
    /// </summary>
    public static void ConfigurePaga(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    /// <summary>
    /// Every class in this namespace declares an extension named Configure with the same
    /// parameters. With more than one of them in scope, calling it in extension form is ambiguous,
    /// so use the named wrapper or call it through the class name.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        // Entity<Paga> adds to any configuration of Paga already on the builder. Settings made
        // here replace earlier ones for the same property.
        modelBuilder.Entity<Paga>(entity =>
        {
            // Without a key, Paga rows are untracked, and two identical rows come back as two
            // objects. SaveChanges cannot insert, update or delete them.
            entity.HasNoKey();
            // Column types are not given, so the provider infers each from its property's CLR
            // type. A database column whose type does not match fails when the value is read.
            entity.Property(e => e.PagaPcs).HasColumnName("PAGA_PCS");
            entity.Property(e => e.PagaFpa).HasColumnName("PAGA_FPA");
            entity.Property(e => e.PagaStrCod).HasColumnName("PAGA_STR_COD");
            entity.Property(e => e.PagaLocCod).HasColumnName("PAGA_LOC_COD");
            entity.Property(e => e.PagaUsrLogin).HasColumnName("PAGA_USR_LOGIN");
            entity.Property(e => e.PagaDthrReg).HasColumnName("PAGA_DTHR_REG");
            entity.Property(e => e.PagaIndStatus).HasColumnName("PAGA_IND_STATUS");
            entity.Property(e => e.PagaUsrLoginReg).HasColumnName("PAGA_USR_LOGIN_REG");
            entity.Property(e => e.PagaPriorPlano).HasColumnName("PAGA_PRIOR_PLANO");
            entity.Property(e => e.PagaEquipe).HasColumnName("PAGA_EQUIPE");
            entity.Property(e => e.PagaLeito).HasColumnName("PAGA_LEITO");
            // The COR_IDENT_PULSEIRA column and its three APAGADA variants are four separate
            // columns, each with its own property.
            entity.Property(e => e.PagaCorIdentPulseira).HasColumnName("PAGA_COR_IDENT_PULSEIRA");
            entity.Property(e => e.PagaCorIdentPulseiraApagada).HasColumnName("PAGA_COR_IDENT_PULSEIRA_APAGADA");
            entity.Property(e => e.PagaCorIdentPulseiraApagadaUsrReg).HasColumnName("PAGA_COR_IDENT_PULSEIRA_APAGADA_USR_REG");
            entity.Property(e => e.PagaCorIdentPulseiraApagadaDthrReg).HasColumnName("PAGA_COR_IDENT_PULSEIRA_APAGADA_DTHR_REG");
            entity.Property(e => e.PagaCuidadosConCod).HasColumnName("PAGA_CUIDADOS_CON_COD");
            // The PAGA_END_ group repeats the STR_COD, LOC_COD, USR_LOGIN, USR_LOGIN_REG and
            // DTHR_REG columns above under an END_ infix. Each is mapped to its own property and
            // is not copied from its counterpart.
            entity.Property(e => e.PagaEndMotivo).HasColumnName("PAGA_END_MOTIVO");
            entity.Property(e => e.PagaEndDthr).HasColumnName("PAGA_END_DTHR");
            entity.Property(e => e.PagaEndStrCod).HasColumnName("PAGA_END_STR_COD");
            entity.Property(e => e.PagaEndLocCod).HasColumnName("PAGA_END_LOC_COD");
            entity.Property(e => e.PagaEndUsrLogin).HasColumnName("PAGA_END_USR_LOGIN");
            entity.Property(e => e.PagaEndUsrLoginReg).HasColumnName("PAGA_END_USR_LOGIN_REG");
            entity.Property(e => e.PagaEndDthrReg).HasColumnName("PAGA_END_DTHR_REG");
            // A misspelled column string is not detected when the model is built. It fails only
            // when a query runs and the server rejects the column.
            entity.Property(e => e.PagaModeloImpr).HasColumnName("PAGA_MODELO_IMPR");
            entity.Property(e => e.PagaDataChegada).HasColumnName("PAGA_DATA_CHEGADA");
            entity.Property(e => e.PagaNumCid).HasColumnName("PAGA_NUM_CID");
            entity.Property(e => e.PagaStatusPulseira).HasColumnName("PAGA_STATUS_PULSEIRA");
            // The PULSEIRA_VERMELHA columns are spread over several lines: motive, observation,
            // user and timestamp columns. Each one is a plain scalar binding.
            entity.Property(e => e.PagaMotivoPulseiraVermelha).HasColumnName("PAGA_MOTIVO_PULSEIRA_VERMELHA");
            entity.Property(e => e.PagaMotivoMudouPulseiraVermelha).HasColumnName("PAGA_MOTIVO_MUDOU_PULSEIRA_VERMELHA");
            entity.Property(e => e.PagaMotivoMudouPulseiraVermelhaObs).HasColumnName("PAGA_MOTIVO_MUDOU_PULSEIRA_VERMELHA_OBS");
            entity.Property(e => e.PagaPulseiraVermelhaUsrReg).HasColumnName("PAGA_PULSEIRA_VERMELHA_USR_REG");
            entity.Property(e => e.PagaPulseiraVermelhaDthrReg).HasColumnName("PAGA_PULSEIRA_VERMELHA_DTHR_REG");
            entity.Property(e => e.PagaDthrSugestaoAlta).HasColumnName("PAGA_DTHR_SUGESTAO_ALTA");
            entity.Property(e => e.PagaAposEvidenciaUsrLogin).HasColumnName("PAGA_APOS_EVIDENCIA_USR_LOGIN");
            entity.Property(e => e.PagaAposEvidenciaDthrReg).HasColumnName("PAGA_APOS_EVIDENCIA_DTHR_REG");
            entity.Property(e => e.PagaPulseiraVermelhaUsrLogin).HasColumnName("PAGA_PULSEIRA_VERMELHA_USR_LOGIN");
            entity.Property(e => e.PagaPulseiraVermelhaDthrUp).HasColumnName("PAGA_PULSEIRA_VERMELHA_DTHR_UP");
            // The PULSEIRA_AMARELADA group has the same USR_LOGIN, DTHR_REG and DTHR_UP layout as
            // the groups around it. Keep the suffix on each string in line with the matching
            // property.
            entity.Property(e => e.PagaPulseiraAmareladaUsrLogin).HasColumnName("PAGA_PULSEIRA_AMARELADA_USR_LOGIN");
            entity.Property(e => e.PagaPulseiraAmareladaDthrReg).HasColumnName("PAGA_PULSEIRA_AMARELADA_DTHR_REG");
            entity.Property(e => e.PagaPulseiraAmareladaDthrUp).HasColumnName("PAGA_PULSEIRA_AMARELADA_DTHR_UP");
            // The ULTIMOS24H column names contain the digits and a lower-case-free H. The property
            // names write it as Ultimos24h, which is fine because only the string decides the
            // column.
            entity.Property(e => e.PagaIndUltimos24hUsrLogin).HasColumnName("PAGA_IND_ULTIMOS24H_USR_LOGIN");
            entity.Property(e => e.PagaIndUltimos24hDthrReg).HasColumnName("PAGA_IND_ULTIMOS24H_DTHR_REG");
            entity.Property(e => e.PagaIndUltimos24hDthrLog).HasColumnName("PAGA_IND_ULTIMOS24H_DTHR_LOG");
            entity.Property(e => e.PagaObsUltimos24h).HasColumnName("PAGA_OBS_ULTIMOS24H");
            entity.Property(e => e.PagaObsUltimos24hUsrLogin).HasColumnName("PAGA_OBS_ULTIMOS24H_USR_LOGIN");
            entity.Property(e => e.PagaObsUltimos24hDthrReg).HasColumnName("PAGA_OBS_ULTIMOS24H_DTHR_REG");
            entity.Property(e => e.PagaObsUltimos24hDthrUp).HasColumnName("PAGA_OBS_ULTIMOS24H_DTHR_UP");
            // PAGA_IND_SOLIC_FEITA has three companion columns for user and timestamps, each bound
            // separately.
            entity.Property(e => e.PagaIndSolicFeita).HasColumnName("PAGA_IND_SOLIC_FEITA");
            entity.Property(e => e.PagaIndSolicFeitaUsrLogin).HasColumnName("PAGA_IND_SOLIC_FEITA_USR_LOGIN");
            entity.Property(e => e.PagaIndSolicFeitaDthrReg).HasColumnName("PAGA_IND_SOLIC_FEITA_DTHR_REG");
            entity.Property(e => e.PagaIndSolicFeitaDthrUp).HasColumnName("PAGA_IND_SOLIC_FEITA_DTHR_UP");
            // The SAIDA and RECEB timestamps here and their _ANTIGO counterparts below are
            // distinct columns. Nothing in this mapping relates them.
            entity.Property(e => e.PagaDthrSaidaEquipe).HasColumnName("PAGA_DTHR_SAIDA_EQUIPE");
            entity.Property(e => e.PagaDthrRecebEquipe).HasColumnName("PAGA_DTHR_RECEB_EQUIPE");
            entity.Property(e => e.PagaEndObservacao).HasColumnName("PAGA_END_OBSERVACAO");
            entity.Property(e => e.PagaDthrSaidaAntigo).HasColumnName("PAGA_DTHR_SAIDA_ANTIGO");
            entity.Property(e => e.PagaDthrRecebAntigo).HasColumnName("PAGA_DTHR_RECEB_ANTIGO");
            entity.Property(e => e.PagaDthrFimAntigo).HasColumnName("PAGA_DTHR_FIM_ANTIGO");
            entity.Property(e => e.PagaEquipeAnteriorAntigo).HasColumnName("PAGA_EQUIPE_ANTERIOR_ANTIGO");
            // This is the longest column name in the mapping. It is passed through verbatim, so it
            // must match the database exactly.
            entity.Property(e => e.PagaDthrUltimaAdicaoEquipeResp).HasColumnName("PAGA_DTHR_ULTIMA_ADICAO_EQUIPE_RESP");
            entity.Property(e => e.PagaApm).HasColumnName("PAGA_APM");
            // PAGA_DTHR and PAGA_NUM appear near the end, but their position has no effect on the
            // model.
            entity.Property(e => e.PagaDthr).HasColumnName("PAGA_DTHR");
            entity.Property(e => e.PagaNum).HasColumnName("PAGA_NUM");
            entity.Property(e => e.PagaDthrCasoNecessite).HasColumnName("PAGA_DTHR_CASO_NECESSITE");

            // Without ToTable, EF Core would name the table after the entity or DbSet by
            // convention. This binds it explicitly to PAGA.
            entity.ToTable("PAGA");
        });
    }
}
