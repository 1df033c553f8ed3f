namespace Smart.Application.DTO.PedidoExame
{
}
