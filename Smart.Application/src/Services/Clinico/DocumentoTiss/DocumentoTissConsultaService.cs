/*
 * Serves the read side of TISS complementary documents. ObterContextoOrdemServicoAsync loads the
 * order, adds the insurer name and asks DocumentoTissRestricoesService whether editing is blocked,
 * so the screen knows whether writes will be refused. The list methods pass straight through to
 * the repository; the document list also receives the current login and an option to include
 * logically deleted rows.
 */
using Smart.Application.DTO.DocumentoTiss;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;

namespace Smart.Application.Services.Clinico.DocumentoTiss;

/// <summary>
/// Regras de consulta da Entrada de Documentos Complementares TISS.
/// Consolida o contexto da OS, a lista e o status de transmissão dos documentos.
/// </summary>
public sealed class DocumentoTissConsultaService
{
	private readonly IDocumentoTissRepository _repository;
	private readonly DocumentoTissRestricoesService _restricoes;
	private readonly IRequestContext _requestContext;

	public DocumentoTissConsultaService(
		IDocumentoTissRepository repository,
		DocumentoTissRestricoesService restricoes,
		IRequestContext requestContext)
	{
		_repository = repository;
		_restricoes = restricoes;
		_requestContext = requestContext;
	}

	/// <summary>
	/// Raises a warning when the order is missing. The insurer code is trimmed for the DTO, but the
	/// untrimmed value is the one passed to the name lookup.
	/// </summary>
	public async Task<DTOOrdemServicoDocumento> ObterContextoOrdemServicoAsync(short osmSerie, int osmNum)
	{
		var os = await _repository.BuscarOsPorChaveAsync(osmSerie, osmNum)
			?? throw new SmartWarningException("Ordem de Serviço não encontrada.");

		return new DTOOrdemServicoDocumento
		{
			OsmSerie = os.OsmSerie,
			OsmNum = os.OsmNum,
			OsmDthr = os.OsmDthr,
			OsmCnv = os.OsmCnv?.Trim(),
			OsmCnvNome = await _repository.BuscarNomeConvenioAsync(os.OsmCnv),
			EdicaoBloqueada = await _restricoes.EdicaoBloqueadaAsync(osmSerie, osmNum)
		};
	}

	/// <summary>
	/// Returns the repository task directly; incluirExcluidos decides whether logically deleted
	/// documents appear.
	/// </summary>
	public Task<List<DTODocumentoTiss>> ListarAsync(short osmSerie, int osmNum, bool incluirExcluidos)
	{
		return _repository.BuscarPorOsAsync(osmSerie, osmNum, incluirExcluidos, Login);
	}

	/// <summary>
	/// Converts the repository's document types to DTOs through TdpDTODTOTipodoc.
	/// </summary>
	public async Task<List<Application.DTO.Arquivos.DTOTipodoc>> ListarTiposDocumentoAsync()
	{
		return Smart.Application.Mapper.Arquivos.TdpDTODTOTipodoc.ToDtoList(
			await _repository.BuscarTiposDocumentoTissAsync());
	}

	public Task<List<DTOProcedimentoOs>> ListarProcedimentosAsync(short osmSerie, int osmNum)
	{
		return _repository.BuscarProcedimentosOsAsync(osmSerie, osmNum);
	}

	/// <summary>
	/// Read from the request claims on every access.
	/// </summary>
	private string Login => _requestContext.ClaimSmart.Usuario;
}
