/*
 * Print request and result holder: a TipoRegistro string beside several nullable key groups (Apm,
 * Pex, Rcl, Orp, Osm), then Base64 PDF and reg* text sections, integer paper size and margins,
 * float margins, layout flags and a nested DTOImpressaoOpcao. Every key is nullable, so any group
 * can be left empty.
 */
using System;

namespace Smart.Application.DTO.Impressao
{
    public class DTOImpressao
    {
        public string? TipoRegistro { get; set; }
        public string? StrCod { get; set; }

        //Apm
        public int? ApmPac { get; set; }
        public short? ApmHsp { get; set; }
        public short? ApmNum { get; set; }
        public DateTime? ApmDthr { get; set; }
        public int? ApmCodIntegraNexodata { get; set; }

        //Pex
        public int? PexPac { get; set; }
        public DateTime? PexDthr { get; set; }

        //Rcl
        public int? RclPac { get; set; }
        public string? RclTpcod { get; set; }
        public string? RclCod { get; set; }
        public DateTime? RclDthr { get; set; }

        //Orp
        public int? orpNum { get; set; }

        //Osm
        public short? OsmSerie { get; set; }
        public int? OsmNum { get; set; }

        /// <summary>
        /// PdfBase64 and the reg* strings are separate nullable strings; this type builds none from
        /// the others.
        /// </summary>
        public string? PdfBase64 { get; set; }
        public string? regCab { get; set; }
        public string? regRod { get; set; }
        public string? regFimDoTexto { get; set; }
        public string? regDetail { get; set; }

        // Dados do papel
        public int? PplId { get; set; }
        /// <summary>
        /// Integer paper height, width and margins, each null when not supplied.
        /// </summary>
        public int? PplAltura { get; set; }
        public int? PplLargura { get; set; }
        public int? PplMDir { get; set; }
        public int? PplMEsq { get; set; }
        public int? PplMSup { get; set; }
        public int? PplMInf { get; set; }

        // Dados da área configurável de cabeçalho e rodapé
        public bool CabecalhoRodapeNasMargens { get; set; } = false;
        /// <summary>
        /// Nullable floats, separate from the integer Ppl margins above; nothing here converts
        /// between them.
        /// </summary>
        public float? MargemEsquerdaPt { get; set; }
        public float? MargemDireitaPt { get; set; }
        public float? MargemSuperiorPt { get; set; }
        public float? MargemInferiorPt { get; set; }
        public bool PreservarMargensCorpo { get; set; } = false;
        /// <summary>
        /// Nested options object, null unless the caller supplies it.
        /// </summary>
        public DTOImpressaoOpcao? Opcoes { get; set; }
        public bool RepetirCabecalhoNasPaginas { get; set; } = false;
        public bool ManterItensDoCorpoJuntos { get; set; } = false;
    }
}
