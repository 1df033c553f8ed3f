/*
 * Returns the outsourced companies matching a search text that have a contract in force for the
 * requesting sector. The repository search comes first, then the sector's unit from
 * RecepcaoService and the current time from FusoHorario. Each company is then checked with its own
 * contract query, and only companies with a contract become DTOs.
 */
using Microsoft.IdentityModel.Tokens;
using Smart.Application.DTO.Empresa;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;
using Smart.Application.Services.Atendimento;
using System.Security.Cryptography;

namespace Smart.Application.Services.Cadastros;

public sealed class EmpService
{
    private readonly IEmpRepository _repository;
    private readonly IUnitOfWork _unitOfWork;
    private readonly IRequestContext _requestContext;
    private readonly FusoHorario _fusoHorario;
    private readonly RecepcaoService _recepcaoService;

    public EmpService(IEmpRepository repository, IUnitOfWork unitOfWork, IRequestContext requestContext, FusoHorario fusoHorario, RecepcaoService recepcaoService)
    {
        _repository = repository;
        _unitOfWork = unitOfWork;
        _requestContext = requestContext;
        _fusoHorario = fusoHorario;
        _recepcaoService = recepcaoService;
    }

    /// <summary>
    /// Busca empresas terceirizadas com contratos vigentes.
    /// </summary>
    public async Task<List<DTOEmpresa>> BuscarEmpresaTercerizadaComServicoAsync(string busca, string setorSolic)
    {
        var empresas = await _repository.BuscarEmpresasTercerizadasAsync(busca);
        // With no sector given, the current request's sector claim is used; if that claim is
        // absent, setorSolic stays null.
        if (string.IsNullOrEmpty(setorSolic))
            setorSolic = _requestContext.ClaimSmart?.Setor;
        var unidade = await _recepcaoService.BuscarUnidadeSetorAsync(setorSolic);
        // This single instant is reused for every contract check below, so all companies are
        // judged against the same moment.
        var horaAtual = await _fusoHorario.ObterHoraUnidade();
        var resultados = new List<DTOEmpresa>();

        foreach (var emp in empresas)
        {
            // This runs one query per company, and Item1 is the company code. A null result means
            // no contract in force, so the company is left out.
            var contratoVigente = await _repository.BuscarContratoVigenteAsync(emp.Item1, unidade.StrCod, setorSolic, horaAtual);

            if (contratoVigente == null)
                continue;

            var empresa = new DTOEmpresa
            {
                EmpCod = emp.Item1,
                EmpNomeFantasia = emp.Item2,
                EmpRazaoSocial = emp.Item3
            };
            resultados.Add(empresa);
        }

        // The order follows the repository search, and the list is empty when no company
        // qualifies.
        return resultados;
    }
}
