/*
 * Converts tooth-face records between the domain entity and its DTO, in both directions, one at a
 * time or as lists. Nullable flags on the entity become plain false on the DTO, and a missing code
 * on the DTO becomes 0 on the entity, so each direction fills gaps instead of failing. The list
 * methods reuse the single-item converters, so a null element in the source yields a null element
 * in the result, and a null collection yields an empty list.
 */
using Smart.Application.DTO.OdontogramaMod;
using Smart.Domain.Entities;
using System.Collections.Generic;
using System.Linq;

namespace Smart.Application.Mapper.OdontoPlanoDenteFace
{
    public class OdontoPlanoDenteFaceDTOOdontoPlanoDenteFace
    {
        /// <summary>
        /// Any face flag left unset on the entity reads as false, so the DTO cannot tell an unset
        /// face from one explicitly marked false.
        /// </summary>
        public static DTOOdontoPlanoDenteFace ToDto(Domain.Entities.OdontoPlanoDenteFace entity)
        {
            if (entity is null)
            {
                return null;
            }

            return new DTOOdontoPlanoDenteFace
            {
                FaceLeft = entity.FaceLeft ?? false,
                PlanoDenteFaceCod = entity.PlanoDenteFaceCod,
                FaceRight = entity.FaceRight ?? false,
                FaceTop = entity.FaceTop ?? false,
                FaceLow = entity.FaceLow ?? false,
                FaceCenter = entity.FaceCenter ?? false,
                FaceFundo = entity.FaceFundo ?? false
            };
        }

        /// <summary>
        /// A null PlanoDenteFaceCod becomes 0, and the face flags are copied as they are.
        /// </summary>
        public static Domain.Entities.OdontoPlanoDenteFace ToEntity(DTOOdontoPlanoDenteFace dto)
        {
            if (dto is null)
            {
                return null;
            }

            return new Domain.Entities.OdontoPlanoDenteFace
            {
                FaceLeft = dto.FaceLeft,
                FaceCenter = dto.FaceCenter,
                FaceFundo = dto.FaceFundo,
                FaceLow = dto.FaceLow,
                FaceRight = dto.FaceRight,
                FaceTop = dto.FaceTop,
                PlanoDenteFaceCod = dto.PlanoDenteFaceCod ?? 0
            };
        }

        public static List<DTOOdontoPlanoDenteFace> ToDtoList(IEnumerable<Domain.Entities.OdontoPlanoDenteFace> entities)
        {
            if (entities is null)
            {
                return new List<DTOOdontoPlanoDenteFace>();
            }

            return entities.Select(ToDto).ToList();
        }

        public static List<Domain.Entities.OdontoPlanoDenteFace> ToEntityList(IEnumerable<DTOOdontoPlanoDenteFace> dtos)
        {
            if (dtos is null)
            {
                return new List<Domain.Entities.OdontoPlanoDenteFace>();
            }

            return dtos.Select(ToEntity).ToList();
        }
    }
}
