namespace Smart.Application.DTO.Prescricao
{
    /// <summary>
    /// Three validation kinds with implicit values 0 to 2; Bloqueio is the default.
    /// </summary>
    public enum TipoValidacaoPrescricao
    {
        Bloqueio,
        Aviso,
        Justificativa
    }
}
