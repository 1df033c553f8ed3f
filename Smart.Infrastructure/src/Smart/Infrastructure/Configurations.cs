namespace Smart.Infrastructure
{
    /// <summary>
    /// The connection settings of the named databases, indexed by (int)BaseDeDados.
    /// </summary>
    public static class Configurations
    {
        public static readonly IReadOnlyList<ConfiguracaoBaseDeDados> BD =
            Enum.GetValues<BaseDeDados>().Select(b => new ConfiguracaoBaseDeDados(b)).ToList();
    }
}
