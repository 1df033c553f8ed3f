/*
 * Reads, writes and deletes a patient's HPe weight records by patient and id.
 */
using Smart.Application.DTO.ControleSinaisVitais.Peso;
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories;

public interface IControlePesoRepository
{
	Task<List<DTOControlePeso>> BuscarSinaisVitaisPeso(int codPaciente);
	Task<DTOControlePeso?> BuscarPesoPorId(int paciente, int id);
	Task GravarSinaisVitaisPeso(HPe peso);
	Task AtualizarSinaisVitaisPeso(HPe peso);
	Task<bool> DeletarSinaisVitaisPeso(int paciente, int id);
	/// <summary>
	/// Returns the highest key stored for the patient as an int.
	/// </summary>
	Task<int> BuscarMaiorChavePaciente(int paciente);
}
