using System.Linq;
using Smart.Domain.Entities;
using Smart.Util;

namespace Smart.Application.Services.LaudoGen;

/// <summary>
/// Regras de layout (papel e cabeçalho) usadas na impressão dos laudos.
/// </summary>
public static class PapelLaudo
{
    /// <summary>Setor padrão da planilha e tipo de serviço do cabeçalho.</summary>
    public const string SetorPadrao        = "999";
    /// <summary>
    /// Not to be confused with TipoAtendimentoPadrao; this value tags the header service type, not
    /// the attendance type.
    /// </summary>
    public const string TipoCabecalhoServico = "LDS";

    /// <summary>Tipo de atendimento definitivo (final) dos laudos.</summary>
    public const string TipoAtendimentoPadrao = "LDO";

    /// <summary>
    /// Spreadsheet types that always print as 'LDO'; any other code, including null, falls back to
    /// the sector's own attendance type.
    /// </summary>
    private static readonly string[] TiposForcamLdo = { "03", "15", "16", "18" };

    /// <summary>
    /// Tipo de atendimento usado na impressão/PDF final (CAB_SERVICO).
    /// Planilha aberta (tipos 03 · 15 · 16 · 18) → imprime como tipo de atendimento 'LDO'
    /// (versão definitiva); caso contrário → tipo de atendimento oficial do setor (OSM).
    /// </summary>
    public static string TipoCabecalhoSetor(string smkLd, string osmAtend) =>
        TiposForcamLdo.Contains(smkLd) ? TipoAtendimentoPadrao : osmAtend;

    /// <summary>Tem layout próprio = o cabeçalho possui RTF não vazio.</summary>
    public static bool CabecalhoTemTexto(Cab? cabecalho) =>
        cabecalho?.CabTexto is { } rtf && rtf != RtfUtil.rtfVazio;

    /// <summary>
    /// Cabeçalho/detalhe da banda informada: primeiro o do setor de execução,
    /// senão o do setor padrão (999).
    /// </summary>
    public static Cab? BandaDoSetor(System.Collections.Generic.IReadOnlyCollection<Cab> cabs, string banda, string setorExec) =>
        cabs.FirstOrDefault(c => c.CabBanda == banda && c.CabStrCod == setorExec)
        ?? cabs.FirstOrDefault(c => c.CabBanda == banda && c.CabStrCod == SetorPadrao);

    /// <summary>
    /// Papel da impressão por prioridade: papel do cabeçalho > papel do detalhe.
    /// CabPplId &lt;= 0 é tratado como ausente.
    /// </summary>
    public static int? PplIdDasBandas(Cab? cabecalho, Cab? detalhe) =>
        Normalizar(cabecalho?.CabPplId) ?? Normalizar(detalhe?.CabPplId);

    /// <summary>PplId &lt;= 0 é sentinela do legado (não é papel válido) → null.</summary>
    public static int? Normalizar(int? pplId) => pplId > 0 ? pplId : null;
}
