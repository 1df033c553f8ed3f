/*
 * Location entry: code, name, a LocStr string and a LocParametro flag that defaults to false.
 */
namespace Smart.Application.DTO.FilaDeEspera
{
    public class DTOLocalFilaDeEspera
    {
        public string LocCod { get; set; }
        public string LocNome { get; set; }
        public string LocStr { get; set; }
        public bool LocParametro { get; set; }
    }
}
