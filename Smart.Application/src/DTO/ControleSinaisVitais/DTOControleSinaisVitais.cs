/*
 * Carries one vital-signs record for a patient and internacao at a given DataHora. Every
 * measurement is nullable, so a value that was not measured stays null instead of zero. It also
 * holds who registered the record, the logical-deletion fields, a CdgSerie and CdgNum pair, and a
 * PosAltResCod link.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Application.DTO.ControleSinaisVitais
{
    public class DTOControleSinaisVitais
    {
        public int Paciente { get; set; }
        public short Internacao { get; set; }
        /// <summary>
        /// Temperatura is a double while the other measurements are decimals, so mixing them in
        /// arithmetic needs an explicit cast.
        /// </summary>
        public double? Temperatura { get; set; }
        public decimal? PulsoRadial { get; set; }
        public decimal? TensaoArterialSistolica { get; set; }
        public decimal? TensaoArterialDiastolica { get; set; }
        public decimal? PressaoArterialMedia { get; set; }
        public decimal? FrequenciaRespiratoria { get; set; }
        public decimal? PressaoVenosaCentral { get; set; }
        public decimal? PressaoCapilarPulmonar { get; set; }
        public decimal? DebitoCardiaco { get; set; }
        public decimal? Glicosuria { get; set; }
        public decimal? GlicemiaDigital { get; set; }

        public DateTime? DataHora { get; set; }
        public decimal? PressaoIntraCraniana { get; set; }
        public decimal? SatO2 { get; set; }
        public decimal? FrequenciaCardiaca { get; set; }
        public decimal? RitmoCardiaco { get; set; }
        public decimal? Dor { get; set; }
        public decimal? Peso { get; set; }
        public string Decubito { get; set; }
        public string NivelConsciencia { get; set; }
        public decimal? PressaoNaoInvasiva { get; set; }
        public decimal? DensidadeUrinaria { get; set; }
        public decimal? PHUrinario { get; set; }
        public string UsuarioResponsavelRegistro { get; set; }
        public string NomeUsuarioResponsavelRegistro { get; set; }
        public DateTime? DataRegistro { get; set; }
        /// <summary>
        /// DelecaoLogica, UsuarioResponsavelDelecao, DataDelecao and MotivoDelecao together
        /// describe a logical deletion of the record.
        /// </summary>
        public string DelecaoLogica { get; set; }
        public string UsuarioResponsavelDelecao { get; set; }
        public DateTime? DataDelecao { get; set; }
        public decimal? PAE { get; set; }
        public decimal? Altura { get; set; }
        public string GliSinal { get; set; }
        public string ObsSh { get; set; }
        /// <summary>
        /// CdgSerie and CdgNum are nullable here but required ints in DTOCdg, so a record without
        /// that pair carries nulls.
        /// </summary>
        public int? CdgSerie { get; set; }
        public int? CdgNum { get; set; }
        public string IndAss { get; set; }
        public decimal? Dis { get; set; }
        public decimal? Sis { get; set; }
        public string ConverPressao { get; set; }
        public string ConverPeso { get; set; }
        public string Utc { get; set; }
        public string IndVerao { get; set; }
        public string MotivoDelecao { get; set; }
        public decimal? CircunferenciaAbdominal { get; set; }
        public decimal? Imc { get; set; }
        public decimal? PerimetroCefalico { get; set; }
        /// <summary>
        /// Named to match DTOPosAltRes.Cod.
        /// </summary>
        public int? PosAltResCod { get; set; }
    }
}
