using System.Data;
using System.Dynamic;
using Dapper;
using Oracle.ManagedDataAccess.Client;

namespace Smart.Infrastructure
{
    /// <summary>
    /// Runs a command on one of the named databases, which are Oracle as their packages are.
    /// </summary>
    public static class Conexao
    {
        /// <summary>
        /// Returns the command's rows; when outputNames is given, those members of parameters are
        /// passed in and out, and the result is one row holding their values after the call.
        /// </summary>
        public static async Task<IEnumerable<dynamic>> QueryAsync(BaseDeDados baseDeDados, string sql, object parameters = null,
            CommandType? commandType = null, string[] outputNames = null)
        {
            await using var conexao = new OracleConnection(Configurations.BD[(int)baseDeDados].GetConnectionString());

            if (outputNames is null || outputNames.Length == 0)
                return await conexao.QueryAsync(sql, parameters, commandType: commandType);

            var parametros = new DynamicParameters();
            foreach (var propriedade in parameters?.GetType().GetProperties() ?? [])
            {
                var valor = propriedade.GetValue(parameters);
                if (outputNames.Contains(propriedade.Name))
                    // A text output needs room for the value that comes back.
                    parametros.Add(propriedade.Name, valor, direction: ParameterDirection.InputOutput, size: valor is string ? 4000 : null);
                else
                    parametros.Add(propriedade.Name, valor);
            }

            await conexao.ExecuteAsync(sql, parametros, commandType: commandType);

            IDictionary<string, object> linha = new ExpandoObject();
            foreach (var nome in outputNames)
                linha[nome] = parametros.Get<object>(nome);

            return [linha];
        }
    }
}
