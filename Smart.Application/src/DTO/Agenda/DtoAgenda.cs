/*
 * Carries schedule search criteria: provider, unit, patient, service, a date range given both as
 * nullable DateTime values and as strings, and the procedures to schedule.
 */
namespace Smart.Application.DTO.Agenda
{
    public class DtoAgenda
    {
        public int? CodigoPrestador { get; set; }
        public string CodigoUnidade { get; set; }
        public int CodigoPaciente { get; set; }
        public string CodigoConvenio { get; set; }
        /// <summary>
        /// These two start as empty strings, while the other string properties start as null.
        /// </summary>
        public string TipoServico { get; set; } = string.Empty;
        public string CodigoServico { get; set; } = string.Empty;
        public DateTime? DataInicio { get; set; }
        public DateTime? DataFinal { get; set; }
        public string DatInicio { get; set; }
        public string DatFim { get; set; }
        public string? Prestador { get; set; }
        public string Filial { get; set; }
        public List<DtoAgendamentoProcedimento> Agendamentos { get; set; }
    }
}
