/*
 * Copies records between the Cnv entity and DTOConvenio. Both types use the same nine property
 * names, so each direction is a straight one-to-one copy with no conversion or validation. The
 * list helpers run the single-item mappers over a sequence, keep its order and return an empty
 * list when it is null.
 */
using System.Collections.Generic;
using System.Linq;
using Smart.Application.DTO.Convenio;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.Convenio
{
    public static class CnvDTOConvenio
    {
        public static DTOConvenio ToDto(Cnv entity)
        {
            // Null in, null out, so callers that map an optional lookup must handle a null DTO.
            if (entity == null) return null;

            return new DTOConvenio
            {
                CnvCod = entity.CnvCod,
                CnvNome = entity.CnvNome,
                CnvRsoc = entity.CnvRsoc,
                CnvFone = entity.CnvFone,
                CnvInst = entity.CnvInst,
                CnvTab = entity.CnvTab,
                CnvTabm = entity.CnvTabm,
                CnvBase = entity.CnvBase,
                CnvCaixaFatura = entity.CnvCaixaFatura
            };
        }

        public static Cnv ToEntity(DTOConvenio dto)
        {
            if (dto == null) return null;

            return new Cnv
            {
                CnvCod = dto.CnvCod,
                CnvNome = dto.CnvNome,
                CnvRsoc = dto.CnvRsoc,
                CnvFone = dto.CnvFone,
                CnvInst = dto.CnvInst,
                CnvTab = dto.CnvTab,
                CnvTabm = dto.CnvTabm,
                CnvBase = dto.CnvBase,
                CnvCaixaFatura = dto.CnvCaixaFatura
            };
        }

        public static List<DTOConvenio> ToDtoList(IEnumerable<Cnv> entities)
        {
            // Each of the list helpers returns a new empty list for null input, never null. Null
            // items inside the sequence become null entries.
            if (entities == null) return new List<DTOConvenio>();
            return entities.Select(ToDto).ToList();
        }

        public static List<Cnv> ToEntityList(IEnumerable<DTOConvenio> dtos)
        {
            if (dtos == null) return new List<Cnv>();
            return dtos.Select(ToEntity).ToList();
        }
    }
}
