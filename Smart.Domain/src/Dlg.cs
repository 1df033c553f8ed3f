/*
 * Records one entry as plain properties. Its first three fields share the int, short and int types
 * of Cth's CthPacReg, CthHspNum and CthNum. Only those three and DlgDthr are non-nullable, and
 * every other field, such as DlgOsmSerie or DlgGihId, stays null when unset.
 */
using System;
namespace Smart.Domain.Entities
{
    public class Dlg
    {
        
        public int  DlgPacReg { get; set; }
        public short  DlgHspNum { get; set; }
        public int  DlgCthNum { get; set; }
        public DateTime  DlgDthr { get; set; }
        public string  DlgUsrLogin { get; set; }
        public string  DlgDchCod { get; set; }
        public string  DlgEdlCod { get; set; }
        public string  DlgUsrLoginDestino { get; set; }
        public string  DlgObs { get; set; }
        /// <summary>
        /// DlgOsmSerie and DlgOsmNum are short? and int?, while Dll holds its OsmSerie and OsmNum
        /// pair as non-nullable short and int. Copying from here to Dll therefore needs a null
        /// check.
        /// </summary>
        public short?  DlgOsmSerie { get; set; }
        public int?  DlgOsmNum { get; set; }
        public int?  DlgMnsSerieGlosa { get; set; }
        public int?  DlgMnsNumGlosa { get; set; }
        public string  DlgIndCiente { get; set; }
        public DateTime?  DlgDthrCiente { get; set; }
        public int?  DlgCapNum { get; set; }
        public int?  DlgCrpSerie { get; set; }
        public int?  DlgCrpNum { get; set; }
        public int?  DlgGrSesId { get; set; }
        public DateTime?  DlgDthrPrazoRetorno { get; set; }
        public string  DlgSatCod { get; set; }
        public int?  DlgGihId { get; set; }
        public string  DlgListaEmail { get; set; }
        public string  DlgUtc { get; set; }
        public string  DlgIndVerao { get; set; }
        public string  DlgStatus { get; set; }
        public DateTime?  DlgGerintDthrUltReq { get; set; }
        public DateTime?  DlgDthrUltReqTiss { get; set; }
    }
}
