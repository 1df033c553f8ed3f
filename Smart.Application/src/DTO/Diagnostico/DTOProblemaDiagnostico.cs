/*
 * Flat record combining the Pdg-prefixed fields of one entry with fields under other prefixes
 * (Cid, Usuario, Pac, Str, Sco, Hsp, Cf, MotAlta). Most dates are nullable, but PdgDthrIni and
 * PdgDtInicio are not, so unset values read as DateTime.MinValue. Flags such as PdgPrincipal,
 * PdgPermanente and PdgDelLogica are strings, not bools, so readers compare them as text. Some
 * audit times are split into a DateTime date and a string hour (PdgDtInc with PdgHrInc, PdgDtAlt
 * with PdgHrAlt).
 */
using System;

namespace Smart.Application.DTO.Diagnostico
{
    public class DTOProblemaDiagnostico
    {
        /// <summary>
        /// PdgPac, PdgNum and PdgHsp are non-nullable, so each reads zero when unset.
        /// </summary>
        public int PdgPac { get; set; }
        public int PdgNum { get; set; }
        public short PdgHsp { get; set; }
        public short? PdgPri { get; set; }
        public string PdgTip { get; set; }
        /// <summary>
        /// PdgCid is a string while PdgCidCod further down is a nullable int; they are distinct
        /// properties and nothing here keeps them in step.
        /// </summary>
        public string PdgCid { get; set; }
        /// <summary>
        /// PdgStat and PdgStatus further down are separate strings; this type copies neither into
        /// the other.
        /// </summary>
        public string PdgStat { get; set; }
        public string PdgDescr { get; set; }
        public string PdgObs { get; set; }
        public string PdgTipoDoenca { get; set; }
        public DateTime PdgDthrIni { get; set; }
        public DateTime? PdgDthrFim { get; set; }
        public DateTime? PdgDthrDiag { get; set; }
        public DateTime? PdgDthrReg { get; set; }
        public DateTime? PdgDthrAlter { get; set; }
        public string PdgPrincipal { get; set; }
        public string PdgPermanente { get; set; }
        public string PdgIndicacao { get; set; }
        public string PdgJustificativa { get; set; }
        /// <summary>
        /// Logical deletion is a string flag, with its own login, time and reason in the next three
        /// properties.
        /// </summary>
        public string PdgDelLogica { get; set; }
        public string PdgDelUsrLogin { get; set; }
        public DateTime? PdgDelDthr { get; set; }
        public string PdgDelMotivo { get; set; }
        public int? PdgMedIni { get; set; }
        public int? PdgPsvCodAssistente { get; set; }
        public string PdgUsrLoginReg { get; set; }
        public string PdgUsrLoginAlter { get; set; }
        public string CidNome { get; set; }
        public string CidApelido { get; set; }
        public string UsuarioNome { get; set; }
        public string UsuarioAlterNome { get; set; }
        public DateTime? PacNasc { get; set; }
        public string PdgUtc { get; set; }
        public string PdgIndVerao { get; set; }
        public string StrNome { get; set; }
        public string StrNome2 { get; set; }
        public string ScoDescr { get; set; }
        public DateTime? HspDthre { get; set; }
        public DateTime? HspDthra { get; set; }
        public string HspTratInt { get; set; }
        public int? CfPri { get; set; }
        /// <summary>
        /// Separate from PdgDescr; the type does not fill one from the other.
        /// </summary>
        public string PdgDescricao { get; set; }
        public string PdgDta { get; set; }
        public string PdgHra { get; set; }
        public string PdgTp { get; set; }
        public int? PdgOrdNum { get; set; }
        public string PdgOrdInst { get; set; }
        public string PdgPeriodicidade { get; set; }
        public string PdgDiasDuracao { get; set; }
        public string PdgUnico { get; set; }
        public int? PdgCidCod { get; set; }
        public int? PdgObsCid { get; set; }
        public int? PdgSetorCid { get; set; }
        /// <summary>
        /// Non-nullable like PdgDthrIni, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime PdgDtInicio { get; set; }
        public int? MotAltaCid { get; set; }
        public string MotAltaCidExt { get; set; }
        public string PdgIndicador { get; set; }
        public string PdgStatus { get; set; }
        /// <summary>
        /// Interruption time is nullable, while the user, reason and observation beside it are
        /// plain strings.
        /// </summary>
        public DateTime? PdgDthrInterrompido { get; set; }
        public string PdgUsrInterrompido { get; set; }
        public string PdgMotInterrompido { get; set; }
        public string PdgObsInterrompido { get; set; }
        public string PdgUsuInc { get; set; }
        public DateTime? PdgDtInc { get; set; }
        public string PdgHrInc { get; set; }
        public string PdgUsuAlt { get; set; }
        public DateTime? PdgDtAlt { get; set; }
        public string PdgHrAlt { get; set; }
        public string PdgOrig { get; set; }
        public string PdgAutorTp { get; set; }
        public string CodProfissional { get; set; }
    }
}
