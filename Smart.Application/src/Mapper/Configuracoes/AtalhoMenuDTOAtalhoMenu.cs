/*
 * Converts menu shortcut links (AtlGrpSmk) to DTOAtalhoMenu and back. The entity holds only
 * GrpCod, SmkCod and SmkTipo, while the DTO can also carry GrpDescr and SmkRot supplied by the
 * caller.
 */
using Smart.Application.DTO.Configuracoes;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.Configuracoes
{
    public static class AtalhoMenuDTOAtalhoMenu
    {
        // Entity -> DTO
        public static DTOAtalhoMenu ToDto(AtlGrpSmk entity, string? grpDescr = null, string? smkRot = null)
        {
            // grpDescr and smkRot come from the arguments, not the entity, and stay null when they
            // are omitted.
            if (entity == null) return null!;
            return new DTOAtalhoMenu
            {
                GrpCod  = entity.GrpCod,
                GrpDescr = grpDescr,          // opcional — preenchido se necessário
                SmkCod  = entity.SmkCod,
                SmkTipo = entity.SmkTipo,
                SmkRot  = smkRot              // opcional — preenchido se necessário
            };
        }

        // DTO -> Entity
        public static AtlGrpSmk ToEntity(DTOAtalhoMenu dto)
        {
            // GrpDescr and SmkRot have no entity field and are dropped in this direction.
            if (dto == null) return null!;
            return new AtlGrpSmk
            {
                GrpCod  = dto.GrpCod,
                SmkCod  = dto.SmkCod,
                SmkTipo = dto.SmkTipo
            };
        }

        public static List<DTOAtalhoMenu> ToDtoList(IEnumerable<AtlGrpSmk> entities)
        {
            if (entities == null) return new List<DTOAtalhoMenu>();
            // The lambda passes only x, so every DTO in this list has GrpDescr and SmkRot set to
            // null.
            return entities.Select(x => ToDto(x)).ToList();
        }

        public static List<AtlGrpSmk> ToEntityList(IEnumerable<DTOAtalhoMenu> dtos)
        {
            if (dtos == null) return new List<AtlGrpSmk>();
            return dtos.Select(ToEntity).ToList();
        }
    }
}
