/*
 * Carries a record with int identifiers, several strings and a list of medicamentoMevo entries,
 * each a flat set of strings and ints.
 */
namespace Smart.Business.DTO.Prescricao
{
    public class DTOReceitaMevoGravar
    {
        public int idPrescricao { get; set; }
        public bool docCertDigital { get; set; }
        public string referenciaInterna { get; set; }
        public string pdfBase64 { get; set; }
        public string urlModal { get; set; }
        public int pacReg { get; set; }
        public int psvCod { get; set; }
        public int hspNum { get; set; }
        /// <summary>
        /// medicamentos has no initializer, so it is null until assigned, unlike the lists in
        /// DTONovaReceitaMevo that start empty.
        /// </summary>
        public List<medicamentoMevo> medicamentos { get; set; }
    }

    public class medicamentoMevo
    {
        public int idPrescricaoMedicamento { get; set; }
        public string nome { get; set; }
        public string label { get; set; }
        public string posologia { get; set; }
        public string comentario { get; set; }
        public int quantidade { get; set; }
        public int embalagem { get; set; }
        public string usoContinuo { get; set; }
        public string viaAdministracao { get; set; }
        public string concentracao { get; set; }
        public string unidade { get; set; }
    }
}
