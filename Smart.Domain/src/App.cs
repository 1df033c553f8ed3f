/*
 * Holds one App record as plain auto-properties with no validation or computed values, so every
 * field keeps whatever a caller assigns. Value-type fields without ? start at 0 or
 * DateTime.MinValue, and nullable ones start at null. The only object reference is
 * AppTapCodNavigation, which is stored apart from the AppTapCod string, so assigning one leaves
 * the other unchanged.
 */
using System;

namespace Smart.Domain.Entities
{
    public class App
    {
        public int AppId { get; set; }
        public int AppPacReg { get; set; }
        public int? AppHspNum { get; set; }
        public string? AppTipo { get; set; }
        public string? AppTapCod { get; set; }
        public string? AppPatCod { get; set; }
        public string? AppStatus { get; set; }
        public DateTime AppRegDthr { get; set; }
        public string? AppRegUsrLogin { get; set; }
        public string? AppObs { get; set; }
        public DateTime? AppAlterDthr { get; set; }
        public string? AppAlterUsrLogin { get; set; }
        public int? AppCapNum { get; set; }
        public short? AppOsmSerie { get; set; }
        public int? AppOsmNum { get; set; }
        public DateTime? AppDthrValid { get; set; }
        public decimal? AppQstCod { get; set; }
        public int? AppDscCod { get; set; }
        public short? AppAtrNum { get; set; }
        public string? AppOrigem { get; set; }
        public string? AppReacao { get; set; }
        public string? AppGravidade { get; set; }
        public string? AppConfirmacao { get; set; }
        /// <summary>
        /// The three parts are separate nullable ints, so a partial value such as only
        /// AppDataAlergiaMm being set can be stored. Nothing here rejects a value like 0 or 13 in
        /// any of them.
        /// </summary>
        public int? AppDataAlergiaDd { get; set; }
        public int? AppDataAlergiaMm { get; set; }
        public int? AppDataAlergiaYyyy { get; set; }
        public string? AppListaEmPdg { get; set; }
        public int? AppPacVersao { get; set; }
        public int? AppMtrId { get; set; }
        public string? AppDelMotivo { get; set; }
        public string? AppUtcIso { get; set; }
        public string? AppIndVerao { get; set; }
        public string? AppAlterUtcIso { get; set; }
        public string? AppAlterIndVerao { get; set; }
        public string? AppUtc { get; set; }
        public DateTime? AppInatDthr { get; set; }
        public string? AppInatUsrLogin { get; set; }

        public virtual Tap? AppTapCodNavigation { get; set; }
        /// <summary>
        /// AppTipoReg, AppChv, AppInativo and AppDesc are non-nullable strings with no initializer,
        /// so they hold null on a new instance until they are assigned.
        /// </summary>
        public string AppTipoReg { get; set; }
        public int? AppChvInt { get; set; }
        public string AppChv { get; set; }
        public string AppInativo { get; set; }
        public string AppDesc { get; set; }
        public int? CidCod { get; set; }
        public int? MedCod { get; set; }
    }
}
