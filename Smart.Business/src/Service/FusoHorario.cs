/*
 * Keeps a per-instance UTC offset in whole hours, -3 by default, and derives local unit time from
 * the machine's UTC clock with it. SetUtc picks the offset by looking up a sector code in a sector
 * list cached in IMemoryCache for a day, and reloads the list from the Setores table when the code
 * is not found. ObterHoraUnidade and ConverterParaHoraUnidade then apply that offset, so SetUtc
 * must complete first for a sector-specific time.
 */
using Microsoft.Extensions.Caching.Memory;
using Microsoft.IdentityModel.Tokens;
using Smart.Business.Extensao;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace Smart.Business.Service
{
    public class FusoHorario
    {
        private readonly SmartDbServiceContext _dbServiceContext;
        private readonly IMemoryCache _memoryCache;
        /// <summary>
        /// Offset in hours added to UTC; SetUtc falls back to -3 when a sector is unknown, and
        /// ObterUtc reports -3 if it is null.
        /// </summary>
        private int? _utc = -3;

        public FusoHorario(SmartDbServiceContext dbServiceContext,
                           IMemoryCache memoryCache)
        {
            _dbServiceContext = dbServiceContext;            
            _memoryCache = memoryCache;
        }

        /// <summary>
        /// A null code throws on Trim. The code is passed through UtilFormatarDados.TryDecode and
        /// lowercased, to match the lowercase strCod values that BuscarSetores builds.
        /// </summary>
        public async Task SetUtc(string strCod)
        {            
            string cacheKey = "SETORESMAPEADOS";            
            strCod = UtilFormatarDados.TryDecode(strCod.Trim());            

            if (!strCod.IsNullOrEmpty())          
                strCod = strCod.Trim().ToLower();
            
            // On a cache hit with no matching sector, the table is read again and the fresh list
            // serves only this lookup; a code that is still unknown gives -3.
            if (_memoryCache.TryGetValue(cacheKey, out List<SetoresCache> listSetores))
            {
                SetoresCache setor = listSetores.Where(x => x.strCod == strCod).FirstOrDefault();
                if (setor == null)
                {
                    listSetores = await BuscarSetores();
                    setor = listSetores.Where(x => x.strCod == strCod).FirstOrDefault();
                }
                _utc = setor?.utc ?? -3;
                return;
            }

            // On a cache miss, the list is cached only when it is non-empty. An empty table leaves
            // _utc at its current value.
            listSetores = await BuscarSetores();
            IEnumerable<object> listSetoresObject = listSetores;
            if (listSetoresObject != null && listSetoresObject.Any())
            {
                // 1440 minutes is an absolute expiry 24 hours from now.
                _ = _memoryCache.Set(cacheKey, listSetores, TimeSpan.FromMinutes(1440));
                SetoresCache setores = listSetores.Where(x => x.strCod == strCod).FirstOrDefault();
                if (setores != null)            
                    _utc = setores.utc;            
                else            
                    _utc = -3;            
            }
        }

        /// <summary>
        /// Reads every sector synchronously on a thread-pool thread. The code is lowercased, the
        /// name trimmed, and strUtc parsed with int.Parse, so null gives -3, "-4" gives -4, and
        /// non-numeric text throws FormatException.
        /// </summary>
        public async Task<List<SetoresCache>> BuscarSetores()
        {
            return await Task.Run(() =>
            {
                return _dbServiceContext.Setores.ToList().ConvertAll(x => new SetoresCache()
                {
                    ctrCod = x.StrCtrCod,
                    strCod = x.strCodigo.ToLower(),
                    strNome = x.strNome.Trim(),
                    utc = int.Parse(x.strUtc ?? "-3"),
                    unidade = x.StrUni
                });
            });
        }

        /// <summary>
        /// A null offset returns the input unchanged. Otherwise the time is shifted by the unit
        /// offset minus the server's local offset at that moment.
        /// </summary>
        public DateTime ConverterParaHoraUnidade(DateTime dtRegistro)
        {
            if (_utc == null)
            {
                return dtRegistro;
            }
            else
            {
                // The cast drops fractional hours, so a local offset of +5:30 counts as 5. With
                // the server at UTC+0 and the unit at -3, three hours are subtracted; with both at
                // -3, nothing changes.
                var servidorUtc = (int)TimeZoneInfo.Local.GetUtcOffset(dtRegistro).TotalHours;
                var diferenca = _utc.Value - servidorUtc;
                return dtRegistro.AddHours(diferenca);
            }
        }

        /// <summary>
        /// Current UTC plus the instance offset, so 15:00 UTC with -3 gives 12:00.
        /// </summary>
        public DateTime ObterHoraUnidade()
        {
            var horarioBanco = HoraBancoUtcZero();
            if (horarioBanco == null)
                throw new SmartErrorException("Erro ao obter horário da unidade.");

            // Result is read synchronously; HoraBancoUtcZero contains no await, so its task is
            // already complete.
            return horarioBanco.Result.AddHours(_utc.Value);
        }

        /// <summary>
        /// Uses the given offset instead of the instance one; null or 0 returns the UTC time as is.
        /// </summary>
        public DateTime ObterHoraUnidade(int? utc)
        {
            var horarioBanco = HoraBancoUtcZero();
            if (horarioBanco == null)
                throw new SmartErrorException("Erro ao obter horário da unidade.");
            if (utc == null || utc == 0)
                return horarioBanco.Result;

            return horarioBanco.Result.AddHours(utc.Value);
        }

        /// <summary>
        /// Reads this machine's UtcNow, not a database clock, and runs synchronously despite the
        /// async signature.
        /// </summary>
        public async Task<DateTime> HoraBancoUtcZero()
        {
            var dtAtual = DateTime.UtcNow;
            // Rebuilding with DateTimeKind.Unspecified and millisecond precision drops
            // sub-millisecond ticks and the UTC kind, so shifted results are not treated as UTC by
            // later conversions.
            return new DateTime(dtAtual.Year, dtAtual.Month, dtAtual.Day, dtAtual.Hour, dtAtual.Minute, dtAtual.Second, dtAtual.Millisecond, DateTimeKind.Unspecified);
        }

        /// <summary>
        /// Falls back to -3 when the offset is null.
        /// </summary>
        public int ObterUtc()
        {
            return _utc ?? -3;
        }       
    }
}
