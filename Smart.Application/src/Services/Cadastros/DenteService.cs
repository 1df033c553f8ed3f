/*
 * Reads Dente data through IDenteRepository. The list is filtered by the deciduo flag and mapped
 * with DenteDTODente. The faces of one Dente come straight from the repository as DTODenteFaces.
 */
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Extensao;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.Odontograma;

namespace Smart.Application.Services.Cadastros
{
    public sealed class DenteService
    {
        private readonly IDenteRepository _repository;

        public DenteService(IDenteRepository repository)
        {
            _repository = repository;
        }

        public async Task<List<DTODente>> BuscarDentesAsync(bool deciduo)
        {
            var listaRetorno = await _repository.BuscarDentesPorDeciduoAsync(deciduo);
            return DenteDTODente.ToDtoList(listaRetorno);
        }

        public async Task<DTODenteFaces> BuscarFacesAsync(int denteCod)
        {
            // Only zero is rejected here, before the repository is called; negative codes are
            // passed through to the repository.
            if (denteCod == 0)
            {
                throw new SmartWarningException("Dente não informado.");
            }

            return await _repository.BuscarFacesPorDenteCodAsync(denteCod);
        }
    }
}
