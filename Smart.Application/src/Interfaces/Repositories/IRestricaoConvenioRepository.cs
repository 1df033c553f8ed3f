using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories;

public interface IRestricaoConvenioRepository
{
    /// <summary>
    /// Busca a restricao de maior prioridade entre SMx e Smk.
    /// Se existir restricao no SMx (pelo nivel do smkTipo), ela tem prioridade.
    /// </summary>
    Task<Res?> BuscarRestricaoAplicavelAsync(
        string cnvCod,
        string smkTipo,
        string smkCod,
        string ctfCod,
        int? medCod,
        string? strCod,
        string sOsmAtend,
        int idade,
        DateTime dtPedido);

    /// <summary>
    /// Returns null when the Smk has no exam row.
    /// </summary>
    Task<Exm?> BuscarExmPorSmkAsync(string smkTipo, string smkCod);
    Task<string?> BuscarNomeSetorAsync(string strCod);
}
