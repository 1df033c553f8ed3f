using Smart.Application.DTO.Prestador;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.Prestador
{
    /// <summary>
    /// Unlike the other mappers this class is not static, but all of its members are static, so no
    /// instance is needed.
    /// </summary>
    public class PsvDTOPrestador
    {
        /// <summary>
        /// Converte entidade Psv para DTO DTOPrestador
        /// </summary>
        public static DTOPrestador ToDto(Psv entity)
        {
            // A null entity returns null.
            if (entity == null)
                return null;

            // PsvCc and PsvTipo are not sent out, even though ToEntity reads them from the DTO.
            return new DTOPrestador
            {
                PsvCod = entity.PsvCod,
                PsvApel = entity.PsvApel,
                PsvNome = entity.PsvNome,
                PsvUf = entity.PsvUf,
                PsvCrm = entity.PsvCrm,
                PsvCrmGenerico = entity.PsvCrmGenerico
            };
        }

        /// <summary>
        /// Converte DTO DTOPrestador para entidade Psv
        /// </summary>
        public static Psv ToEntity(DTOPrestador dto)
        {
            // A null DTO returns null.
            if (dto == null)
                return null;

            // PsvCc and PsvTipo are taken from the DTO here. A DTO produced by ToDto leaves them
            // unset, so its round trip does not keep them.
            return new Psv
            {
                PsvCod = dto.PsvCod,
                PsvApel = dto.PsvApel,
                PsvNome = dto.PsvNome,
                PsvUf = dto.PsvUf,
                PsvCrm = dto.PsvCrm,
                PsvCc = dto.PsvCc,
                PsvTipo = dto.PsvTipo,
                PsvCrmGenerico = dto.PsvCrmGenerico
            };
        }

        /// <summary>
        /// Converte lista de entidades Psv para lista de DTOs DTOPrestador
        /// </summary>
        public static List<DTOPrestador> ToDtoList(IEnumerable<Psv> entities)
        {
            // A null input yields an empty list. Null elements stay null.
            if (entities == null)
                return new List<DTOPrestador>();

            return entities.Select(e => ToDto(e)).ToList();
        }

        /// <summary>
        /// Converte lista de DTOs DTOPrestador para lista de entidades Psv
        /// </summary>
        public static List<Psv> ToEntityList(IEnumerable<DTOPrestador> dtos)
        {
            // A null input yields an empty list.
            if (dtos == null)
                return new List<Psv>();

            return dtos.Select(d => ToEntity(d)).ToList();
        }
    }
}
