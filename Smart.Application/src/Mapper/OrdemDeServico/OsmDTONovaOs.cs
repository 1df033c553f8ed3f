/*
 * Converts service orders between the Osm entity and the DTONovaOs transfer object, one at a time
 * or as whole sequences. ToDto copies the fields almost unchanged. ToEntity fills defaults for
 * absent values and sets two fields the DTO does not carry, OsmProc and OsmDtResult, so a round
 * trip cannot keep their earlier values. The list methods run the single-object methods on each
 * element, so the same null rules apply to every item.
 */
using Smart.Application.DTO.OrdemDeServico;
using Smart.Domain.Entities;
using Smart.Util;

namespace Smart.Application.Mapper.OrdemDeServico;

public static class OsmDTONovaOs
{
    public static DTONovaOs? ToDto(Osm entity)
    {
        // A null entity yields null rather than throwing, so callers must check the result.
        if (entity == null) return null;

        // Fields copy one to one with two exceptions: OsmHspNum is widened from short? to int?,
        // and a null OsmDtSolic becomes the default value of its type instead of null.
        return new DTONovaOs
        {
            // Identificação
            OsmSerie = entity.OsmSerie,
            OsmNum = entity.OsmNum,

            // Dados principais
            OsmPac = entity.OsmPac,
            OsmDthr = entity.OsmDthr,
            OsmCnv = entity.OsmCnv,
            OsmMreq = entity.OsmMreq,
            OsmStr = entity.OsmStr,
            OsmStatus = entity.OsmStatus,
            OsmHspNum = entity.OsmHspNum.HasValue ? (int?)entity.OsmHspNum.Value : null,

            // Informações do atendimento
            OsmTipo = entity.OsmTipo,
            OsmAtend = entity.OsmAtend,
            OsmCidCod = entity.OsmCidCod,
            OsmCtleCnv = entity.OsmCtleCnv,
            OsmTissGuiaPrincipal = entity.OsmTissGuiaPrincipal,
            OsmIndUrg = entity.OsmIndUrg,
            OsmTissTipoAtende = entity.OsmTissTipoAtende,
            OsmTissTipoSaida = entity.OsmTissTipoSaida,

            // Convênio / Matrícula
            OsmMcnv = entity.OsmMcnv,
            OsmDtSolic = entity.OsmDtSolic.GetValueOrDefault(),
            OsmLegCod = entity.OsmLegCod,
            OsmObs = entity.OsmObs
        };
    }

    public static Osm? ToEntity(DTONovaOs dto, string osmProc = "O") //Esta tratamento para definir OSM como Pedido Administrativo por padrão ("O"), e mudar somente na camada de Service quando for gerar Exame.
    {
        if (dto == null) return null;

        // A null OsmSerie or OsmNum becomes 0, a null OsmCnv or OsmStr becomes an empty string and
        // a null OsmIndUrg becomes "N". OsmHspNum is narrowed to short with no range check here,
        // and OsmDtResult is set to DateTime.MinValue whatever the DTO holds.
        return new Osm
        {
            // Identificação
            OsmSerie = dto.OsmSerie ?? 0,
            OsmNum = dto.OsmNum ?? 0,

            // Dados principais
            OsmPac = dto.OsmPac,
            OsmDthr = dto.OsmDthr,
            OsmCnv = dto.OsmCnv ?? string.Empty,
            OsmMreq = dto.OsmMreq,
            OsmStr = dto.OsmStr ?? string.Empty,
            OsmStatus = dto.OsmStatus,
            OsmHspNum = dto.OsmHspNum == null ? null : (short?)dto.OsmHspNum,

            // Informações do atendimento
            OsmTipo = dto.OsmTipo,
            OsmAtend = dto.OsmAtend,
            OsmCidCod = dto.OsmCidCod,
            OsmCtleCnv = dto.OsmCtleCnv,
            OsmTissGuiaPrincipal = dto.OsmTissGuiaPrincipal,
            OsmProc = osmProc,
            OsmIndUrg = dto.OsmIndUrg ?? "N",
            OsmTissTipoAtende = dto.OsmTissTipoAtende,
            OsmTissTipoSaida = dto.OsmTissTipoSaida,

            // Convênio / Matrícula
            OsmMcnv = dto.OsmMcnv,
            OsmDtResult = DateTime.MinValue,
            OsmDtSolic = dto.OsmDtSolic,
            OsmLegCod = dto.OsmLegCod,
            OsmObs = dto.OsmObs
        };
    }


    public static List<DTONovaOs> ToDtoList(IEnumerable<Osm> entities)
    {
        if (entities == null) return [];

        // Null input gives an empty list. A null element yields a null entry, because the ! only
        // silences the nullable warning.
        return [.. entities.Select(ToDto)!];
    }

    public static List<Osm> ToEntityList(IEnumerable<DTONovaOs> dtos)
    {
        if (dtos == null) return [];

        // A lambda is needed because a method-group conversion cannot use the optional osmProc
        // parameter, so every entity built here gets "O".
        return [.. dtos.Select(dto => ToEntity(dto))!];
    }
}
