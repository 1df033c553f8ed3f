/*
 * Lists Dente rows by the deciduo flag and returns one tooth's faces DTO, which may be null.
 */
using Smart.Application.DTO.OdontogramaMod;
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories
{
    public interface IDenteRepository
    {
        Task<List<Dente>> BuscarDentesPorDeciduoAsync(bool deciduo);
        Task<DTODenteFaces?> BuscarFacesPorDenteCodAsync(int denteCod);
    }
}
