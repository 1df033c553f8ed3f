using System.Threading.Tasks;

namespace Smart.Application.Interfaces
{
    /// <summary>
    /// Asynchronously reads a configuration string by two codes, with the caller passing a default
    /// value.
    /// </summary>
    public interface IIni
    {
        Task<string> GetIni(string iniIngCod, string iniCod, string valorDefault);
    }
}
