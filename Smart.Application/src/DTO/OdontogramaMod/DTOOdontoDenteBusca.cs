/*
 * Describes one tooth as returned in a search: identification fields, per-face situation codes and
 * names, and an optional procedure list with its count. DTOOdontogramaBusca nests a list of these
 * in OdontoDentes. Nullable members stay null when the source has no value, while int members such
 * as Mesio or Distal fall back to 0.
 */
using System.Collections.Generic;

namespace Smart.Application.DTO.OdontogramaMod
{
    public class DTOOdontoDenteBusca
    {
        public int DenteCod { get; set; }

        public string DentePalmer { get; set; }
        public bool DenteDeciduo { get; set; }
        public int? OdontoDenteSituacaoDenteCod { get; set; }
        /// <summary>
        /// Ausente is bool?, so it has three states: true, false, and null when not filled. Callers
        /// should decide explicitly whether null counts as false.
        /// </summary>
        public bool? Ausente { get; set; }
        public string? OdontoDenteObs { get; set; }
        public string? situacaoL { get; set; }
        public string? situacaoR { get; set; }
        public string? situacaoT { get; set; }
        public string? situacaoB { get; set; }
        public string? situacaoC { get; set; }
        public string? situacaoF { get; set; }

        public string? nomeFaceL { get; set; }
        public string? nomeFaceR { get; set; }
        public string? nomeFaceT { get; set; }
        public string? nomeFaceB { get; set; }
        public string? nomeFaceC { get; set; }
        public string? nomeFaceF { get; set; }

        public int? denteRelativo { get; set; }

        /// <summary>
        /// The count and the list are independent properties, so procedimentos may be null while
        /// qtProcedimentos is non-zero.
        /// </summary>
        public int qtProcedimentos { get; set; }
        public List<DTOOdontoPlano>? procedimentos { get; set; }
        public bool? dentePermanente { get; set; }
        public string DenteInci { get; set; }
        public int OdontogramaCod { get; set; }
        public string DenteNome { get; set; }
        public string DenteExcluido { get; set; }
        public int? DenteLimite { get; set; }
        public string OdontoDenteCol { get; set; }
        public string OdontoDenteCir { get; set; }
        public string DenteArcad { get; set; }
        public string DenteNumero { get; set; }
        public string DenteSequencia { get; set; }
        public string DenteNumeroSuperinumerario { get; set; }
        /// <summary>
        /// The Mesio, Oclusal, Vestibular, Lingual and Distal blocks each use an int code, a name
        /// and a situation-code string. The lingual situation property is named LinguaSituacaoCod,
        /// so mapping code must use that exact name.
        /// </summary>
        public int Mesio { get; set; }
        public string MesioName { get; set; }
        public string MesioSituacaoCod { get; set; }
        public int Oclusal { get; set; }
        public string OclusalName { get; set; }
        public string OclusalSituacaoCod { get; set; }
        public int Vestibular { get; set; }
        public string VestibularName { get; set; }
        public string VestibularSituacaoCod { get; set; }
        public int Lingual { get; set; }
        public string LingualName { get; set; }
        public string LinguaSituacaoCod { get; set; }
        public int Distal { get; set; }
        public string DistalName { get; set; }
        public string DistalSituacaoCod { get; set; }
    }
}
