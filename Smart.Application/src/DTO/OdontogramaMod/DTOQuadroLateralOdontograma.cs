/*
 * Nested shapes for a side panel: icons group items, and each item carries display names plus
 * grupo and procedure sublists.
 */
using System.Collections.Generic;

namespace Smart.Application.DTO.OdontogramaMod
{
    public class DTOQuadroLateralIcone
    {
        public string Icone { get; set; }
        public List<DTOQuadroLateralItem> procedimentos { get; set; }
    }

    public class DTOQuadroLateralItem
    {
        public string NomeDente { get; set; }
        public string NomeProcedimento { get; set; }
        public string NomeGrupo { get; set; }
        public string ObservacaoPlano { get; set; }
        public string StatusProcedimento {  get; set; }
        
        public List<DTOQuadroLateralGrupo> pexGrupos { get; set; } = new List<DTOQuadroLateralGrupo>();
        /// <summary>
        /// Unlike pexGrupos, this list has no initializer and stays null until set, so check it
        /// before iterating.
        /// </summary>
        public List<DTOQuadroLateralProcedimentoItem> pexProcedimentos { get; set; }
    }

    public class DTOQuadroLateralOdontograma
    {

        public List<DTOQuadroLateralIcone> C1 { get; set; }
        public List<DTOQuadroLateralIcone> C2 { get; set; }
        public List<DTOQuadroLateralIcone> C3 { get; set; }
        /// <summary>
        /// Set on its own; nothing here ties Total to the size of Data or of the other lists.
        /// </summary>
        public int Total { get; set; }
        public List<DTOQuadroLateralOrigem> Data { get; set; } = new List<DTOQuadroLateralOrigem>();
    }


}
