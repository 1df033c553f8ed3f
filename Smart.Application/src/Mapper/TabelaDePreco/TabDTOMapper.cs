/*
 * Maps price tables between Tab and DTOTabelaDePreco: ToDto and ToEntity copy all fields straight
 * across, and ApplyDto merges an incoming DTO onto a loaded Tab. The merge skips absent values
 * and, by default, blank strings.
 */
using Smart.Application.DTO.TabelaDePreco;
using Smart.Domain.Entities;

namespace Smart.Application.Mapper.TabelaDePreco;

public static class TabDTOMapper
{
    /// <summary>
    /// This is a field-for-field copy; a null tab throws instead of returning null.
    /// </summary>
    public static DTOTabelaDePreco ToDto(Tab tab)
    {
        if (tab is null) throw new ArgumentNullException(nameof(tab));

        return new DTOTabelaDePreco
        {
            TabCod = tab.TabCod,
            TabNome = tab.TabNome,
            TabSvmm = tab.TabSvmm,
            TabMedOcup = tab.TabMedOcup,
            TabMarkUpMatGer = tab.TabMarkUpMatGer,
            TabMarkUpMatEsp = tab.TabMarkUpMatEsp,
            TabGccCod = tab.TabGccCod,
            TabTmeCod = tab.TabTmeCod,
            TabDelLogica = tab.TabDelLogica,
            TabObs = tab.TabObs,
            TabPadrao = tab.TabPadrao,
            TabIndBase = tab.TabIndBase,
            TabIndRefCompras = tab.TabIndRefCompras,
            TabIndPadraoPreco = tab.TabIndPadraoPreco
        };
    }

    /// <summary>
    /// The ! operators do no runtime check, so a DTO with a null TabCod or TabNome still produces
    /// an entity holding those nulls. Any required-field validation has to happen before this call.
    /// </summary>
    public static Tab ToEntity(DTOTabelaDePreco dto)
    {
        if (dto is null) throw new ArgumentNullException(nameof(dto));

        return new Tab
        {
            TabCod = dto.TabCod!, // obrigatório no insert
            TabNome = dto.TabNome!,
            TabSvmm = dto.TabSvmm,
            TabMedOcup = dto.TabMedOcup,
            TabMarkUpMatGer = dto.TabMarkUpMatGer,
            TabMarkUpMatEsp = dto.TabMarkUpMatEsp,
            TabGccCod = dto.TabGccCod,
            TabTmeCod = dto.TabTmeCod,
            TabDelLogica = dto.TabDelLogica,
            TabObs = dto.TabObs,
            TabPadrao = dto.TabPadrao,
            TabIndBase = dto.TabIndBase,
            TabIndRefCompras = dto.TabIndRefCompras,
            TabIndPadraoPreco = dto.TabIndPadraoPreco
        };
    }

    /// <summary>
    /// Atualiza somente o que veio no DTO.
    /// Regra: para strings nullable, null = "não veio" (preserva), não sobrescreve com null.
    /// </summary>
    public static void ApplyDto(Tab entity, DTOTabelaDePreco dto, bool allowEmptyStringsToClear = false)
    {
        // allowEmptyStringsToClear decides what blank text means. False, the default, treats "" or
        // "   " like null and keeps the stored value; true writes it through. For example, TabObs
        // = "" leaves TabObs unchanged by default but empties it with the flag. TabCod is never
        // changed here.
        if (entity is null) throw new ArgumentNullException(nameof(entity));
        if (dto is null) throw new ArgumentNullException(nameof(dto));

        // strings nullable: só aplica se não for null
        if (dto.TabNome is not null && (allowEmptyStringsToClear || !string.IsNullOrWhiteSpace(dto.TabNome)))
            entity.TabNome = dto.TabNome;

        // Each field is tested on its own, so one DTO may change any subset of them, and the order
        // of the checks does not matter.
        if (dto.TabSvmm is not null && (allowEmptyStringsToClear || !string.IsNullOrWhiteSpace(dto.TabSvmm)))
            entity.TabSvmm = dto.TabSvmm;

        if (dto.TabMedOcup is not null && (allowEmptyStringsToClear || !string.IsNullOrWhiteSpace(dto.TabMedOcup)))
            entity.TabMedOcup = dto.TabMedOcup;

        // TabMarkUpMatGer, TabMarkUpMatEsp and TabTmeCod are checked only for null, so the flag
        // has no effect on them.
        if (dto.TabMarkUpMatGer is not null)
            entity.TabMarkUpMatGer = dto.TabMarkUpMatGer;

        if (dto.TabMarkUpMatEsp is not null)
            entity.TabMarkUpMatEsp = dto.TabMarkUpMatEsp;

        if (dto.TabGccCod is not null && (allowEmptyStringsToClear || !string.IsNullOrWhiteSpace(dto.TabGccCod)))
            entity.TabGccCod = dto.TabGccCod;

        if (dto.TabTmeCod is not null)
            entity.TabTmeCod = dto.TabTmeCod;

        if (dto.TabDelLogica is not null && (allowEmptyStringsToClear || !string.IsNullOrWhiteSpace(dto.TabDelLogica)))
            entity.TabDelLogica = dto.TabDelLogica;

        if (dto.TabObs is not null && (allowEmptyStringsToClear || !string.IsNullOrWhiteSpace(dto.TabObs)))
            entity.TabObs = dto.TabObs;

        if (dto.TabPadrao is not null && (allowEmptyStringsToClear || !string.IsNullOrWhiteSpace(dto.TabPadrao)))
            entity.TabPadrao = dto.TabPadrao;

        if (dto.TabIndBase is not null && (allowEmptyStringsToClear || !string.IsNullOrWhiteSpace(dto.TabIndBase)))
            entity.TabIndBase = dto.TabIndBase;

        if (dto.TabIndRefCompras is not null && (allowEmptyStringsToClear || !string.IsNullOrWhiteSpace(dto.TabIndRefCompras)))
            entity.TabIndRefCompras = dto.TabIndRefCompras;

        if (dto.TabIndPadraoPreco is not null && (allowEmptyStringsToClear || !string.IsNullOrWhiteSpace(dto.TabIndPadraoPreco)))
            entity.TabIndPadraoPreco = dto.TabIndPadraoPreco;
    }
}
