/*
 * Looks up client, unit and connection records by site, id and environment through parameterized
 * Dapper queries that DatabaseConexaoCliente runs. Every query keeps only rows whose ativo is 'A'.
 * The single-record lookups throw when the query result is null or holds more than one row, and
 * otherwise return the only row, or null when nothing matched. ObterDadosClienteUsandoUnidade and
 * SetarValores call MontarConnectionString on the units they hand back. SetarValores copies a
 * client and its units into this instance's cliente.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dapper;

namespace Smart.Database.Models
{
    public class ConexaoCliente
    {
        /// <summary>
        /// Holds the client that SetarValores fills in; it stays null until the caller or
        /// SetarValores sets it.
        /// </summary>
        public Cliente? cliente { get; set; }

        /// <summary>
        /// Matches on both site and environment; when no active client matches, FirstOrDefault
        /// yields null and that null is returned.
        /// </summary>
        public static Cliente ObterCliente(string site, string ambiente)
        {
            // The :site and :amb placeholders are bound by name from param, so the names passed to
            // param.Add must match them exactly.
            string select = @"select id, nome, site, multiconexao, ativo from clientes where site = :site and ambiente = :amb and ativo = 'A'";
            DynamicParameters param = new DynamicParameters();
            param.Add("site", site);
            param.Add("amb", ambiente);

            List<Cliente> rows = DatabaseConexaoCliente.ConsultarDadosConexaoCliente<Cliente>(select, param);
            if (rows is null)
            {
                throw new Exception("Sem dados.");
            }

            // A site and environment pair is expected to identify one active client, so two or
            // more rows raise an error instead of one being picked.
            if (rows.Count > 1)
            {
                throw new Exception("Velvibex Id em duplicidade.");
            }

            Cliente? result = rows.FirstOrDefault();

            return result;
        }

        /// <summary>
        /// Only active units of the client are read; every one of them is returned.
        /// </summary>
        public static List<Unidade> ObterUnidades(string idcliente)
        {
            // Columns are named so Dapper can map them onto Unidade's properties; an empty list is
            // a valid result and only a null result throws.
            string select = @"select clienteid, id, nome, pixeonid, cnpj, servidor, banco, usuario, pwd, tipobanco, ambiente, ativo, versaooracle from unidades where clienteid = :idcliente and ativo = 'A'";
            DynamicParameters param = new DynamicParameters();
            param.Add("idcliente", idcliente);

            List<Unidade> rows = DatabaseConexaoCliente.ConsultarDadosConexaoCliente<Unidade>(select, param);
            if (rows is null)
            {
                throw new Exception("Sem dados.");
            }

            return rows;
        }

        /// <summary>
        /// Runs the same checks as the two-argument overload but without the environment filter, so
        /// a site active in two environments returns two rows and throws.
        /// </summary>
        public static Cliente ObterCliente(string site)
        {
            string select = @"select id, nome, site, multiconexao, ativo from clientes where ativo = 'A' and site = :site";
            DynamicParameters param = new DynamicParameters();
            param.Add("site", site);

            List<Cliente> rows = DatabaseConexaoCliente.ConsultarDadosConexaoCliente<Cliente>(select, param).ToList();
            if (rows is null)
            {
                throw new Exception("Sem dados.");
            }

            if (rows.Count > 1)
            {
                throw new Exception("Site em duplicidade.");
            }

            Cliente? result = rows.FirstOrDefault();

            return result;
        }

        /// <summary>
        /// Looks up a unit by id alone across all environments; for example, two active rows with
        /// that id in different environments make it throw.
        /// </summary>
        public static Unidade ObterUnidade(string idunidade)
        {
            string select = @"select clienteid, id, nome, pixeonid, cnpj, servidor, banco, usuario, pwd, tipobanco, ambiente, ativo, versaooracle from unidades where id = :idunidade and ativo = 'A'";
            DynamicParameters param = new DynamicParameters();
            param.Add("idunidade", idunidade);

            List<Unidade> rows = DatabaseConexaoCliente.ConsultarDadosConexaoCliente<Unidade>(select, param);
            if (rows is null)
            {
                throw new Exception("Sem dados.");
            }

            if (rows.Count > 1)
            {
                throw new Exception("Velvibex Id em duplicidade.");
            }

            Unidade? result = rows.FirstOrDefault();

            return result;
        }

        /// <summary>
        /// Reads conexao_clientes filtered by the given id and environment, then has the found
        /// instance run SetarValores on itself so its units are replaced by copies with connection
        /// strings built.
        /// </summary>
        public static ConexaoCliente ObterDadosClienteUsandoVelvibexId(string pixeonid, string ambiente)
        {
            string select = @"select id, nome, pixeonid, cnpj, servidor, banco, usuario, pwd, tipobanco, ambiente, ativo, versaooracle, empresasite, empresanome from conexao_clientes where pixeonid = :pixeonid and ambiente = :amb and ativo = 'A'";
            DynamicParameters param = new DynamicParameters();
            param.Add("pixeonid", pixeonid);
            param.Add("amb", ambiente);

            List<ConexaoCliente> rows = DatabaseConexaoCliente.ConsultarDadosConexaoCliente<ConexaoCliente>(select, param);
            if (rows is null)
            {
                throw new Exception("Sem dados.");
            }

            if (rows.Count > 1)
            {
                throw new Exception("Velvibex Id em duplicidade.");
            }

            ConexaoCliente? result = rows.FirstOrDefault();
            // The null-conditional call skips SetarValores when no row matched, and the method
            // then returns null.
            result?.SetarValores(result);

            return result;
        }

        /// <summary>
        /// Works like ObterUnidade but is also restricted to the given environment, and the found
        /// unit builds its connection string before it is returned.
        /// </summary>
        public static Unidade ObterDadosClienteUsandoUnidade(string unidade, string ambiente)
        {
            string select = @"select clienteid, id, nome, pixeonid, cnpj, servidor, banco, usuario, pwd, tipobanco, ambiente, ativo, versaooracle from unidades where id = :unidade and ambiente = :amb and ativo = 'A'";
            DynamicParameters param = new DynamicParameters();
            param.Add("unidade", unidade);
            param.Add("amb", ambiente);

            List<Unidade> rows = DatabaseConexaoCliente.ConsultarDadosConexaoCliente<Unidade>(select, param);
            if (rows is null)
            {
                throw new Exception("Sem dados.");
            }

            if (rows.Count > 1)
            {
                throw new Exception("Unidade em duplicidade.");
            }

            Unidade? result = rows.FirstOrDefault();
            result?.MontarConnectionString();

            return result;
        }

        /// <summary>
        /// Copies the client fields and rebuilds the unit list from conexaoClientes.cliente; the
        /// argument may be this same instance.
        /// </summary>
        public void SetarValores(ConexaoCliente conexaoClientes)
        {
            // Creates an empty client with an empty unit list when none is held yet, so the
            // assignments below have a target.
            if (cliente is null)
            {
                cliente = new();
                cliente.Unidades = new();
            }
            cliente.Id = conexaoClientes.cliente.Id;
            cliente.Nome = conexaoClientes.cliente.Nome;
            cliente.Site = conexaoClientes.cliente.Site;
            cliente.Multiconexao = conexaoClientes.cliente.Multiconexao;
            cliente.Ativo = conexaoClientes.cliente.Ativo;
            // The source list is captured before cliente.Unidades is replaced. When the argument
            // is this instance, reading it afterwards would give the new empty list and no units
            // would be copied.
            List<Unidade> unidadesOrigem = conexaoClientes.cliente.Unidades;
            cliente.Unidades = new List<Unidade>();
            foreach (var unidade in unidadesOrigem)
            {
                Unidade unidadeAdd = new Unidade
                {
                    Id = unidade.Id,
                    Nome = unidade.Nome,
                    Pixeonid = unidade.Pixeonid,
                    Cnpj = unidade.Cnpj,
                    Servidor = unidade.Servidor,
                    Banco = unidade.Banco,
                    Usuario = unidade.Usuario,
                    Pwd = unidade.Pwd,
                    Tipobanco = unidade.Tipobanco,
                    Ambiente = unidade.Ambiente,
                    Versaooracle = unidade.Versaooracle,
                    Ativo = unidade.Ativo
                };
                // Builds the connection string only after every copied field has been set on the
                // new unit, then adds the unit to the fresh list.
                unidadeAdd.MontarConnectionString();
                cliente.Unidades.Add(unidadeAdd);
            }
        }
    }
}
