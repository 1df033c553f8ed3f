/*
 * Maps stored file records between Img and DTOArquivos, converting the raw ImgImagem bytes to and
 * from a Base64 string so the content can travel as text. All other fields are copied one to one.
 * The list methods reuse the single-item methods element by element.
 */
using Smart.Application.DTO.Arquivos;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.Arquivos
{
    public static class ImgDTODTOArquivos
    {
        public static DTOArquivos ToDto(Img entity)
        {
            if (entity == null) return null!;
            // A null ImgImagem gives a null ImgBase64, and bytes 0x01 0x02 0x03 become "AQID".
            return new DTOArquivos
            {
                ImgCod = entity.ImgCod,
                ImgNome = entity.ImgNome,
                ImgTipoDoc = entity.ImgTipoDoc,
                ImgExtensao = entity.ImgExtensao,
                ImgDthrReg = entity.ImgDthrReg,
                ImgStatusDoc = entity.ImgStatusDoc,
                ImgObs = entity.ImgObs,
                ImgCaxId = entity.ImgCaxId,
                ImgIndPessoal = entity.ImgIndPessoal,
                ImgUsrLoginReg = entity.ImgUsrLoginReg,
                ImgBase64 = entity.ImgImagem != null ? Convert.ToBase64String(entity.ImgImagem) : null
            };
        }

        public static Img ToEntity(DTOArquivos dto)
        {
            if (dto == null) return null!;
            // A null or empty ImgBase64 gives a null ImgImagem, so a zero-length byte array on the
            // entity comes back as null after a round trip. Text that is not valid Base64 makes
            // Convert.FromBase64String throw a FormatException.
            return new Img
            {
                ImgCod = dto.ImgCod,
                ImgNome = dto.ImgNome,
                ImgTipoDoc = dto.ImgTipoDoc,
                ImgExtensao = dto.ImgExtensao,
                ImgDthrReg = dto.ImgDthrReg,
                ImgStatusDoc = dto.ImgStatusDoc,
                ImgObs = dto.ImgObs,
                ImgCaxId = dto.ImgCaxId,
                ImgIndPessoal = dto.ImgIndPessoal,
                ImgUsrLoginReg = dto.ImgUsrLoginReg,
                ImgImagem = !string.IsNullOrEmpty(dto.ImgBase64) ? Convert.FromBase64String(dto.ImgBase64) : null
            };
        }

        public static List<DTOArquivos> ToDtoList(IEnumerable<Img> entities)
        {
            if (entities == null) return new List<DTOArquivos>();
            return entities.Select(x => ToDto(x)).ToList();
        }

        public static List<Img> ToEntityList(IEnumerable<DTOArquivos> dtos)
        {
            if (dtos == null) return new List<Img>();
            return dtos.Select(x => ToEntity(x)).ToList();
        }
    }
}
