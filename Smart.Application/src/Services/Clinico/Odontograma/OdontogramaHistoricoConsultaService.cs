using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Extensao;
using Smart.Application.Interfaces.Repositories;

namespace Smart.Application.Services.Clinico.Odontograma;

/// <summary>
/// Read side of chart history: teeth from the chart before the current one, and past visits with
/// their summarised plans.
/// </summary>
public sealed class OdontogramaHistoricoConsultaService
{
    private readonly IOdontogramaRepository _repository;
    private readonly OdontogramaPlanoConsultaService _plano;
    private readonly OdontogramaDenteRelacaoConsultaService _denteRelacao;

    public OdontogramaHistoricoConsultaService(
        IOdontogramaRepository repository,
        OdontogramaPlanoConsultaService plano,
        OdontogramaDenteRelacaoConsultaService denteRelacao
    )
    {
        _repository = repository;
        _plano = plano;
        _denteRelacao = denteRelacao;
    }

    /// <summary>
    /// Busca o histórico de dentes de um odontograma
    /// </summary>
    /// <remarks>
    /// Esse método busca o último odontograma (mais recente) do paciente, anterior ao atual, e retorna os seus dentes. Como se fosse uma comparação com o estado dos dentes do paciente no odontograma anterior.
    /// </remarks>
    public async Task<object> BuscarHistoricoDentesAsync(int odontoCod)
    {
        var odontoAtual = await _repository.BuscarOdontoPorCodAsync(odontoCod);
        if (odontoAtual == null)
            throw new SmartErrorException("Odontograma não encontrado");

        var ultimo = await _repository.BuscarUltimoOdontogramaDoPacienteAsync(odontoAtual.OdontoPac, odontoCod);

        // The face-name dictionary is loaded before the null check on the previous chart, so it is
        // fetched even when the result turns out empty.
        var facesDict = await _repository.BuscarFacesComoDicionarioAsync();

        // A patient with no earlier chart gets an empty list, not an error.
        if (ultimo == null)
            return new List<DTOOdontoDenteBusca>();

        var odontoDentes = await _repository.BuscarOdontoDentesFiltradosPorOdontogramaAsync(ultimo.OdontoCod);
        var dentesComFaces = await _repository.BuscarOdontoDentesComFacesParaHistoricoAsync(odontoDentes);

        var resultado = new List<DTOOdontoDenteBusca>();

        foreach (var item in dentesComFaces)
        {
            // Each tooth is paired with its FDI equivalent so the front end can relate baby and
            // adult positions.
            var denteRelativoFdi = OdontogramaDenteFdi.ObterEquivalente(item.Dente.DenteCod);
            // The tooth counts as permanent only when the relation lookup on the previous chart
            // finds a permanent counterpart.
            var permanenteRelativo = await _denteRelacao.BuscarPermanenteRelativoAsync(ultimo.OdontoCod, item.Dente.DenteCod);
            bool dentePermanenteBool = permanenteRelativo != null;

            resultado.Add(new DTOOdontoDenteBusca
            {
                DenteCod = item.Dente.DenteCod,
                DentePalmer = item.Dente.DentePalmer,
                DenteDeciduo = item.Dente.DenteDeciduo == "S",
                OdontoDenteSituacaoDenteCod = item.OdontoDente.SituacaoDenteCod,
                Ausente = item.OdontoDente.Ausente,
                OdontoDenteObs = item.OdontoDente.Obs,
                situacaoL = item.FaceLeft?.FaceSituacaoCod ?? "",
                situacaoR = item.FaceRight?.FaceSituacaoCod ?? "",
                situacaoT = item.FaceTop?.FaceSituacaoCod ?? "",
                situacaoB = item.FaceLow?.FaceSituacaoCod ?? "",
                situacaoC = item.FaceCenter?.FaceSituacaoCod ?? "",
                situacaoF = item.FaceFundo?.FaceSituacaoCod ?? "",
                nomeFaceL = facesDict.GetValueOrDefault(item.Dente.DenteFaceLeft),
                nomeFaceR = facesDict.GetValueOrDefault(item.Dente.DenteFaceRight),
                nomeFaceT = facesDict.GetValueOrDefault(item.Dente.DenteFaceTop),
                nomeFaceB = facesDict.GetValueOrDefault(item.Dente.DenteFaceLow),
                nomeFaceC = facesDict.GetValueOrDefault(item.Dente.DenteFaceCenter),
                nomeFaceF = facesDict.GetValueOrDefault(item.Dente.DenteFaceFundo),
                denteRelativo = denteRelativoFdi,
                dentePermanente = dentePermanenteBool
            });
        }

        return resultado;
    }

    /// <summary>
    /// Busca o histórico de odontogramas de um paciente
    /// </summary>
    /// <remarks>
    /// Esse método é para o front-end popular a lista "Histórico de Atendimentos" na tela de odontograma.
    /// </remarks>
    /// <param name="pacReg">Paciente</param>
    /// <param name="dataInicio">Data Inicial (Opcional)</param>
    /// <param name="dataFim">Data Final (Opcional)</param>
    public async Task<List<DTOHistoricoOdontograma>> BuscarHistoricoAtendimentoAsync(
        int pacReg,
        DateTime? dataInicio,
        DateTime? dataFim)
    {
        // Zero means no patient was chosen; the date bounds may both be null.
        if (pacReg == 0)
            throw new SmartWarningException("Informe um paciente");

        var itens = await _repository.BuscarHistoricoAtendimentoAsync(pacReg, dataInicio, dataFim);

        // Busca os planos de cada odontograma
        foreach (var item in itens)
        {
            // All other filters are null, so each chart's plans are fetched unfiltered by region;
            // this is one query per chart listed.
            var planos = await _plano.BuscarPlanoResumidoAsync(
            odontogramaCod: item.OdontoCod,
            planoCod: null,
            odontoDenteCod: null,
            odontoCod: null,
            odontoRaizCod: null,
            odontoArcadaCod: null,
            odontoHemiarcoCod: null,
            odontoSextanteCod: null,
            outros: null,
            procedimentoExterno: null
            );

            item.Planos = planos;
        }

        return itens;
    }
}
