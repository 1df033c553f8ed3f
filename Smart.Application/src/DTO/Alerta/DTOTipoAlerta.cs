/*
 * Describes an alert type by code, description and kind; TemPat is a string flag rather than a
 * boolean.
 */
namespace Smart.Application.DTO.Alerta
{
    public class DTOTipoAlerta
    {
        /// <summary>CODIGO</summary>
        public string Cod { get; set; }
        /// <summary>DESCRICAO</summary>
        public string Descricao { get; set; }
        /// <summary>TIPO</summary>
        public string Tipo { get; set; }
        /// <summary>TEM PAT</summary>
        public string TemPat { get; set; }
    }
}
