using Microsoft.EntityFrameworkCore;
using Smart.Business.DTO.Paciente;
using Smart.Database.Context;
using Smart.Database.Models;
using Smart.Database.Service;
using System.Linq.Expressions;
using Smart.Business.DTO.PcmMedicacao;
using System.Diagnostics.Metrics;
using Smart.Business.Metrics;
using Microsoft.Extensions.Caching.Memory;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;

namespace Smart.Business.BLL.Paciente
{
  public class BLLPaciente : BLL
  {
        private readonly IDbContextFactory<SmartDbPacienteContext> _pacienteContext;
        private readonly IDbContextFactory<SmartDbPscContext> _pscContext;
        private readonly PacienteMetrics _metrics;
        private Counter<int> _pacienteCallsCounter; // Usando a classe Counter<int>

        public BLLPaciente(IDbContextFactory<SmartDbPacienteContext> pacienteContext, IDbContextFactory<SmartDbPscContext> pscContext, PacienteMetrics metrics, Counter<int> pacienteCallsCounter, Smart.Business.Service.RTF rtf, IServiceProvider serviceProvider, Smart.Database.DatabaseSmart databaseSmart, Smart.Database.Context.SmartDbContextFactory dbFactory, InfoBancoService infoBancoService, Database.Interface.IRequestContext iRequestContext, IMemoryCache memoryCache, SmartDbIniContext smartDbIniContext, SmartDbServiceContext smartDbServiceContext, SmartDbAudContext smartDbAudContext) : base(smartDbAudContext, smartDbServiceContext, smartDbIniContext, infoBancoService, databaseSmart, serviceProvider, dbFactory, rtf, iRequestContext, memoryCache)
    {
            _pacienteContext = pacienteContext;
            _pscContext = pscContext;
            _metrics = metrics;
            _pacienteCallsCounter = pacienteCallsCounter; // Inicializando o contador de chamadas
        }

        /// <summary>
        /// Each call opens and disposes its own context from the factory, so concurrent calls never
        /// share one context.
        /// </summary>
        public async Task<object> BuscaAsync(DTOPacienteFiltro paciente) 
        {

            using (var db = await _pacienteContext.CreateDbContextAsync())
            {
            
            var result = await db.Paciente(paciente).ToListAsync();

            // A null or empty flag, or "N", gives the full view built further below; any other
            // value gives the short view.
            if (!(string.IsNullOrEmpty(paciente.buscaResumida) || paciente.buscaResumida == "N")) return result.Select(item =>
            {
                var pacienteFiltro = Mapper.Map<Pac, DTOPacienteFiltro>(item.Paciente);
                pacienteFiltro.possuiImagem = item.Paciente.PacImgCodFoto > 0;

                if (item.Paciente.PacNasc.HasValue)
                {
                    pacienteFiltro.Idade = UTIL.Idade.CalcularIdade(item.Paciente.PacNasc.Value);
                }

                return pacienteFiltro;
            }).ToList();
           

                var pacientes = result.Select(item =>
            {
                var paciente = Mapper.Map<Pac, DTOPaciente>(item.Paciente);

                paciente.possuiImagem = item.Paciente.PacImgCodFoto > 0;

                // The BMI is computed only when both weight and height are positive, so the
                // division by height cannot reach zero.
                if (item.Paciente.PacPeso > 0 && item.Paciente.PacAlt > 0)
                {
                    paciente.PacImc = Convert.ToDecimal(UTIL.IMC.CalcularIMC(Convert.ToDouble(item.Paciente.PacPeso), Convert.ToDouble(item.Paciente.PacAlt)));
                }
                paciente.PacProfissao = item.ProfissaoNome;
                // Unlike the BMI, the body surface area is computed even when weight or height is
                // zero or absent.
                paciente.PacSupCorporea = Convert.ToDecimal(UTIL.SuperficieCorporea.CalcularBSA(Convert.ToDouble(item.Paciente.PacAlt), Convert.ToDouble(item.Paciente.PacPeso), "DUBO"));

                if (item.Paciente.PacNasc.HasValue)
                {
                    paciente.Idade = UTIL.Idade.CalcularIdade((DateTime)item.Paciente.PacNasc);
                }

                paciente.PacCnvNome = item.ConvenioNome;
                // Classificacao is dereferenced with no null check, so every row the query returns
                // must carry a classification.
                paciente.PacCat = item.Classificacao.ClsPCatCod;
                paciente.PacCls = item.Classificacao.ClsPClsCod;
                return paciente;
            }).ToList();

             return pacientes;
            }
            
        }

        /// <summary>
        /// The return type is object, so a caller has to know which list type the resumida flag
        /// chose.
        /// </summary>
        public async Task<object> BuscaComCacheAsync(DTOPacienteFiltro paciente)
        {
            // Both counters are incremented before the cache lookup, so they record every call,
            // including cache hits.
            _metrics.BuscasComCacheCounter.Add(1);
            _pacienteCallsCounter.Add(1, new KeyValuePair<string, object>("method", "BuscaComCacheAsync"));

            string bdId = _conexaobanco?.Id.ToString() ?? ""; // Obtém o ID do banco de dados do contexto atual
            // Every filter field that takes part in the key must appear here; a field used by the
            // query but left out of the key would let two different searches share one cached
            // result. The database id keeps tenants apart, and with no connection it falls back to
            // an empty segment.
            string cacheKey = $"paciente_busca_{bdId}_{paciente.buscaGeral}_{paciente.buscaResumida}_{paciente.PacReg}_{paciente.PacNome}_{paciente.PacNumcpf}_{paciente.PacNumrg}_{paciente.PacPront}";            
            // Gerar uma chave única baseada nos parâmetros de busca

            if (_memoryCache.TryGetValue(cacheKey, out var cachedData))
            {
                return cachedData; // Se existir no cache, retorna o resultado armazenado
            }

            var result = await BuscaAsync(paciente); // Executa a busca normal

            // Define opções de cache (expira em 5 minutos e a cada vez que for acessado eleva-se 2 minutos).
            var cacheOptions = new MemoryCacheEntryOptions()
                .SetSlidingExpiration(TimeSpan.FromMinutes(2))
                .SetAbsoluteExpiration(TimeSpan.FromMinutes(5));

            // Only a non-empty sequence is cached, so a search that finds nobody goes back to the
            // database on every call until a match appears.
            if (result is IEnumerable<object> enumerable && enumerable.Any())
            {
                _memoryCache.Set(cacheKey, result, cacheOptions);
            }


            return result; // Retorna o resultado da busca
        }

        /// <summary>
        /// Retorna a imagem de um paciente, caso tenha
        /// </summary>
        /// <param name="registro"></param>
        /// <returns></returns>
        public async Task<DTOPacienteImagem> BuscaImagemAsync(int registro)
        {
            _metrics.ImagensCounter.Add(1);
            _pacienteCallsCounter.Add(1, new KeyValuePair<string, object>("method", "BuscaImagemAsync"));

            string bdId = _conexaobanco?.Id.ToString() ?? ""; // Obtém o ID do banco de dados do contexto atual
            string cacheKey = $"paciente_imagem_{bdId}_{registro}"; // Gerar uma chave única baseada no registro do paciente

            if (_memoryCache.TryGetValue(cacheKey, out DTOPacienteImagem cachedData))
            {
                return cachedData; // Se existir no cache, retorna o resultado armazenado
            }

            using (var db = await _pacienteContext.CreateDbContextAsync())
            {
                // The inner join drops patients with no matching image row, and those come back as
                // null.
                var queryResult = await db.Pacs
                    .Where(pac => pac.PacReg == registro)
                    .Join(db.Imgs,
                        pac => pac.PacImgCodFoto,
                        imagemDb => imagemDb.ImgCod,
                        (pac, imagemDb) => new { Imagem = imagemDb, Paciente = pac })
                        .FirstOrDefaultAsync();

                if (queryResult == null)
                {
                    return null;
                }

                var img = queryResult.Imagem;

                // Se a imagem estiver armazenada em um banco CAX, busca a imagem nesse banco
                if (img.ImgCaxId != null && img.ImgCaxId > 0)
                {
                    var caxContainer = await db.Caxs.FirstOrDefaultAsync(c => c.CaxId == img.ImgCaxId);
                    if (caxContainer != null)
                    {                     
                        // cria a conexão para o banco de dados CAX
                        var bancocax = new ConexaoBanco(caxContainer, _infoBancoService._tipoBanco);
                        
                        // cria um contexto de banco de dados CAX
                        using (var caxDb = new SmartDbCaxContext(bancocax))
                        {
                            // This lookup can return null when the archive lacks the image, and
                            // that null is handled below.
                            img = await caxDb.Imgs.FirstOrDefaultAsync(i => i.ImgCod == queryResult.Paciente.PacImgCodFoto);
                        }
                    }
                }                
                
                // A row without image bytes is not cached, so it is looked up again on every call.
                if (img != null && img.ImgImagem != null)
                {
                    var imagemPaciente = Mapper.Map<Img, DTOPacienteImagem>(img);
                    imagemPaciente.ImgImagem = Convert.ToBase64String(img.ImgImagem); // Conversão de byte[] para base64
                    var cacheOptions = new MemoryCacheEntryOptions()
                    .SetAbsoluteExpiration(TimeSpan.FromHours(1)); // Cache por 1 hora (imagens raramente mudam)

                    _memoryCache.Set(cacheKey, imagemPaciente, cacheOptions);

                    return imagemPaciente;
                }

                return null;
            }
        }

        /// <summary>
        /// Busca o setor atual de um paciente por meio do número de registro
        /// </summary>
        /// <param name="registro"></param>
        /// <returns></returns>
        public async Task<string> BuscaSetorAtualAsync(int registro)
        {
            _metrics.SetorAtualCounter.Add(1);
            _pacienteCallsCounter.Add(1, new KeyValuePair<string, object>("method", "BuscaSetorAtualAsync"));

            string bdId = _conexaobanco?.Id.ToString() ?? ""; // Obtém o ID do banco de dados do contexto atual
            string cacheKey = $"paciente_setor_atual_{bdId}_{registro}"; // Gerar uma chave única baseada no registro do paciente

            if (_memoryCache.TryGetValue(cacheKey, out string cachedData))
            {
                return cachedData; // Se existir no cache, retorna o resultado armazenado
            }

            using (var db = await _pscContext.CreateDbContextAsync())
            {
                // Open stays (HspStat) and the OSM rows, which always carry status "A", are
                // merged, then ordered by status descending and by date descending, so the row
                // taken first is the highest status and, within it, the latest one.
                var setorAtual = (await db.Hsps.Where(hsp => hsp.HspPac == registro).Join(db.Strs,
                hsp => hsp.HspStrCod,
                str => str.StrCod,
                (hsp, str) => new
                {
                    SetorNome = str.StrNome,
                    Data = hsp.HspDthre,
                    Status = hsp.HspStat,
                })
                .Concat(db.Osms.Where(osm => osm.OsmPac == registro)
                .Join(db.Strs,
                osm => osm.OsmStr,
                str => str.StrCod,
                (osm, str) => new
                {
                    SetorNome = str.StrNome,
                    Data = osm.OsmDthr,
                    Status = "A"
                }))
                .OrderByDescending(x => x.Status)
                .ThenByDescending(x => x.Data)
                .FirstOrDefaultAsync());

                // The fallback text is also cached below, so a patient with no stay keeps getting
                // this message until the entry expires.
                var nomeSetor = setorAtual?.SetorNome ?? "Setor não encontrado";

                // Sliding expiry renews on each hit, but the absolute limit caps the entry's life
                // at 30 minutes even when it is read often.
                var cacheOptions = new MemoryCacheEntryOptions()
                    .SetSlidingExpiration(TimeSpan.FromMinutes(5))
                    .SetAbsoluteExpiration(TimeSpan.FromMinutes(30));

                _memoryCache.Set(cacheKey, nomeSetor, cacheOptions);

                return nomeSetor;
            }
        }
    }
}
