/*
 * One setting: its section, parameter name, default value, current value and description.
 */
namespace Smart.Business.DTO.Configuracoes
{
    public class DTOIni
    {
        public string sessao { get; set; }
        public string parametro { get; set; }
        public string valorDefault { get; set; }
        public string valor { get; set; }
        public string descr { get; set; }
    }
}
