/*
 * Relates teeth across two ranges of FDI numbering using a fixed table. The table pairs each of
 * 11–15, 21–25, 31–35 and 41–45 with the number 40 higher, and maps each of those back. The query
 * service uses this pairing in two ways. It looks up the stored counterpart of one tooth in an
 * odontogram, and it lists which counterparts are present among an odontogram's recorded teeth.
 */
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Util;

namespace Smart.Application.Services.Clinico.Odontograma;

/// <summary>
/// Pairs work in both directions, for example 11 → 51 and 51 → 11. Any other input, such as 16 or
/// 46, gives 0.
/// </summary>
internal static class OdontogramaDenteFdi
{
    public static int ObterEquivalente(int denteFdi)
    {
        return denteFdi switch
        {
            11 => 51,
            12 => 52,
            13 => 53,
            14 => 54,
            15 => 55,
            21 => 61,
            22 => 62,
            23 => 63,
            24 => 64,
            25 => 65,
            31 => 71,
            32 => 72,
            33 => 73,
            34 => 74,
            35 => 75,
            41 => 81,
            42 => 82,
            43 => 83,
            44 => 84,
            45 => 85,
            51 => 11,
            52 => 12,
            53 => 13,
            54 => 14,
            55 => 15,
            61 => 21,
            62 => 22,
            63 => 23,
            64 => 24,
            65 => 25,
            71 => 31,
            72 => 32,
            73 => 33,
            74 => 34,
            75 => 35,
            81 => 41,
            82 => 42,
            83 => 43,
            84 => 44,
            85 => 45,
            _ => 0
        };
    }
}

public sealed class OdontogramaDenteRelacaoConsultaService
{
    private readonly IOdontogramaRepository _repository;

    public OdontogramaDenteRelacaoConsultaService(IOdontogramaRepository repository)
    {
        _repository = repository;
    }

    /// <summary>
    /// The given number is mapped first, so a tooth outside the table is looked up as 0. A null
    /// repository result yields null; otherwise DenteDeciduo is true only when the stored flag is
    /// "S".
    /// </summary>
    public async Task<DTOOdontoDenteBusca?> BuscarPermanenteRelativoAsync(int odontogramacod, int denteFdi)
    {
        var denteEquivalente = OdontogramaDenteFdi.ObterEquivalente(denteFdi);

        var resultado = await _repository.BuscarOdontoDentePermanenteRelativoAsync(odontogramacod, denteEquivalente);

        if (resultado is null)
        {
            return null;
        }

        return new DTOOdontoDenteBusca
        {
            DenteCod = resultado.Value.dente.DenteCod,
            DentePalmer = resultado.Value.dente.DentePalmer,
            DenteDeciduo = resultado.Value.dente.DenteDeciduo == "S",
            Ausente = resultado.Value.odontoDente.Ausente,
        };
    }

    public async Task<List<int>> BuscarDentesPermanentesAsync(int odontocod)
    {
        var listaDenteAuxiliar = await _repository.BuscarOdontoDentesComDentesPorOdontogramaAsync(odontocod);

        // Entries flagged "N" are the ones mapped, and their counterparts are searched for among
        // entries flagged "S".
        var listaDecTemp = listaDenteAuxiliar.Where(x => x.Deciduo == "N").ToList();
        var listaDecPerm = listaDenteAuxiliar.Where(x => x.Deciduo == "S").ToList();

        var listaRetDent = new List<int>();

        foreach (var denteDecTemp in listaDecTemp)
        {
            var denteEquivalente = OdontogramaDenteFdi.ObterEquivalente(denteDecTemp.DentePalmer);

            var denteEncontrado = listaDecPerm.FirstOrDefault(x => x.DentePalmer == denteEquivalente);

            // A hit is recognised by a nonzero DentePalmer, so source numbers outside the table,
            // which map to 0, contribute nothing. Duplicate source entries add the same
            // counterpart again, since the list is not de-duplicated.
            if (denteEncontrado.DentePalmer != 0)
            {
                listaRetDent.Add(denteEncontrado.DentePalmer);
            }
        }

        return listaRetDent;
    }
}
