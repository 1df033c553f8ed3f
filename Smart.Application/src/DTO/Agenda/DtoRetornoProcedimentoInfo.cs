namespace Smart.Application.DTO.Agenda
{
    /// <summary>
    /// Procedimento agendado de um ocupante de slot (DtoRetornoOcupanteInfo.Procedimentos).
    /// Nenhum membro é lido ainda.
    /// </summary>
    public class DtoRetornoProcedimentoInfo
    {
    }
}
