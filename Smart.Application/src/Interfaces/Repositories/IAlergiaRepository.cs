/*
 * Reads a patient's allergies, either as code and name tuples or as detailed DTOs, and reads
 * diagnoses; hspNum defaults to zero when omitted.
 */
using Smart.Application.DTO.Clinico;
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories
{
    public interface IAlergiaRepository
    {
        Task<List<(string PatCod, string PatNome)>> BuscarAlergiasPacienteDetalhadoAsync(int pacReg);
        Task<List<DTOAlergiaDetalhe>> ObterAlergiasDetalhadasAsync(int pacReg, int hspNum = 0);
        Task<List<DTODiagnosticoDetalhe>> ObterDiagnosticosDetalhadosAsync(int pacReg);
    }
}
