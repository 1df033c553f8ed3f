/*
 * Applies an edited plan DTO onto the stored plan with the same PlanoCod, marks it for update and
 * returns the tracked entity. Before copying, the execution timestamps are set from PlanoStatus:
 * status A or D clears both, any other status gets a start time from the unit clock if none was
 * sent, and E also sets the execution time to the current unit time, replacing any value sent.
 * StatusPagamento is never taken from the input; the stored value is kept and written back onto
 * the DTO. No commit happens here, so the caller must save.
 */
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Extensao;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Clinico.Odontograma;

public sealed class OdontogramaPlanoAlteracaoComandoService
{
    private readonly IOdontogramaRepository _repository;
    private readonly FusoHorario _fusoHorario;

    public OdontogramaPlanoAlteracaoComandoService(IOdontogramaRepository repository, FusoHorario fusoHorario)
    {
        _repository = repository;
        _fusoHorario = fusoHorario;
    }

    public async Task<OdontoPlano> AlterarPlanoExistenteAsync(DTOOdontoPlano plano)
    {
        var planoExistente = await _repository.BuscarOdontoPlanoPorCodAsync(plano.PlanoCod);
        if (planoExistente == null)
            throw new SmartErrorException("Plano não encontrado");

        if (plano.PlanoStatus == "A" || plano.PlanoStatus == "D")
        {
            plano.PlanoDthrInicioExecucao = null;
            plano.PlanoDthrExecucao = null;
        }

        // For example, status E with no start time gets both start and execution set to now, while
        // status D sent with both times ends with both null.
        if (plano.PlanoStatus != "A" && plano.PlanoStatus != "D" && !plano.PlanoDthrInicioExecucao.HasValue)
            plano.PlanoDthrInicioExecucao = await _fusoHorario.ObterHoraUnidade();

        if (plano.PlanoStatus == "E")
            plano.PlanoDthrExecucao = await _fusoHorario.ObterHoraUnidade();

        plano.StatusPagamento = planoExistente.StatusPagamento;

        planoExistente.PlanoDthr = plano.PlanoDthr;
        planoExistente.PlanoDthrInicioExecucao = plano.PlanoDthrInicioExecucao;
        planoExistente.PlanoDthrExecucao = plano.PlanoDthrExecucao;
        planoExistente.PlanoStatus = plano.PlanoStatus;
        // The chart, region and procedure fields are copied as the DTO holds them, nulls included,
        // so this call can also move a plan to another chart or tooth.
        planoExistente.OdontoCod = plano.OdontoCod;
        planoExistente.PsvCod = plano.PsvCod;
        planoExistente.DenteCod = plano.DenteCod;
        planoExistente.OdontoRaizCod = plano.OdontoRaizCod;
        planoExistente.OdontoArcadaCod = plano.OdontoArcadaCod;
        planoExistente.OdontoHemiarcoCod = plano.OdontoHemiarcoCod;
        planoExistente.OdontoSextanteCod = plano.OdontoSextanteCod;
        planoExistente.OdontoLocalCod = plano.OdontoLocalCod;
        planoExistente.OdontoLocalTexto = plano.OdontoLocalTexto;
        planoExistente.OdontoSetor = plano.OdontoSetor;
        planoExistente.OgpCod = plano.OgpCod;
        planoExistente.SmkTipo = plano.SmkTipo;
        planoExistente.SmkCod = plano.SmkCod;
        planoExistente.SmkValor = plano.SmkValor;
        planoExistente.OrpNum = plano.OrpNum;
        planoExistente.IopNum = plano.IopNum;
        planoExistente.OsmSerie = plano.OsmSerie;
        planoExistente.OsmNum = plano.OsmNum;
        planoExistente.SmmNum = plano.SmmNum;
        planoExistente.Observacao = plano.Observacao;
        planoExistente.ProcedimentoExterno = plano.ProcedimentoExterno;
        planoExistente.SincronizadoSigop = plano.SincronizadoSigop;
        planoExistente.SincronizadoOrpPagamento = plano.SincronizadoOrpPagamento;

        _repository.AtualizarOdontoPlano(planoExistente);

        return planoExistente;
    }
}
