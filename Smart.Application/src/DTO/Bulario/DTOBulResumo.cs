using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Application.DTO.Bulario
{
    /// <summary>
    /// Drug leaflet summary, keyed by medicine and presentation.
    /// </summary>
    public class DTOBulResumo
    {
        /// <summary>
        /// BULA MEDICAMENTO [PK]
        /// </summary>
        public string BulMed { get; set; }

        /// <summary>
        /// BULA APRESENTACAO [PK]
        /// </summary>
        public string BulApr { get; set; }

        /// <summary>
        /// Via
        /// </summary>
        public string BulVia { get; set; }

        /// <summary>
        /// Dose
        /// </summary>
        public string BulDose { get; set; }

        /// <summary>
        /// Unidade
        /// </summary>
        public string BulUnid { get; set; }

        /// <summary>
        /// Uso
        /// </summary>
        public string BulUso { get; set; }

        /// <summary>
        /// Modo de Usar
        /// </summary>
        public string BulModo { get; set; }

        /// <summary>
        /// Observacoes
        /// </summary>
        public string BulObs { get; set; }

        /// <summary>
        /// Nome - Implementacao nova que deve ser editada pelo CADCDE
        /// </summary>
        public string BulNome { get; set; }

        /// <summary>
        /// Ordem Exibido na Prescrição
        /// </summary>
        public short? BulOrdem { get; set; }

        /// <summary>
        /// Codigo da Tabela basica de Materiais
        /// </summary>
        public int? BulMatCod { get; set; }

        /// <summary>
        /// Rotulo
        /// </summary>
        public string BulRotulo { get; set; }

        /// <summary>
        /// Producao Interna
        /// </summary>
        public string BulIndPadronizado { get; set; }
        public string BulIndGenerico { get; set; }
        public string BulBulMedDil { get; set; }
        public decimal? BulDilQt { get; set; }
        public string BulApmTipo { get; set; }
        /// <summary>
        /// Minimum and maximum age are nullable; null means no limit on that side.
        /// </summary>
        public int? BulIdadeMin { get; set; }
        public int? BulIdadeMax { get; set; }
        /// <summary>
        /// Quantity is text here.
        /// </summary>
        public string BulQt { get; set; }
        public string BulIndMav { get; set; }
    }
}
