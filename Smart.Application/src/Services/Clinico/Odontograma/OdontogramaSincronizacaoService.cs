using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.DTO.RegistroClinico;
using Smart.Application.Extensao;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Services.Operacional;
using Smart.Application.ServiceUtil;
using Ini = Smart.Application.ServiceUtil.Ini;

namespace Smart.Application.Services.Clinico.Odontograma;

/// <summary>
/// Sends a chart's clinical record to Sigop and tells whether the quotes behind the plans changed
/// since the front end read them.
/// </summary>
public sealed class OdontogramaSincronizacaoService
{
    private readonly IRegistroClinicoRepository _registroClinicoRepository;
    private readonly IOrcamentoRepository _orcamentoRepository;
    private readonly VelvibexConnectService _velvibexConnectService;
    private readonly IUnitOfWork _unitOfWork;
    private readonly Ini _ini;
    private readonly FusoHorario _fusoHorario;

    public OdontogramaSincronizacaoService(
        IRegistroClinicoRepository registroClinicoRepository,
        IOrcamentoRepository orcamentoRepository,
        VelvibexConnectService velvibexConnectService,
        IUnitOfWork unitOfWork,
        Ini ini,
        FusoHorario fusoHorario)
    {
        _registroClinicoRepository = registroClinicoRepository;
        _orcamentoRepository = orcamentoRepository;
        _velvibexConnectService = velvibexConnectService;
        _unitOfWork = unitOfWork;
        _ini = ini;
        _fusoHorario = fusoHorario;
    }

    /// <summary>
    /// Sends the matching clinical record to Sigop and stamps RclDthrPconnect with the unit's
    /// local time. Throws a warning when the WEB/PXCODONTO setting is not "S".
    /// </summary>
    public async Task<DTORclPkRequest> SincronizarPlanoSigopAsync(DTORclPkRequest rclPlano)
    {
        if (await _ini.GetIni("WEB", "PXCODONTO", "") != "S")
        {
            throw new SmartWarningException("Não configurado para envio ao sigop");
        }

        // All four key fields, including the exact date-time, must match.
        var consulta = await _registroClinicoRepository.BuscarRclAsync(rclPlano.rclPac, rclPlano.rclTpCod, rclPlano.rclCod, rclPlano.rclDthr)
            ?? throw new SmartErrorException("Registro clínico não encontrado");

        // The timestamp is written only after the send returns; if it throws, nothing is saved.
        await _velvibexConnectService.EnviaOdontologiaSigopAsync(consulta);

        consulta.RclDthrPconnect = await _fusoHorario.ObterHoraUnidade();
        await _registroClinicoRepository.AtualizarRclAsync(consulta);
        await _unitOfWork.CommitAsync();
        return rclPlano;
    }

    /// <summary>
    /// Returns true as soon as one plan's stored quote differs from the database in payment
    /// status or quote status, and false otherwise. An empty array gives false.
    /// </summary>
    public async Task<bool> VerificaPlanosAsync(DTOOdontoPlano[] planos)
    {
        foreach (var plano in planos)
        {
            // Plans without a quote number (0 or less) are not checked.
            if (plano.OrpNum > 0)
            {
                // If no quote matches the number, orp is null and the comparison below throws.
                var orp = await _orcamentoRepository.BuscarOrpPorNumAsync(plano.OrpNum.Value);

                // Payment codes are compared after trimming; the quote status is compared exactly.
                if (orp.OrpPgtCodStatus?.Trim() != plano.OrpPgtCodStatus?.Trim() || orp.OrpStatus != plano.OrpStatus)
                {
                    return true;
                }
            }
        }

        return false;
    }
}
