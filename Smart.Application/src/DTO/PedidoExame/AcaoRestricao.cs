/*
 * Lists restriction outcomes with explicit integer values, where the default Permitir is zero.
 */
namespace Smart.Application.DTO.PedidoExame;

public enum AcaoRestricao
{
    Permitir        = 0,
    Bloquear        = 1,
    ConfirmarInclusao = 2,
    Substituir      = 3,
    MarcarPendenteAutorizacao = 4,
}
