/*
 * Converts between the Exm entity and DTOExames by copying the same eight fields in each direction
 * with no defaults. A round trip keeps those fields and leaves any other Exm member unset. The
 * list methods apply these conversions to each element.
 */
using Smart.Application.DTO.PedidoExame;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.PedidoExame;

public class ExmDTOExames
{
    // Entity -> DTO
    public static DTOExames? ToDto(Exm entity)
    {
        // A null input returns null instead of throwing.
        if (entity == null) return null;

        return new DTOExames
        {
            ExmCod = entity.ExmCod,
            ExmNome = entity.ExmNome,
            ExmTipo = entity.ExmTipo,
            ExmSmkTipo = entity.ExmSmkTipo,
            ExmSmkCod = entity.ExmSmkCod,
            ExmRot = entity.ExmRot,
            ExmQtdeDef = entity.ExmQtdeDef,
            ExmPedInterno = entity.ExmPedInterno
        };
    }

    // DTO -> Entity
    public static Exm? ToEntity(DTOExames dto)
    {
        if (dto == null) return null;

        return new Exm
        {
            ExmCod = dto.ExmCod,
            ExmNome = dto.ExmNome,
            ExmTipo = dto.ExmTipo,
            ExmSmkTipo = dto.ExmSmkTipo,
            ExmSmkCod = dto.ExmSmkCod,
            ExmRot = dto.ExmRot,
            ExmQtdeDef = dto.ExmQtdeDef,
            ExmPedInterno = dto.ExmPedInterno
        };
    }

    // Lista de Entities -> Lista de DTOs
    public static List<DTOExames> ToDtoList(IEnumerable<Exm> entities)
    {
        if (entities == null) return [];

        // Null input gives an empty list, and a null element maps to a null entry.
        return entities.Select(ToDto).ToList();
    }

    // Lista de DTOs -> Lista de Entities
    public static List<Exm> ToEntityList(IEnumerable<DTOExames> dtos)
    {
        if (dtos == null) return [];

        // Each null DTO likewise becomes a null entry.
        return dtos.Select(ToEntity).ToList();
    }
}
