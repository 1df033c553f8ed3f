using Smart.Application.DTO.RCL;

namespace Smart.Application.Interfaces
{
    /// <summary>
    /// Takes a clinical record and asynchronously returns a processed DTORegistroClinico.
    /// </summary>
    public interface ILaudoService
    {
        Task<DTORegistroClinico> TrataLaudoProntuario(DTORegistroClinico rcl);
    }
}
