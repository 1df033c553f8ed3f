/*
 * Converts exam items between the Smm entity and DTONovaSmm. ToDto copies stored values as they
 * are and changes only SmmVlr, to float. ToEntity passes each text field through NormalizarTexto
 * or NormalizarTextoOpcional, which trim it and cut it to a fixed length, and it turns missing
 * numbers into 0 or null. SmmPreCcv and SmmTabCod go only from the DTO to the entity, so ToDto
 * never returns them.
 */
using Smart.Application.DTO.OrdemDeServico;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.OrdemDeServico;

public static class SmmDTONovaSmm
{
    public static DTONovaSmm? ToDto(Smm entity)
    {
        if (entity == null) return null;

        // Nothing is trimmed or truncated in this direction; SmmVlr goes through an explicit float
        // cast.
        return new DTONovaSmm
        {

            SmmOsmSerie = entity.SmmOsmSerie,
            SmmOsm = entity.SmmOsm,
            SmmNum = entity.SmmNum,

            SmmTpcod = entity.SmmTpcod,
            SmmCod = entity.SmmCod,

            SmmQt = entity.SmmQt,
            SmmExec = entity.SmmExec,
            SmmSfat = entity.SmmSfat,

            SmmRep = entity.SmmRep,

            SmmStr = entity.SmmStr,

            SmmMed = entity.SmmMed,

            SmmAux = entity.SmmAux,

            SmmVlr = (float)entity.SmmVlr,

            SmmIndUrg = entity.SmmIndUrg,

            SmmExportFat = entity.SmmExportFat,

            SmmDthrColeta = entity.SmmDthrColeta,

            SmmLtaCod = entity.SmmLtaCod,

            SmmProCod = entity.SmmProCod,

            SmmCceNum = entity.SmmCceNum,

            SmmAmoCod = entity.SmmAmoCod,

            SmmCthNum = entity.SmmCthNum,

            SmmObsAmostra = entity.SmmObsAmostra,

            SmmSeqAmostra = entity.SmmSeqAmostra,

            SmmNumPai = entity.SmmNumPai,

            SmmCodAmostra = entity.SmmCodAmostra,

            SmmEtiCodAmostra = entity.SmmEtiCodAmostra,

            SmmUsrLoginColeta = entity.SmmUsrLoginColeta,

            SmmDthrLanc = entity.SmmDthrLanc
        };
    }

    public static Smm? ToEntity(DTONovaSmm dto)
    {
        if (dto == null) return null;

        // Each text limit here is 1, 3, 5, 8, 10, 20 or 100 characters. A null SmmQt, SmmMed or
        // SmmVlr becomes 0. SmmAux keeps only a positive value, so null, zero and negative values
        // are all stored as null. A blank SmmExportFat becomes "S". A blank SmmCodAmostra or
        // SmmAmoCod becomes null, while the other text fields become empty strings.
        return new Smm
        {
            SmmOsmSerie = dto.SmmOsmSerie,
            SmmOsm = dto.SmmOsm,
            SmmNum = dto.SmmNum,
            SmmTpcod = NormalizarTexto(dto.SmmTpcod, 1),
            SmmCod = NormalizarTexto(dto.SmmCod, 8),
            SmmQt = dto.SmmQt ?? 0,
            SmmExec = NormalizarTexto(dto.SmmExec, 1),
            SmmSfat = NormalizarTexto(dto.SmmSfat, 1),
            SmmRep = NormalizarTexto(dto.SmmRep, 10),
            SmmStr = NormalizarTexto(dto.SmmStr, 3),
            SmmMed = dto.SmmMed ?? 0,
            SmmAux = (dto.SmmAux ?? 0) > 0 ? dto.SmmAux : null,
            SmmVlr = dto.SmmVlr ?? 0,
            SmmIndUrg = NormalizarTexto(dto.SmmIndUrg, 1),
            SmmExportFat = string.IsNullOrWhiteSpace(dto.SmmExportFat)
                ? "S"
                : NormalizarTexto(dto.SmmExportFat, 1),
            SmmDthrColeta = dto.SmmDthrColeta,
            SmmCodAmostra = NormalizarTextoOpcional(dto.SmmCodAmostra, 20),
            SmmLtaCod = NormalizarTexto(dto.SmmLtaCod, 8),
            SmmProCod = dto.SmmProCod,
            SmmCceNum = dto.SmmCceNum,
            SmmAmoCod = NormalizarTextoOpcional(dto.SmmAmoCod, 5),
            SmmCthNum = dto.SmmCthNum,
            SmmObsAmostra = NormalizarTexto(dto.SmmObsAmostra, 100),
            SmmSeqAmostra = dto.SmmSeqAmostra,
            SmmNumPai = dto.SmmNumPai,
            SmmEtiCodAmostra = dto.SmmEtiCodAmostra,
            SmmUsrLoginColeta = dto.SmmUsrLoginColeta,
            SmmDthrLanc = dto.SmmDthrLanc,
            SmmPreCcv = dto.SmmPreCcv,
            SmmTabCod = dto.SmmTabCod,
        };
    }

    private static string NormalizarTexto(string? valor, int tamanhoMaximo)
    {
        // Null becomes an empty string, so fields passed through here are never stored as null.
        var normalizado = valor?.Trim() ?? string.Empty;

        // Only text longer than the limit is sliced: "  ABCDEFGHIJ " with a limit of 8 trims to
        // "ABCDEFGHIJ" and returns "ABCDEFGH". A negative limit makes the slice throw.
        return normalizado.Length <= tamanhoMaximo ? normalizado : normalizado[..tamanhoMaximo];
    }

    private static string? NormalizarTextoOpcional(string? valor, int tamanhoMaximo)
    {
        var normalizado = valor?.Trim();

        // The check runs after trimming, so whitespace-only input such as "   " also returns null.
        if (string.IsNullOrEmpty(normalizado))
        {
            return null;
        }

        return normalizado.Length <= tamanhoMaximo ? normalizado : normalizado[..tamanhoMaximo];
    }

    public static List<DTONovaSmm> ToDtoList(IEnumerable<Smm> entities)
    {
        if (entities == null) return [];

        // Null input gives an empty list, and null elements become null entries.
        return [.. entities.Select(ToDto)!];
    }

    public static List<Smm> ToEntityList(IEnumerable<DTONovaSmm> dtos)
    {
        if (dtos == null) return [];

        // A method group works here because ToEntity takes a single parameter; each null DTO
        // becomes a null entry.
        return [.. dtos.Select(ToEntity)!];
    }
}
