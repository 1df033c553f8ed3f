/*
 * Maps Peo entities to OPME item DTOs in one direction only, renaming the Peo-prefixed fields to
 * the DTO's names. The list method converts the input element by element.
 */
using Smart.Application.DTO.Opme;
using Smart.Domain.Entities;
using System.Collections.Generic;
using System.Linq;

namespace Smart.Application.Mapper.Opme
{
    public static class PeoDTOOpmeItem
    {
        /// <summary>
        /// Every property is read directly with no null guard, so a null entity, or a null element
        /// passed through ToDtoList, throws instead of yielding null.
        /// </summary>
        public static DTOOpmeItem ToDto(Peo entity)
        {
            return new DTOOpmeItem
            {
                PeoNum = entity.PeoNum,
                PexPac = entity.PeoPexPac,
                PexDthr = entity.PeoPexDthr,
                Tabela = entity.PeoTabPadrao,
                CodOpm = entity.PeoCodOpm,
                Descricao = entity.PeoDescr,
                Qtde = entity.PeoQtde,
                Fabricante = entity.PeoFornecedor,
                Valor = entity.PeoValor,
                SmkTipo = entity.PeoSmkTipo,
                SmkCod = entity.PeoSmkCod
            };
        }

        public static List<DTOOpmeItem> ToDtoList(IEnumerable<Peo> entities)
        {
            return entities.Select(ToDto).ToList();
        }
    }
}
