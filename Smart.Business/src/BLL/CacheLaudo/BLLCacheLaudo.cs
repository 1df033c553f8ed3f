/*
 * Fetches the stored report text for a service order, either for one exam item or for the whole
 * order. It first loads the order's Rcl rows, then uses the cache series and number on the first
 * row to find a CacheLaudoItens or CacheLaudos row through the context. When that row's text is
 * empty, ObterCacheEmBancoAux reads the INI key BD_IMG_CAX to pick a cax row. It connects to the
 * database that row describes and reads the same text with Dapper. ItemLaudo returns (row found,
 * has text, text), and LaudoOs returns (success, message, text).
 */
using System.Security.Cryptography;
using Dapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.IdentityModel.Tokens;
using Smart.Database;
using Smart.Database.Context;
using System.Data;
using Smart.Database.Models;
using System.Data.SqlClient;
using Smart.Business.BLL.RegistroClinico;

namespace Smart.Business.BLL.CacheLaudo
{
    public class BLLCacheLaudo
    {
        /// <summary>
        /// Both lookups query this context, and the fallback also takes its database type and
        /// connection string from it.
        /// </summary>
        public SmartDbContextCacheLaudo _cacheLaudoContext;

        public BLLCacheLaudo(SmartDbContextCacheLaudo cacheLaudoContext)
        {
            _cacheLaudoContext = cacheLaudoContext;
        }

        /// <summary>
        /// The first flag is true only when a cache item row exists. The second flag is true only
        /// when non-empty text came from that row or from the fallback database.
        /// </summary>
        public (bool, bool, string) ItemLaudo(int osSerie, int osNumero, int osItem)
        {
            string textolaudo = "";

            // A non-zero osItem narrows the rows to those whose RclSmm equals it. For example,
            // osItem 3 keeps only rows with RclSmm 3.
            List<Rcl> rcl = getCacheLaudoSerieNum(osSerie, osNumero, osItem);

            if (!rcl.Any())
            {
                return (false, false, "");
            }

            // Only the first Rcl's cache series and number are used. osItem is matched against
            // CacheLaudoItensRclSmm, so osItem 0 looks for items stored with 0.
            List<CacheLaudoItem> cacheLaudoItens = _cacheLaudoContext.CacheLaudosItens.Where(x => x.CacheLaudoSerie == rcl[0].RclCacheLaudoSerie
                                                                                                            && x.CacheLaudoNumero == rcl[0].RclCacheLaudoNumero
                                                                                                            && x.CacheLaudoItensRclSmm == osItem).ToList();

            if (cacheLaudoItens.Count > 0)
            {
                textolaudo = cacheLaudoItens[0].CacheLaudoItensTexto;

                #region Resgatar Cache do Banco

                // A row with empty text is not treated as missing, because the text may live in
                // the auxiliary database.
                if (textolaudo.IsNullOrEmpty())
                {
                    
                    // Passing osItem here makes the fallback query cache_laudo_itens when it is
                    // above zero. With osItem 0 it reads the whole-report table cache_laudo
                    // instead.
                    textolaudo = ObterCacheEmBancoAux(rcl[0].RclCacheLaudoSerie.Value, rcl[0].RclCacheLaudoNumero.Value, osItem);

                    if (textolaudo.IsNullOrEmpty())
                    {
                        // (true, false, "") means the item row exists but no text was found in
                        // either place.
                        return (true, false, "");
                    }
                }

                #endregion

                if (textolaudo.IsNullOrEmpty())
                {
                    return (true, false, "");
                }
                return (true, true, textolaudo);
            }
            return (false, false, "");

        }

        /// <summary>
        /// On success the message is empty. On failure the text is empty and the message says why.
        /// </summary>
        public (bool, string, string) LaudoOs(int osSerie, int osNumero)
        {
            List<Rcl> rcl = getCacheLaudoSerieNum(osSerie, osNumero);

            if (!rcl.Any())
            {
                return (false, "Nenhum registro encontrado para a Ordem de Serviço especificada", "");
            }

            // Every exam row of the order needs a non-null, non-zero cache series before the
            // report counts as released. Because rcl[0] is part of this check, its series is set
            // when .Value is read below.
            if (rcl.Any(x => x.RclCacheLaudoSerie is null or 0))
            {
                return (false, "A Ordem de Serviço especificada contém exames ainda não Liberados.", "");
            }

            List<Smart.Database.Models.CacheLaudo> cacheLaudo = _cacheLaudoContext.CacheLaudos.Where(x => x.CacheLaudoSerie == rcl[0].RclCacheLaudoSerie
                                                                                        && x.CacheLaudoNumero == rcl[0].RclCacheLaudoNumero).ToList();

            if (cacheLaudo.Count > 0)
            {
                string texto = cacheLaudo[0].CacheLaudoTexto;
                #region Resgatar Cache do Banco

                if (texto.IsNullOrEmpty())
                {
                    
                    // Item 0 selects the report-level query in the fallback.
                    texto = ObterCacheEmBancoAux(rcl[0].RclCacheLaudoSerie.Value, rcl[0].RclCacheLaudoNumero.Value, 0);

                    if (texto.IsNullOrEmpty())
                    {
                        return (false, "O campo cache_laudo_texto está vazio", "");
                    }
                }

                #endregion

                return (true, "", texto);
            }

            return (false, "Nenhum registro encontrado para a Ordem de Serviço especificada", "");
        }

        /// <summary>
        /// Returns "" when INI has no BD_IMG_CAX value. Otherwise it returns the first value the
        /// query finds, which is null when no row matches.
        /// </summary>
        public string ObterCacheEmBancoAux(int cacheSerie, int cacheNumero, int item)
        {
            string texto = "";

            using DatabaseSmart databaseSmart = new();

            string sql = "select ini_valor from INI where ini_cod = 'BD_IMG_CAX'";

            // The configuration rows are read through the main connection, not the auxiliary one.
            var config = DatabaseSmart.QueryDynamic<dynamic>(_cacheLaudoContext._tipoBanco, _cacheLaudoContext._connectionString, sql, null).FirstOrDefault();

            var caxId = config?.ini_valor;

            if (caxId == null)
                return "";

            sql = "select cax_id, cax_dbms, cax_servername, cax_bd_name, cax_bd_usr, cax_bd_pwd, cax_dbparm, cax_emp_cod, cax_titulo, cax_obs from cax where cax_id = :cax_id";
            DynamicParameters dp = new DynamicParameters();
            dp.Add("cax_id", caxId);

            // This cax row supplies the database name, server, user and password for the auxiliary
            // connection.
            var oda = DatabaseSmart.QueryDynamic<CaxMap>(_cacheLaudoContext._tipoBanco, _cacheLaudoContext._connectionString, sql, dp).FirstOrDefault();

            // Definição das propriedades da conexão com o banco
            databaseSmart._conexaoClientes.Banco = oda.cax_bd_name;
            databaseSmart._conexaoClientes.Servidor = oda.cax_servername;
            databaseSmart._conexaoClientes.Usuario = oda.cax_bd_usr;
            databaseSmart._conexaoClientes.Pwd = oda.cax_bd_pwd;
            databaseSmart._conexaoClientes.Tipobanco = _cacheLaudoContext._tipoBanco;

            databaseSmart._conexaoClientes.MontarConnectionString(oda);

            dp = new DynamicParameters();

            // Series and number are bound as strings, not integers.
            dp.Add("serie", cacheSerie.ToString());
            dp.Add("numero", cacheNumero.ToString());

            // Any item of zero or below chooses the whole-report table instead of the items table.
            if (item > 0)
            {
                sql = "select cache_laudo_itens_texto from cache_laudo_itens where cache_laudo_serie = @serie and cache_laudo_numero = @numero and cache_laudo_itens_rcl_smm = @item";
                dp.Add("item", item.ToString());
            }
            else
            {
                sql = "select cache_laudo_texto from cache_laudo where cache_laudo_serie = @serie and cache_laudo_numero = @numero";
            }

            // cria uma conexão com base no banco configurado
            using (SqlConnection connection = new SqlConnection(databaseSmart._conexaoClientes.ConnectioString))
            {
                connection.Open();
                texto = connection.Query<string>(sql, dp).FirstOrDefault();
            }

            return texto;
        }

        /// <summary>
        /// All rows of the order are loaded first. The item filter then runs in memory, and an
        /// osItem of 0 keeps every row.
        /// </summary>
        public List<Rcl> getCacheLaudoSerieNum(int osSerie, int osNumero, int osItem = 0)
        {
            List<Rcl> rcl = _cacheLaudoContext.Rcls.Where(x => x.RclOsmSerie == osSerie && x.RclOsm == osNumero).ToList();

            if (osItem > 0 && rcl.Count > 0)
            {
                rcl = rcl.Where(x => x.RclSmm == osItem).ToList();
            }

            return rcl;
        }

    }
}
