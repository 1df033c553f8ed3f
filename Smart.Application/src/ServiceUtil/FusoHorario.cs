/*
 * Keeps a per-instance UTC offset for a unit and uses it to shift times. SetUtc looks the unit
 * code up in a sector list cached in memory for a day, reloading from the repository when the
 * cache is empty or lacks the code, and falls back to -3 hours. The conversion and clock methods
 * read that stored offset, so SetUtc has to run first for them to apply it. Current unit time is
 * the system UTC clock plus the offset.
 */
using Microsoft.Extensions.Caching.Memory;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Extensao;
using Smart.Util;
using System.Linq;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using Smart.Domain.Entities;

namespace Smart.Application.ServiceUtil
{
    public class FusoHorario
    {
        private decimal? _utc;
        private readonly IMemoryCache _memoryCache;
        private readonly IFusoHorarioRepository _fusoHorarioRepository;

        public FusoHorario(IMemoryCache memoryCache, IFusoHorarioRepository fusoHorarioRepository)
        {
            _memoryCache = memoryCache;
            _fusoHorarioRepository = fusoHorarioRepository;
        }

        public async Task SetUtc(string strCod)
        {
            // Offset in hours used whenever no sector matches the code or a matched sector has no
            // offset.
            int utcSugestao = -3;

            // HORA (FUSO HORARIO) POR UNIDADE
            string cacheKey = "SETORESMAPEADOS";

            // Remove caracteres não desejáveis
            strCod = UtilFormatarDados.TryDecode(strCod.Trim());
            // The guard keeps a null or empty decoded result from being trimmed.
            if (!string.IsNullOrEmpty(strCod))
            {
                strCod = strCod.Trim();
            }

            // On a cache hit, a missing code triggers one reload from the repository, but the
            // reloaded list is not written back to the cache, so later calls reload again for the
            // same code.
            if (_memoryCache.TryGetValue(cacheKey, out List<SetoresCache>? setoresMapeados))
            {
                var setorFiltrado = setoresMapeados.Where(x => x.strCod == strCod).FirstOrDefault();

                if (setorFiltrado == null)
                {
                    setoresMapeados = await BuscarSetores(); //BUSCA NOVAMENTE NO BANCO

                    setorFiltrado = setoresMapeados.Where(x => x.strCod == strCod).FirstOrDefault();
                }

                // A missing sector and a sector with a null offset both end up as -3.
                _utc = setorFiltrado?.utc ?? utcSugestao;
                return;
            }
            else
            {
                // On a cache miss, the list is cached only when it is non-empty; a null or empty
                // list leaves _utc as it was, so a previous value or null remains.
                setoresMapeados = await BuscarSetores();

                // Verifica se há setores mapeados
                if (setoresMapeados?.Any() == true)
                {
                    //Salva os setores mapeados no cache
                    _memoryCache.Set(cacheKey, setoresMapeados, TimeSpan.FromMinutes(1440));

                    var setorFiltrado = setoresMapeados.Where(x => x.strCod == strCod).FirstOrDefault();

                    if (setorFiltrado != null)
                    {
                        if (setorFiltrado.utc != null)
                        {
                            _utc = setorFiltrado.utc;
                        }
                        else
                        {
                            _utc = utcSugestao;
                        }
                    }
                    else //GARANTE QUE SE VIR VAZIO, E O CARA TIVER LOGADO PARA SIMULAR AGENDA HORÁRIO
                    {
                        _utc = utcSugestao;
                    }
                }
            }
        }

        public async Task<List<SetoresCache>> BuscarSetores()
        {
            return await _fusoHorarioRepository.BuscarSetores();
        }

        public async Task<DateTime> ConverterParaHoraUnidade(DateTime dtRegistro)
        {
            // Null means SetUtc stored no offset, for example because the sector list came back
            // empty.
            if (_utc == null)
            {

                /*
                 * Retorna o registro de hora sem conversão
                 */
                return dtRegistro;
            }
            else
            {
                /*
                 * Retorna o registro de hora com conversão
                 */

                // Pega o horário universal definido na máquina servidor.
                int uh = (int)TimeZoneInfo.Local.GetUtcOffset(dtRegistro).TotalHours;

                // Example: unit -3 on a server at -3 gives a shift of 0, and the same unit on a
                // server at UTC gives -3. Both offsets are cut to whole hours by the int casts.
                int horaCalc = ((int)_utc) - uh;

                return dtRegistro.AddHours(horaCalc);

            }
        }

        public async Task<DateTime> ObterHoraUnidade()
        {            
            var horaBancoAPP = HoraBancoUtcZero() ?? throw new SmartErrorException("Erro ao obter horário da unidade.");

            // Adds the stored offset as whole hours, e.g. -3 turns 15:00 UTC into 12:00.
            return horaBancoAPP.Result.AddHours((int)_utc!);
        }

        public async Task<DateTime> ObterHoraUnidade(int? utc)
        {            
            var horaBancoAPP = HoraBancoUtcZero() ?? throw new SmartErrorException("Erro ao obter horário da unidade.");           
                                     
            // Null and zero both return the UTC-based time unshifted; otherwise utc -3 at 15:00
            // UTC gives 12:00.
            if (utc == null || utc == 0)
            { 
                return horaBancoAPP.Result; 
            } 
            else
            {
                return horaBancoAPP.Result.AddHours((int)utc);
            }
        }                       

        public async Task<DateTime> HoraBancoUtcZero()
        {
            var dtUtc = DateTime.UtcNow;
            // Rebuilds the current UTC time with Unspecified kind, dropping the UTC marker before
            // offsets are added; ticks below a millisecond are dropped.
            var horaBanco = new DateTime(dtUtc.Year, dtUtc.Month, dtUtc.Day, dtUtc.Hour, dtUtc.Minute, dtUtc.Second, dtUtc.Millisecond, DateTimeKind.Unspecified);
            return horaBanco;
        }

        public async Task<decimal> ObterUtc()
        {
            // Falls back to the same -3 default that SetUtc uses when no offset has been stored.
            return _utc ?? -3;
        }
    }
}
