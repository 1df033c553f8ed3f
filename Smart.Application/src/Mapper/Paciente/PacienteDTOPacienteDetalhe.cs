using Smart.Application.DTO.Paciente;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.Paciente;

/// <summary>
/// Monta o detalhe do paciente a partir do PAC e da sua classificação (CLS_PAC). Os campos
/// achatados (pacNome, clsp*) saem do PAC e da CLS_PAC; o CNS não tem coluna e fica nulo.
/// </summary>
public static class PacienteDTOPacienteDetalhe
{
    public static DTOPacienteDetalhe ToDTO(Pac pac, ClsPac cls, TipoSsGen? categoria, int ano, TipoSsGen? classificacao)
    {
        return new DTOPacienteDetalhe
        {
            pac = pac,
            cls = cls,
            categoria = categoria,
            classificacao = classificacao,
            pacNome = pac.PacNome,
            clspNomeSocial = pac.PacNomeSocial,
            clspDtNasc = pac.PacNasc,
            clspMaeNomeResp = pac.PacNomeMae,
            clspNumCel = pac.PacCelular,
            clspNumRg = cls?.ClspNumRg,
            clspNumCpf = cls?.ClspNumCpf
        };
    }
}
