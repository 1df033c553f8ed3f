// Stands in for Syncfusion.DocIO.DLS sections (Syncfusion document libraries): page setup, headers and footers, and the body of a section.
using Syncfusion.Drawing;

namespace Syncfusion.DocIO.DLS
{
    public class WSection : Entity
    {
        public WSection()
        {
            Body = new WTextBody();
            Body.Owner = this;
            HeadersFooters = new WHeadersFooters(this);
        }

        public WPageSetup PageSetup { get; } = new();

        public WHeadersFooters HeadersFooters { get; }

        public WTextBody Body { get; }

        public override Entity Clone()
        {
            WSection copia = new();
            copia.PageSetup.CopiarDe(PageSetup);
            Body.CopiarPara(copia.Body);
            HeadersFooters.CopiarPara(copia.HeadersFooters);
            return copia;
        }
    }

    /// <summary>Tamanhos de página, em pontos.</summary>
    public static class PageSize
    {
        public static readonly SizeF A4 = new(595.3f, 841.9f);
        public static readonly SizeF A5 = new(419.55f, 595.3f);
    }

    public class MarginsF
    {
        public float Left { get; set; }
        public float Right { get; set; }
        public float Top { get; set; }
        public float Bottom { get; set; }
    }

    /// <summary>Página da seção, tudo em pontos; as distâncias do cabeçalho e do rodapé contam da borda da folha.</summary>
    public class WPageSetup
    {
        public SizeF PageSize { get; set; } = DLS.PageSize.A4;

        public MarginsF Margins { get; } = new() { Left = 72f, Right = 72f, Top = 72f, Bottom = 72f };

        public float HeaderDistance { get; set; } = 36f;

        public float FooterDistance { get; set; } = 36f;

        internal void CopiarDe(WPageSetup origem)
        {
            PageSize = origem.PageSize;
            Margins.Left = origem.Margins.Left;
            Margins.Right = origem.Margins.Right;
            Margins.Top = origem.Margins.Top;
            Margins.Bottom = origem.Margins.Bottom;
            HeaderDistance = origem.HeaderDistance;
            FooterDistance = origem.FooterDistance;
        }
    }

    public class WHeadersFooters
    {
        internal WHeadersFooters(WSection secao)
        {
            OddHeader = new HeaderFooter { Owner = secao };
            EvenHeader = new HeaderFooter { Owner = secao };
            FirstPageHeader = new HeaderFooter { Owner = secao };
            OddFooter = new HeaderFooter { Owner = secao };
            EvenFooter = new HeaderFooter { Owner = secao };
            FirstPageFooter = new HeaderFooter { Owner = secao };
        }

        /// <summary>O cabeçalho de todas as páginas (o das páginas ímpares).</summary>
        public HeaderFooter Header => OddHeader;

        /// <summary>O rodapé de todas as páginas (o das páginas ímpares).</summary>
        public HeaderFooter Footer => OddFooter;

        public HeaderFooter OddHeader { get; }
        public HeaderFooter EvenHeader { get; }
        public HeaderFooter FirstPageHeader { get; }
        public HeaderFooter OddFooter { get; }
        public HeaderFooter EvenFooter { get; }
        public HeaderFooter FirstPageFooter { get; }

        internal void CopiarPara(WHeadersFooters destino)
        {
            OddHeader.CopiarPara(destino.OddHeader);
            EvenHeader.CopiarPara(destino.EvenHeader);
            FirstPageHeader.CopiarPara(destino.FirstPageHeader);
            OddFooter.CopiarPara(destino.OddFooter);
            EvenFooter.CopiarPara(destino.EvenFooter);
            FirstPageFooter.CopiarPara(destino.FirstPageFooter);
        }
    }

    public class HeaderFooter : WTextBody
    {
    }
}
