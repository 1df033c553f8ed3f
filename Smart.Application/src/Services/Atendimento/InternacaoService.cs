/*
 * Reads and updates a patient's hospital admissions and maps them to DTOHsp objects.
 * BuscarInternacaoAsync and ObterInteracoesPacienteAsync load admissions joined with a Psv row
 * (the latter also with a Cnv row) and fill display fields. SalvarInternacaoAsync copies discharge
 * data from a DTO onto the stored admission and commits. When the admission is closed and a
 * setting allows it, a second commit also closes a matching Fle record.
 */
using Smart.Application.DTO.Internacao;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.Internacao;
using Smart.Application.ServiceUtil;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Atendimento;

public sealed class InternacaoService
{
    private readonly IInternacaoRepository _repository;
    private readonly IUnitOfWork _unitOfWork;
    private readonly IRequestContext _requestContext;
    private readonly IIni _ini;
    private readonly FusoHorario _fusoHorario;

    public InternacaoService(
        IInternacaoRepository repository,
        IUnitOfWork unitOfWork,
        IRequestContext requestContext,
        IIni ini,
        FusoHorario fusoHorario)
    {
        _repository = repository;
        _unitOfWork = unitOfWork;
        _requestContext = requestContext;
        _ini = ini;
        _fusoHorario = fusoHorario;
    }

    public async Task<List<DTOHsp>> BuscarInternacaoAsync(int pacReg, int? hspNum, bool? ativa = true)
    {
        // A null ativa is passed to the repository as false, while leaving the argument out passes
        // true.
        var resultado = await _repository.BuscarHspComPsvAsync(pacReg, hspNum, ativa ?? false);

        var lista = new List<DTOHsp>();

        foreach (var (hsp, psv) in resultado)
        {
            var dto = new DTOHsp
            {
                HspPac = hsp.HspPac,
                HspNum = hsp.HspNum,
                HspStat = hsp.HspStat,
                NomeStatus = hsp.HspStat == "A" ? "Ativa" : hsp.HspStat == "E" ? "Encerrado" : hsp.HspStat == "X" ? "Admissão" : hsp.HspStat == "C" ? "Cancelado" : "",
                HspDthre = hsp.HspDthre,
                HspTipo = hsp.HspTipo,
                NomeTipo = hsp.HspTipo == "E" ? "Eletivo" : hsp.HspTipo == "U" ? "Urgência" : "",
                HspTratInt = hsp.HspTratInt,
                HspMde = hsp.HspMde,
                PsvNome = psv.PsvNome,
                HspTpa = hsp.HspTpa,
                HspMda = hsp.HspMda,
                HspDthra = hsp.HspDthra,
                HspCondAlta = hsp.HspCondAlta,
                HspEvasaoIndAtend = hsp.HspEvasaoIndAtend,
                HspMotObito = hsp.HspMotObito
            };
            lista.Add(dto);
        }

        return lista;
    }

    public async Task<DTOHsp> SalvarInternacaoAsync(DTOHsp internacao)
    {
        var hsp = await _repository.BuscarHspPorChaveAsync(internacao.HspNum, internacao.HspPac);

        if (hsp == null)
        {
            throw new SmartWarningException("Internação não encontrada.");
        }
        // Closing (status E) requires a discharge type; other statuses may leave it blank.
        if (internacao.HspStat == "E" && string.IsNullOrWhiteSpace(internacao.HspTpa))
        {
            throw new SmartWarningException("Informe um tipo de alta.");
        }
        hsp.HspTpa = internacao.HspTpa;
        // HspMda is filled only while empty, so a later save cannot replace a stored value.
        if (!hsp.HspMda.HasValue) hsp.HspMda = internacao.HspMda;
        hsp.HspDthra = internacao.HspDthra;
        hsp.HspCondAlta = internacao.HspCondAlta;
        hsp.HspEvasaoIndAtend = internacao.HspEvasaoIndAtend;
        hsp.HspMotObito = internacao.HspMotObito;
        hsp.HspStat = internacao.HspStat;

        // HspDthraAtual follows the discharge time only when closing.
        if (internacao.HspStat == "E")
            hsp.HspDthraAtual = internacao.HspDthra;

        // The first user stored here is kept; later saves do not replace it.
        if (string.IsNullOrEmpty(hsp.HspUsrAlta))
            hsp.HspUsrAlta = _requestContext.ClaimSmart.Usuario;

        await _repository.AtualizarHspAsync(hsp);
        await _unitOfWork.CommitAsync();

        // TAM_F_FLE (default S) enables closing the patient's Fle record. The search runs from
        // yesterday by the server's date up to the discharge time, so a discharge on the 10th
        // searches from the 9th.
        if (internacao.HspStat == "E" && await _ini.GetIni("ATENDE", "TAM_F_FLE", "S") == "S")
        {
            var dtHoje = DateTime.Today;
            var dtOntem = dtHoje.AddDays(-1);

            var fle = await _repository.BuscarFleParaEncerrarAsync(hsp.HspPac, dtOntem, hsp.HspDthra);

            if (fle != null)
            {
                // The found record gets status X and order 1, with the discharge time and the
                // current user as its final values.
                fle.FleStatus = "X";
                fle.FleOrdem = 1;
                fle.FleDthrFinal = hsp.HspDthra;
                fle.FleUsrFinal = _requestContext.ClaimSmart.Usuario;

                await _repository.AtualizarFleAsync(fle);
                await _unitOfWork.CommitAsync();
            }
        }

        // The saved entity is mapped without a Psv row.
        return Smart.Application.Mapper.Internacao.HspDTOHsp.ToDto(hsp, null);
    }
    public async Task<List<DTOHsp>> ObterInteracoesPacienteAsync(int pacReg, int? hspNum, bool somenteDoDia = false)
    {
        DateTime? dataInicio = null;
        DateTime? dataFim = null;

        // Limits the query to the unit's current day, from midnight to the last tick before the
        // next midnight.
        if (somenteDoDia)
        {
            var hoje = (await _fusoHorario.ObterHoraUnidade()).Date;
            dataInicio = hoje;
            dataFim = hoje.AddDays(1).AddTicks(-1);
        }

        var resultado = await _repository.BuscarHspComPsvECnvAsync(pacReg, dataInicio, dataFim);

        var internacoes = new List<DTOHsp>();

        foreach (var item in resultado)
        {
            // A positive hspNum keeps only that admission; null or zero keeps all of them.
            if (hspNum > 0 && item.Hsp.HspNum != hspNum)
                continue;
            var dto = new DTOHsp();
            dto = Smart.Application.Mapper.Internacao.HspDTOHsp.ToDto(item.Psv);
            dto = Smart.Application.Mapper.Internacao.HspDTOHsp.ToDto(item.Hsp, item.Psv);
            dto.CnvNome = item.Cnv.CnvNome;
            // Each admission costs two more repository calls, one here and one below.
            dto.GihNumero = await _repository.BuscarMaxGihNumeroAsync(pacReg, dto.HspNum);

            var esquemaAdp = await _repository.BuscarEsquemaAdpAsync(dto.HspPac, dto.HspNum);
            // The reason comes from BuscarEsquemaAdpAsync when it returns a value; otherwise the
            // admission's own HspMot is used.
            if(esquemaAdp != null)
                dto.MotivoInternacao = esquemaAdp;
            else 
                dto.MotivoInternacao = item.Hsp.HspMot;

            internacoes.Add(dto);
        }

        return internacoes;
    }

}
