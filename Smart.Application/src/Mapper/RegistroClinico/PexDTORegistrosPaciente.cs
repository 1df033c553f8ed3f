using Smart.Application.DTO.RegistroClinico;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.RegistroClinico
{
    /// <summary>
    /// Mapper responsável pela conversão bidirecional entre entidade Pex e DTO DTORegistrosPaciente
    /// </summary>
    public static class PexDTORegistrosPaciente
    {
        /// <summary>
        /// Converte entidade Pex para DTO DTORegistrosPaciente
        /// </summary>
        public static DTORegistrosPaciente ToDto(Pex entity)
        {
            // A null entity returns null.
            if (entity == null)
                return null;

            // PexDthr is written to both RclDthr and PexDthr, so consumers that only read RclDthr
            // still get the request time. PexDelLogica goes out here but is not read back by
            // ToEntity.
            return new DTORegistrosPaciente
            {
                PacReg = entity.PexPac,
                RclDthr = entity.PexDthr,
                PexDthr = entity.PexDthr,
                PexOsmSerie = entity.PexOsmSerie,
                PexOsmNum = entity.PexOsmNum,
                PexObs = entity.PexObs,
                PexCdgSerie = entity.PexCdgSerie,
                PexCdgNum = entity.PexCdgNum,
                PexDelLogica = entity.PexDelLogica
            };
        }

        /// <summary>
        /// Converte DTO DTORegistrosPaciente para entidade Pex
        /// </summary>
        public static Pex ToEntity(DTORegistrosPaciente dto)
        {
            // A null DTO returns null.
            if (dto == null)
                return null;

            // PexDelLogica is not set, so the entity keeps its default. For example, a DTO with
            // PexDthr null and RclDthr at 10:00 produces an entity with PexDthr 10:00.
            return new Pex
            {
                PexPac = dto.PacReg,
                PexDthr = dto.PexDthr ?? dto.RclDthr,
                PexOsmSerie = dto.PexOsmSerie,
                PexOsmNum = dto.PexOsmNum,
                PexObs = dto.PexObs,
                PexCdgSerie = dto.PexCdgSerie,
                PexCdgNum = dto.PexCdgNum
            };
        }

        /// <summary>
        /// Converte lista de entidades Pex para lista de DTOs DTORegistrosPaciente
        /// </summary>
        public static List<DTORegistrosPaciente> ToDtoList(IEnumerable<Pex> entities)
        {
            // A null input gives an empty list. Null elements stay null.
            if (entities == null)
                return new List<DTORegistrosPaciente>();

            return entities.Select(e => ToDto(e)).ToList();
        }

        /// <summary>
        /// Converte lista de DTOs DTORegistrosPaciente para lista de entidades Pex
        /// </summary>
        public static List<Pex> ToEntityList(IEnumerable<DTORegistrosPaciente> dtos)
        {
            // A null input gives an empty list.
            if (dtos == null)
                return new List<Pex>();

            return dtos.Select(d => ToEntity(d)).ToList();
        }
    }
}
