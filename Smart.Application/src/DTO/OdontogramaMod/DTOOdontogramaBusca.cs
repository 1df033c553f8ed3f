/*
 * Returns one record with its header fields and nested collections of teeth, roots, arcadas,
 * hemiarcos and sextants, plus two optional DTOQuadroLateralOdontograma objects. Each collection
 * is nullable and has no initializer, so a consumer must check for null before enumerating.
 */
using Smart.Domain.Entities;
using System;
using System.Collections.Generic;

namespace Smart.Application.DTO.OdontogramaMod
{
    public class DTOOdontogramaBusca
    {
        public int OdontoCod { get; set; }
        public DateTime OdontoDthr { get; set; }
        public DateTime? DthrEncerramento { get; set; }
        public int OdontoPsvCod { get; set; }
        public string PsvNome { get; set; }
        public string OdontoStatus { get; set; }
        public int OdontoPac { get; set; }
        public short? OdontoHspNum { get; set; }
        public bool? OdontoPossuiAparelho { get; set; }
        public bool? OdontoPossuiContencao { get; set; }
        /// <summary>
        /// These bool? flags have three states, and null means the value was not supplied rather
        /// than false.
        /// </summary>
        public bool? Deciduo { get; set; }
        public bool? ProteseTotalSuperior { get; set; }
        public bool? ProteseTotalInferior { get; set; }

        public List<DTOOdontoDenteBusca>? OdontoDentes { get; set; }
        public List<DTOOdontoRaizBusca>? OdontoRaizes { get; set; }
        public List<DTOOdontoArcada>? OdontoArcadas { get; set; }
        public List<DTOOdontoHemiarco>? OdontoHemiarco { get; set; }
        public List<DTOOdontoSextante>? OdontoSextante { get; set; }

        public DTOQuadroLateralOdontograma? QuadroLateralDente { get; set; }
        public DTOQuadroLateralOdontograma? QuadroLateralArcada { get; set; }
        /// <summary>
        /// Data is nullable and separate from OdontoDthr, which is a non-nullable DateTime.
        /// </summary>
        public DateTime? Data { get; set; }
        public int? ConvenioCod { get; set; }
        public string ConvenioSub { get; set; }
    }


}
