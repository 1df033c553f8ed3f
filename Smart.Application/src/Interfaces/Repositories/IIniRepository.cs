/*
 * Declares the async contract for Ini settings keyed by iniIngCod and iniCod, and for IniHost
 * settings that add a host. It also covers reads and writes of Str/StrVal, AtlGrpSmk and Usr rows.
 * Commit is a separate member from Update and AddAsync.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories
{
    public interface IIniRepository
    {
        Task<IniHost?> GetObjIniHost(string iniIngCod, string iniCod, string host);
        Task<Ini?> GetObjIni(string iniIngCod, string iniCod);
        /// <summary>
        /// Overload of GetIni that takes a valorDefault, while the next overload omits it.
        /// </summary>
        Task<string?> GetIni(string iniIngCod, string iniCod, string valorDefault);
        Task<string?> GetIni(string iniIngCod, string iniCod);
        /// <summary>
        /// valorDefault is declared as a non-nullable string but defaults to null.
        /// </summary>
        Task<string?> GetIniPorHost(string iniIngCod, string iniCod, string host, string valorDefault = null);
        Task Commit();
        Task Update(IniHost iniHost);
        Task AddAsync(IniHost iniHost);
        /// <summary>
        /// The parameter order is iniCod then iniIngCod, the reverse of GetObjIni, so positional
        /// arguments must be swapped accordingly.
        /// </summary>
        Task<Ini?> BuscarIniPorChaveAsync(string iniCod, string iniIngCod);
        Task AdicionarIniAsync(Ini ini);
        Task AtualizarIniAsync(Ini ini);
        Task<List<(Str str, StrVal strVal)>> BuscarStrsComStrValAsync(string? strCod);
        Task<StrVal?> BuscarStrValPorCodAsync(string strCod);
        Task AdicionarStrValAsync(StrVal strVal);
        Task AtualizarStrValAsync(StrVal strVal);
        /// <summary>
        /// Returns List&lt;object&gt;, so callers must cast each element to use it.
        /// </summary>
        Task<List<object>> BuscarAtalhosMenuAsync(string grpCod);
        Task<Usr?> BuscarUsrPorLoginAsync(string login);
        Task<List<AtlGrpSmk>> BuscarAtlGrpSmkPorGrpCodAsync(string grpCod);
        Task RemoverAtlGrpSmkRangeAsync(List<AtlGrpSmk> atls);
        Task AdicionarAtlGrpSmkAsync(AtlGrpSmk atl);
    }
}
