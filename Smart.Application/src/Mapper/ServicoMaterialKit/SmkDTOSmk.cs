using Smart.Application.DTO.ServicoMaterialKit;
using Smart.Domain.Entities;
using System.Collections.Generic;
using System.Linq;

namespace Smart.Application.Mapper.ServicoMaterialKit
{
    /// <summary>
    /// Read-only mapper from the service, supply or kit entity to its transfer form; there is no
    /// reverse mapping.
    /// </summary>
    public class SmkDTOSmk
    {
        /// <summary>
        /// Converte uma entidade Smk para DTOSmk
        /// </summary>
        public static DTOSmk? ToDto(Smart.Domain.Entities.Smk entity)
        {
            // Null in gives null out, although the parameter type is declared non-nullable.
            if (entity == null)
                return null;

            // The transfer value is the stored cost price, so smkValor carries SmkPrecoCusto
            // rather than an insurer price.
            return new DTOSmk
            {
                smkTipo = entity.SmkTipo,
                smkCod = entity.SmkCod,
                smkRot = entity.SmkRot,
                smkNome = entity.SmkNome,
                smkValor = entity.SmkPrecoCusto,
                smkIndSigiloso = entity.SmkIndSigiloso // Mapear o campo de indicação de sigilo
            };
        }

        /// <summary>
        /// Converte uma lista de entidades Smk para uma lista de DTOs
        /// </summary>
        public static List<DTOSmk> ToDtoList(IEnumerable<Smart.Domain.Entities.Smk>? entities)
        {
            // A null sequence yields an empty list; null elements become null entries.
            if (entities == null)
                return new List<DTOSmk>();

            return entities.Select(e => ToDto(e)!).ToList();
        }
    }
}
