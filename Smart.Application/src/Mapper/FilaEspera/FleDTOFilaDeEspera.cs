/*
 * Maps entries between the Fle entity and DTOFilaDeEspera. The DTO holds three extra fields,
 * transferir, tipoOrdem and NovaOrdem. ToDto always sets them to false, null and 0, and ToEntity
 * ignores them, so any values a caller puts there are lost on the way to the entity. The remaining
 * twelve fields copy across unchanged in both directions.
 */
using System.Collections.Generic;
using System.Linq;
using Smart.Application.DTO.FilaDeEspera;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.FilaEspera
{
    public class FleDTOFilaDeEspera
    {
        public static DTOFilaDeEspera ToDto(Fle entity)
        {
            if (entity == null) return null;

            return new DTOFilaDeEspera
            {
                FleBip = entity.FleBip,
                transferir = false,   // valor fixo
                tipoOrdem = null,     // valor fixo
                FlePacReg = entity.FlePacReg,
                FleStrCod = entity.FleStrCod,
                FlePreferencial = entity.FlePreferencial,
                FleDthrChegada = entity.FleDthrChegada,
                FlePsvCod = entity.FlePsvCod,
                NovaOrdem = 0,         // valor fixo
                FleOrdem = entity.FleOrdem,
                FleObs = entity.FleObs,
                FleStatus = entity.FleStatus,
                FleUsrLogin = entity.FleUsrLogin,
                FlePsvResp = entity.FlePsvResp,
                FleDthrReg = entity.FleDthrReg
            };
        }

        public static Fle ToEntity(DTOFilaDeEspera dto)
        {
            if (dto == null) return null;

            // Only the twelve shared fields are set. Other Fle members, such as FleDthrAtendimento
            // or FlePacNome (which FleDTOFilaDeEsperaListaFila maps), keep their defaults on the
            // new entity.
            return new Fle
            {

                FleBip = dto.FleBip,
                FlePacReg = dto.FlePacReg,
                FleStrCod = dto.FleStrCod,
                FlePreferencial = dto.FlePreferencial,
                FleDthrChegada = dto.FleDthrChegada,
                FlePsvCod = dto.FlePsvCod,
                FleObs = dto.FleObs,

                FleOrdem = dto.FleOrdem,
                FleStatus = dto.FleStatus,
                FleUsrLogin = dto.FleUsrLogin,
                FlePsvResp = dto.FlePsvResp,
                FleDthrReg = dto.FleDthrReg
            };
        }




        public static List<DTOFilaDeEspera> ToDtoList(IEnumerable<Fle> entities)
        {
            // Returns an empty list for null input. Each item goes through ToDto, so every
            // resulting DTO has the fixed values for the three DTO-only fields.
            if (entities == null) return new List<DTOFilaDeEspera>();
            return entities.Select(ToDto).ToList();
        }

        public static List<Fle> ToEntityList(IEnumerable<DTOFilaDeEspera> dtos)
        {
            if (dtos == null) return new List<Fle>();
            return dtos.Select(ToEntity).ToList();
        }


    }
}
