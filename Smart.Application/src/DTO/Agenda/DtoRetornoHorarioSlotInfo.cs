namespace Smart.Application.DTO.Agenda
{
    /// <summary>
    /// Horário de um dia de slots do prestador (DtoRetornoSlotInfo.Horarios). Nenhum membro é
    /// lido ainda.
    /// </summary>
    public class DtoRetornoHorarioSlotInfo
    {
    }
}
