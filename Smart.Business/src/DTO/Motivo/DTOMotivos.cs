namespace Smart.Business.DTO.Motivo
{
    /// <summary>
    /// Model para criação de registros na entidade Motivo
    /// </summary>
    public class DTOMotivos
    {
        /// <summary>
        /// Tipo de motivo
        /// </summary>
        public string MotTipo { get; set; }
        
        /// <summary>
        /// Código do motivo
        /// </summary>
        public string MotCod { get; set; }

        /// <summary>
        /// Descrição do motivo
        /// </summary>
        public string MotDescr { get; set; }

        /// <summary>
        /// Indicador de delecao logica
        /// </summary>
        public string MotDelLogica { get; set; }

        /// <summary>
        /// Indicador se obriga observacao
        /// </summary>
        public string MotIndObsObrig { get; set; }
    }
}
