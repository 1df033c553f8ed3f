using Dapper;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using Microsoft.EntityFrameworkCore;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class IniRepository : IIniRepository
    {
        private readonly SmartDbContext _context;
        private readonly IUnitOfWork _unitOfWork;
        private readonly IRequestContext _requestContext;

        public IniRepository(
            SmartDbContext context,
            IUnitOfWork unitOfWork, 
            IRequestContext requestContext)
        {
            _context = context;
            _unitOfWork = unitOfWork;
            _requestContext = requestContext;
        }

        /// <summary>
        /// Commita os dados removendo do contexto da requisição atual
        /// </summary>
        /// <returns></returns>
        public async Task Commit()
        {
            // All Add, Update and Remove methods in this repository only stage changes, so callers
            // must call this to persist them together.
            await _unitOfWork.CommitAsync();
        }

        /// <summary>
        /// Altera um IniHost
        /// </summary>
        /// <param name="iniHost"></param>
        /// <returns></returns>
        public async Task Update(IniHost iniHost)
        {
            // Only marks the entity as modified in the context; nothing is written until Commit
            // runs.
            _context.IniHosts.Update(iniHost);
        }


        /// <summary>
        /// Adiciona um IniHost
        /// </summary>
        /// <param name="iniHost"></param>
        /// <returns></returns>
        public async Task AddAsync(IniHost iniHost)
        {
            // Staged in the context only; persisted by Commit through the shared unit of work.
            await _context.IniHosts.AddAsync(iniHost);
        }


        /// <summary>
        /// Método para obter o valor de um Ini
        /// </summary>
        /// <param name="iniIngCod">Sessão - Exemplo: setup_network...</param>
        /// <param name="iniCod">Parametro "EMAIL_HOST "</param>
        /// <param name="valorDefault">Valor default caso não encontre o parametro</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="SmartWarningException"></exception>
        public async Task<string?> GetIni(string iniIngCod, string iniCod, string? valorDefault)
        {
            if (_context == null)
            {
                throw new ArgumentNullException(nameof(_context));
            }

            if (string.IsNullOrEmpty(iniIngCod))
            {
                throw new SmartWarningException("Sessão não informada.");
            }

            if (string.IsNullOrEmpty(iniCod))
            {
                throw new SmartWarningException("Parametro não informado.");
            }

            // Host comes from the current request's claims; when the request context, its claims
            // or the host is missing, GetObjIniHost returns null and the lookup falls through to
            // the shared Ini table.
            var iniHost = await GetObjIniHost(iniIngCod, iniCod, _requestContext?.ClaimSmart?.Host);

            // A per-host row whose value is null or empty does not win; the global Ini value is
            // used instead, so blanking a host override restores the shared setting.
            if (!string.IsNullOrEmpty(iniHost?.IniValor))
            {
                return iniHost.IniValor;
            }

            var ini = await _context.Inis.FirstOrDefaultAsync(i => i.IniIngCod == iniIngCod && i.IniCod == iniCod);

            // A global Ini row that exists always wins over valorDefault, even when its own value
            // is null or empty.
            if (ini != null)
            {
                return ini.IniValor;
            }

            return valorDefault;
        }

        /// <summary>
        /// Método para obter o valor de um Ini
        /// </summary>
        /// <param name="iniIngCod">Sessão - Exemplo: setup_network...</param>
        /// <param name="iniCod">Parametro "EMAIL_HOST "</param>
        /// <returns></returns>
        public async Task<string?> GetIni(string iniIngCod, string iniCod)
        {
            // Passes an empty string as the default, so a missing setting yields "" from this
            // overload.
            return await this.GetIni(iniIngCod, iniCod, "");
        }

        /// <summary>
        /// Método para obter o valor de um Ini da tabela IniHost, caso o valor seja vazio, deve busca na tabela Ini
        /// </summary>
        /// <param name="iniIngCod">Sessão - Exemplo: setup_network...</param>
        /// <param name="iniCod">Parametro "EMAIL_HOST "</param>
        /// <param name="host">Parametro com o host "nomedoservidor / ec2amaz.dominio - https://docs.microsoft.com/pt-br/dotnet/api/system.web.httpcontext.request </param>
        /// <param name="valorDefault">Valor a se retornar caso o parametro não seja encontrado</param>
        /// <returns>Valor do ini na tabela ini ou ini_host, ou valorDefault caso vazio</returns>
        public async Task<string?> GetIniPorHost(string iniIngCod, string iniCod, string? host, string? valorDefault)
        {
            // Quando é diferente devemos procurar o ini pelo host
            var iniHost = await GetObjIniHost(iniIngCod, iniCod, host);

            // Same precedence as GetIni: only a non-empty host value overrides the global Ini row.
            if ((iniHost != null) && (!string.IsNullOrEmpty(iniHost.IniValor)))
            {
                return iniHost.IniValor;
            }
            else
            {
                // Devemos buscar na mesma, para manter a compatibilidade com o getpar
                var ini = await GetObjIni(iniIngCod, iniCod);

                // valorDefault is returned only when no Ini row exists; an existing row with an
                // empty value returns that empty value.
                return (ini != null) ? ini.IniValor : valorDefault;
            }
        }

        /// <summary>
        /// Retorna o ini pela chave e sequencial
        /// </summary>
        /// <param name="iniIngCod">String com o codigo da Ingrediente - setup_FORM...</param>
        /// <param name="iniCod">String com o codigo da parametro</param>
        /// <returns>Objeto</returns>
        public async Task<Ini?> GetObjIni(string iniIngCod, string iniCod)
        {
            return await _context.Inis.FirstOrDefaultAsync(i => i.IniIngCod == iniIngCod && i.IniCod == iniCod);
        }

        /// <summary>
        /// Retorna o objeto IniHost do host informado, ou null caso o host não seja informado ou não encontrado
        /// </summary>
        /// <param name="iniIngCod">String com o codigo da Ingrediente - setup_FORM...</param>
        /// <param name="iniCod">String com o codigo da parametro</param>
        /// <param name="host">String com o host //url.com / 127.0.0.1 / machine</param>
        /// <returns>Objeto</returns>
        public async Task<IniHost?> GetObjIniHost(string iniIngCod, string iniCod, string? host)
        {
            // Null, empty or whitespace host means no per-host override is looked up at all.
            if (string.IsNullOrWhiteSpace(host)) return null;

            // Both sides are trimmed and upper-cased so " srv01 " matches a stored "SRV01 ".
            var hostNormalizado = host.Trim().ToUpper();

            // Applying Trim/ToUpper to the column inside the query makes the comparison run in the
            // database for every row of the section and key.
            var result = _context.IniHosts.AsNoTracking()
                             .Where(i => (i.IniIngCod == iniIngCod) && (i.IniCod == iniCod) && (i.IniHostHost.Trim().ToUpper() == hostNormalizado));

            return await result.FirstOrDefaultAsync();
        }

        public async Task<Ini?> BuscarIniPorChaveAsync(string iniCod, string iniIngCod)
        {
            // Parameter order here is (iniCod, iniIngCod), the reverse of GetObjIni; callers must
            // not swap them.
            return await _context.Inis
                .FirstOrDefaultAsync(x => x.IniCod == iniCod && x.IniIngCod == iniIngCod);
        }

        public async Task AdicionarIniAsync(Ini ini)
        {
            await _context.Inis.AddAsync(ini);
            // NÃO usar SaveChanges aqui!
        }

        public async Task AtualizarIniAsync(Ini ini)
        {
            _context.Inis.Update(ini);
            // NÃO usar SaveChanges aqui!
            await Task.CompletedTask;
        }


        public async Task<List<(Str str, StrVal strVal)>> BuscarStrsComStrValAsync(string strCod)
        {
            // Left join keeps every Str even without a StrVal, in which case the strVal element of
            // the tuple is null.
            var query = from str in _context.Strs.AsNoTracking()
                        join strVal in _context.StrVals.AsNoTracking() on str.StrCod equals strVal.StrCod into strValsGroup
                        from strVal in strValsGroup.DefaultIfEmpty()
                        select new
                        {
                            str,
                            strVal
                        };

            // aplica filtro aqui quando existir strCod
            if (!string.IsNullOrEmpty(strCod))
                query = query.Where(x => x.str.StrCod == strCod);

            // Without a strCod every Str is loaded; a Str with several StrVal rows appears once
            // per StrVal.
            var resultado = await query.ToListAsync();

            return resultado.Select(x => (x.str, x.strVal)).ToList();
        }

        public async Task<StrVal?> BuscarStrValPorCodAsync(string strCod)
        {
            // Tracked query, so the returned entity can be changed and saved by
            // AtualizarStrValAsync plus Commit.
            return await _context.StrVals.FirstOrDefaultAsync(x => x.StrCod == strCod);
        }

        public async Task AdicionarStrValAsync(StrVal strVal)
        {
            await _context.StrVals.AddAsync(strVal);
        }
        public async Task AtualizarStrValAsync(StrVal strVal)
        {
            _context.StrVals.Update(strVal);
            await Task.CompletedTask;
        }

        public async Task<List<object>> BuscarAtalhosMenuAsync(string grpCod)
        {
            var sql = """
                            SELECT
                                grp.grp_cod as GrpCod,
                                grp.grp_descr as GrpDescr,
                                smk.smk_cod as SmkCod,
                                smk.smk_tipo as SmkTipo,
                                smk.smk_rot as SmkRot
                            FROM atl_grp_smk AS atl
                            INNER JOIN smk ON
                                atl.smk_cod = smk.smk_cod AND
                                atl.smk_tipo = smk.smk_tipo
                            INNER JOIN grp ON
                                atl.grp_cod = grp.grp_cod
                            WHERE grp.grp_cod = @grpCodParam
                        """;

            // Criar os parâmetros
            var parametros = new DynamicParameters();
            // The group code is bound as a parameter rather than concatenated into the SQL text.
            parametros.Add("@grpCodParam", grpCod);

            // Obter a conexão do DbContext
            var connection = _context.Database.GetDbConnection();

            // Certificar que a conexão está aberta
            if (connection.State == System.Data.ConnectionState.Closed)
            {
                // The connection belongs to the DbContext; it is opened here only if closed and is
                // left for the context to dispose.
                await connection.OpenAsync();
            }

            // Executar a consulta SQL com Dapper
            var resultado = await connection.QueryAsync<object>(sql, parametros);

            // Rows come back as dynamic objects whose property names are the SQL column aliases
            // (GrpCod, SmkCod, ...).
            return resultado.ToList();
        }

        public async Task<Usr> BuscarUsrPorLoginAsync(string login)
        {
            // Returns null when no user has this login, despite the non-nullable return type; the
            // entity is not tracked.
            return await _context.Usrs.AsNoTracking().FirstOrDefaultAsync(u => u.UsrLogin == login);
        }

        public async Task<List<AtlGrpSmk>> BuscarAtlGrpSmkPorGrpCodAsync(string grpCod)
        {
            // Tracked on purpose so the list can be passed to RemoverAtlGrpSmkRangeAsync for
            // deletion.
            return await _context.AtlGrpSmks.Where(a => a.GrpCod == grpCod).ToListAsync();
        }

        public async Task RemoverAtlGrpSmkRangeAsync(List<AtlGrpSmk> atls)
        {
            // Deletion happens only on Commit; an empty list changes nothing.
            _context.AtlGrpSmks.RemoveRange(atls);
            await Task.CompletedTask;
        }

        public async Task AdicionarAtlGrpSmkAsync(AtlGrpSmk atl)
        {
            await _context.AtlGrpSmks.AddAsync(atl);
        }
    }
}
