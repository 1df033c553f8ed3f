/*
 * Converts between the Grp entity and DTOGrp by copying GrpCod and GrpDescr. A null input gives a
 * null output, and the list helpers convert each element, returning an empty list when the
 * sequence is null.
 */
using Smart.Application.DTO.Usuario;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.Usuario;

public class GrpDTOGrp
{
    public static DTOGrp? ToDto(Grp? entity)
    {
        if (entity == null) return null;
        // GrpDelLogica and UsrLogin are always null in the DTO, so a DTO made here and mapped back
        // through ToEntity gives an entity with a null GrpDelLogica.
        return new DTOGrp
        {
            GrpCod = entity.GrpCod,
            GrpDescr = entity.GrpDescr,
            GrpDelLogica = null,
            UsrLogin = null
        };
    }

    public static Grp? ToEntity(DTOGrp? dto)
    {
        if (dto == null) return null;
        return new Grp
        {
            GrpCod = dto.GrpCod,
            GrpDescr = dto.GrpDescr,
            GrpDelLogica = dto.GrpDelLogica
        };
    }

    public static List<DTOGrp> ToDtoList(IEnumerable<Grp>? entities)
    {
        if (entities == null) return new List<DTOGrp>();
        return entities.Select(ToDto).ToList()!;
    }

    public static List<Grp> ToEntityList(IEnumerable<DTOGrp>? dtos)
    {
        if (dtos == null) return new List<Grp>();
        return dtos.Select(ToEntity).ToList()!;
    }
}
