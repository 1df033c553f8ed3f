/*
 * Converts plan entries between the OdontoPlano entity and its DTO, copying the same set of fields
 * both ways. These cover dates, status, the odontogram, tooth and region codes, the Smk, Orp, Iop,
 * Osm and Smm references, the observation, and the synchronization and payment flags. The two
 * directions mirror each other except for SmkValor, which the entity allows to be null and the DTO
 * does not. The list methods delegate element by element to the single-item converters and return
 * an empty list, never null, when given a null collection.
 */
using System.Collections.Generic;
using System.Linq;
using Smart.Application.DTO.OdontogramaMod;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.Odontograma
{
    public class OdontoPlanoDTOOdontoPlano
    {
        /// <summary>
        /// Every field is copied unchanged, including SmkValor. A value that ToDto turned from null
        /// into 0 therefore comes back as 0, and the original null is not restored.
        /// </summary>
        public static OdontoPlano ToEntity(DTOOdontoPlano dto)
        {
            if (dto is null)
            {
                return null;
            }

            // No defaults are applied in this direction, so null strings and null optional values
            // on the DTO stay null on the entity.
            return new OdontoPlano
            {
                PlanoCod = dto.PlanoCod,
                PlanoDthr = dto.PlanoDthr,
                PlanoDthrInicioExecucao = dto.PlanoDthrInicioExecucao,
                PlanoDthrExecucao = dto.PlanoDthrExecucao,
                PlanoStatus = dto.PlanoStatus,
                OdontoCod = dto.OdontoCod,
                PsvCod = dto.PsvCod,
                DenteCod = dto.DenteCod,
                OdontoRaizCod = dto.OdontoRaizCod,
                OdontoArcadaCod = dto.OdontoArcadaCod,
                OdontoHemiarcoCod = dto.OdontoHemiarcoCod,
                OdontoSextanteCod = dto.OdontoSextanteCod,
                OdontoLocalCod = dto.OdontoLocalCod,
                OdontoLocalTexto = dto.OdontoLocalTexto,
                OdontoSetor = dto.OdontoSetor,
                OgpCod = dto.OgpCod,
                SmkTipo = dto.SmkTipo,
                SmkCod = dto.SmkCod,
                SmkValor = dto.SmkValor,
                OrpNum = dto.OrpNum,
                IopNum = dto.IopNum,
                OsmSerie = dto.OsmSerie,
                OsmNum = dto.OsmNum,
                SmmNum = dto.SmmNum,
                Observacao = dto.Observacao,
                ProcedimentoExterno = dto.ProcedimentoExterno,
                SincronizadoSigop = dto.SincronizadoSigop,
                StatusPagamento = dto.StatusPagamento,
                SincronizadoOrpPagamento = dto.SincronizadoOrpPagamento
            };
        }

        public static DTOOdontoPlano ToDto(OdontoPlano entity)
        {
            if (entity is null)
            {
                return null;
            }

            // Mirrors ToEntity field for field. The only difference is SmkValor, where a null
            // entity value becomes 0, so the DTO cannot tell a missing value from zero.
            return new DTOOdontoPlano
            {
                PlanoCod = entity.PlanoCod,
                PlanoDthr = entity.PlanoDthr,
                PlanoDthrInicioExecucao = entity.PlanoDthrInicioExecucao,
                PlanoDthrExecucao = entity.PlanoDthrExecucao,
                PlanoStatus = entity.PlanoStatus,
                OdontoCod = entity.OdontoCod,
                PsvCod = entity.PsvCod,
                DenteCod = entity.DenteCod,
                OdontoRaizCod = entity.OdontoRaizCod,
                OdontoArcadaCod = entity.OdontoArcadaCod,
                OdontoHemiarcoCod = entity.OdontoHemiarcoCod,
                OdontoSextanteCod = entity.OdontoSextanteCod,
                OdontoLocalCod = entity.OdontoLocalCod,
                OdontoLocalTexto = entity.OdontoLocalTexto,
                OdontoSetor = entity.OdontoSetor,
                OgpCod = entity.OgpCod,
                SmkTipo = entity.SmkTipo,
                SmkCod = entity.SmkCod,
                SmkValor = entity.SmkValor ?? 0,
                OrpNum = entity.OrpNum,
                IopNum = entity.IopNum,
                OsmSerie = entity.OsmSerie,
                OsmNum = entity.OsmNum,
                SmmNum = entity.SmmNum,
                Observacao = entity.Observacao,
                ProcedimentoExterno = entity.ProcedimentoExterno,
                SincronizadoSigop = entity.SincronizadoSigop,
                StatusPagamento = entity.StatusPagamento,
                SincronizadoOrpPagamento = entity.SincronizadoOrpPagamento
            };
        }

        public static List<DTOOdontoPlano> ToDtoList(IEnumerable<OdontoPlano> entities)
        {
            if (entities is null)
            {
                return new List<DTOOdontoPlano>();
            }

            // A null element maps to a null entry, so the result has as many items as the input.
            return entities.Select(ToDto).ToList();
        }

        public static List<OdontoPlano> ToEntityList(IEnumerable<DTOOdontoPlano> dtos)
        {
            if (dtos is null)
            {
                return new List<OdontoPlano>();
            }

            // The same element-by-element rule as ToDtoList, applied in the other direction.
            return dtos.Select(ToEntity).ToList();
        }
    }
}
