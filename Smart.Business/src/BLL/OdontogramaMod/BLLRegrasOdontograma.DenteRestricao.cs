/*
 * Checks a tooth restriction for one item by picking a verifier from its RtcProfissional code and
 * returning that verifier's text result.
 */
using Dapper;
using Smart.Business.DTO;
using Smart.Business.DTO.OdontogramaMod;
using Smart.Database.DAL;
using Smart.Database.Models;
using Smart.Database.Static;
using System.Collections.Generic;

namespace Smart.Business.BLL.OdontogramaMod
{
    public partial class BLLRegrasOdontograma : BLL
    {
        #region Metodo Dente Restrição
        public string DenteRestricao(DTOOdontoPlano plano, List<RtcLan> rtc, RtcLan item)
        {
            // Codes are matched case-sensitively, so "m" or "d" fall to the default branch.
            switch (item.RtcProfissional)
            {
                case "M":
                    return VerificarRestricaoDM(plano, item, item.RtcTipo);
                case "D":
                    return VerificarRestricaoDD(plano, item, item.RtcTipo);
                // Any other code, including null, yields an empty string.
                default:
                    return string.Empty;
            }
        }
        #endregion
    }
}
