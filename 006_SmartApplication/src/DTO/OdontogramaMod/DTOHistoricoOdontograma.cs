using System;
using System.Collections.Generic;

namespace Smart.Application.DTO.OdontogramaMod
{
    /// <summary>
    /// Summary of one dental chart, where a null DataEncerramento means it has not been closed.
    /// </summary>
    public class DTOHistoricoOdontograma
    {
        public int odontogramaCod { get; set; }

        public string? PsvNome { get; set; }

        public DateTime Data { get; set; }

        public int pacReg { get; set; }

        public DateTime? DataEncerramento { get; set; }

        /// <summary>
        /// No initialiser, so this stays null until it is assigned.
        /// </summary>
        public List<DTOOdontoPlano> Planos { get; set; }


    }
}
