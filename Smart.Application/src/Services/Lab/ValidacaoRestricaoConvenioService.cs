/*
 * Decides whether an exam may be added to a patient's request under the patient's effective
 * insurance agreement, and returns an action with a user message. ValidarItemAsync gathers the
 * agreement, the exam's coding, the patient's age, the care type and a code looked up from the
 * exam coding. It then asks the restriction repository for the single applicable restriction, and
 * permits the item when any of these is missing. MontarResultadoAsync maps that restriction's
 * coverage, block and prior-authorization flags onto one action. Small helpers build each message,
 * placing a sector notice in front and the restriction's note at the end. The choice between
 * blocking and confirming also reads a setting through Ini.
 */
using Smart.Application.DTO.Convenio;
using Smart.Application.DTO.PedidoExame;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Services.Cadastros;
using Smart.Application.ServiceUtil;
using Ini = Smart.Application.ServiceUtil.Ini;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Lab;

public sealed class ValidacaoRestricaoConvenioService
{
    private readonly IRestricaoConvenioRepository _restricaoRepository;
    private readonly IPedidoExameRepository _pedidoExameRepository;
    private readonly ConvenioService _convenioService;
    private readonly Ini _ini;

    public ValidacaoRestricaoConvenioService(
        IRestricaoConvenioRepository restricaoRepository,
        IPedidoExameRepository pedidoExameRepository,
        ConvenioService convenioService,
        Ini ini)
    {
        _restricaoRepository = restricaoRepository;
        _pedidoExameRepository = pedidoExameRepository;
        _convenioService = convenioService;
        _ini = ini;
    }

    /// <summary>
    /// Verifica se o exame informado é coberto pelo convênio efetivo da sessão
    /// (de acordo com o paciente, opcionalmente o internamento, o médico solicitante
    /// e o setor solicitante).
    /// </summary>
    public async Task<DTOValidacaoRestricao> ValidarItemAsync(
        int pacReg,
        decimal exmCod,
        short? hspNum,
        int? medCod,
        string? strCod,
        DateTime dtPedido)
    {
        // Starts as Permitir so every early return below permits the item unchanged.
        var resultado = new DTOValidacaoRestricao { Acao = AcaoRestricao.Permitir };

        DTOConvenioEfetivoPaciente convenio = await _convenioService.ObterConvenioEfetivoPacienteAsync(pacReg, hspNum);
        // Without an agreement code there is nothing to match restrictions against.
        if (string.IsNullOrWhiteSpace(convenio.CnvCod))
            return resultado;

        Exm? exm = await _pedidoExameRepository.BuscarExmPorCodAsync(exmCod);
        // An exam lacking either coding field cannot be matched to a restriction, so it is
        // permitted.
        if (exm is null || string.IsNullOrWhiteSpace(exm.ExmSmkCod) || string.IsNullOrWhiteSpace(exm.ExmSmkTipo))
            return resultado;

        Pac? pac = await ObterPacAsync(pacReg);
        // Age is -1 when the patient or the birth date is missing, and that value still goes to
        // the restriction query.
        int idade = CalcularIdade(pac?.PacNasc, dtPedido);

        string sOsmAtend = ResolverOsmAtend(convenio.HspTratInt);
        string? ctfCod = await ObterCtfCodDoSmkAsync(exm.ExmSmkTipo, exm.ExmSmkCod);

        // A null code from the lookup is passed as an empty string.
        Res? res = await _restricaoRepository.BuscarRestricaoAplicavelAsync(
            convenio.CnvCod, exm.ExmSmkTipo, exm.ExmSmkCod, ctfCod ?? string.Empty,
            medCod, strCod, sOsmAtend, idade, dtPedido);

        if (res is null)
            return resultado; // nenhuma restrição -> permite

        string? prefixoSetor = await ObterPrefixoSetorAsync(res, strCod);

        return await MontarResultadoAsync(res, exm, sOsmAtend, prefixoSetor);
    }

    private async Task<DTOValidacaoRestricao> MontarResultadoAsync(
        Res res,
        Exm exm,
        string sOsmAtend,
        string? prefixoSetor)
    {
        string nomeExame = exm.ExmNome ?? string.Empty;
        // A missing ResCobre counts as covered ("S") and a missing ResAutoPrev as "N".
        // Upper-casing makes lowercase flags behave the same.
        string cobre = (res.ResCobre ?? "S").ToUpperInvariant();
        string bloq = (res.ResCobreBloq ?? string.Empty).ToUpperInvariant();
        string autoPrev = (res.ResAutoPrev ?? "N").ToUpperInvariant();

        // For an uncovered exam, a block flag of "S" defers to the setting, "O" tries a
        // substitute, and any other value, blank included, asks for confirmation.
        if (cobre == "N")
        {
            if (bloq == "S")
            {
                string? bloqPex = await ObterBloqPexIniAsync(sOsmAtend);
                // Only an exact "S" from the setting blocks. Null or any other value falls back to
                // confirmation.
                return bloqPex == "S"
                    ? NaoCobreBloqueia(nomeExame, res.ResObs, prefixoSetor)
                    : NaoCobreConfirmar(nomeExame, res.ResObs, prefixoSetor);
            }

            if (bloq == "O")
                return await NaoCobreSubstituirAsync(nomeExame, res, exm, prefixoSetor);

            // RES_COBRE_BLOQ em branco -> comportamento "Deseja incluir mesmo assim?".
            return NaoCobreConfirmar(nomeExame, res.ResObs, prefixoSetor);
        }

        // A covered exam with "S" or "A" is marked pending authorization. Every other value
        // permits it.
        if (autoPrev == "S" || autoPrev == "A")
            return CobreExigeAutorizacao(nomeExame, res.ResObs, prefixoSetor);

        return new DTOValidacaoRestricao { Acao = AcaoRestricao.Permitir };
    }

    private async Task<string?> ObterPrefixoSetorAsync(Res res, string? strCod)
    {
        // Returns an empty string rather than null, so the concatenation in the message helpers
        // adds nothing. A sector of "999" or blank gives no notice.
        string? strSolic = res.ResStrSolic?.Trim();
        if (string.IsNullOrEmpty(strSolic) || strSolic == "999")
            return string.Empty;

        // O setor citado é o do pedido em análise.
        if (string.IsNullOrWhiteSpace(strCod) || strSolic != strCod.Trim())
            return string.Empty;

        string? nomeSetor = await _restricaoRepository.BuscarNomeSetorAsync(strSolic);
        if (string.IsNullOrWhiteSpace(nomeSetor))
            return string.Empty;

        // The trailing space separates the notice from the message that follows it.
        return $"Existe restrição de convênio para o setor '{nomeSetor.Trim()}'. ";
    }

    private static DTOValidacaoRestricao NaoCobreBloqueia(string nomeExame, string? obs, string? prefixoSetor) =>
        new()
        {
            Acao = AcaoRestricao.Bloquear,
            Mensagem = AnexarObs(prefixoSetor + $"O convênio do paciente não cobre o exame {nomeExame}.", obs)
        };

    private static DTOValidacaoRestricao NaoCobreConfirmar(string nomeExame, string? obs, string? prefixoSetor) =>
        new()
        {
            Acao = AcaoRestricao.ConfirmarInclusao,
            Mensagem = AnexarObs(prefixoSetor + $"O convênio do paciente não cobre o exame {nomeExame}. Deseja incluir mesmo assim?", obs)
        };

    private async Task<DTOValidacaoRestricao> NaoCobreSubstituirAsync(
        string nomeExame,
        Res res,
        Exm exm,
        string? prefixoSetor)
    {
        string? smkAlt = res.ResSmkCodAlter?.Trim();
        // When no alternate type is set, the original exam's type is used, so the lookup below
        // gets a type whenever the exam passed the check in ValidarItemAsync.
        string? tipoAlt = string.IsNullOrWhiteSpace(res.ResSmkTipoAlter) ? exm.ExmSmkTipo : res.ResSmkTipoAlter;

        // Without an alternate code, substitution is impossible and the user is asked to confirm
        // instead.
        if (string.IsNullOrWhiteSpace(smkAlt))
            return NaoCobreConfirmar(nomeExame, res.ResObs, prefixoSetor);

        Exm? exmAlt = await _restricaoRepository.BuscarExmPorSmkAsync(tipoAlt!, smkAlt);
        // An alternate code is configured but matches no exam, so the item is blocked rather than
        // confirmed.
        if (exmAlt is null)
            return new DTOValidacaoRestricao
            {
                Acao = AcaoRestricao.Bloquear,
                Mensagem = AnexarObs(prefixoSetor + "O convênio do paciente não cobre o exame " + nomeExame + ". O item alternativo cadastrado não foi localizado; item não incluído.", res.ResObs)
            };

        return new DTOValidacaoRestricao
        {
            Acao = AcaoRestricao.Substituir,
            Mensagem = AnexarObs(prefixoSetor + $"O convênio do paciente não cobre o exame {nomeExame}. Será incluído o item {exmAlt.ExmNome} em seu lugar.", res.ResObs),
            ItemAlternativo = new DTOItemExameAlternativo
            {
                ExmCod = exmAlt.ExmCod,
                ExmNome = exmAlt.ExmNome
            }
        };
    }

    private static DTOValidacaoRestricao CobreExigeAutorizacao(string nomeExame, string? obs, string? prefixoSetor) =>
        new()
        {
            Acao = AcaoRestricao.MarcarPendenteAutorizacao,
            Mensagem = AnexarObs(prefixoSetor + $"O convênio do paciente exige autorização prévia para o exame {nomeExame}.", obs),
            PermiteAlternar = false
        };

    /// <summary>
    /// For example, message "X." with obs "  abc " yields "X. Obs.: abc". A blank obs leaves the
    /// message as is.
    /// </summary>
    private static string? AnexarObs(string mensagem, string? obs)
    {
        if (string.IsNullOrWhiteSpace(obs))
            return mensagem;
        return $"{mensagem} Obs.: {obs.Trim()}";
    }

    /// <summary>
    /// Case-insensitive: "t" gives TAM and "i" gives INT. Null or any other value gives ASS.
    /// </summary>
    private static string ResolverOsmAtend(string? hspTratInt)
    {
        if (string.Equals(hspTratInt, "T", StringComparison.OrdinalIgnoreCase))
            return "TAM";
        if (string.Equals(hspTratInt, "I", StringComparison.OrdinalIgnoreCase))
            return "INT";
        return "ASS";
    }

    private async Task<string?> ObterBloqPexIniAsync(string sOsmAtend)
    {
        // ASS reads group CONSULT, while TAM and INT read ASSIST. The key is BL_PEX_RES, with "S"
        // passed as the third argument.
        string grupoMatriz = sOsmAtend == "ASS" ? "CONSULT" : "ASSIST";
        return await _ini.GetIni(grupoMatriz, "BL_PEX_RES", "S");
    }

    /// <summary>
    /// The year difference is reduced by one before the birthday is reached. Born 15 June with
    /// reference 14 June and a year difference of 24, the result is 23. A reference before the
    /// birth date clamps to 0, which keeps it apart from the -1 returned for a missing date.
    /// </summary>
    private static int CalcularIdade(DateTime? nascimento, DateTime referencia)
    {
        if (nascimento is null)
            return -1;
        int idade = referencia.Year - nascimento.Value.Year;
        if (referencia.Month < nascimento.Value.Month ||
            (referencia.Month == nascimento.Value.Month && referencia.Day < nascimento.Value.Day))
        {
            idade--;
        }
        return idade < 0 ? 0 : idade;
    }

    private async Task<Pac?> ObterPacAsync(int pacReg)
    {
        return await _pedidoExameRepository.BuscarPacPorRegAsync(pacReg);
    }

    private async Task<string?> ObterCtfCodDoSmkAsync(string smkTipo, string smkCod)
    {
        return await _pedidoExameRepository.BuscarCtfCodDoSmkAsync(smkTipo, smkCod);
    }
}
