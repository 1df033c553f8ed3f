/*
 * Bundles patient, plan, new order of service, clinical record and provider DTOs into one object;
 * each part is null until it is assigned.
 */
using Smart.Application.DTO.OrdemDeServico;
using Smart.Application.DTO.Paciente;
using Smart.Application.DTO.Prestador;
using Smart.Application.DTO.RCL;


namespace Smart.Application.DTO.OdontogramaMod
{
    public class DTOPlanoExecucao
    {
        public DTOPaciente Paciente { get; set; }
        public DTOOdontoPlano OdontoPlano { get; set; }
        public DTONovaOs OrdemServico { get; set; }
        public DTORegistroClinico RegistroClinico { get; set; }
        public DTOPrestador PrestadorServico { get; set; }
    }
}
