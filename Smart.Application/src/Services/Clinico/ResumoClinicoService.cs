using Smart.Application.DTO.ResumoClinico;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;
using Smart.Application.UTIL;

namespace Smart.Application.Services.Clinico;

/// <summary>
/// Serviço para obter os dados resumidos de atendimento (aba Resumo).
/// Consolida registros clínicos, laudos, e outros documentos em uma visão única.
/// Também busca os laboratórios SMK_LAB para extração de texto do módulo de resumo clínico.
/// </summary>
public sealed class ResumoClinicoService
{
    /// <summary>
    /// Read-only dependencies injected once; the service keeps no other state between calls.
    /// </summary>
    private readonly IResumoClinicoRepository _repo;
    private readonly IRequestContext _requestContext;
    private readonly Ini _ini;

    public ResumoClinicoService(
        IResumoClinicoRepository repo,
        IRequestContext requestContext,
        Ini ini)
    {
        _repo = repo;
        _requestContext = requestContext;
        _ini = ini;
    }

    /// <summary>
    /// Retorna itens do resumo + todos os laboratórios SMK_LAB (para extração via nd_txt).
    /// </summary>
    public async Task<DTOResumoClinicoResponse> BuscarAsync(int pacReg)
    {
        // Rejects zero and negative registrations before any repository call.
        if (pacReg <= 0) throw new SmartWarningException("Informe um paciente.");

        // The list is mutated in place by post-processing before being returned.
        var itens = await _repo.BuscarItensResumoAsync(pacReg);

        // Must run before the response is built, because it writes Texto on items in the list
        // returned to the caller.
        await AplicarPosProcessamentoAsync(pacReg, itens);

        var laboratorios = await BuscarLaboratoriosAsync(pacReg);

        return new DTOResumoClinicoResponse
        {
            Itens        = itens,
            Laboratorios = laboratorios
        };
    }

    /// <summary>
    /// Pós-processamento dos itens: DPD (estadiamento) e BUSCA_RES (Descritores).
    /// </summary>
    private async Task AplicarPosProcessamentoAsync(int pacReg, List<DTOResumoClinicoItem> itens)
    {
        // Staging handles origin 3 and descriptors origin 9, so the two steps touch disjoint
        // items.
        await AplicarEstadiamentoAsync(pacReg, itens);
        await AplicarBuscaResAsync(itens);
    }

    /// <summary>
    /// Busca e retorna todos os laboratórios SMK_LAB com seus IDs de nd_id.
    /// O front-end extrai o campo nd_txt via serviço nexoDataRegData usando cada nd_id.
    /// O psvCod é resolvido pelo INI ou, na falta dele, pelo usuário logado.
    /// </summary>
    private async Task<List<DTOResumoClinicoLabLink>> BuscarLaboratoriosAsync(int pacReg)
    {
        // An unresolved code yields 0, which returns an empty list instead of querying with no
        // provider.
        var psvCod = await ResolverPsvCodParaLabsAsync();
        if (psvCod <= 0) return [];
        return await _repo.BuscarLaboratoriosAsync(psvCod, pacReg);
    }

    /// <summary>
    /// Resolve o psvCod para busca de laboratórios.
    /// Lê LAB_USI_DF do INI; se ausente ou inválido, usa o psvCod do usuário logado.
    /// </summary>
    private async Task<int> ResolverPsvCodParaLabsAsync()
    {
        // An empty default means a missing key falls through to the logged-in user.
        var laboUsiStr = await _ini.GetIni("CONSULT", "LAB_USI_DF", "");
                       
            // Whitespace is trimmed before parsing. Zero, negatives and non-numeric values fall
            // back to the user. Example: " 12 " gives 12, "0" falls back.
            if (!string.IsNullOrWhiteSpace(laboUsiStr) &&
                int.TryParse(laboUsiStr.Trim(), out var laboUsi) &&
                laboUsi > 0)
                return laboUsi;
        
        // No claim or a blank login resolves to 0, which disables the lab lookup.
        var login = _requestContext.ClaimSmart?.Usuario;
        if (string.IsNullOrWhiteSpace(login)) return 0;
        // A user with no linked provider code also maps to 0.
        return (await _repo.BuscarPsvCodPorUsuarioAsync(login)) ?? 0;
    }

    /// <summary>
    /// Aplica o estadiamento (DPD) para itens origem=3.
    /// Monta o texto linha a linha, com separador de quebra de linha "\r\n".
    /// </summary>
    private async Task AplicarEstadiamentoAsync(int pacReg, List<DTOResumoClinicoItem> itens)
    {
        // Materialized so the loop enumerates a stable snapshot.
        var estadItems = itens.Where(i => i.Origem == 3).ToList();
        if (estadItems.Count == 0) return;

        foreach (var item in estadItems)
        {
            if (!item.ItemId.HasValue) continue;
            // ItemId is narrowed to int, and non-positive sequences are skipped. Such items keep
            // whatever Texto the repository set.
            var pscSeq = (int)item.ItemId.Value;
            if (pscSeq <= 0) continue;

            // The text is rebuilt from scratch per item, replacing any previous Texto, even with
            // "" when there are no lines.
            var linhas = await _repo.BuscarDpdResumoAsync(pacReg, pscSeq);
            var sb     = "";

            // Each row becomes one line of the form "line text". Example: line 2, type "CC", vAlfa
            // "T1", vInt 3 gives "2 T1 - 3\r\n".
            foreach (var (tabLinha, tabCampo, vAlfa, vInt, vDec, vSn, descCampo) in linhas)
            {
                // A null type is treated as "" so it reaches the default branch.
                var tipo  = tabCampo ?? "";
                // The default uses the field description when present, otherwise the alpha and
                // integer values.
                var texto = tipo switch
                {
                    "CK"      => $"{vAlfa}% {vInt}",
                    "CC"      => $"{vAlfa} - {vInt}",
                    "CH"      => $"M{vAlfa} {vInt}",
                    "CL" or
                    "CTP"     => $"{vAlfa} {vInt}",
                    "CT" or
                    "CN" or
                    "CM" or
                    "CG"      => $"{vDec}{vSn} {descCampo}",
                    _         => !string.IsNullOrEmpty(descCampo) ? descCampo : $"{vAlfa} {vInt}"
                };

                // Interpolated texts are never empty, so only an empty description in the default
                // case can skip a line.
                if (!string.IsNullOrEmpty(texto))
                    sb += $"{tabLinha} {texto}" + "\r\n";
            }

            // Each line, including the last, ends with "\r\n".
            item.Texto = sb;
        }
    }

    /// <summary>
    /// Aplica a busca de Descritor (BUSCA_RES) para itens origem=9.
    /// Para cada item, busca o ATR_TIPO_FORM da tabela SMK_DSC_ATR_FORM e passa
    /// os parâmetros ao BuscarResultado do UTIL/Descritor, que retorna o texto de resultado.
    /// Resultados "@" ou vazios são ignorados.
    /// </summary>
    private async Task AplicarBuscaResAsync(List<DTOResumoClinicoItem> itens)
    {
        // Items without a positive descriptor code are excluded up front; the attribute is checked
        // inside the loop.
        var buscaResItems = itens.Where(i => i.Origem == 9 && i.DscCod > 0).ToList();
        if (buscaResItems.Count == 0) return;

        foreach (var item in buscaResItems)
        {
            // A non-positive attribute number leaves Texto as the repository returned it.
            if (item.AtrNum <= 0) continue;

            // A blank value means nothing to resolve, so the item is left unchanged.
            var (valor, formulario) = await _repo.BuscarAtrTipoFormAsync(item.DscCod, item.AtrNum);
            if (string.IsNullOrWhiteSpace(valor)) continue;

            var texto = Descritor.BuscarResultado(
                item.DscCod,
                item.AtrNum,
                valor,
                item.RclTxt,
                formulario);

            // "@" and blank results leave Texto untouched. Otherwise the text is trimmed and ends
            // with a single "\r\n", matching the staging lines.
            if (texto != "@" && !string.IsNullOrWhiteSpace(texto))
                item.Texto = texto.Trim() + "\r\n";
        }
    }
}
