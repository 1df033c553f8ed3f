/*
 * Searches diagnosis-code records, either by free filters or by a psvCod favourites list. Both
 * searches trim CidNome and CidCod on each returned entity before mapping it to a DTO, so callers
 * receive values without surrounding whitespace.
 */
using Smart.Application.DTO.Cids;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.Cids;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Cadastros;

public sealed class CidService
{
    private readonly ICidRepository _repository;

    public CidService(ICidRepository repository)
    {
        _repository = repository;
    }


    /// <summary>
    /// Returns null without querying when all four filters are null or empty. If at least one
    /// filter is given, every filter is passed to the repository as received.
    /// </summary>
    public async Task<List<DTOCid>> BuscaAsync(string? cidCod, string? cidNome, string? busca, string? cidTip = null)
    {
        if (string.IsNullOrEmpty(cidCod) && string.IsNullOrEmpty(cidNome) && string.IsNullOrEmpty(busca) && string.IsNullOrEmpty(cidTip))
        {
            return null;
        }

        List<Cid> cids = await _repository.BuscarCidsComFiltrosAsync(cidCod, cidNome, busca, cidTip);

        var cidsList = new List<DTOCid>();
        foreach (Cid cid in cids)
        {
            cid.CidNome = cid.CidNome?.Trim();
            cid.CidCod = cid.CidCod?.Trim();

            cidsList.Add(CidDTOCid.ToDto(cid));
        }

        return cidsList;
    }

    /// <summary>
    /// Performs no filter validation, so any psvCod goes straight to the repository.
    /// </summary>
    public async Task<List<DTOCid>> BuscaCidFavoritoAsync(int psvCod)
    {
        List<Cid> cids = await _repository.BuscarCidsFavoritosPorPsvCodAsync(psvCod);

        var cidsList = new List<DTOCid>();
        foreach (Cid cid in cids)
        {
            cid.CidNome = cid.CidNome?.Trim();
            cid.CidCod = cid.CidCod?.Trim();

            cidsList.Add(CidDTOCid.ToDto(cid));
        }

        return cidsList;
    }
}
