/*
 * Serves odontogram reads as one facade over six query services, all built in the constructor from
 * the same repository. Most methods forward their arguments unchanged. BuscarAsync is the
 * exception: it first checks that the odontogram exists, then assembles the full view from one
 * awaited call after another. The history service is given the plan and tooth-relation services,
 * so those two are created before it. Only the favourites service receives the request context and
 * clinical record repository.
 */
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Services.Clinico.Odontograma;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Clinico.Odontograma;

public sealed class OdontogramaConsultaService
{
    private readonly IOdontogramaRepository _repository;
    private readonly OdontogramaDenteRelacaoConsultaService _denteRelacao;
    private readonly OdontogramaEstruturaConsultaService _estrutura;
    private readonly OdontogramaPlanoConsultaService _plano;
    private readonly OdontogramaHistoricoConsultaService _historico;
    private readonly OdontogramaSuporteConsultaService _suporte;
    private readonly OdontogramaFavoritosConsultaService _favoritos;

    public OdontogramaConsultaService(
        IOdontogramaRepository repository,
        IRequestContext requestContext,
        IRegistroClinicoRepository registroClinicoRepository)
    {
        _repository = repository;
        _denteRelacao = new OdontogramaDenteRelacaoConsultaService(repository);
        _plano = new OdontogramaPlanoConsultaService(repository);
        _estrutura = new OdontogramaEstruturaConsultaService(repository);
        _historico = new OdontogramaHistoricoConsultaService(repository, _plano, _denteRelacao);
        _suporte = new OdontogramaSuporteConsultaService(repository);
        _favoritos = new OdontogramaFavoritosConsultaService(repository, requestContext, registroClinicoRepository);
    }

    public async Task<DTOOdontogramaBusca> BuscarAsync(int odontoCod)
    {
        // Existence is checked separately before loading, so an unknown code fails with
        // SmartErrorException instead of returning an empty view.
        var odonto = await _repository.BuscarOdontoPorCodAsync(odontoCod);
        if (odonto == null)
        {
            throw new SmartErrorException("Registro não encontrado");
        }

        // The header DTO is the container: each part below is attached to it in turn.
        var busca = await _estrutura.BuscarCabecalhoOdontogramaAsync(odontoCod);

        // Null filters request every tooth and every root of the odontogram.
        busca.OdontoDentes = await _estrutura.BuscarDentesAsync(odontoCod, null);
        busca.OdontoRaizes = await _estrutura.BuscarRaizesAsync(odontoCod, null);
        busca.OdontoArcadas = await _estrutura.BuscarArcadasAsync(odontoCod);
        busca.OdontoHemiarco = await _estrutura.BuscarHemiarcosAsync(odontoCod);
        busca.OdontoSextante = await _estrutura.BuscarSextantesAsync(odontoCod);
        // The two side panels are read straight from the repository with deciduo false. The
        // standalone BuscarDadosQuadroLateralAsync below instead goes through the structure
        // service with the caller's values.
        busca.QuadroLateralDente = await _repository.BuscarDadosQuadroLateralAsync(odontoCod, "Dentes", false);
        busca.QuadroLateralArcada = await _repository.BuscarDadosQuadroLateralAsync(odontoCod, "Arcada", false);

        return busca;
    }

    public Task<DTOOdontogramaBusca> BuscarCabecalhoOdontogramaAsync(int odontoCod)
    {
        return _estrutura.BuscarCabecalhoOdontogramaAsync(odontoCod);
    }

    /// <summary>
    /// Returns side-panel data for one tipoConsulta; BuscarAsync uses "Dentes" and "Arcada". When
    /// deciduo is omitted it is false.
    /// </summary>
    public Task<DTOQuadroLateralOdontograma> BuscarDadosQuadroLateralAsync(int odontoCod, string tipoConsulta, bool? deciduo = false)
    {
        return _estrutura.BuscarDadosQuadroLateralAsync(odontoCod, tipoConsulta, deciduo);
    }

    public Task<List<DTOOdontoDenteBusca>> BuscarDentesAsync(int odontoCod, int? denteSu)
    {
        return _estrutura.BuscarDentesAsync(odontoCod, denteSu);
    }

    public Task<List<DTOOdontoRaizBusca>> BuscarRaizesAsync(int odontoCod, int? raizSu)
    {
        return _estrutura.BuscarRaizesAsync(odontoCod, raizSu);
    }

    public Task<List<DTOOdontoArcada>> BuscarArcadasAsync(int odontoCod)
    {
        return _estrutura.BuscarArcadasAsync(odontoCod);
    }

    public Task<List<DTOOdontoHemiarco>> BuscarHemiarcosAsync(int odontoCod)
    {
        return _estrutura.BuscarHemiarcosAsync(odontoCod);
    }

    public Task<List<DTOOdontoSextante>> BuscarSextantesAsync(int odontoCod)
    {
        return _estrutura.BuscarSextantesAsync(odontoCod);
    }

    public Task<List<DTOOdontoDenteBusca>> BuscarDentesPadraoAsync()
    {
        return _estrutura.BuscarDentesPadraoAsync();
    }

    /// <summary>
    /// The tooth situation comes from the plan service and can be null.
    /// </summary>
    public Task<DTOSituacaoDenteFaces?> BuscarSituacaoDenteAsync(int odontogramaCod, int denteCod)
    {
        return _plano.BuscarSituacaoDenteAsync(odontogramaCod, denteCod);
    }


    /// <summary>
    /// All location filters are nullable and passed through as given. The structure service decides
    /// how they combine.
    /// </summary>
    public Task<List<DTOOdontoGrupoProcedimento>> BuscarGrupoProdimentosAsync(int? denteSu, int? arcadaCod, int? hemiarcoCod, int? sextanteCod, bool? outros, int? pacReg)
    {
        return _estrutura.BuscarGrupoProdimentosAsync(denteSu, arcadaCod, hemiarcoCod, sextanteCod, outros, pacReg);
    }

    /// <summary>
    /// The procedure query adds grupoId and psvCod to the same location filters.
    /// </summary>
    public Task<List<DTOOdontoProcedimento>> BuscarProcedimentoAsync(int grupoId, int? denteSu, int? arcadaCod, int? hemiarcoCod, int? sextanteCod, bool? outros, int? psvCod)
    {
        return _estrutura.BuscarProcedimentoAsync(grupoId, denteSu, arcadaCod, hemiarcoCod, sextanteCod, outros, psvCod);
    }

    public Task<List<DTOOdontoLocal>> BuscarLocalAsync()
    {
        return _estrutura.BuscarLocalAsync();
    }

    /// <summary>
    /// Tooth history and attendance history share the history service, which reads plans and tooth
    /// relations through the services passed to it at construction.
    /// </summary>
    public Task<object> BuscarHistoricoDentesAsync(int odontoCod)
    {
        return _historico.BuscarHistoricoDentesAsync(odontoCod);
    }

    /// <summary>
    /// Returns the counterpart tooth numbers that the tooth-relation service finds among this
    /// odontogram's recorded teeth.
    /// </summary>
    public Task<List<int>> BuscarDentesPermanentesAsync(int odontocod)
    {
        return _denteRelacao.BuscarDentesPermanentesAsync(odontocod);
    }

    /// <summary>
    /// Unlike BuscarPlanoAsync, the summary variant also accepts odontoCod alongside
    /// odontoDenteCod. Both forward every filter unchanged to the plan service.
    /// </summary>
    public Task<List<DTOOdontoPlano>> BuscarPlanoResumidoAsync(
        int? odontogramaCod,
        int? planoCod,
        int? odontoDenteCod,
        int? odontoCod,
        int? odontoRaizCod,
        int? odontoArcadaCod,
        int? odontoHemiarcoCod,
        int? odontoSextanteCod,
        bool? outros,
        bool? procedimentoExterno)
    {
        return _plano.BuscarPlanoResumidoAsync(
            odontogramaCod,
            planoCod,
            odontoDenteCod,
            odontoCod,
            odontoRaizCod,
            odontoArcadaCod,
            odontoHemiarcoCod,
            odontoSextanteCod,
            outros,
            procedimentoExterno);
    }

    public Task<List<DTOOdontoPlano>> BuscarPlanoAsync(
        int? odontogramaCod,
        int? planoCod,
        int? odontoDenteCod,
        int? odontoRaizCod,
        int? odontoArcadaCod,
        int? odontoHemiarcoCod,
        int? odontoSextanteCod,
        bool? outros,
        bool? procedimentoExterno)
    {
        return _plano.BuscarPlanoAsync(
            odontogramaCod,
            planoCod,
            odontoDenteCod,
            odontoRaizCod,
            odontoArcadaCod,
            odontoHemiarcoCod,
            odontoSextanteCod,
            outros,
            procedimentoExterno);
    }

    /// <summary>
    /// Treatment-support data for a patient and the situation list by tipo both come from the
    /// support service.
    /// </summary>
    public Task<object> BuscarTamAsync(int paciente)
    {
        return _suporte.BuscarTamAsync(paciente);
    }

    public Task<List<DTOHistoricoOdontograma>> BuscarHistoricoAtendimentoAsync(int pacReg, DateTime? dataInicio, DateTime? dataFim)
    {
        return _historico.BuscarHistoricoAtendimentoAsync(pacReg, dataInicio, dataFim);
    }

    public Task<List<DTOSituacaoOdontograma>> BuscarSituacaoOdontogramaAsync(string tipo)
    {
        return _suporte.BuscarSituacaoOdontogramaAsync(tipo);
    }

    /// <summary>
    /// Unlike BuscarProcedimentoAsync, this takes no psvCod and is answered by the favourites
    /// service.
    /// </summary>
    public Task<List<DTOOdontoProcedimento>> BuscarProcedimentoFavoritosAsync(int grupoId, int? denteSu, int? arcadaCod, int? hemiarcoCod, int? sextanteCod, bool? outros)
    {
        return _favoritos.BuscarProcedimentoFavoritosAsync(grupoId, denteSu, arcadaCod, hemiarcoCod, sextanteCod, outros);
    }
}
