using Smart.Application.DTO.ServicoMaterialKit;
using Smart.Domain.Entities;
using System.Collections.Generic;
using System.Linq;

namespace Smart.Application.Mapper.Smk
{
    /// <summary>
    /// Static mapper for favourite entries linking an item to PsvCod.
    /// </summary>
    public static class SmkPsvFavDTOSmkPsvFav
    {
        /// <summary>
        /// Converte uma entidade de favorito para um DTO
        /// </summary>
        public static DTOSmkPsvFav? ToDto(SmkPsvFav? entity)
        {
            // Null in gives null out, so callers mapping optional data need no check of their own.
            if (entity == null) return null;

            return new DTOSmkPsvFav
            {
                PsvCod = entity.PsvCod,
                SmkCod = entity.SmkCod,
                SmkTipo = entity.SmkTipo
            };
        }

        /// <summary>
        /// Converte um DTO para uma entidade
        /// </summary>
        public static SmkPsvFav? ToEntity(DTOSmkPsvFav? dto)
        {
            // Null in gives null out, mirroring ToDto.
            if (dto == null) return null;

            return new SmkPsvFav
            {
                PsvCod = dto.PsvCod.GetValueOrDefault(),
                SmkCod = dto.SmkCod,
                SmkTipo = dto.SmkTipo
            };
        }

        /// <summary>
        /// Converte uma lista de entidades para uma lista de DTOs
        /// </summary>
        public static List<DTOSmkPsvFav> ToDtoList(IEnumerable<SmkPsvFav>? entities)
        {
            // A null sequence yields an empty list, never null.
            if (entities == null)
                return new List<DTOSmkPsvFav>();

            // The null-forgiving operator hides that a null element inside the sequence maps to a
            // null entry in the list.
            return entities.Select(e => ToDto(e)!).ToList();
        }

        /// <summary>
        /// Converte uma lista de DTOs para uma lista de entidades
        /// </summary>
        public static List<SmkPsvFav> ToEntityList(IEnumerable<DTOSmkPsvFav>? dtos)
        {
            if (dtos == null)
                return new List<SmkPsvFav>();

            // Same as ToDtoList: a null element becomes a null entry, and PsvCod defaults to 0 per
            // item.
            return dtos.Select(d => ToEntity(d)!).ToList();
        }
    }
}
