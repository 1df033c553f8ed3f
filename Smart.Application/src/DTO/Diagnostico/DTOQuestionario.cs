/*
 * Pairs a decimal QstCod with a string QstTitulo, with no logic.
 */
namespace Smart.Application.DTO.Diagnostico
{
    public class DTOQuestionario
    {
        public decimal QstCod { get; set; }
        public string QstTitulo { get; set; }
    }
}
