/*
 * Turns a saved dental chart plan into executed work. It checks plan restrictions when configured,
 * then finds or creates a service order for the chart's patient. Next it finds or adds the order
 * item for the plan's procedure, and then finds or creates an open clinical record linked to the
 * plan. The plan DTO is changed along the way: order series, order number and item number are
 * written onto it, and the later item and clinical-record lookups read those keys, so the steps
 * must run in this order. Changes to the stored plan row are committed through the unit of work as
 * they happen. The result bundles the order, the clinical record, the patient, the plan as read
 * back and the provider.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Services.Atendimento;
using Smart.Application.Services.Cadastros;
using Smart.Application.ServiceUtil;
using Ini = Smart.Application.ServiceUtil.Ini;
using Smart.Application.DTO.Paciente;
using Smart.Application.DTO.Prestador;
using Smart.Application.DTO.RCL;
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.DTO.OrdemDeServico;
using Smart.Application.Mapper.Odontograma;
using Smart.Application.Mapper.OrdemDeServico;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Clinico.Odontograma;

public sealed class OdontogramaPlanoExecucaoComandoService
{
    private readonly IOdontogramaRepository _repository;
    private readonly IUnitOfWork _unitOfWork;
    private readonly ContadorTabela _contadorTabela;
    private readonly FusoHorario _fusoHorario;
    private readonly Ini _ini;
    private readonly RegrasOdontogramaService _regrasOdontogramaService;
    private readonly OrdemServicoService _ordemServicoService;
    private readonly PrestadorServicoService _prestadorServicoService;
    private readonly PacienteService _pacienteService;
    private readonly RegistroClinicoService _registroClinicoService;
    private readonly IRequestContext _requestContext;
    private readonly OdontogramaConsultaService _consulta;

    public OdontogramaPlanoExecucaoComandoService(
        IOdontogramaRepository repository,
        IUnitOfWork unitOfWork,
        ContadorTabela contadorTabela,
        FusoHorario fusoHorario,
        Ini ini,
        RegrasOdontogramaService regrasOdontogramaService,
        OrdemServicoService ordemServicoService,
        PrestadorServicoService prestadorServicoService,
        PacienteService pacienteService,
        RegistroClinicoService registroClinicoService,
        IRequestContext requestContext,
        OdontogramaConsultaService consulta)
    {
        _repository = repository;
        _unitOfWork = unitOfWork;
        _contadorTabela = contadorTabela;
        _fusoHorario = fusoHorario;
        _ini = ini;
        _regrasOdontogramaService = regrasOdontogramaService;
        _ordemServicoService = ordemServicoService;
        _prestadorServicoService = prestadorServicoService;
        _pacienteService = pacienteService;
        _registroClinicoService = registroClinicoService;
        _requestContext = requestContext;
        _consulta = consulta;
    }

    /// <summary>
    /// Returns the assembled execution view and throws SmartWarningException when the restriction
    /// check reports a restriction. Later lines read ordemServico's fields without a null check, so
    /// both order paths must yield an order.
    /// </summary>
    public async Task<DTOPlanoExecucao> ExecutarPlanoAsync(DTOOdontoPlano plano)
    {
        // Restriction validation runs only when GetIni returns S for the ODONTO/VALIDARGA setting;
        // the call passes S as its third argument.
        if (await _ini.GetIni("ODONTO", "VALIDARGA", "S") == "S")
        {
            DTORestricao retornoRestricao = await _regrasOdontogramaService.ValidaRestricaoAsync(plano);
            if (retornoRestricao.Restriction)
            {
                throw new SmartWarningException(retornoRestricao.RestrictionMessage);
            }
        }

        string padraoSus = await _ini.GetIni("CONSULT", "T_PEX_SUS", "N");
        DTONovaOs ordemServico = new DTONovaOs();
        // Starts empty; it is filled either from an item found in the order or by
        // AdicionaItemNaOsAsync.
        DTONovaSmm itemOrdemServico = new DTONovaSmm();

        // When CONSULT/T_PEX_SUS is S and the plan has no order number, a new order is always
        // created. Otherwise an existing order is searched first, and one is created only if the
        // search finds none. Example: with the setting at N and OsmNum null, BuscaOsAsync searches
        // the patient's orders using the current-time start filter.
        if (padraoSus != "S" || plano.OsmNum.HasValue)
        {
            ordemServico = await BuscaOsAsync(plano);
            if (ordemServico == null)
            {
                ordemServico = await CriaOsPlanoAsync(plano);
            }
        }
        else
        {
            ordemServico = await CriaOsPlanoAsync(plano);
        }

        // Writing the order keys back onto the plan is what points the item lookup and the
        // open-record lookup at this order. The conditional cast keeps a null series null.
        plano.OsmSerie = ordemServico.OsmSerie is null ? null : (int)ordemServico.OsmSerie;
        plano.OsmNum = ordemServico.OsmNum;
        // The item is looked up first by procedure code and type within the order. Only if that
        // finds nothing and the plan already holds an item number is that number tried.
        Smm itemOrdemServicoSmm = await _repository.BuscarSmmPorChaveAsync(
            ordemServico.OsmSerie,
            ordemServico.OsmNum,
            plano.SmkCod,
            plano.SmkTipo);

        if (itemOrdemServicoSmm == null && plano.SmmNum.HasValue)
        {
            itemOrdemServicoSmm = await _repository.BuscarSmmPorOsmAsync(
                ordemServico.OsmSerie,
                ordemServico.OsmNum,
                plano.SmmNum);
        }

        // An existing item is adopted: its number goes onto the plan, and the stored plan row is
        // aligned with the order keys. The commit happens only when at least one key actually
        // changed.
        if (itemOrdemServicoSmm != null)
        {
            plano.SmmNum = itemOrdemServicoSmm.SmmNum;
            itemOrdemServico = SmmDTONovaSmm.ToDto(itemOrdemServicoSmm);
            OdontoPlano planoExistente = await _repository.BuscarOdontoPlanoPorCodComTrackingParaAtualizarAsync(plano.PlanoCod);
            if (planoExistente != null)
            {
                bool atualizou = false;

                if (planoExistente.OsmSerie != (ordemServico.OsmSerie is null ? null : (int)ordemServico.OsmSerie))
                {
                    planoExistente.OsmSerie = ordemServico.OsmSerie is null ? null : (int)ordemServico.OsmSerie;
                    atualizou = true;
                }

                if (planoExistente.OsmNum != ordemServico.OsmNum)
                {
                    planoExistente.OsmNum = ordemServico.OsmNum;
                    atualizou = true;
                }

                if (planoExistente.SmmNum != itemOrdemServicoSmm.SmmNum)
                {
                    planoExistente.SmmNum = itemOrdemServicoSmm.SmmNum;
                    atualizou = true;
                }

                if (atualizou)
                {
                    await _unitOfWork.CommitAsync();
                }
            }
        }
        else
        {
            // No item matched, so a new item is appended to the order and the plan row is updated.
            // The returned plan supplies the new item number.
            plano = await AdicionaItemNaOsAsync(ordemServico, itemOrdemServico, plano);
            itemOrdemServico.SmmNum = (int)plano.SmmNum;
        }

        // The open record is matched on plan code plus order series, order number and item number,
        // so a record linked to another order or item is not reused. When none matches, a record
        // is generated for this order item and linked to the plan.
        OdontoPlanoRcl registroClinicoAberto = await BuscarRegistrosClinicosAbertosAsync(plano);
        if (registroClinicoAberto == null)
        {
            Rcl registro = await _registroClinicoService.GerarRegistroClinicoSobreOrdemServicoAsync(
                ordemServico,
                itemOrdemServico,
                0,
                null,
                0,
                0);
            registroClinicoAberto = await VincularRegistroClinicoComPlanoAsync(plano, registro);
        }

        // Only the four record keys go into the filter, and the first record found becomes the
        // returned one.
        DTORegistroClinico filtroRegistroClinico = new DTORegistroClinico
        {
            RclPac = registroClinicoAberto.RclPac,
            RclCod = registroClinicoAberto.RclCod,
            RclDthr = registroClinicoAberto.RclDthr,
            RclTpcod = registroClinicoAberto.RclTpcod
        };

        DTOPlanoExecucao planoExecucao = new DTOPlanoExecucao
        {
            OrdemServico = ordemServico,
            RegistroClinico = (await _registroClinicoService.BuscarAsync(filtroRegistroClinico)).FirstOrDefault(),
            Paciente = await BuscarPacienteAsync(plano),
            OdontoPlano = (await _consulta.BuscarPlanoAsync(plano.OdontoCod, plano.PlanoCod, null, null, null, null, null, null, null))[0],
            PrestadorServico = await BuscarPrestadorAsync(plano)
        };

        return planoExecucao;
    }

    /// <summary>
    /// Builds the link row between the plan and a newly generated clinical record, takes its Id
    /// from the OPR table counter, and commits it immediately.
    /// </summary>
    private async Task<OdontoPlanoRcl> VincularRegistroClinicoComPlanoAsync(DTOOdontoPlano plano, Rcl registro)
    {
        OdontoPlanoRcl OdontoPlanoRcl = new()
        {
            RclPac = registro.RclPac,
            RclDthr = registro.RclDthr,
            RclTpcod = registro.RclTpcod,
            RclCod = registro.RclCod,
            PlanoCod = plano.PlanoCod,
            // The order's keys go with the link, as BuscarRegistrosClinicosAbertosAsync matches on them.
            OsmSerie = plano.OsmSerie,
            OsmNum = plano.OsmNum,
            SmmNum = plano.SmmNum,
            Id = await _contadorTabela.ObterContador("OPR")
        };

        await _repository.AdicionarOdontoPlanoRclAsync(OdontoPlanoRcl);
        await _unitOfWork.CommitAsync();

        return OdontoPlanoRcl;
    }

    private async Task<DTONovaSmm> BuscarItemOsAsync(DTOOdontoPlano plano)
    {
        Smm smm = await _repository.BuscarSmmPorOsmAsync((short?)plano.OsmSerie, plano.OsmNum, plano.SmmNum);
        if (smm == null)
        {
            throw new Extensao.SmartWarningException("Item da OS não encontrado.");
        }

        return SmmDTONovaSmm.ToDto(smm);
    }

    /// <summary>
    /// Returns the link row for this plan, order and item that the repository reports as open, or
    /// null when there is none.
    /// </summary>
    private async Task<OdontoPlanoRcl> BuscarRegistrosClinicosAbertosAsync(DTOOdontoPlano plano)
    {
        return await _repository.BuscarOdontoPlanoRclAbertoAsync(
            plano.PlanoCod,
            (short?)plano.OsmSerie,
            plano.OsmNum,
            plano.SmmNum);
    }

    /// <summary>
    /// The provider comes from the chart's own OdontoPsvCod, not from the plan's PsvCod. Returns
    /// the first match or null.
    /// </summary>
    private async Task<DTOPrestador> BuscarPrestadorAsync(DTOOdontoPlano plano)
    {
        Odonto odonto = await _repository.BuscarOdontoPorCodAsync(plano.OdontoCod);
        DTOPrestador filtro = new DTOPrestador()
        {
            PsvCod = odonto.OdontoPsvCod
        };

        return (await _prestadorServicoService.BuscarPrestadorAsync(filtro)).FirstOrDefault();
    }

    /// <summary>
    /// Looks up the patient by the chart's OdontoPac through the cached search with buscaResumida
    /// false. The result is cast to List and the first match, or null, is returned.
    /// </summary>
    private async Task<DTOPaciente> BuscarPacienteAsync(DTOOdontoPlano plano)
    {
        Odonto odonto = await _repository.BuscarOdontoPorCodAsync(plano.OdontoCod);
        DTOPacienteFiltro filtro = new DTOPacienteFiltro()
        {
            PacReg = odonto.OdontoPac,
            buscaResumida = false
        };

        return ((List<DTOPaciente>)await _pacienteService.BuscaComCacheAsync(filtro)).FirstOrDefault();
    }

    /// <summary>
    /// Searches orders for the chart's patient, with items included, narrowed to the plan's order
    /// number and series when present. Returns the first match or null.
    /// </summary>
    private async Task<DTONovaOs> BuscaOsAsync(DTOOdontoPlano plano)
    {
        Odonto odonto = await _repository.BuscarOdontoPorCodAsync(plano.OdontoCod);
        DTONovaOs ordem = new DTONovaOs { mostrarItens = true };

        if (plano.OsmNum.HasValue)
        {
            ordem.OsmNum = plano.OsmNum;
        }

        if (plano.OsmNum.HasValue)
        {
            ordem.OsmNum = plano.OsmNum;
        }

        // The plan's int series is narrowed to short for the order filter.
        if (plano.OsmSerie.HasValue)
        {
            ordem.OsmSerie = (short)plano.OsmSerie.Value;
        }

        // When the number or the series is missing, the unit's current time is added as
        // inicioFiltro. Example: OsmNum 120 with no series gives a filter on number 120 plus that
        // start time.
        if (!ordem.OsmNum.HasValue || !ordem.OsmSerie.HasValue)
        {
            ordem.inicioFiltro = await _fusoHorario.ObterHoraUnidade();
        }

        ordem.OsmPac = odonto.OdontoPac;

        List<DTONovaOs> consultaOrdemServico = await _ordemServicoService.BuscarAsync(ordem);

        if (consultaOrdemServico.Count == 0)
        {
            return null;
        }
        
        return consultaOrdemServico[0];
    }

    /// <summary>
    /// Creates a new order for the chart's patient. It is dated at the unit's current time, OsmMreq
    /// is the chart's provider code and OsmStr is the plan's sector. OsmCnv comes from the
    /// patient's PacCnv when the patient exists, and OsmHspNum falls back to 0. Throws when the
    /// chart is missing.
    /// </summary>
    private async Task<DTONovaOs> CriaOsPlanoAsync(DTOOdontoPlano plano)
    {
        Odonto odontograma = await _repository.BuscarOdontoPorCodAsync(plano.OdontoCod);
        if (odontograma == null)
        {
            throw new Extensao.SmartWarningException("Odontograma não encontrado");
        }

        Pac pac = await _repository.BuscarPacPorRegAsync(odontograma.OdontoPac);

        DTONovaOs entidade = new()
        {
            OsmPac = odontograma.OdontoPac,
            OsmDthr = await _fusoHorario.ObterHoraUnidade(),
            OsmMreq = odontograma.OdontoPsvCod,
            OsmStr = plano.OdontoSetor,
            OsmAtend = "TAM",
            OsmCnv = pac?.PacCnv,
            OsmHspNum = odontograma.OdontoHspNum ?? 0,
            TipoCriacao = "P",
        };

        // The old item number belonged to another order. Clearing it stops ExecutarPlanoAsync from
        // retrying that number inside the new order.
        plano.SmmNum = null;
        return await _ordemServicoService.GravarAsync(entidade, false, "O");
    }

    /// <summary>
    /// Builds an item for the plan's procedure and saves it. It then appends the item to the
    /// in-memory order and points the stored plan row at the order and item, committing that
    /// change.
    /// </summary>
    private async Task<DTOOdontoPlano> AdicionaItemNaOsAsync(DTONovaOs ordemServico, DTONovaSmm item, DTOOdontoPlano plano)
    {
        int quantidadeItem = 1; // Caracteristica do modulo odonto

        item.SmmOsmSerie = (short)ordemServico.OsmSerie;
        item.SmmOsm = (int)ordemServico.OsmNum;
        // The item number is the next position after the order's current items: 3 items give 4,
        // and a null list gives 0.
        item.SmmNum = ordemServico.itens == null ? 0 : ordemServico.itens.Count + 1;
        item.SmmTpcod = plano.SmkTipo;
        item.SmmCod = plano.SmkCod;
        item.SmmQt = quantidadeItem;
        item.SmmExec = "A"; //Atendido
        item.SmmSfat = "A"; //Atendido
        item.SmmRep = _requestContext.ClaimSmart.Usuario;
        item.SmmStr = ordemServico.OsmStr;
        // SmmMed takes the order's OsmMreq, which CriaOsPlanoAsync fills from the chart's provider
        // code.
        item.SmmMed = Convert.ToInt32(ordemServico.OsmMreq);
        item.SmmVlr = (float)(plano.SmkValor);
        item.SmmExportFat = "S";
        item = await _ordemServicoService.GravarSmmAsync(item, true, false);

        // Adding the saved item to the in-memory order keeps the next count-based numbering in
        // step.
        ordemServico.itens ??= [];
        ordemServico.itens.Add(item);

        // The row is fetched with tracking so that the property changes below are written by
        // CommitAsync.
        OdontoPlano planoExistente = await _repository.BuscarOdontoPlanoPorCodComTrackingParaAtualizarAsync(plano.PlanoCod);
        if (planoExistente != null)
        {
            planoExistente.OsmSerie = (int)item.SmmOsmSerie;
            planoExistente.OsmNum = item.SmmOsm;
            planoExistente.SmmNum = item.SmmNum;
            await _unitOfWork.CommitAsync();
        }

        return OdontoPlanoDTOOdontoPlano.ToDto(planoExistente);
    }

}
