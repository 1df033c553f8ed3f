/*
 * Reads an odontogram's structure for display: header, side panel, teeth, roots, arches,
 * half-arches, sextants, standard teeth, procedure groups, procedures and places. Most methods
 * pass straight through to the odontogram repository. Teeth, roots, arches and half-arches are
 * enriched per item with a procedure count and the plan entries filtered by that item's key, which
 * costs extra repository queries for every row. Group search merges the results of every filter
 * given, while procedure search uses only the first usable filter.
 */
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Extensao;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Clinico.Odontograma;

public sealed class OdontogramaEstruturaConsultaService
{
    private readonly IOdontogramaRepository _repository;

    public OdontogramaEstruturaConsultaService(IOdontogramaRepository repository)
    {
        _repository = repository;
    }

    public async Task<DTOOdontogramaBusca?> BuscarCabecalhoOdontogramaAsync(int odontoCod)
    {
        return await _repository.BuscarCabecalhoOdontogramaAsync(odontoCod);
    }

    public async Task<DTOQuadroLateralOdontograma?> BuscarDadosQuadroLateralAsync(
        int odontoCod,
        string tipoConsulta,
        bool? deciduo = false)
    {
        return await _repository.BuscarDadosQuadroLateralAsync(odontoCod, tipoConsulta, deciduo);
    }

    /// <summary>
    /// Each tooth gets three further lookups: its plan count, its plan list with the tooth code as
    /// the only filter (third argument), and the dentePermanente flag.
    /// </summary>
    public async Task<List<DTOOdontoDenteBusca>> BuscarDentesAsync(int odontoCod, int? denteSu)
    {
        List<DTOOdontoDenteBusca> resultado = await _repository.BuscarDentesAsync(odontoCod, denteSu);
        foreach (DTOOdontoDenteBusca dente in resultado)
        {
            dente.qtProcedimentos = await BuscarQuantidadePlanosPorDenteAsync(odontoCod, dente.DenteCod);
            dente.procedimentos = await _repository.BuscarPlanoAsync(
                odontoCod, null, dente.DenteCod, null, null, null, null, null, null);

            dente.dentePermanente = await ExisteDentePermanenteAsync(odontoCod, dente.DenteCod);
        }

        return resultado;
    }

    private async Task<int> BuscarQuantidadePlanosPorDenteAsync(int odontoCod, int denteCod)
    {
        return await _repository.BuscarQuantidadePlanosPorDenteCodAsync(odontoCod, denteCod);
    }

    /// <summary>
    /// The tooth code is mapped to its equivalent through OdontogramaDenteFdi. An equivalent of 0
    /// gives false without a query. Otherwise the result is true only when the odontogram holds
    /// that equivalent tooth and its Ausente is exactly false, so a missing record or a null
    /// Ausente both give false.
    /// </summary>
    private async Task<bool> ExisteDentePermanenteAsync(int odontoCod, int denteCod)
    {
        int origem = OdontogramaDenteFdi.ObterEquivalente(denteCod);
        if (origem == 0)
        {
            return false;
        }

        var odontoDente = await _repository.BuscarOdontoDenteAsync(odontoCod, origem);

        return odontoDente?.Ausente == false;
    }

    /// <summary>
    /// The count call puts the root key in the second of its four slots, with zeros elsewhere, and
    /// the plan list takes it as the fourth argument.
    /// </summary>
    public async Task<List<DTOOdontoRaizBusca>> BuscarRaizesAsync(int odontoCod, int? raizSu)
    {
        List<DTOOdontoRaizBusca> raizes = await _repository.BuscarRaizesAsync(odontoCod, raizSu);
        foreach (DTOOdontoRaizBusca raiz in raizes)
        {
            raiz.qtProcedimentos = await _repository.BuscarQtProcedimentosAsync(0, raiz.OdontoRaizCod, 0, 0);
            raiz.procedimentos = await _repository.BuscarPlanoAsync(
                odontoCod, null, null, raiz.OdontoRaizCod, null, null, null, null, null);
        }

        return raizes;
    }

    /// <summary>
    /// Same enrichment as for roots, with the arch key in the count call's third slot and as the
    /// plan list's fifth argument.
    /// </summary>
    public async Task<List<DTOOdontoArcada>> BuscarArcadasAsync(int odontoCod)
    {
        List<DTOOdontoArcada> arcadas = await _repository.BuscarArcadasAsync(odontoCod);
        foreach (DTOOdontoArcada item in arcadas)
        {
            item.qtProcedimentos = await _repository.BuscarQtProcedimentosAsync(0, 0, item.OdontoArcadaCod, 0);
            item.procedimentos = await _repository.BuscarPlanoAsync(
                odontoCod, null, null, null, item.OdontoArcadaCod, null, null, null, null);
        }

        return arcadas;
    }

    /// <summary>
    /// The half-arch key goes in the count call's fourth slot and is the plan list's sixth
    /// argument.
    /// </summary>
    public async Task<List<DTOOdontoHemiarco>> BuscarHemiarcosAsync(int odontoCod)
    {
        List<DTOOdontoHemiarco> hemiarcos = await _repository.BuscarHemiarcosAsync(odontoCod);
        foreach (DTOOdontoHemiarco item in hemiarcos)
        {
            item.qtProcedimentos = await _repository.BuscarQtProcedimentosAsync(0, 0, 0, item.OdontoHemiarcoCod);
            item.procedimentos = await _repository.BuscarPlanoAsync(
                odontoCod, null, null, null, null, item.OdontoHemiarcoCod, null, null, null);
        }

        return hemiarcos;
    }

    /// <summary>
    /// Sextants are returned without a procedure count or a plan list.
    /// </summary>
    public async Task<List<DTOOdontoSextante>> BuscarSextantesAsync(int odontoCod)
    {
        return await _repository.BuscarSextantesAsync(odontoCod);
    }

    public async Task<List<DTOOdontoDenteBusca>> BuscarDentesPadraoAsync()
    {
        return await _repository.BuscarDentesPadraoAsync();
    }

    /// <summary>
    /// A warning is raised only when all six filters are null. A zero code or outros false passes
    /// that guard but adds nothing, so denteSu 0 alone returns an empty list.
    /// </summary>
    public async Task<List<DTOOdontoGrupoProcedimento>> BuscarGrupoProdimentosAsync(
        int? denteSu,
        int? arcadaCod,
        int? hemiarcoCod,
        int? sextanteCod,
        bool? outros,
        int? pacReg)
    {
        if (denteSu == null && arcadaCod == null && hemiarcoCod == null && sextanteCod == null && outros == null && pacReg == null)
        {
            throw new SmartWarningException("Informar um filtro para pesquisa");
        }

        // Results from every usable filter are appended in the order tooth, arch, half-arch,
        // sextant, others and patient. Nothing is merged, so a group matched by two filters
        // appears twice.
        List<DTOOdontoGrupoProcedimento> lista = new List<DTOOdontoGrupoProcedimento>();

        if (denteSu != null && denteSu > 0)
        {
            List<DTOOdontoGrupoProcedimento> grupoDenteSu = await _repository.BuscarGruposPorDenteAsync(denteSu.Value);
            lista.AddRange(grupoDenteSu);
        }

        if (arcadaCod != null && arcadaCod > 0)
        {
            List<DTOOdontoGrupoProcedimento> psArcada = await _repository.BuscarGruposPorArcadaAsync(arcadaCod.Value);
            lista.AddRange(psArcada);
        }

        if (hemiarcoCod != null && hemiarcoCod > 0)
        {
            List<DTOOdontoGrupoProcedimento> psHemiarco = await _repository.BuscarGruposPorHemiarcoAsync(hemiarcoCod.Value);
            lista.AddRange(psHemiarco);
        }

        if (sextanteCod != null && sextanteCod > 0)
        {
            List<DTOOdontoGrupoProcedimento> psSextante = await _repository.BuscarGruposPorSextanteAsync(sextanteCod.Value);
            lista.AddRange(psSextante);
        }

        if (outros == true)
        {
            List<DTOOdontoGrupoProcedimento> grupoOutros = await _repository.BuscarGruposOutrosAsync();
            lista.AddRange(grupoOutros);
        }

        if (pacReg != null && pacReg > 0)
        {
            List<DTOOdontoGrupoProcedimento> grupoPaciente = await _repository.BuscarGruposPorPacRegAsync(pacReg.Value);
            lista.AddRange(grupoPaciente);
        }

        return lista;
    }

    /// <summary>
    /// Only one filter is used: the first positive code in the order tooth, arch, half-arch,
    /// sextant, then outros true, with psvCod passed along. A null code compares false against
    /// zero, so arcadaCod 3 and hemiarcoCod 5 with denteSu null query by arch alone. With no usable
    /// filter, the empty list is returned.
    /// </summary>
    public async Task<List<DTOOdontoProcedimento>> BuscarProcedimentoAsync(
        int grupoId,
        int? denteSu,
        int? arcadaCod,
        int? hemiarcoCod,
        int? sextanteCod,
        bool? outros,
        int? psvCod)
    {
        List<DTOOdontoProcedimento> resultado = new List<DTOOdontoProcedimento>();

        if (denteSu > 0)
        {
            return await _repository.BuscarProcedimentosPorDenteAsync(denteSu.Value, psvCod);
        }
        if (arcadaCod > 0)
        {
            return await _repository.BuscarProcedimentosPorArcadaAsync(arcadaCod.Value, psvCod);
        }
        if (hemiarcoCod > 0)
        {
            return await _repository.BuscarProcedimentosPorHemiarcoAsync(hemiarcoCod.Value, psvCod);
        }
        if (sextanteCod > 0)
        {
            return await _repository.BuscarProcedimentosPorSextanteAsync(sextanteCod.Value, psvCod);
        }
        if (outros == true)
        {
            return await _repository.BuscarProcedimentosOutrosAsync(psvCod);
        }

        return resultado;
    }

    public async Task<List<DTOOdontoLocal>> BuscarLocalAsync()
    {
        return await _repository.BuscarLocalAsync();
    }
}
