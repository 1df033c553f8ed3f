/*
 * Gathers patient, prestador, company, city, CID and setting data for MEVO receitas, and adds
 * NexoPsc, NexoDoc and NexoReceita rows. RemoverNexoAsync only stages removals, so
 * SalvarAlteracoesAsync must follow it for them to take effect.
 */
using Smart.Domain.Entities;
using Smart.Application.DTO.Paciente;
using Smart.Application.DTO.Prestador;
using Smart.Application.DTO.Empresa;

namespace Smart.Application.Interfaces.Repositories;

public interface IReceitaMevoRepository
{
    Task<DTOPaciente?> BuscarPacienteParaMevoAsync(int pacReg);
    Task<DTOPrestador?> BuscarPrestadorParaMevoAsync(int psvCod);
    Task<string?> BuscarNomeCidadeAsync(decimal? cdeCod);
    Task<DTOEmpresa?> BuscarEmpresaAsync(int? empCod);
    Task<string?> BuscarTipoLogradouroAsync(string chaveTipo);
    Task<List<string>> BuscarCidPacienteAsync(int pacReg);
    Task<List<StrParm>> BuscarConfigMevoSetorAsync(string setor);
    Task<List<StrParm>> BuscarIntegracaoMevoAsync();
    Task<StrParm?> BuscarCertDigitalMevoUsuarioAsync(string usuario);
    Task<NexoPsc?> BuscarNexoPscAsync(int idPrescricao);
    Task<Psv?> BuscarPrestadorPorUsuarioAsync(string usrLogin);
    /// <summary>
    /// BuscarDeParaEmpresaZeroAsync takes the same codes without empCod.
    /// </summary>
    Task<string?> BuscarDeParaAsync(string dprCod, string codExterno, string intBkoCodigo, int empCod);
    Task<string?> BuscarDeParaEmpresaZeroAsync(string dprCod, string codExterno, string intBkoCodigo);
    Task<Smk?> BuscarSmkPorCodigoAsync(string smkCod);
    Task AdicionarNexoPscAsync(NexoPsc nexoPsc);
    Task AdicionarNexoDocAsync(NexoDoc nexoDoc);
    Task AdicionarNexoReceitaAsync(NexoReceita nexoReceita);
    /// <summary>
    /// Drops what is still staged and stages the removal of the link, document and prescription rows of the id.
    /// </summary>
    Task RemoverNexoAsync(int idPrescricao);
    Task SalvarAlteracoesAsync();
}
