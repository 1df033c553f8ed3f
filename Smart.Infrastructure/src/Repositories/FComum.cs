namespace Smart.Infrastructure.Persistence.Repositories
{
    /// <summary>
    /// Funções comuns dos repositórios.
    /// </summary>
    internal static class FComum
    {
        /// <summary>
        /// Nome de exibição de uma face do dente a partir do nome da sua propriedade
        /// (DenteFaceLeft -> Left), como o local do item do orçamento odontológico o mostra.
        /// </summary>
        public static string Seleciona(string chave) => chave.Replace("DenteFace", "");
    }
}
