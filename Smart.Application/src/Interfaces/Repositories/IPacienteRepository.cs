using System.Collections.Generic;
using System.Threading.Tasks;
using Smart.Application.DTO.Paciente;
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories;

/// <summary>Abstração do acesso a dados (Data Layer).
/// Repositories agora só executam queries e devolvem entidades do domínio;
/// - Nunca constroem DTO de Aplicação (quem decide mapeamento é o Service);
/// - Operam diretamente sobre SmartDbContext.
/// </summary>
public interface IPacienteRepository
{
    /// <summary>Busca de pacientes. Tupla: Pac, ClsPac, RegConselho e RgDecript.</summary>
    Task<List<(Pac Paciente, ClsPac Classificacao, string? ProfissaoNome, string? ConvenioNome)>> BuscaAsync(DTOPacienteFiltro paciente);

    /// <summary>
    /// Null when the record has no image; otherwise the image comes paired with its patient.
    /// </summary>
    Task<(Img Imagem, Pac Paciente)?> BuscaImagemAsync(int registro);

    /// <summary>
    /// Named without the Async suffix, although it is still awaitable.
    /// </summary>
    Task<string?> BuscarReligiao(int pdcReligiao);

    Task<string?> BuscaSetorAtualAsync(int registro);

    /// <summary>Localização atual do paciente. Retorna Loc + Str.</summary>
    Task<(Loc Local, Str Setor)?> GetLocacaoPaciente(int pacReg, short hspNum);

    /// <summary>
    /// Returns a plain int, so an absent record cannot be told apart from a returned value by the
    /// type alone.
    /// </summary>
    Task<int> GetPacienteProntuario(int pacReg);

    /// <summary>
    /// Same lookup narrowed by sector code.
    /// </summary>
    Task<int> GetPacienteProntuarioPorSetor(int pacReg, string setor);
}
