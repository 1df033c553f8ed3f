/*
 * Searches patients through IPacienteRepository and turns each row into either a short DTO or a
 * full DTO. The full DTO adds IMC, body surface, age, allergy text from AlergiaService and active
 * diagnoses from IPrescricaoRepository. BuscaComCacheAsync, BuscaImagemAsync and
 * BuscaSetorAtualAsync keep their results in the shared IMemoryCache under string keys, so repeat
 * calls skip the repository until the entry expires. Every public method first adds to its own
 * IPacienteMetrics counter and adds one entry to the shared counter, tagged with the method name.
 */
using System.Diagnostics.Metrics;
using Smart.Application.DTO.Clinico;
using Smart.Application.DTO.Paciente;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.Imagem;
using Smart.Application.Mapper.Paciente;
using Smart.Application.Services.Clinico;
using Smart.Util;
using Microsoft.Extensions.Caching.Memory;

namespace Smart.Application.Services.Atendimento
{
    public sealed class PacienteService  {
        private readonly IPacienteRepository _pacienteRepository;
        private readonly IMemoryCache _memoryCache;
        private readonly IPacienteMetrics _metrics;
        private readonly Counter<int> _pacienteCallsCounter;
        private readonly AlergiaService _alergiaService;
        private readonly IPrescricaoRepository _prescricaoRepository;

        public PacienteService(IPacienteRepository pacienteRepository, IMemoryCache memoryCache, IPacienteMetrics metrics, Counter<int> pacienteCallsCounter, AlergiaService alergiaService, IPrescricaoRepository prescricaoRepository)
        {
            _pacienteRepository = pacienteRepository;
            _memoryCache = memoryCache;
            _metrics = metrics;
            _pacienteCallsCounter = pacienteCallsCounter;
            _alergiaService = alergiaService;
            _prescricaoRepository = prescricaoRepository;
        }

        /// <summary>
        /// The return type is object because the list type depends on buscaResumida:
        /// PacDTOPacienteFiltro DTOs for the short form, PacDTOPaciente DTOs otherwise.
        /// </summary>
        public async Task<object> BuscaAsync(DTOPacienteFiltro paciente) 
        {

            _metrics.BuscasCounter.Add(1);
            _pacienteCallsCounter.Add(1, new KeyValuePair<string, object?>("method", "BuscaAsync"));

            // PacReg and PacPront count as filters only when they are non-null and non-zero, and
            // the three strings only when they are non-empty; any single one of them is enough to
            // run the search.
            if ((paciente.PacReg ?? 0) == 0 && string.IsNullOrEmpty(paciente.PacNome) && (paciente.PacPront ?? 0) == 0 && string.IsNullOrEmpty(paciente.PacNumcpf) && string.IsNullOrEmpty(paciente.buscaGeral))
            {
                throw new SmartWarningException("É necessário informar algum filtro na busca de pacientes");
            }

            // Each row is a tuple: Item1 is the patient entity, and Item2 is optional and supplies
            // ClsPCatCod and ClsPClsCod; Item3 and Item4 are copied as text.
            var pac = await _pacienteRepository.BuscaAsync(paciente);

            // The short form sets only the image flag and the age, so it skips IMC, body surface
            // and both lookups per patient.
            if (paciente.buscaResumida == true)
            {
                var pacientesResumidos = pac.Select(item =>
                {
                    var dtoResumido = PacDTOPacienteFiltro.ToDto((item).Item1);
                    dtoResumido.possuiImagem = (item).Item1.PacImgCodFoto > 0;
                    
                    if ((item).Item1.PacNasc.HasValue)
                    {
                        var paciente = item.Item1;
                        // Calcular idade
                        dtoResumido.Idade = Smart.Util.Idade.CalcularIdade(paciente.PacNasc.Value);
                    }
                    return dtoResumido;
                }).ToList();

                return pacientesResumidos;
            }

            var pacientes = pac.Select(item =>
            {
                var dto = PacDTOPaciente.ToDto((item).Item1);
                dto.possuiImagem = (item).Item1.PacImgCodFoto > 0;


                // IMC is computed only when both weight and height are positive; otherwise PacImc
                // keeps whatever value the mapper set.
                if ((item).Item1.PacPeso > 0 && (item).Item1.PacAlt > 0)
                {
                    dto.PacImc = Convert.ToDecimal(Smart.Util.IMC.CalcularIMC(Convert.ToDouble((item).Item1.PacPeso), Convert.ToDouble((item).Item1.PacAlt)));
                }

                    
                dto.PacProfissao = (item).Item3;
                // Body surface is computed for every patient, whatever the weight and height,
                // using the DUBO method code.
                dto.PacSupCorporea = Convert.ToDecimal(Smart.Util.SuperficieCorporea.CalcularBSA(Convert.ToDouble((item).Item1.PacAlt), Convert.ToDouble((item).Item1.PacPeso), "DUBO"));

                if ((item).Item1.PacNasc.HasValue)
                {
                    var paciente = item.Item1;
                    // Calcular idade
                    dto.Idade = Smart.Util.Idade.CalcularIdade(paciente.PacNasc.Value);
                }

                dto.PacCnvNome = (item).Item4;
                // When Item2 is null, PacCat and PacCls become empty strings instead of null.
                dto.PacCat = (item).Item2?.ClsPCatCod ?? "";
                dto.PacCls = (item).Item2?.ClsPClsCod ?? "";

                return dto;
            }).ToList();

            // Popular AlergiasAtivasTexto para cada paciente
            foreach (var dtoPac in pacientes)
            {
                // The two lookups are awaited one after the other for each patient, so 20 results
                // mean 40 calls in sequence.
                var alergiasPac = await _alergiaService.ObterAlergiasDetalhadasAsync(dtoPac.PacReg);
                // Each allergy gives its Substancia, or its Tipo when Substancia is null, and
                // blank values are dropped, so A plus (null, B) gives "A, B". No allergies gives
                // null, but allergies that are all blank give "".
                dtoPac.AlergiasAtivasTexto = alergiasPac.Count > 0
                    ? string.Join(", ", alergiasPac.Select(a => a.Substancia ?? a.Tipo).Where(t => !string.IsNullOrWhiteSpace(t)))
                    : null;

                var diagnostics = await _prescricaoRepository.ObterDiagnosticosAtivosAsync(dtoPac.PacReg);
                // Diagnoses with CidTip "A" are dropped; every other value, null included, is
                // kept.
                dtoPac.DiagnosticosAtivosLista = diagnostics.Where(d => d.CidTip != "A").ToList();
            }

            return pacientes;
        }

        /// <summary>
        /// On a miss this calls BuscaAsync, which adds to BuscasCounter and records a second tagged
        /// entry. A missing-filter exception passes through to the caller and nothing is cached.
        /// </summary>
        public async Task<object> BuscaComCacheAsync(DTOPacienteFiltro paciente)
        {
            _metrics.BuscasComCacheCounter.Add(1);
            _pacienteCallsCounter.Add(1, new KeyValuePair<string, object?>("method", "BuscaComCacheAsync"));

            var subdominio = "";
            // buscaResumida is part of the key, so the short and full results for the same filter
            // are stored separately.
            var cacheKey = $"paciente_busca_{subdominio}_{paciente.buscaGeral}_{paciente.buscaResumida}_{paciente.PacReg}_{paciente.PacNome}_{paciente.PacNumcpf}_{paciente.PacNumrg}_{paciente.PacPront}";

            // Tenta obter do cache
            if (_memoryCache.TryGetValue(cacheKey, out object? cachedResult))
            {
                return cachedResult!;
            }

            // Se não estiver no cache, busca no repositório
            var resultado = await BuscaAsync(paciente);

            // Configura as opções do cache
            var cacheOptions = new MemoryCacheEntryOptions()
                .SetSlidingExpiration(TimeSpan.FromMinutes(2)) // Expira se não for acessado por 2 minutos
                .SetAbsoluteExpiration(TimeSpan.FromMinutes(5)); // Expira absolutamente em 5 minutos

            // Só cacheia se não for vazio
            if (resultado is System.Collections.IEnumerable enumerable && enumerable.Cast<object>().Any())
            {
                // Empty results are never stored, so a search that finds no one goes to the
                // repository on every call. Stored entries last at most 5 minutes, and less if
                // they go unread for 2.
                _memoryCache.Set(cacheKey, resultado, cacheOptions);
            }

            return resultado;
        }

        public async Task<DTOPacienteImagem?> BuscaImagemAsync(int registro) 
        {
            _metrics.ImagensCounter.Add(1);
            _pacienteCallsCounter.Add(1, new KeyValuePair<string, object?>("method", "BuscaImagemAsync"));
            
            var subdominio = "";
            var cacheKey = $"paciente_imagem_{subdominio}_{registro}";
            
            if (_memoryCache.TryGetValue(cacheKey, out DTOPacienteImagem? cachedResult))
            {
                return cachedResult;
            }
            
            // A missing row, a null Img or a null ImgImagem returns null without caching anything,
            // so later calls for the same registro query the repository again.
            var img = await _pacienteRepository.BuscaImagemAsync(registro);
            
            // Verificar se o resultado é nulo
            if (!img.HasValue) return null;
            var imgItem = img.Value.Item1; // Img

            // Verificar se a imagem ou a propriedade ImgImagem são nulas
            if (imgItem == null || imgItem.ImgImagem == null) return null;
            
            // Mapear a entidade para o DTO
            var pacImg = ImgDTOPacienteImagem.ToDto(imgItem);
            
            // Converter byte[] para Base64 e atribuir ao DTO
            pacImg!.ImgImagem = Convert.ToBase64String(imgItem.ImgImagem);

            // The Base64 DTO is cached for one fixed hour with no sliding renewal, so a changed
            // photo can be served stale until the hour is up.
            var cacheOptions = new MemoryCacheEntryOptions()
                .SetAbsoluteExpiration(TimeSpan.FromHours(1));
            
            _memoryCache.Set(cacheKey, pacImg, cacheOptions);
            
            return pacImg;
        }

        public async Task<string> BuscaSetorAtualAsync(int registro)
        {
            _metrics.SetorAtualCounter.Add(1);
            _pacienteCallsCounter.Add(1, new KeyValuePair<string, object?>("method", "BuscaSetorAtualAsync"));
            
            var subdominio = "";
            var cacheKey = $"paciente_setor_atual_{subdominio}_{registro}";
            
            if (_memoryCache.TryGetValue(cacheKey, out string? cachedResult))
            {
                return cachedResult!;
            }
            
            var setorAtual = await _pacienteRepository.BuscaSetorAtualAsync(registro);
            // This fallback text is cached just like a real sector, so a null from the repository
            // is remembered for up to 30 minutes, or 5 minutes if it goes unread.
            setorAtual ??= "Setor não encontrado";

            var cacheOptions = new MemoryCacheEntryOptions()
                .SetSlidingExpiration(TimeSpan.FromMinutes(5))
                .SetAbsoluteExpiration(TimeSpan.FromMinutes(30));
            
            _memoryCache.Set(cacheKey, setorAtual, cacheOptions);
            
            return setorAtual;
        }
    }
}
