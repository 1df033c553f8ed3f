/*
 * Carries one history row with codes, dates, status text and counts, plus nested lists of
 * DTOOdontoPlano and DTOOdontoDenteCor entries.
 */
using System;
using System.Collections.Generic;

namespace Smart.Application.DTO.OdontogramaMod
{
    public class DTOHistoricoOdontograma
    {
        public int odontogramaCod { get; set; }

        public string? PsvNome { get; set; }

        public DateTime Data { get; set; }

        public int pacReg { get; set; }

        public DateTime? DataEncerramento { get; set; }

        /// <summary>
        /// Planos has no initializer, so it is null unless the producer fills it and must be
        /// checked before iterating.
        /// </summary>
        public List<DTOOdontoPlano> Planos { get; set; }


        public DateTime? DataInclusao { get; set; }
        public string UsuarioNome { get; set; }
        public string OdontogramaNome { get; set; }
        public int? OdontoCod { get; set; }
        public string TipoOdontograma { get; set; }
        public int Paciente { get; set; }
        public DateTime? DataHora { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// TotalPlanos is set on its own, and nothing here ties it to Planos.Count.
        /// </summary>
        public int TotalPlanos { get; set; }
        public int TotalRcls { get; set; }
        public int TotalSmks { get; set; }
        public List<DTOOdontoDenteCor> CoresDentes { get; set; }
    }
}
