using Smart.Application.DTO.RegistroClinico;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.RegistroClinico
{
    /// <summary>
    /// Mapper responsável pela conversão bidirecional entre entidade Apm e DTO DTORegistrosPaciente
    /// </summary>
    public static class ApmDTORegistrosPaciente
    {
        /// <summary>
        /// Converte entidade Apm para DTO DTORegistrosPaciente
        /// </summary>
        public static DTORegistrosPaciente ToDto(Apm entity)
        {
            // A null entity maps to null rather than to an empty DTO, so callers must check the
            // result.
            if (entity == null)
                return null;

            // Only the fields listed here are copied. The entity's ApmPac becomes the DTO's
            // PacReg, which is the shared patient key that the other mappers also fill.
            return new DTORegistrosPaciente
            {
                PacReg = entity.ApmPac,
                ApmHsp = entity.ApmHsp,
                ApmNum = entity.ApmNum,
                ApmMed = entity.ApmMed,
                ApmDthr = entity.ApmDthr,
                ApmCdgSerie = entity.ApmCdgSerie,
                ApmCdgNum = entity.ApmCdgNum,
                ApmIndAss = entity.ApmIndAss,
                ApmCodIntegraNexodata = entity.ApmCodIntegraNexodata
            };
        }

        /// <summary>
        /// Converte DTO DTORegistrosPaciente para entidade Apm
        /// </summary>
        public static Apm ToEntity(DTORegistrosPaciente dto)
        {
            // A null DTO yields null. Nullable fields are checked further down, where they are
            // read.
            if (dto == null)
                return null;

            // ApmHsp, ApmNum and ApmMed are read with .Value, so the DTO must carry all three. If
            // any of them is null, this throws InvalidOperationException instead of building a
            // partial entity.
            return new Apm
            {
                ApmPac = dto.PacReg,
                ApmHsp = dto.ApmHsp.Value,
                ApmNum = dto.ApmNum.Value,
                ApmMed = dto.ApmMed.Value,
                ApmDthr = dto.ApmDthr,
                ApmCdgSerie = dto.ApmCdgSerie,
                ApmCdgNum = dto.ApmCdgNum,
                ApmIndAss = dto.ApmIndAss,
                ApmCodIntegraNexodata = dto.ApmCodIntegraNexodata
            };
        }

        /// <summary>
        /// Converte lista de entidades Apm para lista de DTOs DTORegistrosPaciente
        /// </summary>
        public static List<DTORegistrosPaciente> ToDtoList(IEnumerable<Apm> entities)
        {
            // A null sequence gives a new empty list, never null. A null element inside the
            // sequence still becomes a null entry.
            if (entities == null)
                return new List<DTORegistrosPaciente>();

            // ToList runs the mapping at once, in input order. If a later element fails, nothing
            // is returned.
            return entities.Select(e => ToDto(e)).ToList();
        }

        /// <summary>
        /// Converte lista de DTOs DTORegistrosPaciente para lista de entidades Apm
        /// </summary>
        public static List<Apm> ToEntityList(IEnumerable<DTORegistrosPaciente> dtos)
        {
            // A null sequence gives an empty list. Every non-null DTO must still satisfy the
            // .Value requirements of ToEntity.
            if (dtos == null)
                return new List<Apm>();

            // One DTO whose ApmHsp, ApmNum or ApmMed is missing makes the whole list conversion
            // throw.
            return dtos.Select(d => ToEntity(d)).ToList();
        }
    }
}
