/*
 * Decides whether a clinical record's exam images can be opened in the web viewer and builds the
 * viewer URL. The host, entry point and key come from the WEB ini section, and all three must be
 * present. A record qualifies when its status is not in SemLaudoDeExame, the current user passes
 * the checks for blocked or confidential reports, and its order item carries an "AN:" accession
 * number. ObterDisponiveisAsync applies these criteria to a batch. The user, the provider logins
 * and the L_SIGILO permission are cached in fields on first use and reused by later calls on the
 * same instance.
 */
using Smart.Application.DTO.ImagensPaciente;
using Smart.Application.DTO.RegistroClinico;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Services.Cadastros;
using Smart.Application.ServiceUtil;
using Ini = Smart.Application.ServiceUtil.Ini;
using Smart.Domain.Domains.RegistroClinico;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Clinico.ImagensPaciente;

/// <summary>
/// Consulta do visualizador Web de imagens do exame a partir do acesso Web do Laudo.Gen.
/// </summary>
public sealed class ImagensPacienteConsultaService
{
	// Chaves do ini da seção WEB com a configuração do visualizador.
	private const string SecaoIni = "WEB";
	/// <summary>
	/// The three viewer keys; ObterConfiguracaoAsync returns null if any of them is blank.
	/// </summary>
	private const string ParametroHost = "XVIEWER_H";
	private const string ParametroPontoEntrada = "XVIEWER_EP";
	private const string ParametroChave = "XVIEWER_K";

	// Função que permite o acesso a laudos sigilosos.
	private const string FuncaoAcessoLaudoSigiloso = "L_SIGILO";

	private readonly IImagensPacienteRepository _imagensPacienteRepository;
	private readonly ControleDeAcessoService _controleDeAcessoService;
	private readonly IRequestContext _requestContext;
	private readonly Ini _ini;

	// Dados do usuário logado são consultados apenas quando o laudo possui alguma restrição de acesso.
	private bool _usuarioCarregado;
	private Domain.Entities.Usr? _usuarioLogado;
	/// <summary>
	/// Filled on first use by EhLoginDeLiberacaoAutomaticaAsync for the provider of the first
	/// caller.
	/// </summary>
	private List<string>? _loginsDoPrestador;
	/// <summary>
	/// Null means the permission has not been checked yet.
	/// </summary>
	private bool? _temFuncaoAcessoLaudoSigiloso;

	public ImagensPacienteConsultaService(
		IImagensPacienteRepository imagensPacienteRepository,
		ControleDeAcessoService controleDeAcessoService,
		IRequestContext requestContext,
		Ini ini)
	{
		_imagensPacienteRepository = imagensPacienteRepository;
		_controleDeAcessoService = controleDeAcessoService;
		_requestContext = requestContext;
		_ini = ini;
	}

	public async Task<bool> EstaHabilitadoAsync()
	{
		// Requer host, ponto de entrada e chave gravados no ini WEB.
		var configuracao = await ObterConfiguracaoAsync();
		return configuracao != null;
	}

	/// <summary>
	/// The checks run in a fixed order (configuration, record, exam report, access, accession
	/// number), and each failure raises its own warning.
	/// </summary>
	public async Task<DTOImagensPacienteUrl> ObterUrlAsync(DTORclPkRequest request)
	{
		var configuracao = await ObterConfiguracaoAsync()
			?? throw new SmartWarningException("Visualizador Web de imagens não configurado.");

		var dados = await _imagensPacienteRepository.BuscarDadosAcessoAsync(request.rclPac, request.rclTpCod, request.rclCod, request.rclDthr)
			?? throw new SmartWarningException("Registro clínico não encontrado.");

		if (!EhRegistroComLaudoDeExame(dados))
		{
			throw new SmartWarningException("Registro sem laudo de exame não possui imagens.");
		}

		if (!await PodeAcessarConteudoDoRegistroAsync(dados))
		{
			throw new SmartWarningException("Acesso negado para visualização das imagens deste exame.");
		}

		var accessionNumber = await ObterAccessionNumberAsync(dados)
			?? throw new SmartWarningException("Exame sem accession number gravado.");

		// The current time goes to XViewerUrlBuilder as UTC Unix seconds.
		var url = XViewerUrlBuilder.Montar(
			configuracao.Host,
			configuracao.PontoEntrada,
			configuracao.Chave,
			accessionNumber,
			DateTimeOffset.UtcNow.ToUnixTimeSeconds());

		return new DTOImagensPacienteUrl { Url = url };
	}

	public async Task<List<string>> ObterDisponiveisAsync(List<DTOImagensPacienteDisponibilidade>? registros)
	{
		// Devolve as chaves dos registros informados cujas imagens podem ser visualizadas.
		// Os critérios repetem os de ObterUrlAsync, consultados em lote.
		var disponiveis = new List<string>();

		// A null or empty input returns an empty list without reading the ini.
		if (registros == null || registros.Count == 0)
		{
			return disponiveis;
		}

		var configuracao = await ObterConfiguracaoAsync();

		if (configuracao == null)
		{
			return disponiveis;
		}

		var registrosBusca = registros
			.Select(x => new ValueTuple<int, string, string, DateTime>(x.RclPac, x.RclTpCod, x.RclCod, x.RclDthr))
			.ToList();

		var dadosLote = await _imagensPacienteRepository.BuscarDadosAcessoLoteAsync(registrosBusca);

		// Keys are built with MontarChave, so padded and unpadded codes match; if a key appears
		// twice in the batch, the later row wins.
		var porChave = new Dictionary<ValueTuple<int, string, string, DateTime>, DTOImagensPacienteDadosAcesso>();

		foreach (var dado in dadosLote)
		{
			porChave[MontarChave(dado.RclPac, dado.RclTpcod, dado.RclCod, dado.RclDthr)] = dado;
		}

		// Distinct order items of the batch, so accession numbers are looked up in a single
		// repository call.
		var itensOs = dadosLote
			.Where(TemItemDeOrdemDeServico)
			.Select(x => new ValueTuple<short, int, int>(x.RclOsmSerie!.Value, x.RclOsm!.Value, x.RclSmm!.Value))
			.Distinct()
			.ToList();

		var itensComAccession = await _imagensPacienteRepository.BuscarItensComAccessionAsync(itensOs);

		foreach (var registro in registros)
		{
			if (!porChave.TryGetValue(MontarChave(registro.RclPac, registro.RclTpCod, registro.RclCod, registro.RclDthr), out var dados))
			{
				continue;
			}

			if (!EhRegistroComLaudoDeExame(dados) || !TemItemDeOrdemDeServico(dados))
			{
				continue;
			}

			if (!itensComAccession.Contains(new ValueTuple<short, int, int>(dados.RclOsmSerie!.Value, dados.RclOsm!.Value, dados.RclSmm!.Value)))
			{
				continue;
			}

			// Access is still checked per record, but the cached fields keep user and permission
			// lookups from repeating.
			if (await PodeAcessarConteudoDoRegistroAsync(dados))
			{
				disponiveis.Add(registro.Chave);
			}
		}

		return disponiveis;
	}

	private static bool EhRegistroComLaudoDeExame(DTOImagensPacienteDadosAcesso dados)
	{
		// A null status is treated as "" and then looked up in SemLaudoDeExame.
		return !StatusRcl.SemLaudoDeExame.Contains((dados.RclStat ?? string.Empty).Trim());
	}

	private static bool TemItemDeOrdemDeServico(DTOImagensPacienteDadosAcesso dados)
	{
		return dados.RclOsmSerie.HasValue && dados.RclOsm.HasValue && dados.RclSmm.HasValue;
	}

	/// <summary>
	/// Trims both codes and turns null into "": (10, " EX ", null, d) gives (10, "EX", "", d).
	/// </summary>
	private static (int RclPac, string RclTpcod, string RclCod, DateTime RclDthr) MontarChave(int rclPac, string? rclTpcod, string? rclCod, DateTime rclDthr)
	{
		return (rclPac, rclTpcod?.Trim() ?? string.Empty, rclCod?.Trim() ?? string.Empty, rclDthr);
	}

	private async Task<(string Host, string PontoEntrada, string Chave)?> ObterConfiguracaoAsync()
	{
		var host = await _ini.GetIni(SecaoIni, ParametroHost, string.Empty);
		var pontoEntrada = await _ini.GetIni(SecaoIni, ParametroPontoEntrada, string.Empty);
		var chave = await _ini.GetIni(SecaoIni, ParametroChave, string.Empty);

		if (string.IsNullOrWhiteSpace(host)
			|| string.IsNullOrWhiteSpace(pontoEntrada)
			|| string.IsNullOrWhiteSpace(chave))
		{
			return null;
		}

		return (host.Trim(), pontoEntrada.Trim(), chave.Trim());
	}

	private async Task<string?> ObterAccessionNumberAsync(DTOImagensPacienteDadosAcesso dados)
	{
		// A record without all three order-item parts has no accession number.
		if (!dados.RclOsmSerie.HasValue || !dados.RclOsm.HasValue || !dados.RclSmm.HasValue)
		{
			return null;
		}

		var codigoAmostra = await _imagensPacienteRepository.BuscarCodigoAmostraItemOsAsync(
			dados.RclOsmSerie.Value, dados.RclOsm.Value, dados.RclSmm.Value);

		if (string.IsNullOrWhiteSpace(codigoAmostra))
		{
			return null;
		}

		// "AN: 12345 " gives "12345". "AN:" alone gives null, and "an:123" gives null because the
		// prefix comparison is case-sensitive.
		var valor = codigoAmostra.Trim();

		// O accession number é gravado no formato "AN:<AccessionNumber>".
		if (!valor.StartsWith("AN:", StringComparison.Ordinal))
		{
			return null;
		}

		var accessionNumber = valor[3..].Trim();

		return string.IsNullOrEmpty(accessionNumber) ? null : accessionNumber;
	}

	private async Task<bool> PodeAcessarConteudoDoRegistroAsync(DTOImagensPacienteDadosAcesso dados)
	{
		// A record that is neither blocked nor confidential passes without loading the user. A
		// record that is both must pass both checks.
		var bloqueado = dados.RclBloqueio?.Trim() == "S";
		var sigiloso = dados.SmkIndSigiloso?.Trim() == "S";

		if (!bloqueado && !sigiloso)
		{
			return true;
		}

		var login = _requestContext.ClaimSmart?.Usuario;

		if (string.IsNullOrWhiteSpace(login))
		{
			// Sem contexto de usuário não é possível comprovar o acesso à imagem.
			return false;
		}

		var usuario = await ObterUsuarioLogadoAsync(login);

		if (usuario == null)
		{
			return false;
		}

		// A user with no UsrPsv becomes 0, and every author or co-signer check requires a value
		// above 0, so that user can only pass through login matches or L_SIGILO.
		var psvLogado = usuario.UsrPsv.GetValueOrDefault();

		if (bloqueado && !PodeAcessarLaudoBloqueado(dados, login, psvLogado))
		{
			return false;
		}

		if (sigiloso && !await PodeAcessarServicoSigilosoAsync(dados, login, psvLogado))
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// For example, with psvLogado 57 and RclMed 57 the author is allowed. Otherwise only a
	/// case-insensitive, trimmed match against the auto-release login is allowed.
	/// </summary>
	private static bool PodeAcessarLaudoBloqueado(DTOImagensPacienteDadosAcesso dados, string login, int psvLogado)
	{
		// Acesso ao laudo bloqueado: médico autor ou login de liberação automática.
		if (psvLogado > 0 && dados.RclMed == psvLogado)
		{
			return true;
		}

		return string.Equals(dados.RclUsrLoginLibAuto?.Trim(), login.Trim(), StringComparison.OrdinalIgnoreCase);
	}

	private async Task<bool> PodeAcessarServicoSigilosoAsync(DTOImagensPacienteDadosAcesso dados, string login, int psvLogado)
	{
		// Médico autor ou responsável por assinatura suplementar/co-assinatura do laudo.
		if (psvLogado > 0)
		{
			if (dados.RclMed == psvLogado)
			{
				return true;
			}

			if (dados.RclPsvPrevCoAss == psvLogado)
			{
				return true;
			}

			if (await _imagensPacienteRepository.ExisteCoAssinaturaAsync(
				dados.RclPac, dados.RclTpcod, dados.RclCod, dados.RclDthr, psvLogado))
			{
				return true;
			}
		}

		// Liberação automática: quem o laudo figura como liberado, ou qualquer login do mesmo prestador.
		if (await EhLoginDeLiberacaoAutomaticaAsync(dados.RclUsrLoginLibAuto, login, psvLogado))
		{
			return true;
		}

		// Por fim, usuários com a função L_SIGILO configurada e permitida.
		return await TemFuncaoAcessoLaudoSigilosoAsync(login);
	}

	/// <summary>
	/// The first login passed is the only one looked up; later calls get the cached result, null
	/// included.
	/// </summary>
	private async Task<Domain.Entities.Usr?> ObterUsuarioLogadoAsync(string login)
	{
		if (_usuarioCarregado)
		{
			return _usuarioLogado;
		}

		_usuarioLogado = await _imagensPacienteRepository.BuscarUsuarioPorLoginAsync(login);
		_usuarioCarregado = true;

		return _usuarioLogado;
	}

	/// <summary>
	/// Evaluated once per instance. The user permission is queried only when the L_SIGILO function
	/// is configured, because of the short-circuit.
	/// </summary>
	private async Task<bool> TemFuncaoAcessoLaudoSigilosoAsync(string login)
	{
		if (!_temFuncaoAcessoLaudoSigiloso.HasValue)
		{
			var funcaoConfigurada = await _controleDeAcessoService.FuncaoEstaConfiguradaAsync(FuncaoAcessoLaudoSigiloso);
			_temFuncaoAcessoLaudoSigiloso = funcaoConfigurada
				&& await _controleDeAcessoService.BuscaPermissaoAsync(login, FuncaoAcessoLaudoSigiloso);
		}

		return _temFuncaoAcessoLaudoSigiloso.Value;
	}

	private async Task<bool> EhLoginDeLiberacaoAutomaticaAsync(string? loginLibAuto, string loginSessao, int psvLogado)
	{
		if (string.IsNullOrWhiteSpace(loginLibAuto))
		{
			return false;
		}

		loginLibAuto = loginLibAuto.Trim();

		// An exact match is accepted before any database query; the provider's logins are loaded
		// only when this fails and psvLogado is positive.
		if (string.Equals(loginLibAuto, loginSessao.Trim(), StringComparison.OrdinalIgnoreCase))
		{
			return true;
		}

		if (psvLogado <= 0)
		{
			return false;
		}

		_loginsDoPrestador ??= await _imagensPacienteRepository.BuscarLoginsDoPrestadorAsync(psvLogado);

		return _loginsDoPrestador.Any(x => string.Equals(x?.Trim(), loginLibAuto, StringComparison.OrdinalIgnoreCase));
	}
}
