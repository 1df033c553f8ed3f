/*
 * Copies the 21 properties that DTOBulResumo shares with the Bul entity, in both directions, with
 * no conversion, defaults or validation. Both directions list the same set of properties, so a
 * field added to one type must be added to both ToDto and ToEntity, or it drops out of a round
 * trip without notice. The list methods wrap the single-item methods and return an empty list for
 * a null sequence.
 */
using Smart.Application.DTO.Bulario;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.Bulario
{
    public static class BulDTODBulResumo
    {
        public static DTOBulResumo ToDto(Bul entity)
        {
            if (entity == null) return null!;
            // Every value is assigned as it is, and nothing relates BulIdadeMin to BulIdadeMax, so
            // nulls and any pair of ages pass through unchanged.
            return new DTOBulResumo
            {
                BulMed = entity.BulMed,
                BulApr = entity.BulApr,
                BulVia = entity.BulVia,
                BulDose = entity.BulDose,
                BulUnid = entity.BulUnid,
                BulUso = entity.BulUso,
                BulModo = entity.BulModo,
                BulObs = entity.BulObs,
                BulNome = entity.BulNome,
                BulOrdem = entity.BulOrdem,
                BulMatCod = entity.BulMatCod,
                BulRotulo = entity.BulRotulo,
                BulIndPadronizado = entity.BulIndPadronizado,
                BulIndGenerico = entity.BulIndGenerico,
                BulBulMedDil = entity.BulBulMedDil,
                BulDilQt = entity.BulDilQt,
                BulApmTipo = entity.BulApmTipo,
                BulIdadeMin = entity.BulIdadeMin,
                BulIdadeMax = entity.BulIdadeMax,
                BulQt = entity.BulQt,
                BulIndMav = entity.BulIndMav
            };
        }

        public static Bul ToEntity(DTOBulResumo dto)
        {
            if (dto == null) return null!;
            return new Bul
            {
                BulMed = dto.BulMed,
                BulApr = dto.BulApr,
                BulVia = dto.BulVia,
                BulDose = dto.BulDose,
                BulUnid = dto.BulUnid,
                BulUso = dto.BulUso,
                BulModo = dto.BulModo,
                BulObs = dto.BulObs,
                BulNome = dto.BulNome,
                BulOrdem = dto.BulOrdem,
                BulMatCod = dto.BulMatCod,
                BulRotulo = dto.BulRotulo,
                BulIndPadronizado = dto.BulIndPadronizado,
                BulIndGenerico = dto.BulIndGenerico,
                BulBulMedDil = dto.BulBulMedDil,
                BulDilQt = dto.BulDilQt,
                BulApmTipo = dto.BulApmTipo,
                BulIdadeMin = dto.BulIdadeMin,
                BulIdadeMax = dto.BulIdadeMax,
                BulQt = dto.BulQt,
                BulIndMav = dto.BulIndMav
            };
        }

        public static List<DTOBulResumo> ToDtoList(IEnumerable<Bul> entities)
        {
            if (entities == null) return new List<DTOBulResumo>();
            // ToList runs the projection at once, so the caller gets a fixed list and the source
            // is enumerated only once here. A null element produces a null entry.
            return entities.Select(ToDto).ToList();
        }

        public static List<Bul> ToEntityList(IEnumerable<DTOBulResumo> dtos)
        {
            if (dtos == null) return new List<Bul>();
            return dtos.Select(ToEntity).ToList();
        }
    }
}
