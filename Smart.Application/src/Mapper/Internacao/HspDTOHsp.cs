/*
 * Builds DTOHsp values from Hsp entities, optionally adding PsvNome taken from a Psv, and converts
 * DTOHsp back to Hsp. On the way out, the letter codes in HspStat and HspTipo also get display
 * names. ToEntity does not copy those names or PsvNome back, so only the fourteen Hsp fields
 * survive a round trip. The tuple overload of ToDtoList pairs each Hsp with its own Psv.
 */
using System.Collections.Generic;
using System.Linq;
using Smart.Application.DTO.Internacao;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.Internacao
{
    public static class HspDTOHsp
    {

        /// <summary>
        /// Fills only PsvNome; every Hsp field of the DTO is left at its default.
        /// </summary>
        public static DTOHsp ToDto(Psv entity)
        {
            if (entity == null) return null;

            return new DTOHsp
            {
                PsvNome = entity.PsvNome,


            };

        }



        public static DTOHsp ToDto(Hsp entity, Psv psv = null)
        {
            if (entity == null) return null;

            // Status codes map as A→Ativa, E→Encerrado, X→Admissão and C→Cancelado, and type codes
            // as E→Eletivo and U→Urgência. The comparisons are exact and case-sensitive, so "a",
            // null or any other code yields an empty name.
            var dto = new DTOHsp
            {
                HspPac = entity.HspPac,
                HspNum = entity.HspNum,
                HspStat = entity.HspStat,
                HspDthre = entity.HspDthre,
                HspTipo = entity.HspTipo,
                HspTratInt = entity.HspTratInt,
                HspMde = entity.HspMde,
                HspTpa = entity.HspTpa,
                HspMda = entity.HspMda,
                HspDthra = entity.HspDthra,
                HspCondAlta = entity.HspCondAlta,
                HspEvasaoIndAtend = entity.HspEvasaoIndAtend,
                HspMotObito = entity.HspMotObito,
                HspCnv = entity.HspCnv,

                NomeStatus = entity.HspStat == "A" ? "Ativa"
           : entity.HspStat == "E" ? "Encerrado"
           : entity.HspStat == "X" ? "Admissão"
           : entity.HspStat == "C" ? "Cancelado"
           : "",

                NomeTipo = entity.HspTipo == "E" ? "Eletivo"
                           : entity.HspTipo == "U" ? "Urgência"
                           : ""


            };

            if (psv != null)
            {
                dto.PsvNome = psv.PsvNome;
            }

            return dto;
        }

        public static Hsp ToEntity(DTOHsp dto)
        {
            if (dto == null) return null;

            return new Hsp
            {
                HspPac = dto.HspPac,
                HspNum = dto.HspNum,
                HspStat = dto.HspStat,
                HspDthre = dto.HspDthre,
                HspTipo = dto.HspTipo,
                HspTratInt = dto.HspTratInt,
                HspMde = dto.HspMde,
                HspTpa = dto.HspTpa,
                HspMda = dto.HspMda,
                HspDthra = dto.HspDthra,
                HspCondAlta = dto.HspCondAlta,
                HspEvasaoIndAtend = dto.HspEvasaoIndAtend,
                HspMotObito = dto.HspMotObito,
                HspCnv = dto.HspCnv
            };
        }

        public static List<DTOHsp> ToDtoList(IEnumerable<(Hsp entity, Psv psv)> entities)
        {
            // A null sequence gives an empty list. A tuple whose psv is null maps the same way as
            // the single-entity overload, leaving PsvNome unset.
            if (entities == null) return new List<DTOHsp>();

            return entities.Select(x => ToDto(x.entity, x.psv)).ToList();
        }

        public static List<DTOHsp> ToDtoList(IEnumerable<Hsp> entities)
        {
            if (entities == null) return new List<DTOHsp>();

            // This uses a lambda because the two-parameter ToDto cannot bind as a method group to
            // a one-argument selector. Through the lambda, psv takes its default of null, so
            // PsvNome stays unset.
            return entities.Select(x => ToDto(x)).ToList();
        }



        public static List<Hsp> ToEntityList(IEnumerable<DTOHsp> dtos)
        {
            // Returns an empty list for null input; null DTOs become null entities.
            if (dtos == null) return new List<Hsp>();
            return dtos.Select(ToEntity).ToList();
        }
    }



}
