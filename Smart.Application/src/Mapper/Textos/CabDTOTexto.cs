/*
 * Converts between the Cab entity and DTOTexto by copying the same five fields in each direction.
 * A null input gives a null output. The list helpers convert every element and return an empty
 * list, never null, when the sequence is null.
 */
using Smart.Application.DTO.Textos;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.Textos;

public class CabDTOTexto
{
    public static DTOTexto? ToDto(Cab? entity)
    {
        if (entity == null) return null;
        return new DTOTexto
        {
            CabTipo = entity.CabTipo,
            CabStrCod = entity.CabStrCod,
            CabNome = entity.CabNome,
            CabTexto = entity.CabTexto,
            CabBanda = entity.CabBanda
        };
    }

    public static Cab? ToEntity(DTOTexto? dto)
    {
        if (dto == null) return null;
        return new Cab
        {
            CabTipo = dto.CabTipo,
            CabStrCod = dto.CabStrCod,
            CabNome = dto.CabNome,
            CabTexto = dto.CabTexto,
            CabBanda = dto.CabBanda
        };
    }

    public static List<DTOTexto> ToDtoList(IEnumerable<Cab>? entities)
    {
        if (entities == null) return new List<DTOTexto>();
        // A null element becomes a null entry in the list; the ! only silences the nullable
        // warning.
        return entities.Select(ToDto).ToList()!;
    }

    public static List<Cab> ToEntityList(IEnumerable<DTOTexto>? dtos)
    {
        if (dtos == null) return new List<Cab>();
        return dtos.Select(ToEntity).ToList()!;
    }
}
