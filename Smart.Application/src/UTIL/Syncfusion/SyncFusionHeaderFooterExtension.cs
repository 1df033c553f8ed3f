/*
 * Extension methods that prepare a Word section for printing with Syncfusion DocIO: copying header
 * and footer content from separate documents, clearing headers and footers, and setting page size
 * and margins from a print DTO. Paper size prefers explicit dimensions in thousandths of a
 * centimetre, then A5 for paper id 2, else A4. Margins prefer values already in points, else
 * thousandths of a centimetre with a 1 cm default that is written back into the DTO.
 */
using Syncfusion.DocIO.DLS;
using Syncfusion.Drawing;
using Smart.Application.DTO.Impressao;
namespace Smart.Application.UTIL.Syncfusion
{
    public static class SyncFusionHeaderFooterExtension
    {
        /// <summary>
        /// Example: 21000 thousandths (21 cm) × 0.028346457 ≈ 595.3 points, the A4 width.
        /// </summary>
        private const float ConversaoMilesimoCmParaPonto = 0.028346457f; // equivalente a (1 / 1000) * 28,3464567
        private const int MargemPadraoMilesimoCm = 1000; // 1 cm padrão para fallback
        /// <summary>
        /// 100 points is about 3.5 cm; anything smaller falls back to the paper-id rule.
        /// </summary>
        private const float DimensaoMinimaPapelEmPontos = 100f; // evita valores degenerados

        public static void SetHeaderAndFooter(this global::Syncfusion.DocIO.DLS.WordDocument wDocument, global::Syncfusion.DocIO.DLS.WSection section, global::Syncfusion.DocIO.DLS.WordDocument wDocumentHeader, global::Syncfusion.DocIO.DLS.WordDocument wDocumentFooter)
        {
            // Each body element of each header-document section is cloned and appended after what
            // the section's Header already holds; the footer loop does the same for Footer. Only
            // the given section changes.
            foreach (WSection sectionHeader in wDocumentHeader.Sections)
            {
                foreach (Entity itemHeader in sectionHeader.Body.ChildEntities)
                {
                    section.HeadersFooters.Header.ChildEntities.Add(itemHeader.Clone());
                }
            }

            foreach (WSection sectionFooter in wDocumentFooter.Sections)
            {
                foreach (IEntity itemFooter in sectionFooter.Body.ChildEntities)
                {
                    section.HeadersFooters.Footer.ChildEntities.Add(itemFooter.Clone());
                }
            }
        }

        public static void RemoveHeaderAndFooter(this WordDocument wDocument)
        {
            // Only the first section is cleared, in all its odd, even and first-page variants.
            WSection sec = wDocument.Document.Sections[0];

            sec.HeadersFooters.OddHeader.ChildEntities.Clear();
            sec.HeadersFooters.EvenHeader.ChildEntities.Clear();
            sec.HeadersFooters.FirstPageHeader.ChildEntities.Clear();

            sec.HeadersFooters.OddFooter.ChildEntities.Clear();
            sec.HeadersFooters.EvenFooter.ChildEntities.Clear();
            sec.HeadersFooters.FirstPageFooter.ChildEntities.Clear();
        }

        public static void SetMarginSection(this WordDocument wordDocument, WSection section, DTOImpressao dtoImpressao)
        {
            // Valid explicit dimensions take precedence over the paper id.
            if (TentarConverterTamanhoPapel(dtoImpressao, out var tamanhoPapel))
            {
                section.PageSetup.PageSize = tamanhoPapel;
            }
            else if (dtoImpressao.PplId == 2)
            {
                section.PageSetup.PageSize = PageSize.A5;
            }
            else
            {
                section.PageSetup.PageSize = PageSize.A4;
            }

            AplicarMargens(section, dtoImpressao);

            // Uses the margins just applied as the header and footer distances from the page edge.
            if (dtoImpressao.CabecalhoRodapeNasMargens)
            {
                section.PageSetup.HeaderDistance = section.PageSetup.Margins.Top;
                section.PageSetup.FooterDistance = section.PageSetup.Margins.Bottom;
            }
        }

        private static void AplicarMargens(WSection section, DTOImpressao dtoImpressao)
        {
            // Point values are used only when all four are present; a partial set falls through to
            // the centimetre values.
            if (dtoImpressao.MargemEsquerdaPt.HasValue &&
                dtoImpressao.MargemDireitaPt.HasValue &&
                dtoImpressao.MargemSuperiorPt.HasValue &&
                dtoImpressao.MargemInferiorPt.HasValue)
            {
                section.PageSetup.Margins.Top = dtoImpressao.MargemSuperiorPt.Value;
                section.PageSetup.Margins.Bottom = dtoImpressao.MargemInferiorPt.Value;
                section.PageSetup.Margins.Left = dtoImpressao.MargemEsquerdaPt.Value;
                section.PageSetup.Margins.Right = dtoImpressao.MargemDireitaPt.Value;
                return;
            }

            // Defaults are written into the DTO itself, so the caller's object keeps 1000 for each
            // missing margin after the call.
            dtoImpressao.PplMSup ??= MargemPadraoMilesimoCm;
            dtoImpressao.PplMInf ??= MargemPadraoMilesimoCm;
            dtoImpressao.PplMEsq ??= MargemPadraoMilesimoCm;
            dtoImpressao.PplMDir ??= MargemPadraoMilesimoCm;

            // Example: 1000 × 0.028346457 ≈ 28.35 points, i.e. 1 cm.
            section.PageSetup.Margins.Top = (float)(dtoImpressao.PplMSup! * ConversaoMilesimoCmParaPonto);
            section.PageSetup.Margins.Bottom = (float)(dtoImpressao.PplMInf! * ConversaoMilesimoCmParaPonto);
            section.PageSetup.Margins.Left = (float)(dtoImpressao.PplMEsq! * ConversaoMilesimoCmParaPonto);
            section.PageSetup.Margins.Right = (float)(dtoImpressao.PplMDir! * ConversaoMilesimoCmParaPonto);
        }

        private static bool TentarConverterTamanhoPapel(DTOImpressao dtoImpressao, out SizeF tamanhoPapel)
        {
            tamanhoPapel = SizeF.Empty;

            // "is not > 0" holds for null, zero and negative values, so any of these rejects
            // explicit dimensions.
            if (dtoImpressao.PplLargura is not > 0 || dtoImpressao.PplAltura is not > 0)
            {
                return false;
            }

            var larguraPt = dtoImpressao.PplLargura.Value * ConversaoMilesimoCmParaPonto;
            var alturaPt = dtoImpressao.PplAltura.Value * ConversaoMilesimoCmParaPonto;

            // Example: 3000 thousandths gives about 85 points, under the 100 minimum, so the A5/A4
            // rule applies.
            if (larguraPt < DimensaoMinimaPapelEmPontos || alturaPt < DimensaoMinimaPapelEmPontos)
            {
                return false;
            }

            tamanhoPapel = new SizeF(larguraPt, alturaPt);
            return true;
        }
    }
}
