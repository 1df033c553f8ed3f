/*
 * Converts between Tdp entities and DTOTipodoc by copying five fields one-to-one. Both single-item
 * methods return null for null input, and both list methods return an empty list for a null
 * sequence and map each element through the single-item method. Only ToEntity fills a missing
 * TdpDelLogica, using "N".
 */
using Smart.Application.DTO.Arquivos;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.Arquivos
{
    public static class TdpDTODTOTipodoc
    {

        public static DTOTipodoc ToDto(Tdp entity)
        {
            if (entity == null)
                return null;

            return new DTOTipodoc
            {

                TdpCod = entity.TdpCod,
                TdpDescr = entity.TdpDescr,
                TdpDelLogica = entity.TdpDelLogica,
                TdpTrmLgpd = entity.TdpTrmLgpd,
                TdpCodTiss = entity.TdpCodTiss,
            };
        }

        public static Tdp ToEntity(DTOTipodoc dto)
        {
            if (dto == null)
                return null;

            return new Tdp
            {

                TdpCod = dto.TdpCod,
                TdpDescr = dto.TdpDescr,
                TdpDelLogica = dto.TdpDelLogica ?? "N",
                TdpTrmLgpd = dto.TdpTrmLgpd,
                TdpCodTiss = dto.TdpCodTiss
            };
        }

        /// <summary>
        /// A null element is kept, not skipped: ToDto returns null for it, so [a, null] becomes
        /// [dto(a), null].
        /// </summary>
        public static List<DTOTipodoc> ToDtoList(IEnumerable<Tdp> entities)
        {
            if (entities == null)
                return new List<DTOTipodoc>();

            return entities.Select(x => ToDto(x)).ToList();
        }

        public static List<Tdp> ToEntityList(IEnumerable<DTOTipodoc> dtos)
        {
            if (dtos == null)
                return new List<Tdp>();

            return dtos.Select(x => ToEntity(x)).ToList();
        }
    }
}
