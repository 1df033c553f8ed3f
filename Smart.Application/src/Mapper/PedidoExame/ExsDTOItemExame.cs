/*
 * Converts between the Exs entity and DTOItemExame by copying the same fourteen fields both ways,
 * with no defaults or conversion, so null and empty values arrive unchanged. The list methods
 * apply the single-object conversion to every element.
 */
using Smart.Application.DTO.PedidoExame;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.PedidoExame;

public static class ExsDTOItemExame
{
    // Entity -> DTO
    public static DTOItemExame? ToDto(Exs entity)
    {
        // A null entity gives null rather than an exception.
        if (entity == null) return null;

        return new DTOItemExame
        {
            ExsItemId = entity.ExsItemId,
            ExsExmCod = entity.ExsExmCod,
            ExsPexPac = entity.ExsPexPac,
            ExsPexDthr = entity.ExsPexDthr,
            ExsObs = entity.ExsObs,
            ExsQtde = entity.ExsQtde,
            ExsPedInt = entity.ExsPedInt,
            ExsIndUrg = entity.ExsIndUrg,
            ExsHorExec = entity.ExsHorExec,
            ExsOrpNum = entity.ExsOrpNum,
            ExsIndPrt = entity.ExsIndPrt,
            ExsIndGerarValor = entity.ExsIndGerarValor,
            ExsItemPai = entity.ExsItemPai,
            ExsCodConv = entity.ExsCodConv
        };
    }

    // DTO -> Entity
    public static Exs? ToEntity(DTOItemExame dto)
    {
        if (dto == null) return null;

        // Any Exs member outside these fourteen is not set by this initializer.
        return new Exs
        {
            ExsItemId = dto.ExsItemId,
            ExsExmCod = dto.ExsExmCod,
            ExsPexPac = dto.ExsPexPac,
            ExsPexDthr = dto.ExsPexDthr,
            ExsObs = dto.ExsObs,
            ExsQtde = dto.ExsQtde,
            ExsPedInt = dto.ExsPedInt,
            ExsIndUrg = dto.ExsIndUrg,
            ExsHorExec = dto.ExsHorExec,
            ExsOrpNum = dto.ExsOrpNum,
            ExsIndPrt = dto.ExsIndPrt,
            ExsIndGerarValor = dto.ExsIndGerarValor,
            ExsItemPai = dto.ExsItemPai,
            ExsCodConv = dto.ExsCodConv
        };
    }

    // Listas
    public static List<DTOItemExame> ToDtoList(IEnumerable<Exs> entities)
    {
        // A null sequence yields a new empty list rather than null, so callers can iterate the
        // result directly.
        if (entities == null) return new List<DTOItemExame>();

        // A null element produces a null entry in the list.
        return entities.Select(ToDto).ToList();
    }

    public static List<Exs> ToEntityList(IEnumerable<DTOItemExame> dtos)
    {
        if (dtos == null) return new List<Exs>();

        // Null DTOs likewise give null entries.
        return dtos.Select(ToEntity).ToList();
    }
}
