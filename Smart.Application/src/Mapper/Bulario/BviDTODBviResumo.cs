/*
 * Converts between the Bvi entity and DTOBviResumo, which carries code, name, order and status. A
 * null single item maps to null, and a null sequence maps to an empty list.
 */
using Smart.Application.DTO.Usuario;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.Bulario
{
    public static class BviDTODBviResumo
    {
        public static DTOBviResumo ToDto(Bvi entity)
        {
            if (entity == null) return null!;
            return new DTOBviResumo
            {
                BviCod = entity.BviCod,
                BviNome = entity.BviNome,
                BviOrdem = entity.BviOrdem,
                BviStatus = entity.BviStatus
            };
        }

        public static Bvi ToEntity(DTOBviResumo dto)
        {
            if (dto == null) return null!;
            // BviAbrev has no DTO field and is set to an empty string, so a value stored on an
            // entity does not survive a trip to DTOBviResumo and back.
            return new Bvi
            {
                BviCod = dto.BviCod,
                BviNome = dto.BviNome,
                BviOrdem = dto.BviOrdem,
                BviStatus = dto.BviStatus,
                BviAbrev = ""

            };
        }

        public static List<DTOBviResumo> ToDtoList(IEnumerable<Bvi> entities)
        {
            if (entities == null) return new List<DTOBviResumo>();
            return entities.Select(ToDto).ToList();
        }

        public static List<Bvi> ToEntityList(IEnumerable<DTOBviResumo> dtos)
        {
            if (dtos == null) return new List<Bvi>();
            return dtos.Select(ToEntity).ToList();
        }
    }
}
