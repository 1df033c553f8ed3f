/*
 * Maps Cert entities to DTOCert together with their CertCfg children, and maps them back without
 * the children. ToDto converts each child through ToDtoCfg into Parametros, while ToEntity copies
 * only the top-level fields. ToEntityCfg maps a single child back on its own, so callers that need
 * the children on an entity must convert and attach them separately.
 */
using Smart.Application.DTO.Cert;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.Cert
{
    public static class CertDTOCert
    {
        public static DTOCert ToDto(Domain.Entities.Cert entity)
        {
            if (entity == null) return null!;
            // A null CertCfgs collection gives an empty Parametros list rather than null, while a
            // null element inside it becomes a null entry.
            return new DTOCert
            {
                CertId = entity.CertId,
                CertNome  = entity.CertNome,
                CertPin  = entity.CertPin,
                CertAtivo = entity.CertAtivo,
                Parametros = entity.CertCfgs?.Select(ToDtoCfg).ToList() ?? new List<DTOCertCfg>()
            };
        }

        public static Domain.Entities.Cert ToEntity(DTOCert dto)
        {
            if (dto == null) return null!;
            // CertCfgs is not set here, so Parametros on the DTO is dropped in this direction.
            return new Domain.Entities.Cert
            {
                CertId = dto.CertId,
                CertNome  = dto.CertNome,
                CertPin  = dto.CertPin,
                CertAtivo = dto.CertAtivo
            };
        }

        public static DTOCertCfg ToDtoCfg(CertCfg entity)
        {
            if (entity == null) return null!;
            return new DTOCertCfg
            {
                CertCfgId= entity.CertCfgId,
                CertCfgCertId  = entity.CertCfgCertId,
                CertCfgParam  = entity.CertCfgParam,
                CertCfgDefault = entity.CertCfgDefault
            };
        }

        public static CertCfg ToEntityCfg(DTOCertCfg dto)
        {
            if (dto == null) return null!;
            return new CertCfg
            {
                CertCfgId= dto.CertCfgId,
                CertCfgCertId  = dto.CertCfgCertId,
                CertCfgParam  = dto.CertCfgParam,
                CertCfgDefault = dto.CertCfgDefault
            };
        }

        public static List<DTOCert> ToDtoList(IEnumerable<Domain.Entities.Cert> entities)
        {
            if (entities == null) return new List<DTOCert>();
            return entities.Select(ToDto).ToList();
        }
    }
}
