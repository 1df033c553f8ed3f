using Smart.Application.DTO.Cdg;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.RegistroClinico
{
    /// <summary>
    /// Maps a signed document (Cdg) to and from DTOCdg. The mapping is asymmetric: the entity side
    /// keeps only serie, number and text.
    /// </summary>
    public static class CdgDTOCdg
    {
        /// <summary>
        /// Converte entidade Cdg para DTO DTOCdg
        /// </summary>
        public static DTOCdg ToDto(Cdg entity)
        {
            // A null entity returns null.
            if (entity == null)
                return null;

            // CdgCertificadora and CdgAssInfo go to the DTO here, but ToEntity does not carry them
            // back.
            return new DTOCdg
            {
                CdgSerie = entity.CdgSerie,
                CdgNum = entity.CdgNum,
                CdgTexto = entity.CdgTexto,
                CdgCertificadora = entity.CdgCertificadora,
                CdgAssInfo = entity.CdgAssInfo
            };
        }

        /// <summary>
        /// Converte DTO DTOCdg para entidade Cdg
        /// </summary>
        public static Cdg ToEntity(DTOCdg dto)
        {
            // A null DTO returns null.
            if (dto == null)
                return null;

            // Only CdgSerie, CdgNum and CdgTexto are copied. Any certifier or signature info in
            // the DTO is left at the entity's defaults.
            return new Cdg
            {
                CdgSerie = dto.CdgSerie,
                CdgNum = dto.CdgNum,
                CdgTexto = dto.CdgTexto
            };
        }

        /// <summary>
        /// Converte lista de entidades Cdg para lista de DTOs DTOCdg
        /// </summary>
        public static List<DTOCdg> ToDtoList(IEnumerable<Cdg> entities)
        {
            // A null input yields an empty list. Null elements stay as null entries.
            if (entities == null)
                return new List<DTOCdg>();

            return entities.Select(e => ToDto(e)).ToList();
        }

        /// <summary>
        /// Converte lista de DTOs DTOCdg para lista de entidades Cdg
        /// </summary>
        public static List<Cdg> ToEntityList(IEnumerable<DTOCdg> dtos)
        {
            // A null input yields an empty list.
            if (dtos == null)
                return new List<Cdg>();

            return dtos.Select(d => ToEntity(d)).ToList();
        }
    }
}
