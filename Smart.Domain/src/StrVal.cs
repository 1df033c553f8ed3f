/*
 * Defines StrVal, which links a StrCod to an integer NumDiasVal.
 */
namespace Smart.Domain.Entities
{
    public class StrVal
    {
        public string StrCod { get; set; } = null!;

        /// <summary>
        /// NumDiasVal is a non-nullable int, so it is zero when not set.
        /// </summary>
        public int NumDiasVal { get; set; }
    }
}
