using Smart.Application.DTO.Prescricao;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Clinico.Prescricao
{
    /// <summary>
    /// Consultas dos Mais Usados: lista o prestador logado (ou o prestador-padrão definido no INI)
    /// e informa as chaves marcadas pelo próprio logado para a marcação visual por item.
    /// </summary>
    public sealed class PrescricaoMaisUsadosConsultaService
    {
        private readonly IPrescricaoRepository _prescricaoRepository;
        private readonly IRequestContext _requestContext;
        private readonly IIni _ini;
        private readonly PrescricaoResumoService _resumoService;

        public PrescricaoMaisUsadosConsultaService(
            IPrescricaoRepository prescricaoRepository,
            IRequestContext requestContext,
            IIni ini,
            PrescricaoResumoService resumoService)
        {
            _prescricaoRepository = prescricaoRepository;
            _requestContext = requestContext;
            _ini = ini;
            _resumoService = resumoService;
        }

        /// <summary>
        /// Throws when no user is in the request; returns 0 when the login has no provider, leaving
        /// callers to decide.
        /// </summary>
        public async Task<int> ObterPsvCodLogadoAsync()
        {
            var login = _requestContext.ClaimSmart?.Usuario;
            if (string.IsNullOrWhiteSpace(login))
                throw new SmartErrorException("Usuário não identificado.");

            return (await _prescricaoRepository.BuscarPsvCodPorLoginAsync(login)) ?? 0;
        }

        /// <summary>
        /// Retorna os itens marcados (prestador logado ou prestador-padrão, nessa ordem de precedência)
        /// ainda vigentes no catálogo ativo, ordenados por Mmu_ordem e depois por nome.
        /// A marcação de Mais Usado refere-se apenas ao código do item: a resposta traz uma cópia do
        /// item do catálogo ativo, com o ícone Mais Usado.
        /// </summary>
        public async Task<List<DTOItemBusca>> ListarAsync(IEnumerable<DTOItemBusca> catalogoAtivo)
        {
            // An empty mark list returns an empty result without scanning the catalogue.
            var marcacoes = await ListarMarcacoesVigentesAsync();
            if (marcacoes.Count == 0)
                return new List<DTOItemBusca>();

            var catalogoPorChave = IndexarCatalogo(catalogoAtivo);

            // Marks whose key is absent from the active catalogue are dropped here. Ties on
            // MmuOrdem are ordered by name using the current culture, ignoring case.
            return marcacoes
                .Select(marcacao => new
                {
                    marcacao.MmuOrdem,
                    Item = catalogoPorChave.GetValueOrDefault(MontarChave(marcacao.MmuTip, marcacao.MmuCod))
                })
                .Where(par => par.Item != null)
                .OrderBy(par => par.MmuOrdem)
                .ThenBy(par => par.Item!.Nome, StringComparer.CurrentCultureIgnoreCase)
                .Select(par => ClonarComoMaisUsado(par.Item!))
                .ToList();
        }

        /// <summary>
        /// Chaves "tipo|codigo" marcadas pelo próprio logado:
        /// marcação alheia (prestador-padrão) não destaca o ícone Mais Usado.
        /// </summary>
        public async Task<HashSet<string>> ObterChavesPropriasAsync()
        {
            // Comparison ignores case so keys match however tipo and codigo are cased.
            var vazio = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            var login = _requestContext.ClaimSmart?.Usuario;
            if (string.IsNullOrWhiteSpace(login))
                return vazio;

            var psvCod = (await _prescricaoRepository.BuscarPsvCodPorLoginAsync(login)) ?? 0;
            if (psvCod <= 0)
                return vazio;

            var marcacoes = await _prescricaoRepository.ListarMaisUsadosDoPrestadorAsync(psvCod);
            return marcacoes
                .Select(marcacao => MontarChave(marcacao.MmuTip, marcacao.MmuCod))
                .ToHashSet(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Both parts are trimmed, so "M |10" and "M|10" give the same key; a null part becomes
        /// empty.
        /// </summary>
        public static string MontarChave(string? tipo, string? codigo)
            => (tipo?.Trim() ?? string.Empty) + "|" + (codigo?.Trim() ?? string.Empty);

        /// <summary>
        /// Marcações vigentes do prestador efetivo: as do logado; se ele não tiver nenhuma, as do
        /// prestador-padrão configurado no INI (fluxo "Nova Prescrição"). Marcações apontando para
        /// itens sem vigência no catálogo ativo ficam marcadas e são omitidas da listagem pela junção.
        /// </summary>
        private async Task<List<Mmu>> ListarMarcacoesVigentesAsync()
        {
            var psvCod = await ObterPsvCodLogadoAsync();
            // The default provider applies when the login has no provider or has no marks at all;
            // having only inactive marks still counts as having marks.
            var psvCodEfetivo = psvCod > 0 && await _prescricaoRepository.ExistemMaisUsadosDoPrestadorAsync(psvCod)
                ? psvCod
                : await ObterPsvCodPadraoAsync();

            var marcacoes = await _prescricaoRepository.ListarMaisUsadosDoPrestadorAsync(psvCodEfetivo);
            if (marcacoes.Count == 0)
                return marcacoes;

            // Inactive marks are removed by key, ignoring case; they stay stored.
            var inativas = (await _prescricaoRepository.ListarMaisUsadosInativosAsync(psvCodEfetivo))
                .Select(m => MontarChave(m.MmuTip, m.MmuCod))
                .ToHashSet(StringComparer.OrdinalIgnoreCase);

            return marcacoes
                .Where(m => !inativas.Contains(MontarChave(m.MmuTip, m.MmuCod)))
                .ToList();
        }

        /// <summary>CONSULT/MMU_PSV_DEFAULT vazio/0 = prestador não definido (sem fallback).</summary>
        private async Task<int> ObterPsvCodPadraoAsync()
        {
            // A missing, blank or non-integer value yields 0, which lists nothing.
            var valor = await _ini.GetIni("CONSULT", "MMU_PSV_DEFAULT", 0.ToString(System.Globalization.CultureInfo.InvariantCulture));
            return int.TryParse(valor?.Trim(), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var padrao)
                ? padrao
                : 0;
        }

        private static Dictionary<string, DTOItemBusca> IndexarCatalogo(IEnumerable<DTOItemBusca> catalogoAtivo)
        {
            var porChave = new Dictionary<string, DTOItemBusca>(StringComparer.OrdinalIgnoreCase);
            foreach (var item in catalogoAtivo)
            {
                // Catalogue items without type or code cannot be matched and are skipped.
                if (string.IsNullOrWhiteSpace(item.TipoItem) || string.IsNullOrWhiteSpace(item.Codigo))
                    continue;

                // TryAdd keeps the first item for a repeated key, so the first presentation in
                // catalogue order is the one shown.
                porChave.TryAdd(MontarChave(item.TipoItem, item.Codigo), item);
            }
            return porChave;
        }

        // A marcação é do código + tipo do item: vale para qualquer apresentação vigente do
        // código. A cópia do item do catálogo ativo recebe o ícone Mais Usado.
        private DTOItemBusca ClonarComoMaisUsado(DTOItemBusca origem)
        {
            // The mark is set on a copy so the caller's catalogue items are left unchanged.
            var item = _resumoService.ClonarItemBuscaParaExibicao(origem);
            item.MaisUsado = true;
            return item;
        }
    }
}
