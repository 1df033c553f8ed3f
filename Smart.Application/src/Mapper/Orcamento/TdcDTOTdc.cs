/*
 * Maps Tdc records between the entity and its DTO, singly or as lists. ToDto turns a null
 * TdcPercMax into 0. ToEntity turns null text fields into empty strings and a null TdcAutorizacao
 * into 0.
 */
using Smart.Application.DTO.Orcamento;
using Smart.Domain.Entities;
using System.Collections.Generic;
using System.Linq;

namespace Smart.Application.Mapper.Orcamento
{
    public static class TdcDTOTdc
    {
        public static DTOTdc ToDto(Tdc entity)
        {
            if (entity is null)
            {
                return null;
            }

            return new DTOTdc
            {
                TdcCod = entity.TdcCod,
                TdcNome = entity.TdcNome,
                TdcDescr = entity.TdcDescr,
                TdcPerc = entity.TdcPerc,
                TdcPercMax = entity.TdcPercMax ?? 0,
                TdcAutorizacao = entity.TdcAutorizacao
            };
        }

        public static Tdc ToEntity(DTOTdc dto)
        {
            if (dto is null)
            {
                return null;
            }

            // TdcPercMax is copied as it is, so a 0 that ToDto produced from a null comes back as
            // 0, not null.
            return new Tdc
            {
                TdcCod = dto.TdcCod ?? string.Empty,
                TdcNome = dto.TdcNome ?? string.Empty,
                TdcDescr = dto.TdcDescr ?? string.Empty,
                TdcPerc = dto.TdcPerc,
                TdcPercMax = dto.TdcPercMax,
                TdcAutorizacao = dto.TdcAutorizacao ?? 0
            };
        }

        public static List<DTOTdc> ToDtoList(IEnumerable<Tdc> entities)
        {
            if (entities is null)
            {
                return new List<DTOTdc>();
            }

            // Unlike ToEntityList, null results are dropped here, so the output can be shorter
            // than the input. For example, entities [a, null, b] yield two DTOs.
            return entities.Select(ToDto)
                .Where(dto => dto != null)
                .ToList();
        }

        public static List<Tdc> ToEntityList(IEnumerable<DTOTdc> dtos)
        {
            if (dtos is null)
            {
                return new List<Tdc>();
            }

            // Null elements are kept here, so [x, null] yields a two-item list whose second entry
            // is null.
            return dtos.Select(ToEntity).ToList();
        }
    }
}
