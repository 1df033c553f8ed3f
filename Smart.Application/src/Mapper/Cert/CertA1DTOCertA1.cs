/*
 * Maps a CertA1 entity to DTOCertA1 in one direction only, copying CertA1Id, the file name, the
 * file extension, CertA1Identificador and CertA1PsvCod. A null entity yields null.
 */
using Smart.Application.DTO.Cert;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.Cert
{
    public static class CertA1DTOCertA1
    {
        public static DTOCertA1 ToDto(CertA1 entity)
        {
            if (entity == null) return null!;
            return new DTOCertA1
            {
                CertA1Id = entity.CertA1Id,
                CertA1NomeArquivo  = entity.CertA1NomeArquivo,
                CertA1ExtensaoArquivo  = entity.CertA1ExtensaoArquivo,
                CertA1Identificador = entity.CertA1Identificador,
                CertA1PsvCod = entity.CertA1PsvCod

            };
        }
    }
}
