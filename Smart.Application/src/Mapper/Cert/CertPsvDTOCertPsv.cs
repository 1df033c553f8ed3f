/*
 * Converts CertPsv records to and from DTOCertPsv. On the way out, ToDto also looks up a name for
 * CertPsvCertId in the Certificadoras lookup of DominioCertificadoras, a name the entity does not
 * store.
 */
using Smart.Application.DTO.Cert;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.Cert
{
    public static class CertPsvDTOCertPsv
    {
        public static DTOCertPsv ToDto(CertPsv entity)
        {
            if (entity == null) return null!;
            // When CertPsvCertId has no entry, TryGetValue leaves certNome at its default, and
            // CertPsvCertNome gets that default instead of the call failing.
            Services.Cadastros.DominioCertificadoras.Certificadoras.TryGetValue(entity.CertPsvCertId, out var certNome);
            return new DTOCertPsv
            {
                CertPsvId = entity.CertPsvId,
                CertPsvPsvCod = entity.CertPsvPsvCod,
                CertPsvCertId = entity.CertPsvCertId,
                CertPsvCertNome  = certNome,
                CertPsvPin  = entity.CertPsvPin,
                CertPsvAtivo  = entity.CertPsvAtivo
            };
        }

        public static CertPsv ToEntity(DTOCertPsv dto)
        {
            if (dto == null) return null!;
            // CertPsvCertNome is not copied back, because ToDto derives it from CertPsvCertId on
            // each call.
            return new CertPsv
            {
                CertPsvId = dto.CertPsvId,
                CertPsvPsvCod = dto.CertPsvPsvCod,
                CertPsvCertId = dto.CertPsvCertId,
                CertPsvPin = dto.CertPsvPin,
                CertPsvAtivo = dto.CertPsvAtivo
            };

        }
        public static List<DTOCertPsv> ToDtoList(IEnumerable<CertPsv> entities)

        {
            if (entities == null) return new List<DTOCertPsv>();
            return entities.Select(ToDto).ToList();
        }
    }
}
