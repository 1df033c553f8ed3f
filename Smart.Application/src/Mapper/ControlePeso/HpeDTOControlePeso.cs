/*
 * Copies records between the HPe entity and DTOControlePeso in both directions, field by field.
 * The same eight values go each way under different names, so a round trip leaves every mapped
 * value unchanged. The list methods wrap the single-item converters and return an empty list, not
 * null, when the input is null.
 */
using System.Collections.Generic;
using System.Linq;
using Smart.Application.DTO.ControleSinaisVitais.Peso;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.ControlePeso
{
    public class HpeDTOControlePeso
    {
        // Converte Entity → DTO
        public static DTOControlePeso ToDto(HPe entity)
        {
            // A null entity gives null rather than an empty DTO, so callers must check the result
            // before using it.
            if (entity == null) return null;

            return new DTOControlePeso
            {
                ID = entity.HPesId,
                Paciente = entity.HPesPacReg,
                DataHora = entity.HPesDthr,
                Peso = entity.HPesPeso,
                Observacao = entity.HPesObs,
                DataHoraRegistro = entity.HPesRegDthr,
                UsuarioRegistro = entity.HPesRegUsrLogin,
                Altura = entity.HPesAltura
            };
        }

        // Converte DTO → Entity
        public static HPe ToEntity(DTOControlePeso dto)
        {
            if (dto == null) return null;

            return new HPe
            {
                HPesId = dto.ID,
                HPesPacReg = dto.Paciente,
                HPesDthr = dto.DataHora,
                HPesPeso = dto.Peso,
                HPesObs = dto.Observacao,
                HPesRegDthr = dto.DataHoraRegistro,
                HPesRegUsrLogin = dto.UsuarioRegistro,
                HPesAltura = dto.Altura
            };
        }

        // Lista de Entity → Lista de DTO
        public static List<DTOControlePeso> ToDtoList(IEnumerable<HPe> entities)
        {
            // Null elements inside a non-null sequence are passed to ToDto and come back as null
            // entries in the result, keeping the input order.
            if (entities == null) return new List<DTOControlePeso>();
            return entities.Select(ToDto).ToList();
        }

        // Lista de DTO → Lista de Entity
        public static List<HPe> ToEntityList(IEnumerable<DTOControlePeso> dtos)
        {
            // ToList runs the conversions at once, so the returned list is independent of any
            // later change to the source sequence.
            if (dtos == null) return new List<HPe>();
            return dtos.Select(ToEntity).ToList();
        }
    }
}
