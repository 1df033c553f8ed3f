/*
 * Maps between OdontoSituacao and DTOSituacaoOdontograma, copying SituacaoCod, SituacaoNome and
 * SituacaoTipo unchanged. Ausente is the one field that changes shape: it is nullable on the
 * entity, but ToDto reads it with GetValueOrDefault. A null therefore becomes the type's default
 * value, and ToEntity writes that value back, so a null does not survive a round trip.
 */
using System.Collections.Generic;
using System.Linq;
using Smart.Domain.Entities;
using Smart.Application.DTO.OdontogramaMod;

namespace Smart.Application.Mapper.Odontograma
{
    public static class OdontoSituacaoDTOSituacaoOdontograma
    {
        public static DTOSituacaoOdontograma ToDto(OdontoSituacao entity)
        {
            if (entity == null) return null;

            return new DTOSituacaoOdontograma
            {
                SituacaoCod = entity.SituacaoCod,
                SituacaoNome = entity.SituacaoNome,
                SituacaoTipo = entity.SituacaoTipo,
                Ausente = entity.Ausente.GetValueOrDefault()
            };
        }

        public static OdontoSituacao ToEntity(DTOSituacaoOdontograma dto)
        {
            if (dto == null) return null;

            return new OdontoSituacao
            {
                SituacaoCod = dto.SituacaoCod,
                SituacaoNome = dto.SituacaoNome,
                SituacaoTipo = dto.SituacaoTipo,
                Ausente = dto.Ausente
            };
        }

        public static List<DTOSituacaoOdontograma> ToDtoList(IEnumerable<OdontoSituacao> entities)
        {
            // Null input gives an empty list, and null items become null entries.
            if (entities == null) return new List<DTOSituacaoOdontograma>();
            return entities.Select(ToDto).ToList();
        }

        public static List<OdontoSituacao> ToEntityList(IEnumerable<DTOSituacaoOdontograma> dtos)
        {
            if (dtos == null) return new List<OdontoSituacao>();
            return dtos.Select(ToEntity).ToList();
        }
    }
}
