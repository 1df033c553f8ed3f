/*
 * Converts between the Bun entity and DTOBunResumo, which holds code, name, order, status and
 * type. The list methods reuse the single-item methods and return empty lists for null input.
 */
using Smart.Application.DTO.Cdg;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.Bulario
{
    public static class BunDTODBunResumo
    {
        public static DTOBunResumo ToDto(Bun entity)
        {
            if (entity == null) return null!;
            return new DTOBunResumo
            {
                BunCod = entity.BunCod,
                BunNome = entity.BunNome,
                BunOrdem = entity.BunOrdem,
                BunStatus = entity.BunStatus,
                BunTipo = entity.BunTipo
            };
        }

        public static Bun ToEntity(DTOBunResumo dto)
        {
            if (dto == null) return null!;
            // BunAbrev and BunIndSolicEstoque are absent from the DTO and are set to empty
            // strings, so a round trip through the DTO replaces any stored values of those two
            // fields with "".
            return new Bun
            {
                BunCod = dto.BunCod,
                BunNome = dto.BunNome,
                BunOrdem = dto.BunOrdem,
                BunStatus = dto.BunStatus,
                BunTipo = dto.BunTipo,
                BunAbrev = "",
                BunIndSolicEstoque =""
            };
        }

        public static List<DTOBunResumo> ToDtoList(IEnumerable<Bun> entities)
        {
            if (entities == null) return new List<DTOBunResumo>();
            return entities.Select(ToDto).ToList();
        }

        public static List<Bun> ToEntityList(IEnumerable<DTOBunResumo> dtos)
        {
            if (dtos == null) return new List<Bun>();
            return dtos.Select(ToEntity).ToList();
        }
    }
}
