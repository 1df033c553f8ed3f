using Smart.Application.DTO.Prescricao;

namespace Smart.Infrastructure.Persistence.Repositories
{
    /// <summary>
    /// One row of the prescription history that PrescricaoRepository's history methods project
    /// into DTOHistoricoPrescricao: the DTO's own fields, and flat the ones it nests.
    /// </summary>
    public class HistoricoPrescricaoLinha : DTOHistoricoPrescricao
    {
        public string pacNom { get; set; }
        public DateTime? pacDatNasc { get; set; }
        public string tipAtdDes { get; set; }
        public string nomFun { get; set; }
        public string sigCon { get; set; }
        public string nomFunCanc { get; set; }
        public string sigConCanc { get; set; }
    }
}
