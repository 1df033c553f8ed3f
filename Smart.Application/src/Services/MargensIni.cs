using System;
using System.Linq;
using System.Threading.Tasks;
using Smart.Application.DTO.Impressao;
using Smart.Application.Interfaces.Repositories;

namespace Smart.Application.Services;

/// <summary>
/// Fallback de margens para quando o PPL do laudo não traz margens reais.
/// Lê os INIs de margem do resultado:
///   - Laboratório: sess="LAUDOS", param="LAB_M_ESQ"/"_M_DIR"/"_M_SUP"/"_M_INF"
///   - Consultório (tipos diversos): "CONS_M_*"
/// </summary>
public static class MargensIni
{
    private const string Sessao = "LAUDOS";
    private const int ValorDefault = 1000;

    private static readonly string[] TiposDiversos = { "03", "15", "16", "18" };

    public static async Task<DTOMargens> ObterAsync(IIniRepository iniRepository, string? tipoLaudo)
    {
        // Only laudo types "03", "15", "16" and "18" read the CONS_ keys. A null or any other type
        // reads the LAB_ keys.
        bool usaCons = TiposDiversos.Contains(tipoLaudo ?? "");
        string prefixo = usaCons ? "CONS" : "LAB";

        int esq = await GetIniInt(iniRepository, prefixo + "_M_ESQ");
        int dir = await GetIniInt(iniRepository, prefixo + "_M_DIR");
        int sup = await GetIniInt(iniRepository, prefixo + "_M_SUP");
        int inf = await GetIniInt(iniRepository, prefixo + "_M_INF");

        return new DTOMargens
        {
            MargemEsquerda = esq,
            MargemDireita  = dir,
            MargemSuperior = sup,
            MargemInferior = inf,
            Origem = usaCons ? "INI_CONS" : "INI_LAB"
        };
    }

    /// <summary>
    /// Each side falls back to 1000 on its own when the INI read throws, is empty or is not an
    /// integer. One result can therefore mix configured and default margins.
    /// </summary>
    private static async Task<int> GetIniInt(IIniRepository iniRepository, string parametro)
    {
        try
        {
            string valor = await iniRepository.GetIni(Sessao, parametro);
            if (!string.IsNullOrEmpty(valor) && int.TryParse(valor, out int n))
                return n;
        }
        catch { /* INI ausente → usa default */ }

        return ValorDefault;
    }
}
