/*
 * Creates patient alerts and moves them out of the active state, checking each new alert against
 * its alert type. CriarAlertaAsync loads the type, rejects a missing or logically deleted type and
 * a missing substance when the type requires one, then takes a new id from the "APP" table
 * counter. It stamps the unit's local time and the request user, adds the record and commits
 * through the unit of work. InativarAlertaAsync and CancelarAlertaAsync accept only alerts with
 * status "A", set the new status with a time and user, and commit. The list methods return
 * repository results unchanged.
 */
using Smart.Application.DTO.Alerta;
using Smart.Application.DTO.Clinico;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Clinico;

/// <summary>
/// Registro de eventos clínicos relevantes — rastreabilidade e segurança.
/// </summary>
public sealed class AlertaService
{
    private readonly IAlertaRepository _alertaRepository;
    private readonly IUnitOfWork _unitOfWork;
    private readonly IRequestContext _requestContext;
    private readonly ContadorTabela _contadorTabela;
    private readonly FusoHorario _fusoHorario;

    public AlertaService(IAlertaRepository alertaRepository, IUnitOfWork unitOfWork, IRequestContext requestContext, ContadorTabela contadorTabela,
                   FusoHorario fusoHorario)
    {
        _alertaRepository = alertaRepository;
        _unitOfWork = unitOfWork;
        _requestContext = requestContext;
        _contadorTabela = contadorTabela;
        _fusoHorario = fusoHorario;

    }
    /// <summary>
    /// Cria um alerta — aceita TapCod diretamente (UI envia o código do tipo selecionado).
    /// </summary>
    public async Task<int> CriarAlertaAsync(DTOAlertaCriar dto)
    {
        var tipoAlerta = await _alertaRepository.ObterTipoAlertaAsync(dto.TapCod);

        // A null type and a type whose TapDelLogica is "S" raise the same warning, so the caller
        // cannot tell an unknown code from a deactivated one.
        if (tipoAlerta is null || tipoAlerta.TapDelLogica == "S")
            throw new SmartWarningException("Tipo de alerta inválido ou inativo.");

        // The substance is required only when TapTemPat is "S"; an empty or whitespace-only PatCod
        // counts as missing.
        if (tipoAlerta.TapTemPat == "S" && string.IsNullOrWhiteSpace(dto.PatCod))
            throw new SmartWarningException("Substância/agente causador é obrigatório para este tipo de alerta.");

        // The id comes from the counter, not from the insert, and is the value returned to the
        // caller at the end.
        int appId = await _contadorTabela.ObterContador("APP", 0);

        // A single reading of the unit time is used for both the registration time and the
        // validity deadline, so the two stay consistent.
        DateTime HoraUnidade = await _fusoHorario.ObterHoraUnidade();

        var app = new App
        {
            AppId = appId,
            AppPacReg = dto.PacReg,
            AppHspNum = dto.HspNum,
            AppTipo = tipoAlerta.TapTipo,
            AppTapCod = dto.TapCod,
            AppPatCod = dto.PatCod,
            AppStatus = "A",
            AppRegDthr = HoraUnidade,
            AppRegUsrLogin = _requestContext.ClaimSmart.Usuario,
            AppObs = dto.Observacao,
            AppOrigem = dto.Origem,
            AppReacao = dto.Reacao,
            AppGravidade = dto.Gravidade,
            AppConfirmacao = "S"
        };

        // A duration of 48 with registration at 10:00 gives validity at 10:00 two days later; a
        // null, zero or negative duration leaves AppDthrValid unset.
        if (tipoAlerta.TapDuracaoPrevistaH != null && tipoAlerta.TapDuracaoPrevistaH > 0)
        {
            app.AppDthrValid = HoraUnidade.AddHours((double)tipoAlerta.TapDuracaoPrevistaH);
        }
        await _alertaRepository.AdicionarAsync(app);
        await _unitOfWork.CommitAsync();
        return appId;
    }
    /// <summary>
    /// Lista alertas do paciente.
    /// </summary>
    public async Task<List<DTOAlergiaDetalhe>> ListarAlertasAsync(
        int pacReg,
        int? hspNum,
        bool incluirInativos)
    {
        return await _alertaRepository.ListarPorPacienteAsync(pacReg, hspNum, incluirInativos);
    }

    /// <summary>
    /// Inativa um alerta — reação comprovada ou falso positivo.
    /// Define AppStatus='S', registrando quem inativou e quando.
    /// </summary>
    public async Task InativarAlertaAsync(int appId)
    {
        var app = await _alertaRepository.ObterPorIdAsync(appId);

        if (app is null)
            throw new SmartWarningException("Alerta não encontrado.");

        // Alerts already in "S" or "C" are rejected, so a second inactivation or cancellation
        // raises a warning instead of overwriting the first.
        if (app.AppStatus != "A")
            throw new SmartWarningException("Somente alertas ativos podem ser inativados.");

        app.AppStatus = "S";
        // Inactivation records its time and user in the AppInat fields, while cancellation uses
        // the AppAlter fields.
        app.AppInatDthr = await _fusoHorario.ObterHoraUnidade();
        app.AppInatUsrLogin = _requestContext.ClaimSmart.Usuario;

        // No repository update call is made; the changed fields on the loaded record are saved by
        // this commit.
        await _unitOfWork.CommitAsync();
    }
    /// <summary>
    /// Cancela um alerta — alerta aberto/erro de cadastro.
    /// Define AppStatus='C', registrando quem cancelou e quando.
    /// </summary>
    public async Task CancelarAlertaAsync(int appId)
    {
        var app = await _alertaRepository.ObterPorIdAsync(appId);

        if (app is null)
            throw new SmartWarningException("Alerta não encontrado.");

        if (app.AppStatus != "A")
            throw new SmartWarningException("Somente alertas ativos podem ser cancelados.");

        app.AppStatus = "C";
        app.AppAlterDthr = await _fusoHorario.ObterHoraUnidade();
        app.AppAlterUsrLogin = _requestContext.ClaimSmart.Usuario;

        await _unitOfWork.CommitAsync();
    }

    public async Task<List<DTOTipoAlerta>> ListarTiposAlertaAsync()
    {
        return await _alertaRepository.ListarTiposAlertaAsync();
    }

    public async Task<List<DTOSubstancia>> ListarSubstanciasAsync(string filtro)
    {
        return await _alertaRepository.ListarSubstanciasAsync(filtro);
    }
}
