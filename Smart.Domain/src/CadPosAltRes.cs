/*
 * Holds an int code and two strings with no logic, and the strings start as null.
 */
namespace Smart.Domain.Entities
{
    public class CadPosAltRes
    {
        public int CadPosAltResCod { get; set; }
        public string CadPosAltResNmInt { get; set; }
        public string CadPosAltResNmExi { get; set; }
    }
}
