/*
 * Converts between the Bus entity and DTOBusResumo, carrying code, name, order, status and
 * BusQtDia. The list methods apply the single-item methods to each element and give an empty list
 * for a null sequence.
 */
using Smart.Application.DTO.Cdg;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.Bulario
{
    public static class BusDTODBusResumo
    {
        public static DTOBusResumo ToDto(Bus entity)
        {
            if (entity == null) return null!;
            return new DTOBusResumo
            {
                BusCod = entity.BusCod,
                BusNome = entity.BusNome,
                BusOrdem = entity.BusOrdem,
                BusStatus = entity.BusStatus,
                BusQtDia = entity.BusQtDia
            };
        }

        public static Bus ToEntity(DTOBusResumo dto)
        {
            if (dto == null) return null!;
            // The three entity fields the DTO lacks, BusAbrev, BusIndApraza and BusIndSolic, are
            // filled with empty strings, so an entity converted to a DTO and back ends with "" in
            // all three.
            return new Bus
            {
                BusCod = dto.BusCod,
                BusNome = dto.BusNome,
                BusOrdem = dto.BusOrdem,
                BusStatus = dto.BusStatus,
                BusQtDia = dto.BusQtDia,
                BusAbrev = "",
                BusIndApraza = "",
                BusIndSolic = ""
            };
        }

        public static List<DTOBusResumo> ToDtoList(IEnumerable<Bus> entities)
        {
            if (entities == null) return new List<DTOBusResumo>();
            return entities.Select(ToDto).ToList();
        }

        public static List<Bus> ToEntityList(IEnumerable<DTOBusResumo> dtos)
        {
            if (dtos == null) return new List<Bus>();
            return dtos.Select(ToEntity).ToList();
        }
    }
}
