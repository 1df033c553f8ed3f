/*
 * Maps the Rcl entity to and from DTORegistroClinico using the same sixteen properties in each
 * direction, with no defaults, so values survive a round trip unchanged. ToDto and ToEntity return
 * null for null input, and the list helpers call them on each element and return an empty list for
 * a null sequence.
 */
using Smart.Application.DTO.RCL;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.RegistroClinico
{
    /// <summary>
    /// The class is static and stateless, so its methods can be called from anywhere without setup.
    /// </summary>
    public static class RclDTORegistroClinico
    {
        /// <summary>
        /// Converte entidade Rcl para DTO DTORegistroClinico
        /// </summary>
        public static DTORegistroClinico ToDto(Rcl entity)
        {
            // A null entity gives a null DTO, and ToDtoList passes that through as a null element.
            if (entity == null)
                return null;

            // The property list matches ToEntity's exactly. Adding a column on only one side would
            // drop it in the other direction.
            return new DTORegistroClinico
            {
                RclPac = entity.RclPac,
                RclTpcod = entity.RclTpcod,
                RclCod = entity.RclCod,
                RclTxt = entity.RclTxt,
                RclDthr = entity.RclDthr,
                RclOsmSerie = entity.RclOsmSerie,
                RclOsm = entity.RclOsm,
                RclSmm = entity.RclSmm,
                RclStat = entity.RclStat,
                RclMed = entity.RclMed,
                RclLaudoRtf = entity.RclLaudoRtf,
                RclCdgSerie = entity.RclCdgSerie,
                RclCdgNum = entity.RclCdgNum,
                RclCodIntegraNexodata = entity.RclCodIntegraNexodata,
                RclBloqueio = entity.RclBloqueio,
                RclHsp = entity.RclHsp
            };
        }

        /// <summary>
        /// Converte DTO DTORegistroClinico para entidade Rcl
        /// </summary>
        public static Rcl ToEntity(DTORegistroClinico dto)
        {
            // A null DTO gives a null entity, not an exception.
            if (dto == null)
                return null;

            return new Rcl
            {
                RclPac = dto.RclPac,
                RclTpcod = dto.RclTpcod,
                RclCod = dto.RclCod,
                RclTxt = dto.RclTxt,
                RclDthr = dto.RclDthr,
                RclOsmSerie = dto.RclOsmSerie,
                RclOsm = dto.RclOsm,
                RclSmm = dto.RclSmm,
                RclStat = dto.RclStat,
                RclMed = dto.RclMed,
                RclLaudoRtf = dto.RclLaudoRtf,
                RclCdgSerie = dto.RclCdgSerie,
                RclCdgNum = dto.RclCdgNum,
                RclCodIntegraNexodata = dto.RclCodIntegraNexodata,
                RclBloqueio = dto.RclBloqueio,
                RclHsp = dto.RclHsp
            };
        }

        /// <summary>
        /// Converte lista de entidades Rcl para lista de DTOs DTORegistroClinico
        /// </summary>
        public static List<DTORegistroClinico> ToDtoList(IEnumerable<Rcl> entities)
        {
            // A null sequence gives a new empty list, never null.
            if (entities == null)
                return new List<DTORegistroClinico>();

            return entities.Select(e => ToDto(e)).ToList();
        }

        /// <summary>
        /// Converte lista de DTOs DTORegistroClinico para lista de entidades Rcl
        /// </summary>
        public static List<Rcl> ToEntityList(IEnumerable<DTORegistroClinico> dtos)
        {
            // This returns an empty list for null input, and each null DTO becomes a null entry,
            // so [dto, null] gives [Rcl, null].
            if (dtos == null)
                return new List<Rcl>();

            return dtos.Select(d => ToEntity(d)).ToList();
        }
    }
}
