/*
 * Maps Orp records between the entity and the DTOOrcamento shape in both directions, singly or as
 * lists. ToDto copies the shared fields unchanged. ToEntity also fills defaults for several
 * nullable DTO fields and writes fixed values into entity-only fields: the two login fields,
 * OrpTipo and OrpIdade. Because of those fixed values, converting an entity to a DTO and back does
 * not reproduce it. The list methods run each element through the single-item converters and
 * return an empty list for a null input.
 */
using Smart.Application.DTO.Orcamento;
using Smart.Domain.Entities;
using System.Collections.Generic;
using System.Linq;

namespace Smart.Application.Mapper.Orcamento
{
    public static class OrpDTOOrcamento
    {
        public static DTOOrcamento ToDto(Orp entity)
        {
            if (entity is null)
            {
                return null;
            }

            // No defaults are applied in this direction. OrpUsrLoginLanc, OrpUsrLogin, OrpTipo and
            // OrpIdade are not part of the DTO and are left out.
            return new DTOOrcamento
            {
                OrpNum = entity.OrpNum,
                OrpPacReg = entity.OrpPacReg,
                OrpDthr = entity.OrpDthr,
                OrpCnvCod = entity.OrpCnvCod,
                OrpStrSolic = entity.OrpStrSolic,
                OrpObs = entity.OrpObs,
                OrpCidCod = entity.OrpCidCod,
                OrpOsmSerie = entity.OrpOsmSerie,
                OrpOsmNum = entity.OrpOsmNum,
                OrpPsvSolic = entity.OrpPsvSolic,
                OrpPlnCod = entity.OrpPlnCod,
                OrpDesconto = entity.OrpDesconto,
                OrpTdcCod = entity.OrpTdcCod,
                OrpDthrVal = entity.OrpDthrVal,
                SincronizadoSigop = entity.SincronizadoSigop,
                OrpTdcMtvCod = entity.OrpTdcMtvCod,
                OrpTdcObs = entity.OrpTdcObs,
                OrpValDesc = entity.OrpValDesc,
                OrpRespFin = entity.OrpRespFin,
                OrpPrecoEmp = entity.OrpPrecoEmp,
                OrpNumOrcPag = entity.OrpNumOrcPag,
                OrpEmpCodCtr = entity.OrpEmpCodCtr,
                OrpFat = entity.OrpFat,
                OrpDthrVenc = entity.OrpDthrVenc,
                OrpLoginCanc = entity.OrpLoginCanc,
                OrpCancDt = entity.OrpCancDt,
                OrpNumExternoAlfa = entity.OrpNumExternoAlfa,
                OrpStatus = entity.OrpStatus,
                OrpHsp = entity.OrpHsp
            };
        }

        public static Orp ToEntity(DTOOrcamento dto)
        {
            if (dto is null)
            {
                return null;
            }

            // A null OrpNum or OrpValDesc becomes 0, null OrpCnvCod and OrpStrSolic become empty
            // strings, and a null OrpStatus becomes "A". The two login fields are always empty,
            // OrpTipo is always "O" and OrpIdade is always 0. For example, a DTO with OrpNum and
            // OrpStatus both null produces an entity with OrpNum 0 and OrpStatus "A". A caller
            // needing real login values must set them after this call.
            return new Orp
            {
                OrpNum = dto.OrpNum ?? 0,
                OrpPacReg = dto.OrpPacReg,
                OrpDthr = dto.OrpDthr,
                OrpCnvCod = dto.OrpCnvCod ?? string.Empty,
                OrpStrSolic = dto.OrpStrSolic ?? string.Empty,
                OrpObs = dto.OrpObs,
                OrpCidCod = dto.OrpCidCod,
                OrpOsmSerie = dto.OrpOsmSerie,
                OrpOsmNum = dto.OrpOsmNum,
                OrpPsvSolic = dto.OrpPsvSolic,
                OrpPlnCod = dto.OrpPlnCod,
                OrpDesconto = dto.OrpDesconto,
                OrpTdcCod = dto.OrpTdcCod,
                OrpDthrVal = dto.OrpDthrVal,
                SincronizadoSigop = dto.SincronizadoSigop,
                OrpTdcMtvCod = dto.OrpTdcMtvCod,
                OrpTdcObs = dto.OrpTdcObs,
                OrpValDesc = dto.OrpValDesc ?? 0,
                OrpRespFin = dto.OrpRespFin,
                OrpPrecoEmp = dto.OrpPrecoEmp,
                OrpNumOrcPag = dto.OrpNumOrcPag,
                OrpEmpCodCtr = dto.OrpEmpCodCtr,
                OrpFat = dto.OrpFat,
                OrpDthrVenc = dto.OrpDthrVenc,
                OrpLoginCanc = dto.OrpLoginCanc,
                OrpCancDt = dto.OrpCancDt,
                OrpNumExternoAlfa = dto.OrpNumExternoAlfa,
                OrpStatus = dto.OrpStatus ?? "A",
                OrpHsp = dto.OrpHsp,
                OrpUsrLoginLanc = string.Empty,
                OrpUsrLogin = string.Empty,
                OrpTipo = "O",
                OrpIdade = 0
            };
        }

        public static List<DTOOrcamento> ToDtoList(IEnumerable<Orp> entities)
        {
            if (entities is null)
            {
                return new List<DTOOrcamento>();
            }

            // Null elements are passed to ToDto and come back as null entries rather than being
            // dropped.
            return entities.Select(ToDto).ToList();
        }

        public static List<Orp> ToEntityList(IEnumerable<DTOOrcamento> dtos)
        {
            if (dtos is null)
            {
                return new List<Orp>();
            }

            return dtos.Select(ToEntity).ToList();
        }
    }
}
