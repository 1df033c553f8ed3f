using Smart.Application.DTO.ResumoClinico;

namespace Smart.Application.Interfaces.Repositories;

public interface IResumoClinicoRepository
{
    Task<int?> BuscarPsvCodPorUsuarioAsync(string usrLogin);
    /// <summary>
    /// Returns every summary item for the patient, unfiltered.
    /// </summary>
    Task<List<DTOResumoClinicoItem>> BuscarItensResumoAsync(int pacReg);
    /// <summary>
    /// Both parts of the tuple may be null when the attribute has no such setting.
    /// </summary>
    Task<(string? AtrTipo, string? AtrForm)> BuscarAtrTipoFormAsync(int dscCod, int atrNum);

    /// <summary>
    /// Retorna os itens do DPD (diretivas antecipadas/planejamento de cuidados) do paciente,
    /// com o resultado atual.
    /// </summary>
    Task<List<(string Titulo, string DpdTipo, string CidCod, string CidNome, string EtdTipo, string EtdCod, string Descr)>> BuscarDpdResumoAsync(int pacReg, int pdgNum);

    /// <summary>
    /// Retorna os laboratorios apontados pela configuracao LVR do prestador (usr_grp -> vrl ativo ->
    /// vrl_usr de laboratorios) e, para cada um, a busca em SIS via web_dw (dbo.ank) e o status de
    /// pendencia na tual.
    /// </summary>
    Task<List<DTOResumoClinicoLabLink>> BuscarLaboratoriosAsync(int psvCod, int pacReg);
}
