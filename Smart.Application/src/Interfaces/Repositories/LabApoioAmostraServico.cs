/*
 * Pairs an AmoCod and EtiCod with an integer Seq, which reads 0 when unset.
 */
namespace Smart.Application.Interfaces.Repositories
{
    public class LabApoioAmostraServico
    {
        public string AmoCod { get; set; }
        public string EtiCod { get; set; }
        public int Seq { get; set; }
    }
}
