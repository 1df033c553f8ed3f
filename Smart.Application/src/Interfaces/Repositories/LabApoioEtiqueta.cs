/*
 * Four strings plus an optional QtdDigitos, which stays null when absent.
 */
namespace Smart.Application.Interfaces.Repositories
{
    public class LabApoioEtiqueta
    {
        public string CodAmostra { get; set; }
        public string Contador { get; set; }
        public int? QtdDigitos { get; set; }
        public string Prefixo { get; set; }
        public string Sufixo { get; set; }
    }
}
