/*
 * Reads records through the EF Core context, mostly as no-tracking single-row lookups or counts
 * keyed on the arguments, and runs configured SQL. ObterDce loads a Dce row and, depending on its
 * DceFuncao, takes series, number, item, sample code and hsp values from Rcl/Smm, Pex or Apm rows.
 * It then binds only the placeholders that appear in the stored query, runs it with Dapper on the
 * context's own connection, and returns the first column of the first row as text, or as an RTF
 * picture for image descriptors. EhConsultaExecutavel gates that query by its first word.
 * ExecutarSqlDinamicoAsync opens a separate SqlConnection built from the connection string
 * captured at construction. The other lookups return null, an empty string, zero or a null tuple
 * when nothing matches.
 */
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using Smart.Util;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;
using System.Data;
using Microsoft.CSharp.RuntimeBinder;
using Smart.Application.Interfaces;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class DescritorRepository : Smart.Application.Interfaces.Repositories.IDescritorRepository
    {
        private readonly SmartDbContext _context;
        private readonly IRequestContext _requestContext;
        private readonly InfoBancoService _infoBancoService;
        /// <summary>
        /// Connection string of the context, read once in the constructor; only
        /// ExecutarSqlDinamicoAsync uses it.
        /// </summary>
        private readonly string _cs;

        public DescritorRepository(
            SmartDbContext context,
            IRequestContext requestContext,
            InfoBancoService infoBancoService)
        {
            _context = context;
            _requestContext = requestContext;
            _infoBancoService = infoBancoService;
            _cs = _context.Database.GetConnectionString();
        }

        /// <summary>
        /// Returns "" when the descriptor is missing, the lookup row is absent, the stored query
        /// fails the first-word check, execution throws, or the result is empty or null. Otherwise
        /// it returns the first value as text, or an RTF picture for non-empty byte results of type
        /// "I".
        /// </summary>
        public async Task<string> ObterDce(
                int dceId,
                int pacReg,
                string smkTipo,
                string smkCod,
                DateTime? itemDthr,
                int hspNum) 
        {
            // These defaults are what gets bound when no case matches DceFuncao or its lookup
            // finds no row; the query still runs with zeros and an empty sample code.
            int osmSerie = 0;
            int osmNum = 0;
            int smmNum = 0;
            string smmCodAmostra = "";

            // An unknown dceId ends here with "", before any other lookup.
            var dce = await _context.Dces.AsNoTracking().FirstOrDefaultAsync(x => x.DceId == dceId);
            if (dce == null)
            {
                return "";
            }
        List<object> registros;
            byte[] img;
            switch (dce.DceFuncao)
            {
                case "RCL":
                case "CEX":
                case "PCI":
                case "CQE":
                case "TAG":
                case "DWA":
                case "DW1":
                    // These seven functions need a service code; with an empty smkCod the lookup
                    // is skipped and the defaults stay.
                    if (string.IsNullOrEmpty(smkCod)) break;

                    // Matches on patient, type, code and the exact date-time passed in.
                    var rcl = await _context.Rcls.AsNoTracking().FirstOrDefaultAsync(x => x.RclPac == pacReg && x.RclTpcod == smkTipo && x.RclCod == smkCod && x.RclDthr == itemDthr);
                    if(rcl == null) break;

                    // The Smm row is located from the series, order and item stored on the Rcl
                    // row; if it is missing, none of the values below are taken.
                    var smm = await _context.Smms.AsNoTracking().FirstOrDefaultAsync(x => x.SmmOsmSerie == rcl.RclOsmSerie && x.SmmOsm == rcl.RclOsm && x.SmmNum == rcl.RclSmm);
                    if (smm == null) break;

                    osmSerie = rcl.RclOsmSerie.Value;
                    osmNum = rcl.RclOsm.Value;
                    smmNum = rcl.RclSmm.Value;
                    smmCodAmostra = smm.SmmCodAmostra;
                    break;
                case "PEX":
                    var pex = await _context.Pexs.AsNoTracking().FirstOrDefaultAsync(x => x.PexPac == pacReg && x.PexDthr == itemDthr);
                    if(pex == null) break;

                    // GetValueOrDefault turns a null column into 0 instead of throwing.
                    osmSerie = pex.PexOsmSerie.GetValueOrDefault();
                    osmNum = pex.PexOsmNum.GetValueOrDefault();
                    // The caller's hspNum is overwritten here, so a Pex row with a null hospital
                    // field binds 0 rather than the value passed in.
                    hspNum = pex.PexHsp.GetValueOrDefault();
                    break;
                case "APM":
                case "PSC":
                    // APM and PSC change only hspNum; series, number and item stay 0, and without
                    // a matching row the caller's hspNum is kept.
                    var apm = await _context.Apms.AsNoTracking().FirstOrDefaultAsync(x => x.ApmPac == pacReg && x.ApmDthr == itemDthr);
                    if (apm != null)
                        hspNum = apm.ApmHsp;
                    break;
            }
            var query = dce.DceQuery;
            // A query whose first word is not a known read command is never executed.
            if (!EhConsultaExecutavel(query))
                return "";
            // A parameter is added only when its placeholder text appears, compared
            // case-insensitively. Several placeholders share a value: for "where a = :os_serie and
            // b = :os_num", os_serie gets osmSerie and os_num gets osmNum, and :serie or
            // :sma_serie would get the same series.
            var parametros = new DynamicParameters();
            if (query.Contains(":paciente", StringComparison.OrdinalIgnoreCase))
                parametros.Add("paciente", pacReg);

            if (query.Contains(":serie", StringComparison.OrdinalIgnoreCase))
                parametros.Add("serie", osmSerie);

            if (query.Contains(":os_serie", StringComparison.OrdinalIgnoreCase))
                parametros.Add("os_serie", osmSerie);

            if (query.Contains(":sma_serie", StringComparison.OrdinalIgnoreCase))
                parametros.Add("sma_serie", osmSerie);

            if (query.Contains(":num", StringComparison.OrdinalIgnoreCase))
                parametros.Add("num", osmNum);

            if (query.Contains(":os_num", StringComparison.OrdinalIgnoreCase))
                parametros.Add("os_num", osmNum);

            if (query.Contains(":sma_num", StringComparison.OrdinalIgnoreCase))
                parametros.Add("sma_num", osmNum);

            if (query.Contains(":item_num", StringComparison.OrdinalIgnoreCase))
                parametros.Add("item_num", smmNum);

            if (query.Contains(":servico", StringComparison.OrdinalIgnoreCase))
                parametros.Add("servico", smkCod);

            if (query.Contains(":codigo", StringComparison.OrdinalIgnoreCase))
                parametros.Add("codigo", smkCod);

            if (query.Contains(":dtrcl", StringComparison.OrdinalIgnoreCase))
                parametros.Add("dtrcl", itemDthr);

            if (query.Contains(":dtini", StringComparison.OrdinalIgnoreCase))
                parametros.Add("dtini", itemDthr);

            if (query.Contains(":dtfim", StringComparison.OrdinalIgnoreCase))
                parametros.Add("dtfim", itemDthr);

            if (query.Contains(":cod_amostra", StringComparison.OrdinalIgnoreCase))
                parametros.Add("cod_amostra", smmCodAmostra);

            if (query.Contains(":lote", StringComparison.OrdinalIgnoreCase))
                parametros.Add("lote", smmCodAmostra);

            if (query.Contains(":id", StringComparison.OrdinalIgnoreCase))
                parametros.Add("id", smmCodAmostra);

            if (query.Contains(":ih", StringComparison.OrdinalIgnoreCase))
                parametros.Add("ih", hspNum);

            if (query.Contains(":sapcod", StringComparison.OrdinalIgnoreCase))
                parametros.Add("sapcod", hspNum);

            if (query.Contains(":galeria", StringComparison.OrdinalIgnoreCase))
                parametros.Add("galeria", hspNum);

            if (query.Contains(":cap_num", StringComparison.OrdinalIgnoreCase))
                parametros.Add("cap_num", hspNum);

            // The user comes from the request claims, so this binding depends on an authenticated
            // request context.
            if (query.Contains(":login", StringComparison.OrdinalIgnoreCase))
                parametros.Add("login", _requestContext.ClaimSmart.Usuario);

            // This is the context's own connection, so it is opened only when closed and is not
            // disposed here.
            var connection = _context.Database.GetDbConnection();
            if (connection.State == ConnectionState.Closed)
                 await connection.OpenAsync();

            // Named placeholders keep the ":" form for other database types; for SQL Server every
            // ":" in the text becomes "@" so Dapper binds by the same names. The comparison with
            // "SQLSERVER" is case-sensitive.
            if (_infoBancoService._tipoBanco.Equals("SQLSERVER"))
                query = query.Replace(":", "@");

            try
            {
                // QueryAsync<object> yields Dapper rows that implement IDictionary<string,
                // object>, which the cast below relies on.
                registros = (await connection.QueryAsync<object>(query, parametros, commandType: CommandType.Text)).ToList();
            }
            catch (Exception)
            {
                // Any database or binding error is turned into an empty result rather than
                // propagated.
                return "";
            }


            if (registros.Count > 0)
            {
                var primeiraLinha = (IDictionary<string, object>)registros[0];
                // Only the first column, in the order the query selects it, is used.
                var primeiroValor = primeiraLinha.Values.FirstOrDefault();


                // A database null in that column comes through as null and falls through to "".
                if (primeiroValor != null)
                {
                    img = null;
                    // Byte results are returned only for non-empty arrays on descriptors of type
                    // "I"; any other byte result ends as "". Non-byte values use ToString, which
                    // formats numbers and dates with the current culture.
                    if (primeiroValor is byte[] bytes)
                    {
                        img = bytes;
                        if (img != null && img.Length > 0 && dce.DceTipo == "I")
                        {
                            var resImg = Imagens.MontarPictRtf(img, null, true);
                            return resImg ?? "";
                        }
                    }
                    else
                        return primeiroValor.ToString();
                }
            }

            return "";
        }

        /// <summary>
        /// Characters that can end the first word of a query; Trim removes leading ones, so the
        /// first occurrence marks the end of the command word.
        /// </summary>
        private static readonly char[] SeparadoresDeTermo = { ' ', '\t', '\r', '\n' };


        /// <summary>
        /// Retorna somente as palavras/tokens iniciais de comandos SQL que podem ser executados como consulta.
        /// </summary>
        private static readonly HashSet<string> ComandosDeConsulta = new HashSet<string>(StringComparer.OrdinalIgnoreCase)//ORDINAL IGNORE CASE
        {
            "select", //ORACLE/SQL SERVER
            "with", //ORACLE/SQL SERVER
            "declare" , //ORACLE
            "exec" , //SQL SERVER
            "execute" //SQL SERVER
        };

        /// <summary>
        /// Trims the text, takes everything before the first space, tab, CR or LF, and checks it
        /// against ComandosDeConsulta. "  SELECT a FROM t" gives "SELECT" and passes. "select*from
        /// t" gives "select*from" and fails. A null, empty or one-word query has no separator, so
        /// IndexOfAny returns -1 and the result is false.
        /// </summary>
        private static bool EhConsultaExecutavel(string query)
        {
            var querySemEspacosExternos = query?.Trim() ?? "";

            var indiceDosSeparadores = querySemEspacosExternos.IndexOfAny(SeparadoresDeTermo);
            if (indiceDosSeparadores <= 0)
                return false;

            var comando = querySemEspacosExternos[..indiceDosSeparadores];
            return ComandosDeConsulta.Contains(comando);
        }




        /// <summary>
        /// Returns the descriptor text for dscCod, or "" when the row or its text is null; dtAlter
        /// does not affect the query.
        /// </summary>
        public async Task<string> ObterTextoDescritor(int dscCod, DateTime? dtAlter = null) 
        {

            var dsc = await _context.Dscs
                .AsNoTracking()
                .FirstOrDefaultAsync(d => d.DscCod == dscCod);

                if (dsc == null) return "";

            return dsc.DscTxt ?? "";
        }

        /// <summary>
        /// Runs outside the context's connection and any transaction on it, on a connection opened
        /// and disposed here. Each row becomes a dictionary keyed by column name, so a repeated
        /// column name keeps the last value. DBNull becomes null, and all rows are buffered before
        /// returning.
        /// </summary>
        public async Task<List<Dictionary<string, object>>> ExecutarSqlDinamicoAsync(string sql, params SqlParameter[] parametros)
        {
            using var conn = new SqlConnection(_cs);
            await conn.OpenAsync();

            using var cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            foreach (var p in parametros) cmd.Parameters.Add(p);

            using var reader = await cmd.ExecuteReaderAsync();
            var lista = new List<Dictionary<string, object>>();

            while (await reader.ReadAsync())
            {
                var linha = new Dictionary<string, object>();
                for (int i = 0; i < reader.FieldCount; i++)
                    linha[reader.GetName(i)] = reader.IsDBNull(i) ? null! : reader.GetValue(i);

                lista.Add(linha);
            }

            return lista;
        }

        public async Task<List<Cab>> BuscarCabsPorStrCodETipoAsync(string strCod, string tipoRegistro)
        {
            return await _context.Cabs.AsNoTracking().Where(x => x.CabStrCod == strCod && x.CabTipo == tipoRegistro).ToListAsync();
        }
        /// <summary>
        /// osmAtend is compared with CabTipo and tipo with CabBanda. setorExec.Contains does a
        /// substring test, so setorExec "LAB01" matches a CabStrCod of "LAB" or "01". It returns
        /// string.Empty when nothing matches.
        /// </summary>
        public async Task<string> BuscarCabTextoAsync(string osmAtend, string cabNome, string setorExec, string tipo)
        {
            return await _context.Cabs.AsNoTracking()
                .Where(Cab => Cab.CabTipo == osmAtend && Cab.CabBanda == tipo && Cab.CabNome == cabNome && setorExec.Contains(Cab.CabStrCod))
                .Select(Cab => new { Cab.CabTexto }).FirstOrDefaultAsync() is { } found
                    ? found.CabTexto : string.Empty;
        }

        /// <summary>
        /// Returns the first Rcl with this exact key, or null.
        /// </summary>
        public async Task<Rcl> BuscarRclPorChaveAsync(int? rclPac, string rclTpcod, string rclCod, DateTime? rclDthr)
        {
            return await _context.Rcls.AsNoTracking()
                .FirstOrDefaultAsync(Rcl => Rcl.RclPac == rclPac && Rcl.RclTpcod == rclTpcod && Rcl.RclCod == rclCod && Rcl.RclDthr == rclDthr);
        }

        /// <summary>
        /// The join matches Rcl and Smk on code only, not type, so the first joined row supplies
        /// the Smk fields. The anonymous projection is converted to a tuple in memory, giving null
        /// when no row matches.
        /// </summary>
        public async Task<(int? RclOsm, int? RclHsp, string SmkCabNome, string SmkStr)?> BuscarRclComSmkPorChaveAsync(int? rclPac, string rclTpcod, string rclCod, DateTime? rclDthr)
        {
            var result = await _context.Rcls
                .Join(
                    _context.Smks,
                    Rcl => Rcl.RclCod,
                    smk => smk.SmkCod,
                    (Rcl, smk) => new { Rcl, smk }
                )
                .Where(h =>
                    h.Rcl.RclPac == rclPac &&
                    h.Rcl.RclTpcod == rclTpcod &&
                    h.Rcl.RclCod == rclCod &&
                    h.Rcl.RclDthr == rclDthr
                )
                .Select(h => new
                {
                    h.Rcl.RclOsm,
                    h.Rcl.RclHsp,
                    h.smk.SmkCabNome,
                    h.smk.SmkStr
                })
                .AsNoTracking()
                .FirstOrDefaultAsync();

            return result == null
                ? null
                : (result.RclOsm, result.RclHsp, result.SmkCabNome, result.SmkStr);
        }

        /// <summary>
        /// A null patient or number returns null without querying.
        /// </summary>
        public async Task<(string HspStrCod, string HspLoc)?> BuscarHspPorPacENumAsync(int? hspPac, int? hspNum)
        {
            if (!hspPac.HasValue || !hspNum.HasValue)
                return null;

            var result = await _context.Hsps
                .Where(h => h.HspPac == hspPac.Value && h.HspNum == hspNum.Value)
                .Select(h => new { h.HspStrCod, h.HspLoc })
                .AsNoTracking()
                .FirstOrDefaultAsync();

            return result == null ? null : (result.HspStrCod, result.HspLoc);
        }
        /// <summary>
        /// Returns null when no Smk matches, and also when SmkLd itself is null.
        /// </summary>
        public async Task<string> BuscarSmkLdPorCodETipoAsync(string smkCod, string smkTipo)
        {
            return await _context.Smks.AsNoTracking()
                .Where(x => x.SmkCod == smkCod && x.SmkTipo == smkTipo)
                .Select(x => x.SmkLd)
                .FirstOrDefaultAsync();
        }
        /// <summary>
        /// A missing series or number returns null without a query; otherwise it returns the
        /// OsmAtend of the first matching order, or null.
        /// </summary>
        public async Task<string> BuscarOsmAtendPorSerieENumAsync(short? osmSerie, int? osmNum)
        {
            if (!osmSerie.HasValue || !osmNum.HasValue)
                return null;

            return await _context.Osms
                .Where(p => p.OsmSerie == osmSerie.Value && p.OsmNum == osmNum.Value)
                .AsNoTracking()
                .Select(p => p.OsmAtend)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// The arrays become IN lists in SQL; an empty tipos or setores array makes the count 0.
        /// </summary>
        public async Task<int> ContarCabsPorTiposESetoresAsync(string[] tipos, string[] setores, string cabNome, string banda)
        {
            return await _context.Cabs.AsNoTracking()
                .CountAsync(c => tipos.Contains(c.CabTipo)
                         && c.CabBanda == banda
                         && c.CabNome == cabNome
                         && setores.Contains(c.CabStrCod));
        }
        /// <summary>
        /// Same count with a single type instead of a list.
        /// </summary>
        public async Task<int> ContarCabsPorTipoESetoresAsync(string tipo, string[] setores, string cabNome, string banda)
        {
            return await _context.Cabs.AsNoTracking()
                .CountAsync(c => c.CabTipo == tipo
                             && c.CabBanda == banda
                             && c.CabNome == cabNome
                             && setores.Contains(c.CabStrCod));
        }
        /// <summary>
        /// Same as the method above but without filtering on CabNome.
        /// </summary>
        public async Task<int> ContarCabsPorTipoESetoresSemNomeAsync(string tipo, string[] setores, string banda)
        {
            return await _context.Cabs.AsNoTracking()
                .CountAsync(c => c.CabTipo == tipo
                             && c.CabBanda == banda
                             && setores.Contains(c.CabStrCod));
        }
        /// <summary>
        /// Only three columns are read. A null result means no row, while a found row can still
        /// hold null date or id values.
        /// </summary>
        public async Task<(string cabStrCod, DateTime? cabDthrUltAlter, int? cabPplId)?> BuscarCabPorTipoBandaNomeSetorAsync(string cabTipo, string cabBanda, string cabNome, string cabStrCod)
        {
            var cab = await _context.Cabs.AsNoTracking()
                .Where(c =>
                    c.CabTipo == cabTipo &&
                    c.CabBanda == cabBanda &&
                    c.CabNome == cabNome &&
                    c.CabStrCod == cabStrCod)
                .Select(c => new
                {
                    c.CabStrCod,
                    c.CabDthrUltAlter,
                    c.CabPplId
                })
                .FirstOrDefaultAsync();

            return cab == null
                ? null
                : (cab.CabStrCod, cab.CabDthrUltAlter, cab.CabPplId);
        }

        /// <summary>
        /// Same filter as BuscarCabPorTipoBandaNomeSetorAsync but returns the whole entity, or
        /// null.
        /// </summary>
        public async Task<Cab> BuscarCabPorTipoBandaNomeSetorCompletoAsync(string cabTipo, string cabBanda, string cabNome, string cabStrCod)
        {
            return await _context.Cabs
                .AsNoTracking()
                .FirstOrDefaultAsync(c =>
                    c.CabTipo == cabTipo &&
                    c.CabBanda == cabBanda &&
                    c.CabNome == cabNome &&
                    c.CabStrCod == cabStrCod);
        }

        /// <summary>
        /// Null means either no matching row or a row whose CabPplId is null; callers cannot tell
        /// these apart.
        /// </summary>
        public async Task<int?> BuscarCabPplIdPorTipoBandaNomeSetorAsync(string cabTipo, string cabBanda, string cabNome, string cabStrCod)
        {
            var cab = await _context.Cabs
                .AsNoTracking()
                .FirstOrDefaultAsync(c =>
                    c.CabTipo == cabTipo &&
                    c.CabBanda == cabBanda &&
                    c.CabNome == cabNome &&
                    c.CabStrCod == cabStrCod);

            return cab?.CabPplId;
        }

        /// <summary>
        /// Same filter and result as BuscarCabPorTipoBandaNomeSetorCompletoAsync.
        /// </summary>
        public async Task<Cab> BuscarCabPorTipoBandaNomeSetorSupAsync(string cabTipo, string cabBanda, string cabNome, string cabStrCod)
        {
            return await _context.Cabs
                .AsNoTracking()
                .FirstOrDefaultAsync(c =>
                    c.CabTipo == cabTipo &&
                    c.CabBanda == cabBanda &&
                    c.CabNome == cabNome &&
                    c.CabStrCod == cabStrCod);
        }

        /// <summary>
        /// Same filter and result as BuscarCabPorTipoBandaNomeSetorCompletoAsync.
        /// </summary>
        public async Task<Cab> BuscarCabPorTipoBandaNomeSetorExecAsync(string cabTipo, string cabBanda, string cabNome, string cabStrCod)
        {
            return await _context.Cabs
                .AsNoTracking()
                .FirstOrDefaultAsync(c =>
                    c.CabTipo == cabTipo &&
                    c.CabBanda == cabBanda &&
                    c.CabNome == cabNome &&
                    c.CabStrCod == cabStrCod);
        }

        /// <summary>
        /// Like BuscarCabPorTipoBandaNomeSetorAsync but without a sector filter, so the first Cab
        /// of any sector is returned.
        /// </summary>
        public async Task<(string cabNome, DateTime? cabDthrUltAlter, int? cabPplId)?> BuscarCabPorTipoBandaNomeAsync(
            string cabTipo,
            string cabBanda,
            string cabNome)
        {
            var cab = await _context.Cabs
                .AsNoTracking()
                .Where(c =>
                    c.CabTipo == cabTipo &&
                    c.CabBanda == cabBanda &&
                    c.CabNome == cabNome)
                .Select(c => new
                {
                    c.CabNome,
                    c.CabDthrUltAlter,
                    c.CabPplId
                })
                .FirstOrDefaultAsync();

            return cab == null
                ? null
                : (cab.CabNome, cab.CabDthrUltAlter, cab.CabPplId);
        }

        /// <summary>
        /// Filters by sector instead of name and returns the name of the first match.
        /// </summary>
        public async Task<(string cabNome, DateTime? cabDthrUltAlter, int? cabPplId)?> BuscarCabPorTipoBandaSetorAsync(
            string cabTipo,
            string cabBanda,
            string cabStrCod)
        {
            var cab = await _context.Cabs
                .AsNoTracking()
                .Where(c =>
                    c.CabTipo == cabTipo &&
                    c.CabBanda == cabBanda &&
                    c.CabStrCod == cabStrCod)
                .Select(c => new
                {
                    c.CabNome,
                    c.CabDthrUltAlter,
                    c.CabPplId
                })
                .FirstOrDefaultAsync();

            return cab == null
                ? null
                : (cab.CabNome, cab.CabDthrUltAlter, cab.CabPplId);
        }


        /// <summary>
        /// Joins Smk to Cab by name and keeps only Smk rows of type "S"; the equality on names
        /// inside Where repeats the join key.
        /// </summary>
        public async Task<(string cabTipo, string cabNome, int? pplId)?> BuscarSmkComCabPorCodETipoAsync(string smkCod, string cabTipo, string cabBanda)
        {

            var result = await _context.Smks
                .Join(
                    _context.Cabs,
                    smk => smk.SmkCabNome,
                    cab => cab.CabNome,
                    (smk, cab) => new { smk, cab }
                )
                .Where(joined =>
                    joined.smk.SmkCabNome == joined.cab.CabNome &&
                    joined.cab.CabTipo == cabTipo &&
                    joined.cab.CabBanda == cabBanda &&
                    joined.smk.SmkTipo == "S" &&
                    joined.smk.SmkCod == smkCod)
                .Select(joined => new
                {
                    joined.cab.CabTipo,
                    joined.smk.SmkCabNome,
                    joined.cab.CabPplId
                })
                .AsNoTracking()
                .FirstOrDefaultAsync();

            return result == null
                ? null
                : (result.CabTipo, result.SmkCabNome, result.CabPplId);
        }


        /// <summary>
        /// All three keys must be present, or null is returned without a query.
        /// </summary>
        public async Task<string> BuscarSmmStrPorOsmAsync(short? osmSerie, int? osmNum, int? smmNum)
        {
            if (!osmSerie.HasValue || !osmNum.HasValue || !smmNum.HasValue)
                return null;

            return await _context.Smms
                .AsNoTracking()
                .Where(smm =>
                    smm.SmmOsmSerie == osmSerie.Value &&
                    smm.SmmOsm == osmNum.Value &&
                    smm.SmmNum == smmNum.Value)
                .Select(smm => smm.SmmStr)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Returns SmkStr for the code and type, or null.
        /// </summary>
        public async Task<string> BuscarSmkStrPorCodETipoAsync(string smkCod, string smkTipo)
        {
            return await _context.Smks
                .AsNoTracking()
                .Where(smks => smks.SmkTipo == smkTipo && smks.SmkCod == smkCod)
                .Select(smm => smm.SmkStr)
                .FirstOrDefaultAsync();
        }
        /// <summary>
        /// Returns OsmStr, or null when a key is missing or no order matches.
        /// </summary>
        public async Task<string> BuscarOsmStrPorSerieENumAsync(short? osmSerie, int? osmNum)
        {
            if (!osmSerie.HasValue || !osmNum.HasValue)
                return null;

            return await _context.Osms
                .AsNoTracking()
                .Where(o => o.OsmSerie == osmSerie.Value && o.OsmNum == osmNum.Value)
                .Select(o => o.OsmStr)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Returns the BroTipo of the first Bro row for the order, or null.
        /// </summary>
        public async Task<string> BuscarBroTipoPorOsmAsync(short? osmSerie, int? osmNum)
        {
            if (!osmSerie.HasValue || !osmNum.HasValue)
                return null;

            return await _context.Bros
                .AsNoTracking()
                .Where(b => b.BroOsmSerie == osmSerie.Value && b.BroOsmNum == osmNum.Value)
                .Select(b => b.BroTipo)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Returns LocStr for patient and code, or null.
        /// </summary>
        public async Task<string> BuscarLocStrPorPacECodAsync(int? locPac, string locCod)
        {
            return await _context.Locs
                .AsNoTracking()
                .Where(l => l.LocPac == locPac && l.LocCod == locCod)
                .Select(l => l.LocStr)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// The cast to int? lets MaxAsync return null on an empty set instead of throwing, and null
        /// becomes 0. With RetNum values 1, 2 and 5 the result is 5; with none it is 0.
        /// </summary>
        public async Task<int> BuscarMaxRetNumPorRclAsync(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr)
        {
            var retNum = await _context.RclRets
                .AsNoTracking()
                .Where(r => r.RetRclPac == rclPac && r.RetRclTpcod == rclTpcod && r.RetRclCod == rclCod && r.RetRclDthr == rclDthr)
                .MaxAsync(r => (int?)r.RetNum);

            return retNum ?? 0;
        }

        /// <summary>
        /// Returns CabRte for the type and return number, or null.
        /// </summary>
        public async Task<string> BuscarRetCabPorTipoERetNumAsync(string cabTipo, int retNum)
        {
            return await _context.RetCabs
                .AsNoTracking()
                .Where(r => r.CabTipo == cabTipo && r.CabRetNum == retNum)
                .Select(r => r.CabRte)
                .FirstOrDefaultAsync();
        }

        public async Task<string> BuscarCabTextoPorTipoStrCodBandaNomeAsync(
            string cabTipo,
            string cabStrCod,
            string cabBanda,
            string cabNome)
        {
            // Both a missing row and a null text become "".
            var texto = await _context.Cabs
                .AsNoTracking()
                .Where(c =>
                    c.CabTipo == cabTipo &&
                    c.CabStrCod == cabStrCod &&
                    c.CabBanda == cabBanda &&
                    c.CabNome == cabNome)
                .Select(c => c.CabTexto)
                .FirstOrDefaultAsync();

            return texto ?? "";
        }

        public async Task<string> BuscarCabTipoPorNomeSetorBandaAsync(
            string cabNome,
            string cabStrCod,
            string cabBanda)
        {
            // Returns the type of the first Cab with this name, sector and band, or null.
            return await _context.Cabs
                .AsNoTracking()
                .Where(c =>
                    c.CabStrCod == cabStrCod &&
                    c.CabBanda == cabBanda &&
                    c.CabNome == cabNome)
                .Select(c => c.CabTipo)
                .FirstOrDefaultAsync();
        }
        public async Task<List<(int dscCod, short atrNum, string atrTipo, string atrForm, string atrRot, string atrFormtab)>>
       BuscarAtributosPorSmkCodETipoAsync(string smkCod, string smkTipo)
        {
            // Sorted by AtrNum in SQL; AtrDsc fills dscCod. The anonymous type is used because C#
            // expression trees cannot contain tuple literals, so the tuples are built in memory
            // below.
            var lista = await _context.Atrs
                .AsNoTracking()
                .Where(a => a.AtrTipo == smkTipo && a.AtrCod == smkCod)
                .OrderBy(a => a.AtrNum)
                .Select(a => new 
                {
                    a.AtrDsc,
                    a.AtrNum,
                    a.AtrTipo,
                    a.AtrForm,
                    a.AtrRot,
                    a.AtrFormtab
                })
                .ToListAsync();

            return lista
                .Select(x => (
                    x.AtrDsc,
                    x.AtrNum,
                    x.AtrTipo,
                    x.AtrForm,
                    x.AtrRot,
                    x.AtrFormtab
                ))
                .ToList();
        }

        /// <summary>
        /// Names are trimmed in the query, so padded values come back without surrounding spaces
        /// and duplicates are kept.
        /// </summary>
        public async Task<List<string>> BuscarNomeTemplateCabsPorStrCodETipoAsync(string strCod, string tipoRegistro, string cabBanda)
        {
            return await _context.Cabs.AsNoTracking().Where(x => x.CabStrCod == strCod && x.CabTipo == tipoRegistro && x.CabBanda == cabBanda).Select(x => x.CabNome.Trim())
                .ToListAsync();
        }

    }
}
