/*
 * Resolves a unit's database connection data from the unidades table by unit id and environment.
 * Each result is kept in memory for ten minutes, so repeated calls skip the query.
 */
using Dapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Smart.Database;
using Smart.Database.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Smart.Business.Service
{
    public class ConexaoCliente
    {
        private readonly IMemoryCache _cache;
        private readonly DatabaseConexaoCliente _databaseConexaoCliente;

        public ConexaoCliente(IMemoryCache cache, DatabaseConexaoCliente databaseConexaoCliente)
        {
            _cache = cache;
            _databaseConexaoCliente = databaseConexaoCliente;
        }

        public Unidade ObterDadosClienteUsandoUnidade(string unidade, string ambiente)
        {
            // Units with the same id in different environments get separate entries. For example,
            // unidade "01" with ambiente "P" gives the key "unidade:01:P".
            string cacheKey = "unidade:" + unidade + ":" + ambiente;

            if (_cache.TryGetValue(cacheKey, out Unidade unidadeObter))
            {
                return unidadeObter;
            }

            string sql = "select clienteid, id, nome, pixeonid, cnpj, servidor, banco, usuario, pwd, tipobanco, ambiente, ativo, versaooracle \r\n" +
                          "                      from unidades \r\n" +
                          "                      where id = :unidade and ambiente = :amb and ativo = 'A'";

            DynamicParameters param = new();
            param.Add("unidade", unidade);
            param.Add("amb", ambiente);

            List<Unidade>? resultados = _databaseConexaoCliente.ConsultarDadosConexaoCliente<Unidade>(sql, param);

            if (resultados == null)
            {
                throw new Exception("Sem dados.");
            }

            // A unit id that appears more than once for an environment is an error, not a
            // first-match pick.
            if (resultados.Count > 1)
            {
                throw new Exception("Unidade em duplicidade.");
            }

            unidadeObter = resultados.FirstOrDefault();
            // The connection string is built before caching, so instances served from the cache
            // already carry it.
            unidadeObter.MontarConnectionString();
            #region  Caching para 10 minutos

            // The expiration is absolute, ten minutes after insertion. Changes to the unidades
            // table are not seen for a cached key until then.
            _cache.Set(cacheKey, unidadeObter, TimeSpan.FromMinutes(10));

            #endregion
            return unidadeObter;
        }
    }
}
