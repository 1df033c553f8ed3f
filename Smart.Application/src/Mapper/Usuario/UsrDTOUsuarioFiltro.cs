/*
 * Converts between the Usr entity and DTOUsuarioFiltro field by field. A null input gives a null
 * output, and the list helpers convert each element, returning an empty list when the sequence is
 * null.
 */
using Smart.Application.DTO.Usuario;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.Usuario;

public class UsrDTOUsuarioFiltro
{
    public static DTOUsuarioFiltro? ToDto(Usr? entity)
    {
        if (entity == null) return null;
        // PsvNome is always null in the result, because nothing here looks it up.
        return new DTOUsuarioFiltro
        {
            UsrLogin = entity.UsrLogin,
            UsrCod = entity.UsrCod,
            UsrGrp = entity.UsrGrp,
            UsrNome = entity.UsrNome,
            UsrPsv = entity.UsrPsv,
            PsvNome = null
        };
    }

    public static Usr? ToEntity(DTOUsuarioFiltro? dto)
    {
        if (dto == null) return null;
        return new Usr
        {
            UsrLogin = dto.UsrLogin,
            UsrCod = (short)dto.UsrCod,
            UsrGrp = dto.UsrGrp,
            UsrNome = dto.UsrNome,
            UsrPsv = dto.UsrPsv
        };
    }

    public static List<DTOUsuarioFiltro> ToDtoList(IEnumerable<Usr>? entities)
    {
        if (entities == null) return new List<DTOUsuarioFiltro>();
        return entities.Select(ToDto).ToList()!;
    }

    public static List<Usr> ToEntityList(IEnumerable<DTOUsuarioFiltro>? dtos)
    {
        if (dtos == null) return new List<Usr>();
        // As in ToDtoList, a null element in the sequence becomes a null entry in the list.
        return dtos.Select(ToEntity).ToList()!;
    }
}
