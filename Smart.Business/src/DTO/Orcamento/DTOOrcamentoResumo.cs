namespace Smart.Business.DTO.Orcamento
{
    /// <summary>
    /// DTO para busca especializada em convenio
    /// </summary>
    public class DTOOrpCnvResumo
    {
        /// <summary>
        /// Codigo para identificação
        /// </summary>
        public string CnvCod { get; set; }

        /// <summary>
        /// Descrição
        /// </summary>
        public string CnvNome { get; set; }
    }

    /// <summary>
    /// DTO para busca especializada em legenda
    /// </summary>
    public class DTOOrpLegResumo
    {
        /// <summary>
        /// Codigo para identificação
        /// </summary>
        public string LegCod { get; set; }

        /// <summary>
        /// Descrição
        /// </summary>
        public string LegDescr { get; set; }
    }

    /// <summary>
    /// DTO para busca especializada em plano
    /// </summary>
    public class DTOOrpPlnResumo
    {
        /// <summary>
        /// Codigo para identificação
        /// </summary>
        public string PlnCod { get; set; }

        /// <summary>
        /// Codigo do convenio
        /// </summary>
        public string PlnCnvCod { get; set; }

        /// <summary>
        /// Descrição
        /// </summary>
        public string PlnNome { get; set; }
    }

    /// <summary>
    /// DTO para Tabela de Desconto por convênio
    /// </summary>
    public class DTOTdc
    {
        /// <summary>
        /// Código
        /// </summary>
        public string TdcCod { get; set; }

        /// <summary>
        /// Nome
        /// </summary>
        public string TdcNome { get; set; }

        /// <summary>
        /// Descrição
        /// </summary>
        public string TdcDescr { get; set; }

        /// <summary>
        /// Percentual de Desconto
        /// </summary>
        public decimal TdcPerc { get; set; }

        /// <summary>
        /// Percentual máximo de Desconto
        /// </summary>
        public decimal TdcPercMax { get; set; }

        /// <summary>
        /// Indicador de Aprovação de Desconto (1)
        /// </summary>
        public short? TdcAutorizacao { get; set; }
    }
}
