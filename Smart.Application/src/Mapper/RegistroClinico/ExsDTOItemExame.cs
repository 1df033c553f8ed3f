/*
 * Copies the Exs entity to and from DTOItemExame using the same eleven properties in each
 * direction, with no defaults or conversions, so a round trip gives back equal values. The list
 * helpers apply the single-item methods element by element.
 */
using Smart.Application.DTO.PedidoExame;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.RegistroClinico
{
    /// <summary>
    /// The class is static and stateless, and its methods depend only on their argument.
    /// </summary>
    public static class ExsDTOItemExame
    {
        /// <summary>
        /// Converte entidade Exs para DTO DTOItemExame
        /// </summary>
        public static DTOItemExame ToDto(Exs entity)
        {
            // A null entity gives a null DTO, and ToDtoList passes that through as a null element.
            if (entity == null)
                return null;

            return new DTOItemExame
            {
                ExsItemId = entity.ExsItemId,
                ExsExmCod = entity.ExsExmCod,
                ExsCodConv = entity.ExsCodConv,
                ExsPexPac = entity.ExsPexPac,
                ExsPexDthr = entity.ExsPexDthr,
                ExsObs = entity.ExsObs,
                ExsQtde = entity.ExsQtde,
                ExsPedInt = entity.ExsPedInt,
                ExsIndUrg = entity.ExsIndUrg,
                ExsHorExec = entity.ExsHorExec,
                ExsOrpNum = entity.ExsOrpNum
            };
        }

        /// <summary>
        /// Converte DTO DTOItemExame para entidade Exs
        /// </summary>
        public static Exs ToEntity(DTOItemExame dto)
        {
            if (dto == null)
                return null;

            // Assignments here mirror ToDto one for one, so any property added to one side must be
            // added to the other, or it will be lost in one direction.
            return new Exs
            {
                ExsItemId = dto.ExsItemId,
                ExsExmCod = dto.ExsExmCod,
                ExsCodConv = dto.ExsCodConv,
                ExsPexPac = dto.ExsPexPac,
                ExsPexDthr = dto.ExsPexDthr,
                ExsObs = dto.ExsObs,
                ExsQtde = dto.ExsQtde,
                ExsPedInt = dto.ExsPedInt,
                ExsIndUrg = dto.ExsIndUrg,
                ExsHorExec = dto.ExsHorExec,
                ExsOrpNum = dto.ExsOrpNum
            };
        }

        /// <summary>
        /// Converte lista de entidades Exs para lista de DTOs DTOItemExame
        /// </summary>
        public static List<DTOItemExame> ToDtoList(IEnumerable<Exs> entities)
        {
            // A null sequence gives an empty list rather than null, so callers can enumerate the
            // result without checking.
            if (entities == null)
                return new List<DTOItemExame>();

            return entities.Select(e => ToDto(e)).ToList();
        }

        /// <summary>
        /// Converte lista de DTOs DTOItemExame para lista de entidades Exs
        /// </summary>
        public static List<Exs> ToEntityList(IEnumerable<DTOItemExame> dtos)
        {
            // The same rule holds here: null input gives an empty list, and each null DTO inside
            // the sequence becomes a null entry, preserving count and order.
            if (dtos == null)
                return new List<Exs>();

            return dtos.Select(d => ToEntity(d)).ToList();
        }
    }
}
