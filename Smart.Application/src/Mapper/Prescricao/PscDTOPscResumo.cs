/*
 * Converts between the Psc entity and DTOPscResumo in both directions, copying properties by name
 * with no lookups and no shared state. ToEntity and ToDto each build a new object and return null
 * for null input, and the two list helpers wrap them with Select and never return null. The two
 * directions do not mirror each other: ToEntity swaps three nullable DTO values for fixed
 * defaults, and ToDto copies PscDhSuspenso while ToEntity does not, so a DTO-to-entity-to-DTO
 * round trip can change data.
 */
using Smart.Domain.Entities;
using Smart.Application.DTO.Prescricao;


namespace Smart.Application.Mapper.Prescricao
{
    /// <summary>
    /// The class is static and holds no state, so ToEntity and ToDto can be passed straight to
    /// Select as method groups, as the list helpers do.
    /// </summary>
    public static class PscDTOPscResumo
    {
        /// <summary>
        /// Any Psc property not assigned below, PscDhSuspenso among them, keeps whatever value a
        /// new Psc starts with, so the result does not carry every column that ToDto can report.
        /// </summary>
        public static Psc ToEntity(DTOPscResumo dto)
        {
            // A null DTO gives a null entity, not an exception, so callers, including
            // ToEntityList, can receive null.
            if (dto == null)
                return null;

            // Only PscAsc, PscDhini and PscMed get substitutes. For example, a DTO with all three
            // null yields PscAsc = 0, PscMed = 0 and PscDhini = DateTime.MinValue, and ToDto then
            // reports 0, 0 and MinValue, so those nulls cannot be told apart from real values
            // after a round trip. Every other property is assigned as is, nulls included.
            return new Psc
            {
                PscPac = dto.PscPac,
                PscHsp = dto.PscHsp,
                PscNum = dto.PscNum,

                PscAsc = dto.PscAsc ?? 0,
                PscApm = dto.PscApm,
                PscDhini = dto.PscDhini ?? DateTime.MinValue,
                PscMed = dto.PscMed ?? 0,

                PscDhat = dto.PscDhat,
                PscMed2 = dto.PscMed2,
                PscTip = dto.PscTip,
                PscDose = dto.PscDose,
                PscUso = dto.PscUso,

                PscVia = dto.PscVia,
                PscModo = dto.PscModo,
                PscStat = dto.PscStat,
                PscCod = dto.PscCod,
                PscQtd = dto.PscQtd,

                PscAdp = dto.PscAdp,
                PscApm2 = dto.PscApm2,
                PscUnid = dto.PscUnid,
                PscOrdem = dto.PscOrdem,
                PscDescr = dto.PscDescr,

                PscUnidqt = dto.PscUnidqt,
                PscDhini0 = dto.PscDhini0,
                PscTxt = dto.PscTxt,
                PscHorAplic = dto.PscHorAplic,
                PscTxtResumido = dto.PscTxtResumido,

                PscCalendario = dto.PscCalendario,
                PscBulDiluente = dto.PscBulDiluente,
                PscDiluenteQt = dto.PscDiluenteQt,
                PscQCidTipSistema = dto.PscQCidTipSistema,
                PscQCidCodSistema = dto.PscQCidCodSistema,

                PscQCiclos = dto.PscQCiclos,
                PscQDuracao = dto.PscQDuracao,
                PscQIntervalo = dto.PscQIntervalo,
                PscNumPai = dto.PscNumPai,
                PscDoseCalc = dto.PscDoseCalc,

                PscQCiclo = dto.PscQCiclo,
                PscIndSma = dto.PscIndSma,
                PscSmaSerie = dto.PscSmaSerie,
                PscSmaNum = dto.PscSmaNum,
                PscQCnvCod = dto.PscQCnvCod,

                PscNumManut = dto.PscNumManut,
                PscObs = dto.PscObs,
                PscJustifLanc = dto.PscJustifLanc,
                PscResCreat = dto.PscResCreat,
                PscQDia = dto.PscQDia,
                PscDiluenteUnid = dto.PscDiluenteUnid,

                PscQCidCod = dto.PscQCidCod,
                PscQEcog = dto.PscQEcog,
                PscQEstadio = dto.PscQEstadio,
                PscQIndEstadioProv = dto.PscQIndEstadioProv,
                PscQPsvAssist = dto.PscQPsvAssist,
                PscQQmodCod = dto.PscQQmodCod,
                PscQScoId = dto.PscQScoId,
                PscSupCorp = dto.PscSupCorp,

                PscIndProprio = dto.PscIndProprio,
                PscJustifLancUrg = dto.PscJustifLancUrg,
                PscInterMtrId = dto.PscInterMtrId,
                PscAlergMtrId = dto.PscAlergMtrId,
                PscDuplicMtrId = dto.PscDuplicMtrId,

                PscCodIntegraNexodata = dto.PscCodIntegraNexodata,
                PscDataInicioDd = dto.PscDataInicioDd,
                PscDataInicioMm = dto.PscDataInicioMm,
                PscDataInicioYyyy = dto.PscDataInicioYyyy,
                PscFormaFarmaceutica = dto.PscFormaFarmaceutica,
                PscJustifRetroativa = dto.PscJustifRetroativa,

                PscDurTrat = dto.PscDurTrat,
                PscIndUsoCont = dto.PscIndUsoCont,
                PscPrazoUso = dto.PscPrazoUso
            };
        }


        /// <summary>
        /// Copies entity values through with no defaulting, so whatever the entity holds, including
        /// the substitutes ToEntity may have written, reaches the DTO unchanged.
        /// </summary>
        public static DTOPscResumo ToDto(Psc entity)
        {
            // A null entity gives a null DTO, matching ToEntity, which lets ToDtoList keep null
            // elements as null entries.
            if (entity == null)
                return null;

            // The grouping matches ToEntity's, and PscDhSuspenso is the only property set here but
            // not there, so a new column has to be added to both initializers to survive a round
            // trip.
            return new DTOPscResumo
            {
                PscPac = entity.PscPac,
                PscHsp = entity.PscHsp,
                PscNum = entity.PscNum,

                PscAsc = entity.PscAsc,
                PscApm = entity.PscApm,
                PscDhini = entity.PscDhini,
                PscMed = entity.PscMed,

                PscDhat = entity.PscDhat,
                PscMed2 = entity.PscMed2,
                PscTip = entity.PscTip,
                PscDose = entity.PscDose,
                PscUso = entity.PscUso,

                PscVia = entity.PscVia,
                PscModo = entity.PscModo,
                PscStat = entity.PscStat,
                PscCod = entity.PscCod,
                PscQtd = entity.PscQtd,

                PscAdp = entity.PscAdp,
                PscApm2 = entity.PscApm2,
                PscUnid = entity.PscUnid,
                PscOrdem = entity.PscOrdem,
                PscDescr = entity.PscDescr,

                PscUnidqt = entity.PscUnidqt,
                PscDhini0 = entity.PscDhini0,
                PscTxt = entity.PscTxt,
                PscHorAplic = entity.PscHorAplic,
                PscTxtResumido = entity.PscTxtResumido,

                PscCalendario = entity.PscCalendario,
                PscBulDiluente = entity.PscBulDiluente,
                PscDiluenteQt = entity.PscDiluenteQt,
                PscQCidTipSistema = entity.PscQCidTipSistema,
                PscQCidCodSistema = entity.PscQCidCodSistema,

                PscQCiclos = entity.PscQCiclos,
                PscQDuracao = entity.PscQDuracao,
                PscQIntervalo = entity.PscQIntervalo,
                PscNumPai = entity.PscNumPai,
                PscDoseCalc = entity.PscDoseCalc,

                PscQCiclo = entity.PscQCiclo,
                PscIndSma = entity.PscIndSma,
                PscSmaSerie = entity.PscSmaSerie,
                PscSmaNum = entity.PscSmaNum,
                PscQCnvCod = entity.PscQCnvCod,

                PscNumManut = entity.PscNumManut,
                PscObs = entity.PscObs,
                PscJustifLanc = entity.PscJustifLanc,
                PscResCreat = entity.PscResCreat,
                PscQDia = entity.PscQDia,
                PscDiluenteUnid = entity.PscDiluenteUnid,

                PscQCidCod = entity.PscQCidCod,
                PscQEcog = entity.PscQEcog,
                PscQEstadio = entity.PscQEstadio,
                PscQIndEstadioProv = entity.PscQIndEstadioProv,
                PscQPsvAssist = entity.PscQPsvAssist,
                PscQQmodCod = entity.PscQQmodCod,
                PscQScoId = entity.PscQScoId,
                PscSupCorp = entity.PscSupCorp,

                PscIndProprio = entity.PscIndProprio,
                PscJustifLancUrg = entity.PscJustifLancUrg,
                PscInterMtrId = entity.PscInterMtrId,
                PscAlergMtrId = entity.PscAlergMtrId,
                PscDuplicMtrId = entity.PscDuplicMtrId,

                PscCodIntegraNexodata = entity.PscCodIntegraNexodata,
                PscDataInicioDd = entity.PscDataInicioDd,
                PscDataInicioMm = entity.PscDataInicioMm,
                PscDataInicioYyyy = entity.PscDataInicioYyyy,
                PscFormaFarmaceutica = entity.PscFormaFarmaceutica,
                PscJustifRetroativa = entity.PscJustifRetroativa,

                PscDhSuspenso = entity.PscDhSuspenso,
                PscDurTrat = entity.PscDurTrat,
                PscIndUsoCont = entity.PscIndUsoCont,
                PscPrazoUso = entity.PscPrazoUso
            };
        }

        /// <summary>
        /// The ?? fallback turns a null sequence into an empty list. ToList walks the input once,
        /// and each null DTO becomes a null entry, so [dto, null] gives [Psc, null] and the count
        /// and order match the input.
        /// </summary>
        public static List<Psc> ToEntityList(IEnumerable<DTOPscResumo> dtos)
            => dtos?.Select(ToEntity).ToList() ?? new List<Psc>();

        /// <summary>
        /// This follows the same rules in the other direction: a null input gives an empty list,
        /// and otherwise the result is a new list with one DTO per element, in order.
        /// </summary>
        public static List<DTOPscResumo> ToDtoList(IEnumerable<Psc> entities)
            => entities?.Select(ToDto).ToList() ?? new List<DTOPscResumo>();
    }
}
