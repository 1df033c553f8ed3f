using System.Threading.Tasks;
using Smart.Application.DTO.OrdemDeServico;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Sus;

/// <summary>
/// Dono das regras SUS de uma Ordem de Serviço no ato de gravá-la.
/// </summary>
public sealed class ValidacaoSusOrdemServicoService
{
    private readonly IIni _ini;

    public ValidacaoSusOrdemServicoService(IIni ini)
    {
        _ini = ini;
    }

    /// <summary>
    /// Valida regras SUS antes de gravar um item de OS.
    /// Lança SmartWarningException se a validação falhar — o chamador propaga.
    /// </summary>
    /// <param name="convSus">Número do convênio SUS (passado pelo processo).</param>
    /// <param name="novaSmm">DTO da smm ainda em memória.</param>
    /// <param name="hspNum">Número do atendimento SUS (HSP).</param>
    /// <returns>Valores de BPA (gra, tpa) vindos do procedimento quando a OS não os traz; nulos caso contrário.</returns>
    public async Task<(string? SusBpaGra, string? SusBpaTpa)> ValidarAoGravarItemAsync(
        string convSus,
        string osmTipo,
        string osmCnv,
        short osmSerie,
        int osmNum,
        int pacReg,
        int? hspNum,
        int? cthNum,
        Smk smk,
        DTONovaSmm novaSmm,
        Pac pac,
        (string Grp1, string Cid10Prin, string Tua, System.DateTime OsmDthr, string SusBpaGra, string SusBpaTpa)? osmDados)
    {
        // These three exits skip every SUS rule: type "O", a convênio other than convSus, or
        // ATENDE/VALID_SUS not equal to "S" all return (null, null).
        if (osmTipo == "O")
            return (null, null);

        if (osmCnv != convSus)
            return (null, null);

        if (await _ini.GetIni("ATENDE", "VALID_SUS", "") != "S")
            return (null, null);

        // BPA-Individualizado checks run in this order, and the first missing item throws. Without
        // osmDados the CID check always fails.
        if (smk.SmkApac == "I")
        {
            if (!pac.PacNasc.HasValue)
                throw new SmartWarningException(
                    "Para lançar um procedimento de BPA-Individualizado, é necessário informar a data de nascimento do paciente.");

            if (string.IsNullOrWhiteSpace(osmDados?.Cid10Prin))
                throw new SmartWarningException(
                    "Para lançar um procedimento de BPA-Individualizado, é necessário informar o diagnóstico (CID).");

            if (string.IsNullOrWhiteSpace(pac.PacCartaoSus))
                throw new SmartWarningException(
                    "Para lançar este procedimento de BPA-Individualizado, é necessário informar o cartão SUS (CNS) no cadastro do paciente.");

            if (string.IsNullOrWhiteSpace(pac.PacCid))
                throw new SmartWarningException(
                    "Para lançar um procedimento de BPA-Individualizado, é necessário informar a cidade do endereço do paciente.");
        }

        string? susBpaGra = null;
        string? susBpaTpa = null;
        // BPA values are only filled for procedures of type "S" with OS data and no cthNum. A null
        // or "00" on the OS counts as unset, and only a non-blank value from the procedure
        // replaces it; otherwise the slot stays null.
        if (smk.SmkTipo == "S" && osmDados.HasValue && !cthNum.HasValue)
        {
            string gra = osmDados.Value.SusBpaGra ?? "00";
            string tpa = osmDados.Value.SusBpaTpa ?? "00";
            if (gra == "00" && !string.IsNullOrWhiteSpace(smk.SmkSusBpaGra))
                susBpaGra = smk.SmkSusBpaGra;
            if (tpa == "00" && !string.IsNullOrWhiteSpace(smk.SmkSusBpaTpa))
                susBpaTpa = smk.SmkSusBpaTpa;
        }

        return (susBpaGra, susBpaTpa);
    }
}
