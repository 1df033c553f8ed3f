using Smart.Application.DTO.RegistroClinico;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.RegistroClinico
{
    /// <summary>
    /// Mapper responsável pela conversão bidirecional entre entidade Rcl e DTO DTORegistrosPaciente
    /// </summary>
    public static class RclDTORegistrosPaciente
    {
        /// <summary>
        /// Converte entidade Rcl para DTO DTORegistrosPaciente
        /// Inclui rdaTranscrId para vínculo RDA
        /// </summary>
        public static DTORegistrosPaciente ToDto(Rcl entity, string rdaTranscrId = null)
        {
            // A null entity returns null. rdaTranscrId is ignored in that case.
            if (entity == null)
                return null;

            // Fills the Rcl part of the shared DTORegistrosPaciente. RclPac goes to PacReg so this
            // DTO lines up with the Apm and Pex mappers.
            return new DTORegistrosPaciente
            {
                PacReg = entity.RclPac,
                RclTpcod = entity.RclTpcod,
                RclCod = entity.RclCod,
                RclDthr = entity.RclDthr,
                RclOsmSerie = entity.RclOsmSerie,
                RclOsm = entity.RclOsm,
                RclSmm = entity.RclSmm,
                RclMed = entity.RclMed,
                RclStat = entity.RclStat,
                RclFteSerie = entity.RclFteSerie,
                RclFteNum = entity.RclFteNum,
                RclCdgSerie = entity.RclCdgSerie,
                RclCdgNum = entity.RclCdgNum,
                RclIndAss = entity.RclIndAss,
                RclBloqueio = entity.RclBloqueio,
                RclRetNum = entity.RclRetNum,
                RclCodIntegraNexodata = entity.RclCodIntegraNexodata,
                RclWavId = entity.RclWavId,

                // Vínculo com RDA
                RdaTranscrId = rdaTranscrId
            };
        }

        /// <summary>
        /// Converte DTO DTORegistrosPaciente para entidade Rcl
        /// </summary>
        public static Rcl ToEntity(DTORegistrosPaciente dto)
        {
            // A null DTO returns null.
            if (dto == null)
                return null;

            // RclTxt and RdaTranscrId are not copied, so those fields keep their
            // defaults on the new entity.
            return new Rcl
            {
                RclPac = dto.PacReg,
                RclTpcod = dto.RclTpcod,
                RclCod = dto.RclCod,
                RclDthr = dto.RclDthr,

                RclOsmSerie = dto.RclOsmSerie,
                RclOsm = dto.RclOsm,
                RclSmm = dto.RclSmm,
                RclMed = dto.RclMed,

                RclStat = dto.RclStat,

                RclFteSerie = dto.RclFteSerie,
                RclFteNum = dto.RclFteNum,
                RclCdgSerie = dto.RclCdgSerie,
                RclCdgNum = dto.RclCdgNum,
                RclIndAss = dto.RclIndAss,
                RclBloqueio = dto.RclBloqueio,
                RclRetNum = dto.RclRetNum,
                RclCodIntegraNexodata = dto.RclCodIntegraNexodata,
                RclWavId = dto.RclWavId,

                // rdaTranscrId não é mapeado para a entidade
            };
        }

        /// <summary>
        /// Converte lista de entidades Rcl para lista de DTOs DTORegistrosPaciente
        /// </summary>
        public static List<DTORegistrosPaciente> ToDtoList(IEnumerable<Rcl> entities)
        {
            // A null input gives an empty list. ToDto is called without rdaTranscrId, so every
            // RdaTranscrId in the result is null.
            if (entities == null)
                return new List<DTORegistrosPaciente>();

            return entities.Select(e => ToDto(e)).ToList();
        }

        /// <summary>
        /// Converte lista de DTOs DTORegistrosPaciente para lista de entidades Rcl
        /// </summary>
        public static List<Rcl> ToEntityList(IEnumerable<DTORegistrosPaciente> dtos)
        {
            // A null input yields an empty list.
            if (dtos == null)
                return new List<Rcl>();

            return dtos.Select(d => ToEntity(d)).ToList();
        }
    }
}
