/*
 * Maps Iop item records between the entity and its DTO, one at a time or as lists. Going to the
 * DTO copies the shared fields as they are. Going to the entity also fills in defaults and sets
 * two entity-only flags that the DTO never carries. The list methods delegate to the single-item
 * converters and return an empty list for a null input.
 */
using Smart.Application.DTO.Orcamento;
using Smart.Domain.Entities;
using System.Collections.Generic;
using System.Linq;

namespace Smart.Application.Mapper.Orcamento
{
    public static class IopDTOOrcamentoItem
    {
        public static DTOOrcamentoItem ToDto(Iop entity)
        {
            if (entity is null)
            {
                return null;
            }

            return new DTOOrcamentoItem
            {
                IopNum = entity.IopNum,
                IopSmkTipo = entity.IopSmkTipo,
                IopSmkCod = entity.IopSmkCod,
                IopQtde = entity.IopQtde,
                IopValor = entity.IopValor,
                IopStatus = entity.IopStatus,
                IopPercReducVlrBase = entity.IopPercReducVlrBase,
                IopPercDesconto = entity.IopPercDesconto
            };
        }

        public static Iop ToEntity(DTOOrcamentoItem dto)
        {
            if (dto is null)
            {
                return null;
            }

            // Null IopSmkTipo and IopSmkCod become empty strings. IopNoRecalc and IopIndGeradoSmm
            // are always set to "N", and because ToDto does not copy them, their earlier values
            // cannot survive a round trip.
            return new Iop
            {
                IopNum = dto.IopNum,
                IopSmkTipo = dto.IopSmkTipo ?? string.Empty,
                IopSmkCod = dto.IopSmkCod ?? string.Empty,
                IopQtde = dto.IopQtde,
                IopValor = dto.IopValor,
                IopStatus = dto.IopStatus,
                IopPercReducVlrBase = dto.IopPercReducVlrBase,
                IopPercDesconto = dto.IopPercDesconto,
                IopNoRecalc = "N",
                IopIndGeradoSmm = "N"
            };
        }

        public static List<DTOOrcamentoItem> ToDtoList(IEnumerable<Iop> entities)
        {
            if (entities is null)
            {
                return new List<DTOOrcamentoItem>();
            }

            return entities.Select(ToDto).ToList();
        }

        public static List<Iop> ToEntityList(IEnumerable<DTOOrcamentoItem> dtos)
        {
            if (dtos is null)
            {
                return new List<Iop>();
            }

            return dtos.Select(ToEntity).ToList();
        }
    }
}
