/*
 * Maps the same Fle entity to and from DTOFilaDeEsperaListaFila, a second view with seventeen
 * fields. Its field set differs from FleDTOFilaDeEspera's: it adds FlePacNome, FleLocCod, FleCor,
 * FleProced and the FleDthrAtendimento, FleDthrMarcada and FleDthrChegadaInicial times. Five
 * fields change name on the way: FlePacReg, FlePacNome, FleLocCod, FleProced and FlePsvCod appear
 * in the DTO as PacReg, PacNome, FleLocal, FleProcedimento and PsvCod. Both directions cover the
 * same fields, so a round trip keeps every one of them.
 */
using System.Collections.Generic;
using System.Linq;
using Smart.Application.DTO.FilaDeEspera;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.FilaEspera
{
    public class FleDTOFilaDeEsperaListaFila
    {
        public static DTOFilaDeEsperaListaFila ToDto(Fle entity)
        {
            // A null entity gives null. No value is converted here; fields are only copied or
            // renamed.
            if (entity == null) return null;

            return new DTOFilaDeEsperaListaFila
            {
                FleDthrAtendimento = entity.FleDthrAtendimento,
                FleDthrChegada = entity.FleDthrChegada,
                FleDthrMarcada = entity.FleDthrMarcada,
                FleStrCod = entity.FleStrCod,
                PacReg = entity.FlePacReg,
                PacNome = entity.FlePacNome,
                FleLocal = entity.FleLocCod,
                FleCor = entity.FleCor,
                FleProcedimento = entity.FleProced,
                PsvCod = entity.FlePsvCod,
                FleStatus = entity.FleStatus,
                FleObsPsv = entity.FleObsPsv,
                FleMflRetorno = entity.FleMflRetorno,
                FleDthrChegadaInicial = entity.FleDthrChegadaInicial,
                FleObs = entity.FleObs,
                FlePreferencial = entity.FlePreferencial,
                FleOrdem = entity.FleOrdem
            };
        }

        public static Fle ToEntity(DTOFilaDeEsperaListaFila dto)
        {
            if (dto == null) return null;

            // This DTO does not carry FleBip, FleUsrLogin, FlePsvResp or FleDthrReg, so the entity
            // built here leaves those at their defaults.
            return new Fle
            {
                FleDthrAtendimento = dto.FleDthrAtendimento,
                FleDthrChegada = dto.FleDthrChegada,
                FleDthrMarcada = dto.FleDthrMarcada,
                FleStrCod = dto.FleStrCod,
                FlePacReg = dto.PacReg,
                FlePacNome = dto.PacNome,
                FleLocCod = dto.FleLocal,
                FleCor = dto.FleCor,
                FleProced = dto.FleProcedimento,
                FlePsvCod = dto.PsvCod,
                FleStatus = dto.FleStatus,
                FleObsPsv = dto.FleObsPsv,
                FleMflRetorno = dto.FleMflRetorno,
                FleDthrChegadaInicial = dto.FleDthrChegadaInicial,
                FleObs = dto.FleObs,
                FlePreferencial = dto.FlePreferencial,
                FleOrdem = dto.FleOrdem
            };
        }

        public static List<DTOFilaDeEsperaListaFila> ToDtoList(IEnumerable<Fle> entities)
        {
            // Null input yields an empty list rather than null.
            if (entities == null) return new List<DTOFilaDeEsperaListaFila>();
            return entities.Select(ToDto).ToList();
        }

        public static List<Fle> ToEntityList(IEnumerable<DTOFilaDeEsperaListaFila> dtos)
        {
            // Null DTOs in the sequence become null entities in the list, and the order is kept.
            if (dtos == null) return new List<Fle>();
            return dtos.Select(ToEntity).ToList();
        }
    }
}
