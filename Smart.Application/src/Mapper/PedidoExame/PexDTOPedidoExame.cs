/*
 * Converts between the Pex entity and DTOPedidoExame by copying the same fourteen fields in each
 * direction, unchanged and without defaults. The list methods apply the single-object conversion
 * to every element, and a null sequence gives an empty list.
 */
using Smart.Application.DTO.PedidoExame;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.PedidoExame;

public static class PexDTOPedidoExame
{
    // Entity -> DTO
    public static DTOPedidoExame? ToDto(Pex entity)
    {
        // A null entity returns null instead of throwing.
        if (entity == null) return null;

        // Null values are copied as null, and no field is converted or defaulted.
        return new DTOPedidoExame
        {
            PexPac = entity.PexPac,           
            PexHsp = entity.PexHsp,           
            PexMed = entity.PexMed,           
            PexDthr = entity.PexDthr,      
            PexDthrAgenda = entity.PexDthrAgenda,   
            PexObs = entity.PexObs,      
            PexDthrDigit = entity.PexDthrDigit,   
            PexDelMotivo = entity.PexDelMotivo,   
            PexOsmSerie = entity.PexOsmSerie,    
            PexOsmNum = entity.PexOsmNum,      
            PexPedMarc = entity.PexPedMarc,     
            PexIndUrg = entity.PexIndUrg,       
            PexCid = entity.PexCid,          
            PexJustifRetroativa = entity.PexJustifRetroativa 
        };
    }

    // DTO -> Entity
    public static Pex? ToEntity(DTOPedidoExame dto)
    {
        if (dto == null) return null;

        // Any Pex member not listed here is not set by this initializer, so a round trip through
        // the DTO keeps only these fourteen fields.
        return new Pex
        {
            PexPac = dto.PexPac,
            PexHsp = dto.PexHsp,     
            PexMed = dto.PexMed,     
            PexDthr = dto.PexDthr,     
            PexDthrAgenda = dto.PexDthrAgenda,
            PexObs = dto.PexObs,         
            PexDthrDigit = dto.PexDthrDigit,                         
            PexDelMotivo = dto.PexDelMotivo,     
            PexOsmSerie = dto.PexOsmSerie,     
            PexOsmNum = dto.PexOsmNum,             
            PexPedMarc = dto.PexPedMarc,      
            PexIndUrg = dto.PexIndUrg,          
            PexCid = dto.PexCid,               
            PexJustifRetroativa = dto.PexJustifRetroativa 
        };
    }

    // Listas
    public static List<DTOPedidoExame> ToDtoList(IEnumerable<Pex> entities)
    {
        // A null sequence gives a new empty list rather than null.
        if (entities == null) return new List<DTOPedidoExame>();

        // Each null element maps to a null entry in the result.
        return entities.Select(ToDto).ToList();
    }

    public static List<Pex> ToEntityList(IEnumerable<DTOPedidoExame> dtos)
    {
        if (dtos == null) return new List<Pex>();

        // Null DTOs likewise become null entries.
        return dtos.Select(ToEntity).ToList();
    }
}
