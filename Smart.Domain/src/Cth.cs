/*
 * Holds one record as a flat set of auto-properties with no behavior, validation or computed
 * values, so any rule about these fields lives in the code that fills or reads the object. The
 * non-nullable value types start at zero or DateTime.MinValue on a new instance, and the nullable
 * ones start as null, so a reader can tell an unset optional field from a real zero.
 */
using System;
namespace Smart.Domain.Entities
{
    public class Cth
    {
        
        /// <summary>
        /// CthPacReg, CthHspNum and CthNum are the only integer properties here that cannot be
        /// null. Dlg declares DlgPacReg, DlgHspNum and DlgCthNum with the same int, short and int
        /// types, so values pass between the two classes without conversion.
        /// </summary>
        public int  CthPacReg { get; set; }
        public short  CthHspNum { get; set; }
        public int  CthNum { get; set; }
        public string  CthCnvCod { get; set; }
        /// <summary>
        /// These three DateTime properties are non-nullable, so an unassigned one reads as
        /// DateTime.MinValue rather than null. Nothing in the class checks that CthDthrFin comes
        /// after CthDthrIni.
        /// </summary>
        public DateTime  CthDthrIni { get; set; }
        public DateTime  CthDthrFin { get; set; }
        public DateTime  CthDthrCalc { get; set; }
        public string  CthStatus { get; set; }
        public short?  CthFatSerie { get; set; }
        public int?  CthFatNum { get; set; }
        /// <summary>
        /// These four values are double?, while later numeric fields such as CthSusFator and
        /// CthDescontoLinear are decimal?. Code that combines the two kinds needs an explicit cast
        /// and carries double rounding.
        /// </summary>
        public double?  CthValServ { get; set; }
        public double?  CthValMatmed { get; set; }
        public double?  CthValExtra { get; set; }
        public double?  CthValDep { get; set; }
        public string  CthCtleCnv { get; set; }
        public string  CthUsrLoginLib { get; set; }
        public DateTime?  CthDthrLib { get; set; }
        public string  CthObs { get; set; }
        public string  CthLibPag { get; set; }
        public DateTime?  CthLibPagDthr { get; set; }
        public string  CthLibPagUsrLogin { get; set; }
        public int?  CthContaBase { get; set; }
        /// <summary>
        /// CthLibPagSerie and CthLibPagNum are decimal?, whereas CthFatSerie and CthFatNum above
        /// are short? and int?, so comparing the two pairs needs a conversion.
        /// </summary>
        public decimal?  CthLibPagSerie { get; set; }
        public decimal?  CthLibPagNum { get; set; }
        public string  CthLibPagNflSerie { get; set; }
        public int?  CthLibPagNflNum { get; set; }
        public DateTime?  CthDthrAudit { get; set; }
        public string  CthUsrLoginAudit { get; set; }
        public string  CthClincCir { get; set; }
        public string  CthIndCtleCnvContador { get; set; }
        public string  CthAihCompet { get; set; }
        public decimal?  CthSusTotalPontos { get; set; }
        public decimal?  CthSusFator { get; set; }
        public decimal?  CthSusTotalPontosSadt { get; set; }
        public decimal?  CthSusFatorSadt { get; set; }
        public decimal?  CthSusPontosSpHosp { get; set; }
        public decimal?  CthSusPontosSadtHosp { get; set; }
        public string  CthMcnv { get; set; }
        public string  CthMotivoSaida { get; set; }
        public string  CthTipoAudit { get; set; }
        public string  CthPlanservRatEmpresa { get; set; }
        public string  CthPlanservRatNumero { get; set; }
        public int?  CthGmgCod { get; set; }
        public string  CthPacNome { get; set; }
        public decimal?  CthPercCustoFixo { get; set; }
        public decimal?  CthValorCustoTotal { get; set; }
        public int?  CthOrdemConta { get; set; }
        public int?  CthSubordemConta { get; set; }
        public string  CthNumSinistro { get; set; }
        public DateTime?  CthDthrQuebraAuto { get; set; }
        public string  CthIndContaCustos { get; set; }
        public string  CthHpEdlBase { get; set; }
        public string  CthIndDlgInterno { get; set; }
        public string  CthIndPadraoCustos { get; set; }
        public int?  CthCustosPsvAssist { get; set; }
        public DateTime?  CthPlanservRatDtEmis { get; set; }
        public string  CthAihSmkTipoSolic { get; set; }
        public string  CthAihSmkCodSolic { get; set; }
        public string  CthAihSmkTipoRealiz { get; set; }
        public string  CthAihSmkCodRealiz { get; set; }
        public string  CthAihCidTip { get; set; }
        public string  CthAihCidCod { get; set; }
        public int?  CthAihPsvSolic { get; set; }
        public int?  CthAihPsvRealiz { get; set; }
        public string  CthAihCnsAuditor { get; set; }
        public string  CthExtra { get; set; }
        public DateTime?  CthAihDthrLib { get; set; }
        public string  CthAihCidTip2 { get; set; }
        public string  CthAihCidCod2 { get; set; }
        public string  CthAihIndDocIgnorado { get; set; }
        public string  CthIndContaCompl { get; set; }
        public double?  CthVlrIsencao { get; set; }
        public DateTime?  CthGihDthrIni { get; set; }
        public decimal?  CthDescontoLinear { get; set; }
        /// <summary>
        /// CthUtc and CthIndVerao are plain strings, and this class applies no offset to its
        /// DateTime properties.
        /// </summary>
        public string  CthUtc { get; set; }
        public string  CthIndVerao { get; set; }
    }
}
