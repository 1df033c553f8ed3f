/*
 * Summary transfer shapes for several coded lists, most carrying a name and an ordering value.
 * DTOCdg pairs a series and number with a text. None of them holds behavior.
 */
using System;

namespace Smart.Business.DTO.Cdg
{
    public class DTOBmoResumo
    {
        public string BmoCod { get; set; }
        public string BmoNome { get; set; }
        public decimal BmoOrdem { get; set; }
    }
    public class DTOBusResumo
    {
        public string BusCod { get; set; }
        public string BusNome { get; set; }
        public decimal BusOrdem { get; set; }
        public string BusStatus { get; set; }
        public decimal BusQtDia { get; set; }
    }
    /// <summary>
    /// Widest summary: dosing fields are strings, while order, material code, dilution quantity and
    /// age limits are nullable, so absent values stay null.
    /// </summary>
    public class DTOBulResumo
    {
        public string BulMed { get; set; }
        public string BulApr { get; set; }

        public string BulVia { get; set; }
        public string BulDose { get; set; }

        public string BulUnid { get; set; }
        public string BulUso { get; set; }
        public string BulModo { get; set; }

        public string BulObs { get; set; }
        public string BulNome { get; set; }

        public Int16? BulOrdem { get; set; }
        public int? BulMatCod { get; set; }
        public string BulRotulo { get; set; }

        public string BulIndPadronizado { get; set; }
        public string BulIndGenerico { get; set; }

        public string BulBulMedDil { get; set; }

        public decimal? BulDilQt { get; set; }
        public string BulApmTipo { get; set; }

        public int? BulIdadeMin { get; set; }
        public int? BulIdadeMax { get; set; }

        /// <summary>
        /// The quantity is kept as a string, not a number like BulDilQt.
        /// </summary>
        public string BulQt { get; set; }

    }
    public class DTOBunResumo
    {
        public string BunCod { get; set; }
        public string BunNome { get; set; }
        public decimal BunOrdem { get; set; }
        public string BunStatus { get; set; }
        public string BunTipo { get; set; }
    }

    /// <summary>
    /// Holds a text together with its integer series and number.
    /// </summary>
    public class DTOCdg
    {
        public int CdgSerie { get; set; }
        public int CdgNum { get; set; }
        public string CdgTexto { get; set; }
    }
}
