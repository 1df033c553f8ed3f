namespace Smart.Infrastructure.Persistence.Repositories
{
    /// <summary>
    /// One row of the prescription history that PrescricaoRepository's history methods project
    /// into DTOHistoricoPrescricao.
    /// </summary>
    public class HistoricoPrescricaoLinha
    {
        public int? fptCod { get; set; }
        public string funPre { get; set; }
        public int? atdNum { get; set; }
        public string pacRegPrescricao { get; set; }
        public string pmepPrescricao { get; set; }
        public DateTime? pmepData { get; set; }
        public string sitPrescricao { get; set; }
        public string sitPrescricaoMotAnulacao { get; set; }
        public DateTime? pmepDataFeito { get; set; }
        public string pacNom { get; set; }
        public DateTime? pacDatNasc { get; set; }
        public string tipAtdDes { get; set; }
        public string nomFun { get; set; }
        public string sigCon { get; set; }
        public string nomFunCanc { get; set; }
        public string sigConCanc { get; set; }
    }
}
