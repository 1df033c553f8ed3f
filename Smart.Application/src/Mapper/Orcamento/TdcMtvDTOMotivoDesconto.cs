/*
 * Maps TdcMtv records between the entity and the DTOMotivoDesconto shape, in both directions and
 * as lists. Fields copy across unchanged except the description, which ToEntity defaults to an
 * empty string when it is null. The list methods delegate to the single-item converters, return an
 * empty list for a null input and keep null elements as null entries.
 */
using Smart.Application.DTO.Orcamento;
using Smart.Domain.Entities;
using System.Collections.Generic;
using System.Linq;

namespace Smart.Application.Mapper.Orcamento
{
    public static class TdcMtvDTOMotivoDesconto
    {
        public static DTOMotivoDesconto ToDto(TdcMtv entity)
        {
            if (entity is null)
            {
                return null;
            }

            // No defaults are applied in this direction, so every field, including TdcMtvDsc,
            // reaches the DTO exactly as the entity holds it.
            return new DTOMotivoDesconto
            {
                TdcMtvCod = entity.TdcMtvCod,
                TdcMtvDsc = entity.TdcMtvDsc,
                TdcMtvCodExt = entity.TdcMtvCodExt,
                TdcMtvPago = entity.TdcMtvPago,
                TdcMtvEmp = entity.TdcMtvEmp
            };
        }

        public static TdcMtv ToEntity(DTOMotivoDesconto dto)
        {
            if (dto is null)
            {
                return null;
            }

            // Only TdcMtvDsc is defaulted. TdcMtvCodExt, TdcMtvPago and TdcMtvEmp pass through
            // unchanged.
            return new TdcMtv
            {
                TdcMtvCod = dto.TdcMtvCod,
                TdcMtvDsc = dto.TdcMtvDsc ?? string.Empty,
                TdcMtvCodExt = dto.TdcMtvCodExt,
                TdcMtvPago = dto.TdcMtvPago,
                TdcMtvEmp = dto.TdcMtvEmp
            };
        }

        public static List<DTOMotivoDesconto> ToDtoList(IEnumerable<TdcMtv> entities)
        {
            if (entities is null)
            {
                return new List<DTOMotivoDesconto>();
            }

            return entities.Select(ToDto).ToList();
        }

        public static List<TdcMtv> ToEntityList(IEnumerable<DTOMotivoDesconto> dtos)
        {
            if (dtos is null)
            {
                return new List<TdcMtv>();
            }

            return dtos.Select(ToEntity).ToList();
        }
    }
}
