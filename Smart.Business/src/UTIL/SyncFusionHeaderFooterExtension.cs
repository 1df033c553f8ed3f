/*
 * Extension methods on DocIO's WordDocument for the print path. They copy header and footer
 * content from separate documents into a section, clear the headers and footers of the first
 * section, and set page size and margins from the print DTO. SetHeaderAndFooter and
 * SetMarginSection work only on the section and documents passed in; the extended document is just
 * the call target.
 */
using Smart.Business.DTO.Impressao;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using WordDocument = Syncfusion.DocIO.DLS.WordDocument;

namespace Smart.Business.UTIL;

public static class SyncFusionHeaderFooterExtension
{
    /// <summary>
    ///     Set the Header and Footer from the another Word document.
    /// </summary>
    /// <param name="wDocument">Destination document.</param>
    /// <param name="section">Destination section.</param>
    /// <param name="wDocumentHeader">Source header document.</param>
    /// <param name="wDocumentFooter">Source footer document.</param>
    public static void SetHeaderAndFooter(this WordDocument wDocument, WSection section,
        WordDocument wDocumentHeader, WordDocument wDocumentFooter)
    {
        // Only the first-section body of each source is copied. Entities are cloned, so the
        // sources can be closed afterwards, and they are appended after anything already in the
        // destination header or footer.
        foreach (Entity entity in wDocumentHeader.Sections[0].Body.ChildEntities)
        {
            section.HeadersFooters.Header.ChildEntities.Add(entity.Clone());
        }

        foreach (IEntity entity in wDocumentFooter.Sections[0].Body.ChildEntities)
        {
            section.HeadersFooters.Footer.ChildEntities.Add(entity.Clone());
        }
    }

    /// <summary>
    ///     Removes the Header and Footer from the Word document.
    /// </summary>
    /// <param name="wDocument">Destination document.</param>
    public static void RemoveHeaderAndFooter(this WordDocument wDocument)
    {
        // All six header/footer variants are cleared, but only in the first section.
        var section = wDocument.Document.Sections[0];

        section.HeadersFooters.OddHeader.ChildEntities.Clear();
        section.HeadersFooters.EvenHeader.ChildEntities.Clear();
        section.HeadersFooters.FirstPageHeader.ChildEntities.Clear();
        section.HeadersFooters.OddFooter.ChildEntities.Clear();
        section.HeadersFooters.EvenFooter.ChildEntities.Clear();
        section.HeadersFooters.FirstPageFooter.ChildEntities.Clear();
    }

    public static void SetMarginSection(this WordDocument wordDocument, WSection section, DTOImpressao dtoImpressao)
    {
        // Each margin is the DTO value multiplied by 0.027. The left/right default of 1000 gives
        // 27; top and bottom default to 0.
        float unidade = 0.027F;

        // PplId 2 selects A5; any other value selects A4.
        if (dtoImpressao.PplId == 2)
        {
            section.PageSetup.PageSize = PageSize.A5;
        }
        else
        {
            section.PageSetup.PageSize = PageSize.A4;
        }

        // Null margins are written back into the DTO, so the caller's object keeps these defaults
        // after the call.
        if (dtoImpressao.PplMSup == null)
            dtoImpressao.PplMSup = 0;

        if (dtoImpressao.PplMInf == null)
            dtoImpressao.PplMInf = 0;

        if (dtoImpressao.PplMEsq == null)
            dtoImpressao.PplMEsq = 1000;

        if (dtoImpressao.PplMDir == null)
            dtoImpressao.PplMDir = 1000;

        section.PageSetup.Margins.Top = (dtoImpressao.PplMSup * unidade)!.Value;
        section.PageSetup.Margins.Bottom = (dtoImpressao.PplMInf * unidade)!.Value;
        section.PageSetup.Margins.Left = (dtoImpressao.PplMEsq * unidade)!.Value;
        section.PageSetup.Margins.Right = (dtoImpressao.PplMDir * unidade)!.Value;
    }
}
