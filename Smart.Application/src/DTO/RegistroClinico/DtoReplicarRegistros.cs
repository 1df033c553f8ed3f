/*
 * Pairs one DTORegistrosPaciente with a list of DTOFilaDeEsperaGrupo entries and a token; none of
 * the three is initialized, so all start null.
 */
using Smart.Application.DTO.FilaDeEspera;
using Smart.Application.DTO.PedidoExame;
using Smart.Application.DTO.Prescricao;
using System.Collections.Generic;

namespace Smart.Application.DTO.RegistroClinico;

#nullable disable

public class DTOReplicarRegistros
{
    public DTORegistrosPaciente registroClinico { get; set; }
    public List<DTOFilaDeEsperaGrupo>? registrosReplicar { get; set; }
    public string? token { get; set; }

}
