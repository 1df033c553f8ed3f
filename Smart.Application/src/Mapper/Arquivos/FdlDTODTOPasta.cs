/*
 * Converts folder records between the Fdl entity and DTOPasta in both directions, one item or a
 * whole sequence at a time. The list methods hand each element to the single-item methods, so a
 * null element gives a null entry rather than being skipped. Only the entity-bound direction fills
 * in defaults.
 */
using Smart.Application.DTO.Arquivos;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.Arquivos
{
    public static class FdlDTODTOPasta
    {
        public static DTOPasta ToDto(Fdl entity)
        {
            if (entity == null) return null!;
            return new DTOPasta
            {
                FdlId = entity.FdlId,
                FdlNome = entity.FdlNome,
                FdlIdPai = entity.FdlPaiId,
                FdlTipo = entity.FdlTipo,
                FdlDelLogica = entity.FdlDelLogica,
                FdlPacReg = entity.FdlPacReg
            };
        }

        public static Fdl ToEntity(DTOPasta dto)
        {
            if (dto == null) return null!;
            // Missing DTO values get defaults: a DTO with FdlId, FdlTipo and FdlDelLogica all null
            // becomes an entity with FdlId 0, FdlTipo "IMG" and FdlDelLogica "N". FdlNome, the
            // parent id (FdlIdPai on the DTO, FdlPaiId on the entity) and FdlPacReg are copied
            // unchanged.
            return new Fdl
            {
                FdlId = dto.FdlId ?? 0,
                FdlNome = dto.FdlNome,
                FdlPaiId = dto.FdlIdPai,
                FdlTipo = dto.FdlTipo ?? "IMG",
                FdlDelLogica = dto.FdlDelLogica ?? "N",
                FdlPacReg = dto.FdlPacReg
            };
        }

        public static List<DTOPasta> ToDtoList(IEnumerable<Fdl> entities)
        {
            if (entities == null) return new List<DTOPasta>();
            return entities.Select(x => ToDto(x)).ToList();
        }

        public static List<Fdl> ToEntityList(IEnumerable<DTOPasta> dtos)
        {
            if (dtos == null) return new List<Fdl>();
            return dtos.Select(x => ToEntity(x)).ToList();
        }
    }
}
