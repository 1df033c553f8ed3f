namespace Smart.Application.DTO.OdontogramaMod
{
    /// <summary>
    /// When Restriction is true, RestrictionMessage holds the text to show.
    /// </summary>
    public class DTORestricao
    {
        public bool Restriction {  get; set; }
        public string RestrictionMessage { get; set; }
    }
}
