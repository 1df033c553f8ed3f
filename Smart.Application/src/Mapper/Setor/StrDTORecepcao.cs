using Smart.Application.DTO.Recepcao;
using Smart.Domain.Entities;
using System.Collections.Generic;
using System.Linq;

namespace Smart.Application.Mapper.Setor
{
    /// <summary>
    /// Two-way mapper between reception sectors and their transfer form, carrying only code and
    /// name.
    /// </summary>
    public class StrDTORecepcao
    {
        /// <summary>
        /// Converte uma entidade Str para DTORecepcao
        /// </summary>
        public static DTORecepcao? ToDto(Str? entity)
        {
            // Null in gives null out.
            if (entity == null)
                return null;

            return new DTORecepcao
            {
                StrCod = entity.StrCod,
                StrNome = entity.StrNome
            };
        }

        /// <summary>
        /// Converte um DTORecepcao para entidade Str
        /// </summary>
        public static Str? ToEntity(DTORecepcao? dto)
        {
            // Null in gives null out, mirroring ToDto.
            if (dto == null)
                return null;

            return new Str
            {
                StrCod = dto.StrCod,
                StrNome = dto.StrNome
            };
        }

        /// <summary>
        /// Converte uma lista de entidades Str para lista de DTORecepcao
        /// </summary>
        public static List<DTORecepcao> ToDtoList(IEnumerable<Str>? entities)
        {
            // A null sequence yields an empty list, never null.
            if (entities == null)
                return new List<DTORecepcao>();

            // A null element maps to a null entry despite the non-null element type.
            return entities.Select(e => ToDto(e)!).ToList();
        }

        /// <summary>
        /// Converte uma lista de DTORecepcao para lista de entidades Str
        /// </summary>
        public static List<Str> ToEntityList(IEnumerable<DTORecepcao>? dtos)
        {
            // A null sequence yields an empty list, never null.
            if (dtos == null)
                return new List<Str>();

            // As above, a null element becomes a null entry in the result.
            return dtos.Select(d => ToEntity(d)!).ToList();
        }
    }
}
