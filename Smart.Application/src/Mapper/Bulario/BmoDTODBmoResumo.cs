/*
 * Converts between the Bmo entity and the smaller DTOBmoResumo, which carries only code, name and
 * order. The list methods pass each element to the single-item methods through method groups.
 */
using Smart.Application.DTO.Cdg;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.Bulario
{
    public static class BmoDTODBmoResumo
    {
        public static DTOBmoResumo ToDto(Bmo entity)
        {
            if (entity == null) return null!;
            return new DTOBmoResumo
            {
                BmoCod = entity.BmoCod,
                BmoNome = entity.BmoNome,
                BmoOrdem = entity.BmoOrdem
            };
        }

        public static Bmo ToEntity(DTOBmoResumo dto)
        {
            if (dto == null) return null!;
            // BmoAbrev and BmoStatus have no DTO counterpart, so they are set to empty strings. An
            // entity mapped to a DTO and back loses its original values for both.
            return new Bmo
            {
                BmoCod = dto.BmoCod,
                BmoNome = dto.BmoNome,
                BmoOrdem = dto.BmoOrdem,
                BmoAbrev = "",
                BmoStatus = ""
            };
        }

        public static List<DTOBmoResumo> ToDtoList(IEnumerable<Bmo> entities)
        {
            if (entities == null) return new List<DTOBmoResumo>();
            return entities.Select(ToDto).ToList();
        }

        public static List<Bmo> ToEntityList(IEnumerable<DTOBmoResumo> dtos)
        {
            if (dtos == null) return new List<Bmo>();
            return dtos.Select(ToEntity).ToList();
        }
    }
}
