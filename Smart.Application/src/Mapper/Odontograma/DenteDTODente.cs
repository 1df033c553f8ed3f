/*
 * Maps teeth between the domain entity and its DTO, one at a time or as lists. The list methods
 * delegate to the single-item converters and return an empty list for a null input.
 */
using Smart.Application.DTO.OdontogramaMod;
using Smart.Domain.Entities;
using System.Collections.Generic;
using System.Linq;

namespace Smart.Application.Mapper.Odontograma
{
    public static class DenteDTODente
    {

        public static DTODente ToDto(Dente entity)
        {
            if (entity is null)
            {
                return null;
            }

            // A null name becomes an empty string here and in ToEntity, so both sides always end
            // up with a non-null DenteNome.
            return new DTODente
            {
                DenteCod = entity.DenteCod,
                DenteNome = entity.DenteNome ?? ""            
            };
        }

        public static Dente ToEntity(DTODente dto)
        {
            if (dto is null)
            {
                return null;
            }

            return new Dente
            {
                DenteCod = dto.DenteCod,
                DenteNome = dto.DenteNome ?? ""               
            };
        }

        public static List<DTODente> ToDtoList(IEnumerable<Dente> entities)
        {
            if (entities is null)
            {
                return new List<DTODente>();
            }

            // Null elements pass through ToDto and come out as null entries, so the list keeps its
            // length.
            return entities.Select(ToDto).ToList();
        }

        public static List<Dente> ToEntityList(IEnumerable<DTODente> dtos)
        {
            if (dtos is null)
            {
                return new List<Dente>();
            }

            return dtos.Select(ToEntity).ToList();
        }
    }
}
