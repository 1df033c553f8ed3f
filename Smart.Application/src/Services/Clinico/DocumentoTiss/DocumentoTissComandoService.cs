/*
 * Handles writes for TISS complementary documents: each document is an IMG row tied to a service
 * order through an IMG_OSM row, and changes to it are committed with audit. GravarAsync checks the
 * content and the order before it takes a new IMG code. It commits the row, then, if an auxiliary
 * image database is configured, writes the content there and falls back to the main row if that
 * write fails. It then exports to PACS and reads the stored document back. Editing, status changes
 * and deletion look the document up through its order link, run the same guards and then go
 * through AtualizarAsync, which stamps the change and commits with audit.
 */
using Smart.Application.DTO.DocumentoTiss;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;
using Ini = Smart.Application.ServiceUtil.Ini;
using Smart.Domain.Domains.DocumentoTiss;
using Smart.Domain.Entities;
using Microsoft.Extensions.Logging;

namespace Smart.Application.Services.Clinico.DocumentoTiss;

/// <summary>
/// Regras de escrita da Entrada de Documentos Complementares TISS.
/// CRUD de IMG vinculada à OS via IMG_OSM. Exclusão lógica registra Auditoria.
/// </summary>
public sealed class DocumentoTissComandoService
{
	/// <summary>
	/// Counter name passed to ContadorTabela; its value becomes the ImgCod of the new document, and
	/// GravarAsync asks for one per call.
	/// </summary>
	private const string ContadorImagem = "IMG";
	/// <summary>
	/// Ini section and key read by ObterBancoAuxiliarAsync; a blank value means document content
	/// stays in the main IMG table.
	/// </summary>
	private const string IniGrupoBancoAuxiliar = "SMART";
	private const string IniBancoAuxiliarImagem = "BD_IMG_CAX";

	private readonly IDocumentoTissRepository _repository;
	private readonly IUnitOfWork _unitOfWork;
	private readonly IRequestContext _requestContext;
	private readonly DocumentoTissRestricoesService _restricoes;
	private readonly IExportacaoPacsDocumento _exportacaoPacs;
	private readonly ContadorTabela _contadorTabela;
	private readonly Auditoria _auditoria;
	private readonly Ini _ini;
	private readonly FusoHorario _fusoHorario;
	private readonly ILogger<DocumentoTissComandoService> _logger;

	public DocumentoTissComandoService(
		IDocumentoTissRepository repository,
		IUnitOfWork unitOfWork,
		IRequestContext requestContext,
		DocumentoTissRestricoesService restricoes,
		IExportacaoPacsDocumento exportacaoPacs,
		ContadorTabela contadorTabela,
		Auditoria auditoria,
		Ini ini,
		FusoHorario fusoHorario,
		ILogger<DocumentoTissComandoService> logger)
	{
		_repository = repository;
		_unitOfWork = unitOfWork;
		_requestContext = requestContext;
		_restricoes = restricoes;
		_exportacaoPacs = exportacaoPacs;
		_contadorTabela = contadorTabela;
		_auditoria = auditoria;
		_ini = ini;
		_fusoHorario = fusoHorario;
		_logger = logger;
	}

	public async Task<DTODocumentoTiss> GravarAsync(DTODocumentoTissGravar documento)
	{
		if (string.IsNullOrWhiteSpace(documento.ImgBase64))
		{
			throw new SmartWarningException("Informe o arquivo a ser anexado.");
		}

		// The order must exist and allow editing before the counter is read, so a refused order
		// does not use up an IMG code.
		await GarantirOrdemServicoLiberadaAsync(documento.OsmSerie, documento.OsmNum);

		// Valida o conteúdo antes de consumir o contador de código de IMG.
		var conteudo = ConverterConteudo(documento.ImgBase64);

		// The same code keys the IMG row, the IMG_OSM link, the auxiliary copy, the PACS export
		// and the final lookup.
		var imgCod = await _contadorTabela.ObterContador(ContadorImagem, 0);
		var img = await MontarImagemAsync(documento, imgCod, conteudo);

		var caxId = await ObterBancoAuxiliarAsync();

		// The decoded bytes stay in the conteudo variable after ImgImagem is cleared, so the later
		// auxiliary write or the fallback can still use them.
		if (caxId.HasValue)
		{
			// Com banco auxiliar configurado, o conteúdo é gravado lá e não na IMG principal.
			img.ImgCaxId = caxId;
			img.ImgImagem = null;
		}

		await _repository.AdicionarImgAsync(img);

		await _repository.AdicionarImgOsmAsync(new ImgOsm
		{
			ImgOsmOsmSerie = documento.OsmSerie,
			ImgOsmOsmNum = documento.OsmNum,
			ImgOsmImgCod = imgCod
		});

		// The audit calls wrap the commit, IniciaQuery before it and RealizaAuditoria after, in
		// the same order AtualizarAsync uses.
		await _auditoria.IniciaQuery();
		await _unitOfWork.CommitAsync();
		await _auditoria.RealizaAuditoria();

		// The auxiliary write runs only after the row has been committed with ImgCaxId set and no
		// content. If it fails, the catch puts the bytes back into the main row and commits a
		// second time, so the document is not left without content.
		if (caxId.HasValue)
		{
			try
			{
				await GravarConteudoEmBancoAuxiliarAsync(img, conteudo, caxId.Value);
			}
			catch (Exception ex)
			{
				// Sem gravação no banco auxiliar, o conteúdo volta para a IMG principal.
				_logger.LogError(ex, "Falha ao gravar o documento {ImgCod} no banco auxiliar {CaxId}; conteúdo mantido na IMG principal.", imgCod, caxId.Value);
				img.ImgCaxId = null;
				img.ImgImagem = conteudo;
				await _repository.AtualizarImgAsync(img);
				await _auditoria.IniciaQuery();
				await _unitOfWork.CommitAsync();
				await _auditoria.RealizaAuditoria();
			}
		}

		// Runs after every commit; ExportarParaPacsAsync only logs its own errors, so a failed
		// export does not fail the save.
		await ExportarParaPacsAsync(documento.OsmSerie, documento.OsmNum, imgCod);

		// Reads the document back through the repository, so the caller gets the stored state. A
		// missing row here raises an error rather than a warning.
		return await ObterDocumentoGravadoAsync(documento.OsmSerie, documento.OsmNum, imgCod);
	}

	/// <summary>
	/// The link to the order is checked first, then order editing, deletion and transmission. Only
	/// type and SMK fields are normalized; ImgObs is stored exactly as sent, null included.
	/// </summary>
	public async Task EditarAsync(DTODocumentoTissEditar documento)
	{
		var img = await ObterDocumentoDaOrdemServicoAsync(documento.OsmSerie, documento.OsmNum, documento.ImgCod);
		await GarantirOrdemServicoLiberadaAsync(documento.OsmSerie, documento.OsmNum);
		GarantirNaoExcluido(img);
		DocumentoTissRestricoesService.GarantirNaoTransmitido(img);

		img.ImgTipoDoc = NormalizarOpcional(documento.ImgTipoDoc);
		img.ImgSmkTipo = NormalizarOpcional(documento.ImgSmkTipo);
		img.ImgSmkCod = NormalizarOpcional(documento.ImgSmkCod);
		img.ImgObs = documento.ImgObs;

		await AtualizarAsync(img);
	}

	public async Task AlterarStatusAsync(short osmSerie, int osmNum, decimal imgCod, string status)
	{
		// The status is validated before any database lookup and is stored trimmed.
		if (!StatusDocumento.EhValido(status))
		{
			throw new SmartWarningException("Status do documento inválido.");
		}

		var img = await ObterDocumentoDaOrdemServicoAsync(osmSerie, osmNum, imgCod);
		await GarantirOrdemServicoLiberadaAsync(osmSerie, osmNum);
		GarantirNaoExcluido(img);
		DocumentoTissRestricoesService.GarantirNaoTransmitido(img);

		img.ImgStatusDoc = status.Trim();

		await AtualizarAsync(img);
	}

	/// <summary>
	/// Logical deletion: the row and its IMG_OSM link remain, and GarantirNaoExcluido then rejects
	/// any further edit, status change or deletion.
	/// </summary>
	public async Task ExcluirAsync(short osmSerie, int osmNum, decimal imgCod)
	{
		var img = await ObterDocumentoDaOrdemServicoAsync(osmSerie, osmNum, imgCod);
		await GarantirOrdemServicoLiberadaAsync(osmSerie, osmNum);
		GarantirNaoExcluido(img);
		DocumentoTissRestricoesService.GarantirNaoTransmitido(img);

		img.ImgDelLogica = "S";

		await AtualizarAsync(img);
	}

	/// <summary>
	/// ImgTamanho is the decoded byte count, not the Base64 length: "QUJD" has 4 characters but
	/// gives 3 bytes. The three indicator flags all start as "N".
	/// </summary>
	private async Task<Img> MontarImagemAsync(DTODocumentoTissGravar documento, decimal imgCod, byte[] conteudo)
	{
		return new Img
		{
			ImgCod = imgCod,
			ImgNome = documento.ImgNome,
			ImgExtensao = ObterExtensao(documento),
			ImgImagem = conteudo,
			ImgTamanho = conteudo.Length,
			ImgDthrReg = await _fusoHorario.ObterHoraUnidade(),
			ImgUsrLoginReg = _requestContext.ClaimSmart.Usuario,
			ImgObs = documento.ImgObs,
			ImgTipoDoc = NormalizarOpcional(documento.ImgTipoDoc),
			ImgSmkTipo = NormalizarOpcional(documento.ImgSmkTipo),
			ImgSmkCod = NormalizarOpcional(documento.ImgSmkCod),
			ImgDelLogica = "N",
			ImgIndPath = "N",
			ImgIndPessoal = "N"
		};
	}

	/// <summary>
	/// Copies the committed row field by field with the same ImgCod, so the auxiliary row and the
	/// main row share a key. The content comes from the parameter because the main row's ImgImagem
	/// was cleared.
	/// </summary>
	private async Task GravarConteudoEmBancoAuxiliarAsync(Img img, byte[] conteudo, int caxId)
	{
		var conteudoCax = new Img
		{
			ImgCod = img.ImgCod,
			ImgNome = img.ImgNome,
			ImgExtensao = img.ImgExtensao,
			ImgImagem = conteudo,
			ImgTamanho = img.ImgTamanho,
			ImgDthrReg = img.ImgDthrReg,
			ImgUsrLoginReg = img.ImgUsrLoginReg,
			ImgObs = img.ImgObs,
			ImgTipoDoc = img.ImgTipoDoc,
			ImgSmkTipo = img.ImgSmkTipo,
			ImgSmkCod = img.ImgSmkCod,
			ImgDelLogica = img.ImgDelLogica,
			ImgIndPath = img.ImgIndPath,
			ImgIndPessoal = img.ImgIndPessoal
		};

		await _repository.AdicionarImgEmCaxAsync(conteudoCax, caxId);
	}

	// Código do banco auxiliar de imagens, lido da seção SMART do ini.
	private async Task<int?> ObterBancoAuxiliarAsync()
	{
		var valor = await _ini.GetIni(IniGrupoBancoAuxiliar, IniBancoAuxiliarImagem, string.Empty);

		if (string.IsNullOrWhiteSpace(valor))
		{
			return null;
		}

		// Surrounding spaces are tolerated (" 3 " gives 3), but any other non-integer stops the
		// save with an error before anything is written.
		if (!int.TryParse(valor.Trim(), out var caxId))
		{
			// Valor inválido interrompe a operação: o ini é inválido e o ambiente precisa ser ajustado.
			throw new SmartErrorException("Valor de 'cax_id' inválido. Favor verificar configuração de banco auxiliar.");
		}

		return caxId;
	}

	// Falha na exportação é registrada em log sem desfazer a gravação.
	private async Task ExportarParaPacsAsync(short osmSerie, int osmNum, decimal imgCod)
	{
		try
		{
			await _exportacaoPacs.ExportarAsync(osmSerie, osmNum, imgCod);
		}
		catch (Exception ex)
		{
			_logger.LogError(ex, "Falha na exportação para PACS do documento {ImgCod} da OS {OsmSerie}.{OsmNum}.", imgCod, osmSerie, osmNum);
		}
	}

	private async Task<DTODocumentoTiss> ObterDocumentoGravadoAsync(short osmSerie, int osmNum, decimal imgCod)
	{
		// Passes the current login along with the key to the repository.
		return await _repository.BuscarPorCodAsync(osmSerie, osmNum, imgCod, _requestContext.ClaimSmart.Usuario)
			?? throw new SmartErrorException("Documento não encontrado.");
	}

	/// <summary>
	/// The link is checked before the row is loaded, so a code from another order is rejected even
	/// when the IMG exists.
	/// </summary>
	private async Task<Img> ObterDocumentoDaOrdemServicoAsync(short osmSerie, int osmNum, decimal imgCod)
	{
		if (!await _repository.ExisteVinculoComOsAsync(osmSerie, osmNum, imgCod))
		{
			// Impede que uma IMG de outra OS seja alterada apenas conhecendo o código.
			throw new SmartWarningException("Documento não pertence à Ordem de Serviço informada.");
		}

		return await _repository.BuscarImgPorCodAsync(imgCod)
			?? throw new SmartWarningException("Documento não encontrado.");
	}

	/// <summary>
	/// Raises a warning if the order does not exist, then leaves the edit-permission rule to
	/// DocumentoTissRestricoesService.
	/// </summary>
	private async Task GarantirOrdemServicoLiberadaAsync(short osmSerie, int osmNum)
	{
		var os = await _repository.BuscarOsPorChaveAsync(osmSerie, osmNum)
			?? throw new SmartWarningException("Ordem de Serviço não encontrada.");

		await _restricoes.GarantirEdicaoPermitidaAsync(osmSerie, osmNum);
	}

	/// <summary>
	/// Stamps the altering user and the unit's local time, then commits with the same audit
	/// bracketing used in GravarAsync.
	/// </summary>
	private async Task AtualizarAsync(Img img)
	{
		img.ImgUsrLoginAlter = _requestContext.ClaimSmart.Usuario;
		img.ImgDthrAlter = await _fusoHorario.ObterHoraUnidade();

		await _repository.AtualizarImgAsync(img);
		await _auditoria.IniciaQuery();
		await _unitOfWork.CommitAsync();
		await _auditoria.RealizaAuditoria();
	}

	/// <summary>
	/// An explicit extension wins, trimmed. Otherwise the text after the last dot of the name is
	/// used: "laudo.final.pdf" gives "pdf", "laudo" gives "", and "laudo." also gives "" because
	/// the last split part is empty.
	/// </summary>
	private static string ObterExtensao(DTODocumentoTissGravar documento)
	{
		if (!string.IsNullOrWhiteSpace(documento.ImgExtensao))
		{
			return documento.ImgExtensao.Trim();
		}

		var partes = documento.ImgNome.Split('.');
		return partes.Length > 1 ? partes[^1] : string.Empty;
	}

	private static void GarantirNaoExcluido(Img documento)
	{
		if (documento.ImgDelLogica == "S")
		{
			throw new SmartWarningException("Documento excluído não pode ser alterado.");
		}
	}

	/// <summary>
	/// Turns a Base64 FormatException into a user warning; GravarAsync calls this before taking the
	/// IMG code.
	/// </summary>
	private static byte[] ConverterConteudo(string base64)
	{
		try
		{
			return Convert.FromBase64String(base64);
		}
		catch (FormatException)
		{
			throw new SmartWarningException("Arquivo inválido ou corrompido.");
		}
	}

	/// <summary>
	/// Blank values become null and others are trimmed: "  " gives null, " A1 " gives "A1".
	/// </summary>
	private static string? NormalizarOpcional(string? valor)
	{
		return string.IsNullOrWhiteSpace(valor) ? null : valor.Trim();
	}
}
