/*
 * Converts CertParm entities to and from DTOCertParm by copying CertParmId, CertParmPsvCod,
 * CertParmCertId, CertParmParam and CertParmValor field by field. A list method exists only for
 * the entity-to-DTO direction.
 */
using Smart.Application.DTO.Cert;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.Cert
{
    public static class CertParmDTOCertParm
    {
        public static DTOCertParm ToDto(CertParm entity)
        {
            if (entity == null) return null!;
            return new DTOCertParm
            {
                CertParmId = entity.CertParmId,
                CertParmPsvCod = entity.CertParmPsvCod,
                CertParmCertId = entity.CertParmCertId,
                CertParmParam  = entity.CertParmParam,
                CertParmValor  = entity.CertParmValor
            };
        }

        public static CertParm ToEntity(DTOCertParm dto)
        {
            if (dto == null) return null!;
            return new CertParm
            {
                CertParmId = dto.CertParmId,
                CertParmPsvCod = dto.CertParmPsvCod,
                CertParmCertId = dto.CertParmCertId,
                CertParmParam  = dto.CertParmParam,
                CertParmValor  = dto.CertParmValor
            };
        }

        public static List<DTOCertParm> ToDtoList(IEnumerable<CertParm> entities)
        {
            if (entities == null) return new List<DTOCertParm>();
            // Each entity passes through ToDto, so a null element becomes a null entry, and a null
            // sequence returns an empty list instead of throwing.
            return entities.Select(ToDto).ToList();
        }
    }
}
