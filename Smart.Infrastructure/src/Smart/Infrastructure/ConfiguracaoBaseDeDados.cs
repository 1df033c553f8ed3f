namespace Smart.Infrastructure
{
    /// <summary>
    /// The connection setting of one named database: the environment variable Conexao{name}
    /// (e.g. ConexaoSysOps), read when asked for.
    /// </summary>
    public class ConfiguracaoBaseDeDados
    {
        private readonly BaseDeDados _baseDeDados;

        public ConfiguracaoBaseDeDados(BaseDeDados baseDeDados)
        {
            _baseDeDados = baseDeDados;
        }

        public string GetConnectionString() => VariaveisAmbiente.RecuperarInformacao($"Conexao{_baseDeDados}");
    }
}
