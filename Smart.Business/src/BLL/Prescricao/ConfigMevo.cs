namespace Smart.Business.BLL.Prescricao
{
    /// <summary>
    /// Plain holder of two strings, Id and Valor, with no validation or defaults.
    /// </summary>
    public class ConfigMevo
    {
        public string Id { get; set; }
        public string Valor { get; set; }
    }
}
