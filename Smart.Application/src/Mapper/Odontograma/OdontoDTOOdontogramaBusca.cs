/*
 * Maps odontogram header records between the Odonto entity and the search DTO. Only the scalar
 * header fields travel in either direction. On the way out, PsvNome and every nested field on the
 * DTO are set to null, and on the way back they are ignored. The list methods run each element
 * through the single-item converters and turn a null input into an empty list.
 */
using Smart.Application.DTO.OdontogramaMod;
using Smart.Domain.Entities;
using System.Collections.Generic;
using System.Linq;

namespace Smart.Application.Mapper.Odontograma
{
    public static class OdontoDTOOdontogramaBusca
    {
        public static DTOOdontogramaBusca ToDto(Odonto entity)
        {
            if (entity is null)
            {
                return null;
            }

            // PsvNome and the nested fields from OdontoDentes through QuadroLateralArcada are set
            // to null rather than to empty values. Anything reading this DTO must null-check them
            // before use or fill them in elsewhere.
            return new DTOOdontogramaBusca
            {
                OdontoCod = entity.OdontoCod,
                OdontoDthr = entity.OdontoDthr,
                DthrEncerramento = entity.DthrEncerramento,
                OdontoPsvCod = entity.OdontoPsvCod,
                PsvNome = null,
                OdontoStatus = entity.OdontoStatus,
                OdontoPac = entity.OdontoPac,
                OdontoHspNum = entity.OdontoHspNum,
                OdontoPossuiAparelho = entity.OdontoPossuiAparelho,
                OdontoPossuiContencao = entity.OdontoPossuiContencao,
                Deciduo = entity.Deciduo,
                ProteseTotalSuperior = entity.ProteseTotalSuperior,
                ProteseTotalInferior = entity.ProteseTotalInferior,
                OdontoDentes = null,
                OdontoRaizes = null,
                OdontoArcadas = null,
                OdontoHemiarco = null,
                OdontoSextante = null,
                QuadroLateralDente = null,
                QuadroLateralArcada = null
            };
        }

        public static Odonto ToEntity(DTOOdontogramaBusca dto)
        {
            if (dto is null)
            {
                return null;
            }

            // Only a null OdontoStatus is replaced, with an empty string. The other fields copy
            // straight across. PsvNome and the nested fields have no counterpart here, so a round
            // trip through the DTO drops them.
            return new Odonto
            {
                OdontoCod = dto.OdontoCod,
                OdontoDthr = dto.OdontoDthr,
                DthrEncerramento = dto.DthrEncerramento,
                OdontoPsvCod = dto.OdontoPsvCod,
                OdontoStatus = dto.OdontoStatus ?? string.Empty,
                OdontoPac = dto.OdontoPac,
                OdontoHspNum = dto.OdontoHspNum,
                OdontoPossuiAparelho = dto.OdontoPossuiAparelho,
                OdontoPossuiContencao = dto.OdontoPossuiContencao,
                Deciduo = dto.Deciduo,
                ProteseTotalSuperior = dto.ProteseTotalSuperior,
                ProteseTotalInferior = dto.ProteseTotalInferior
            };
        }

        public static List<DTOOdontogramaBusca> ToDtoList(IEnumerable<Odonto> entities)
        {
            if (entities is null)
            {
                return new List<DTOOdontogramaBusca>();
            }

            return entities.Select(ToDto).ToList();
        }

        public static List<Odonto> ToEntityList(IEnumerable<DTOOdontogramaBusca> dtos)
        {
            if (dtos is null)
            {
                return new List<Odonto>();
            }

            return dtos.Select(ToEntity).ToList();
        }
    }
}
