using System.Collections.Generic;
using System.Linq;
using Smart.Application.DTO.Paciente;
using Smart.Domain.Entities;
using Smart.Util;

namespace Smart.Application.Mapper.Imagem
{
    /// <summary>
    /// Maps patient images; the bytes become hex text on the way out, and back on the way in.
    /// </summary>
    public static class ImgDTOPacienteImagem
    {
        public static DTOPacienteImagem ToDto(Img entity)
        {
            if (entity == null) return null;

            // ImgImagem holds the hex text produced by Imagens.ConverterImagemParaHex, not the raw
            // bytes.
            return new DTOPacienteImagem
            {
                ImgAltura = entity.ImgAltura,
                ImgNome = entity.ImgNome,
                ImgImagem = Imagens.ConverterImagemParaHex(entity.ImgImagem),
                ImgLargura = entity.ImgLargura
            };
        }

        /// <summary>
        /// The text is decoded from hex, so mapping a mapped image back gives the first bytes.
        /// Passing a null ImgImagem makes FromHexString throw.
        /// </summary>
        public static Img ToEntity(DTOPacienteImagem dto)
        {
            if (dto == null) return null;

            return new Img
            {
                ImgAltura = dto.ImgAltura,
                ImgNome = dto.ImgNome,
                ImgLargura = dto.ImgLargura,
                ImgImagem = Convert.FromHexString(dto.ImgImagem)
            };
        }

        public static List<DTOPacienteImagem> ToDtoList(IEnumerable<Img> entities)
        {
            // A null source gives an empty list; null items map to null entries.
            if (entities == null) return new List<DTOPacienteImagem>();
            return entities.Select(ToDto).ToList();
        }

        public static List<Img> ToEntityList(IEnumerable<DTOPacienteImagem> dtos)
        {
            if (dtos == null) return new List<Img>();
            return dtos.Select(ToEntity).ToList();
        }
    }
}
