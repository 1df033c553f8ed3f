/*
 * Creates and updates a patient's odontogram header and, when an update moves it into status "C",
 * cancels all of its treatment plans. Both write paths follow the same order: stage the entity in
 * the repository, call Auditoria.IniciaQuery, commit the unit of work, call
 * Auditoria.RealizaAuditoria, and then re-read the header through the repository. The caller
 * therefore gets back the stored view rather than the input DTO. Codes come from ContadorTabela,
 * timestamps are the unit's local time from FusoHorario, and the age limit for deciduous teeth is
 * read from INI configuration.
 */
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Extensao;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;
using Ini = Smart.Application.ServiceUtil.Ini;
using Smart.Domain.Entities;
using Smart.Util;

namespace Smart.Application.Services.Clinico.Odontograma;

public sealed class OdontogramaCabecalhoComandoService
{
    private readonly IOdontogramaRepository _repository;
    private readonly IUnitOfWork _unitOfWork;
    private readonly ContadorTabela _contadorTabela;
    private readonly Ini _ini;
    private readonly FusoHorario _fusoHorario;
    private readonly Auditoria _auditoria;

    public OdontogramaCabecalhoComandoService(
        IOdontogramaRepository repository,
        IUnitOfWork unitOfWork,
        ContadorTabela contadorTabela,
        Ini ini,
        FusoHorario fusoHorario,
        Auditoria auditoria)
    {
        _repository = repository;
        _unitOfWork = unitOfWork;
        _contadorTabela = contadorTabela;
        _ini = ini;
        _fusoHorario = fusoHorario;
        _auditoria = auditoria;
    }

    public async Task<DTOOdontogramaBusca> GravarAsync(DTOOdontogramaGravar odonto)
    {
        // Only one active odontogram per patient is allowed. The check runs before the counter is
        // called, so a rejected request does not use up a code.
        var existente = await _repository.BuscarOdontoAtivoPorPacAsync(odonto.OdontoPac);

        if (existente is not null)
        {
            throw new SmartWarningException("Já existe um registro de odontograma para esse paciente.");
        }

        // The code comes from the "ODO" table counter. It and the unit-time stamp are written back
        // into the DTO, and the entity built below takes them from there.
        odonto.OdontoCod = await _contadorTabela.ObterContador("ODO");
        odonto.OdontoDthr = await _fusoHorario.ObterHoraUnidade();

        // Braces and retainer flags left null in the request are inherited from the patient's most
        // recent non-cancelled odontogram. Values the caller did send are kept.
        var odontoUltimo = await _repository.BuscarUltimoOdontoNaoCanceladoAsync(odonto.OdontoPac);
        if (odontoUltimo is not null)
        {
            odonto.OdontoPossuiAparelho = odonto.OdontoPossuiAparelho ?? odontoUltimo.OdontoPossuiAparelho;
            odonto.OdontoPossuiContencao = odonto.OdontoPossuiContencao ?? odontoUltimo.OdontoPossuiContencao;
        }

        var paciente = await _repository.BuscarPacPorRegAsync(odonto.OdontoPac);
        // A missing birth date falls back to 1900-01-01. That gives a very large age, so the
        // odontogram is marked as not deciduous.
        var idade = Smart.Util.Idade.CalcularIdade(paciente.PacNasc ?? Convert.ToDateTime("1900-01-01"));
        // The limit is read as text, defaulting to "12", and parsed with int.Parse, so a
        // non-numeric setting throws here. With the default, a 12-year-old gets Deciduo true and a
        // 13-year-old gets false.
        var idadeDeciduo = int.Parse(await _ini.GetIni("ODONTO", "IDADE_DECIDUO", "12"));

        odonto.Deciduo = idade <= idadeDeciduo;

        // A hospitalization number of zero is treated as none and stored as null.
        if (odonto.OdontoHspNum == 0)
        {
            odonto.OdontoHspNum = null;
        }

        var odontograma = new Odonto
        {
            OdontoCod = odonto.OdontoCod!.Value,
            OdontoDthr = odonto.OdontoDthr!.Value,
            OdontoPsvCod = odonto.OdontoPsvCod,
            OdontoStatus = odonto.OdontoStatus,
            OdontoPac = odonto.OdontoPac,
            OdontoHspNum = odonto.OdontoHspNum,
            OdontoPossuiAparelho = odonto.OdontoPossuiAparelho,
            OdontoPossuiContencao = odonto.OdontoPossuiContencao,
            Deciduo = odonto.Deciduo,
            ProteseTotalSuperior = odonto.ProteseTotalSuperior,
            ProteseTotalInferior = odonto.ProteseTotalInferior
        };

        await _repository.AdicionarOdontoAsync(odontograma);
        await _auditoria.IniciaQuery(); // BUSCA INFORMAÇÕES ANTES DA ATUALIZAÇÃO

        await _unitOfWork.CommitAsync();

        await _auditoria.RealizaAuditoria(); // INSERE O LOG DE ATUALIZAÇÃO NA TABELA DE LOG

        return await _repository.BuscarCabecalhoOdontogramaAsync(odontograma.OdontoCod);

    }

    public async Task<DTOOdontogramaBusca> AtualizarAsync(DTOOdontogramaGravar odonto)
    {
        // OdontoCod is required here: calling .Value on a null code throws
        // InvalidOperationException before the lookup. The stored record must match patient,
        // hospitalization number and code together.
        var existente = await _repository.BuscarOdontoParaAtualizarAsync(
            odonto.OdontoPac,
            odonto.OdontoHspNum,
            odonto.OdontoCod!.Value);

        if (existente is null)
        {
            throw new SmartErrorException("Odontograma não encontrado");
        }

        var statusAntigo = existente.OdontoStatus;

        // Status, retainer, braces and deciduous flags are taken exactly as sent. All other header
        // fields stay as stored.
        existente.OdontoStatus = odonto.OdontoStatus;
        existente.OdontoPossuiContencao = odonto.OdontoPossuiContencao;
        existente.OdontoPossuiAparelho = odonto.OdontoPossuiAparelho;
        existente.Deciduo = odonto.Deciduo;

        // Se finalizou e não tem data de encerramento, define
        if (existente.OdontoStatus == "F")
        {
            // An existing closing date is kept, so saving an already finalized odontogram again
            // does not move its closing time.
            if (existente.DthrEncerramento is null)
            {
                existente.DthrEncerramento = await _fusoHorario.ObterHoraUnidade();
            }
        }

        _repository.AtualizarOdonto(existente);

        await _auditoria.IniciaQuery(); // sempre antes de commit

        await _unitOfWork.CommitAsync();

        await _auditoria.RealizaAuditoria(); // sempre depois de commit

        // Plans are cancelled only on the transition into "C". statusAntigo was captured before
        // the overwrite, so re-saving an already cancelled odontogram does nothing more. This step
        // runs after the header commit and audit, in its own commit.
        if (statusAntigo != "C" && odonto.OdontoStatus == "C")
        {
            await CancelarPlanosDeTratamentoAsync(existente);
        }

        return await _repository.BuscarCabecalhoOdontogramaAsync(existente.OdontoCod);
    }

    /// <summary>
    /// Cancela TODOS os planos de tratamento de um odontograma que está sendo cancelado,
    /// independente de quaisquer relações (dente, arcada, hemiarco, sextante, raiz, outros).
    /// </summary>
    private async Task CancelarPlanosDeTratamentoAsync(Odonto existente)
    {
        await _ini.GetIni("WEB", "PXCODONTO", "");

        // The repository cancels the plans by odontogram code alone. The change is persisted by a
        // second commit with no audit calls around it.
        await _repository.CancelarPlanosDeTratamentoAsync(existente.OdontoCod);

        await _unitOfWork.CommitAsync();
    }
}
