/*
 * Converts between the Cid entity and DTOCid. The list methods apply the single-item methods to
 * every element and return empty lists for null input.
 */
using Smart.Application.DTO.Cids;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.Cids
{
    public static class CidDTOCid
    {
        public static DTOCid ToDto(Cid entity)
        {
            if (entity == null) return null!;
            return new DTOCid
            {
                CidCod  = entity.CidCod,
                CidTip  = entity.CidTip,
                CidNome = entity.CidNome
            };
        }

        public static Cid ToEntity(DTOCid dto)
        {
            if (dto == null) return null!;
            // Only CidCod and CidNome are set; CidTip from the DTO is not copied, so a round trip
            // does not carry it back to the entity.
            return new Cid
            {
                CidCod  = dto.CidCod,
                CidNome = dto.CidNome
            };
        }

        public static List<DTOCid> ToDtoList(IEnumerable<Cid> entities)
        {
            if (entities == null) return new List<DTOCid>();
            return entities.Select(ToDto).ToList();
        }

        public static List<Cid> ToEntityList(IEnumerable<DTOCid> dtos)
        {
            if (dtos == null) return new List<Cid>();
            return dtos.Select(ToEntity).ToList();
        }
    }
}
