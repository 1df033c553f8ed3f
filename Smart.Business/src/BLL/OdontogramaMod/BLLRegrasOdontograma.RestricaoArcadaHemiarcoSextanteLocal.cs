/*
 * Dispatches odontogram plan restriction checks by area: arch, hemiarch, sextant and local site.
 * Each of the four methods reads RtcProfissional from the restriction item and calls the matching
 * M or D verifier with the plan, the item and its RtcTipo. It returns that verifier's message, or
 * an empty string for any other RtcProfissional value.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Business.DTO.OdontogramaMod;
using Smart.Business.Extensao;
using Smart.Database.Context;
using Smart.Database.Service;

namespace Smart.Business.BLL.OdontogramaMod
{
    public partial class BLLRegrasOdontograma : BLL
    {


        /// <summary>
        /// Arch restriction: M and D select the arch verifiers; the result is whatever message the
        /// selected verifier returns.
        /// </summary>
        public string ArcadaRestricao(DTOOdontoPlano plano, List<Database.Models.RtcLan> rtc, Database.Models.RtcLan item)
        {
            string mensagemRetornoFinal = string.Empty;

            // No default branch, so an unexpected profissional code leaves mensagemRetornoFinal
            // empty.
            switch (item.RtcProfissional)
            {
                case "M":
                    mensagemRetornoFinal = VerificarRestricaoAM(plano, item, item.RtcTipo);
                    break;
                case "D":
                    mensagemRetornoFinal = VerificarRestricaoAD(plano, item, item.RtcTipo);
                    break;
            }

            return mensagemRetornoFinal;
        }
        /// <summary>
        /// Hemiarch restriction, following the same M/D dispatch as ArcadaRestricao.
        /// </summary>
        public string HemiarcoRestricao(DTOOdontoPlano plano, List<Database.Models.RtcLan> rtc, Database.Models.RtcLan item)
        {
            string mensagemRetornoFinal = string.Empty;

            switch (item.RtcProfissional)
            {
                case "M":
                    mensagemRetornoFinal = VerificarRestricaoHM(plano, item, item.RtcTipo);
                    break;
                case "D":
                    mensagemRetornoFinal = VerificarRestricaoHD(plano, item, item.RtcTipo);
                    break;
            }
            return mensagemRetornoFinal;
        }
        /// <summary>
        /// Sextant restriction, following the same M/D dispatch and empty-string fallback.
        /// </summary>
        public string SextanteRestricao(DTOOdontoPlano plano, List<Database.Models.RtcLan> rtc, Database.Models.RtcLan item)
        {
            string mensagemRetornoFinal = string.Empty;

            switch (item.RtcProfissional)
            {
                case "M":
                    mensagemRetornoFinal = VerificarRestricaoSM(plano, item, item.RtcTipo);
                    break;
                case "D":
                    mensagemRetornoFinal = VerificarRestricaoSD(plano, item, item.RtcTipo);
                    break;
            }

            return mensagemRetornoFinal;
        }
        /// <summary>
        /// Local-site restriction; D maps to VerificarRestricaoLocaD and M to
        /// VerificarRestricaoLocalM.
        /// </summary>
        public string LocalRestricao(DTOOdontoPlano plano, List<Database.Models.RtcLan> rtc, Database.Models.RtcLan item)
        {
            string mensagemRetornoFinal = string.Empty;


            switch (item.RtcProfissional)
            {
                case "M":
                    mensagemRetornoFinal = VerificarRestricaoLocalM(plano, item, item.RtcTipo);
                    break;
                case "D":
                    mensagemRetornoFinal = VerificarRestricaoLocaD(plano, item, item.RtcTipo);
                    break;
            }

            return mensagemRetornoFinal;
        }
    }
}
