// Stands in for Syncfusion.HtmlConverter (Syncfusion HTML to PDF converter): no browser is run; the HTML's text, tables and
// embedded pictures become a document (HtmlAgilityPack reads the HTML) that DocIORenderer lays out on pages of the set size.
using System.Text.RegularExpressions;
using HtmlAgilityPack;
using Syncfusion.DocIO.DLS;
using Syncfusion.Drawing;
using Syncfusion.Pdf;

namespace Syncfusion.HtmlConverter
{
    public enum HtmlRenderingEngine
    {
        Blink
    }

    public class BlinkConverterSettings
    {
        /// <summary>Caminho do navegador; guardado, o stand-in não abre navegador.</summary>
        public string BlinkPath { get; set; }

        public string TempPath { get; set; }

        public List<string> CommandLineArguments { get; } = new();

        public Size ViewPortSize { get; set; }

        public PdfPageOrientation Orientation { get; set; } = PdfPageOrientation.Portrait;

        /// <summary>Tamanho da folha em pontos (A4).</summary>
        public SizeF PdfPageSize { get; set; } = PageSize.A4;
    }

    public class HtmlToPdfConverter
    {
        // Margem da folha, em pontos (1 cm).
        private const float Margem = 28.35f;

        /// <summary>
        /// The engine argument is ignored, and of ConverterSettings only PdfPageSize is read, so
        /// Orientation, ViewPortSize, BlinkPath, TempPath and CommandLineArguments have no effect.
        /// Syncfusion's Blink converter applies the orientation and viewport to its rendering.
        /// </summary>
        public HtmlToPdfConverter(HtmlRenderingEngine renderingEngine)
        {
        }

        public BlinkConverterSettings ConverterSettings { get; set; } = new();

        /// <summary>
        /// baseurl is ignored, so relative links, stylesheets and pictures are never fetched.
        /// Syncfusion's Blink converter resolves them against this base address.
        /// </summary>
        public PdfDocument Convert(string html, string baseurl)
        {
            WordDocument documento = new();
            WSection secao = documento.AddSection();
            secao.PageSetup.PageSize = ConverterSettings.PdfPageSize;
            secao.PageSetup.Margins.Left = secao.PageSetup.Margins.Right = Margem;
            secao.PageSetup.Margins.Top = secao.PageSetup.Margins.Bottom = Margem;

            HtmlDocument pagina = new();
            pagina.LoadHtml(html ?? "");
            new LeitorHtml(secao.Body).Ler(pagina.DocumentNode);

            using DocIORenderer.DocIORenderer renderizador = new();
            return renderizador.ConvertToPDF(documento);
        }
    }

    /// <summary>Blocos viram parágrafos, tabelas viram tabelas, negrito/itálico/títulos viram o formato do texto.</summary>
    internal sealed class LeitorHtml
    {
        /// <summary>
        /// Style, script and link elements are dropped whole, so stylesheets and scripts have no
        /// effect. The only styling read is an inline font-size in px or pt and text-align or
        /// align. A browser, as Syncfusion's Blink converter uses, applies full CSS.
        /// </summary>
        private static readonly HashSet<string> Ignorados = new(StringComparer.OrdinalIgnoreCase) { "head", "script", "style", "title", "meta", "link", "noscript" };
        private static readonly HashSet<string> Blocos = new(StringComparer.OrdinalIgnoreCase)
        {
            "p", "div", "h1", "h2", "h3", "h4", "h5", "h6", "li", "ul", "ol", "section", "article", "header", "footer",
            "body", "html", "pre", "blockquote", "center", "hr", "main", "nav", "form", "fieldset", "dl", "dt", "dd", "caption"
        };

        private readonly WTextBody _corpo;
        private WParagraph _paragrafo;

        public LeitorHtml(WTextBody corpo) { _corpo = corpo; }

        public void Ler(HtmlNode raiz)
        {
            Percorrer(raiz, new WCharacterFormat { FontName = "Arial", FontSize = 12 }, HorizontalAlignment.Left, false);
            _paragrafo = null;
        }

        private void Percorrer(HtmlNode no, WCharacterFormat formato, HorizontalAlignment alinhamento, bool preformatado)
        {
            foreach (HtmlNode filho in no.ChildNodes)
            {
                switch (filho.NodeType)
                {
                    case HtmlNodeType.Text:
                        string texto = HtmlEntity.DeEntitize(filho.InnerText);
                        if (!preformatado)
                        {
                            texto = Regex.Replace(texto, @"\s+", " ");
                            if (_paragrafo == null)
                            {
                                texto = texto.TrimStart();
                            }
                        }
                        if (texto.Length > 0)
                        {
                            WTextRange trecho = (WTextRange)Paragrafo(alinhamento).AppendText(texto);
                            trecho.CharacterFormat.FontName = formato.FontName;
                            trecho.CharacterFormat.FontSize = formato.FontSize;
                            trecho.CharacterFormat.Bold = formato.Bold;
                            trecho.CharacterFormat.Italic = formato.Italic;
                        }
                        break;
                    case HtmlNodeType.Element:
                        Elemento(filho, formato, alinhamento, preformatado);
                        break;
                }
            }
        }

        private void Elemento(HtmlNode no, WCharacterFormat formatoPai, HorizontalAlignment alinhamentoPai, bool preformatado)
        {
            string nome = no.Name.ToLowerInvariant();
            if (Ignorados.Contains(nome))
            {
                return;
            }

            WCharacterFormat formato = new() { FontName = formatoPai.FontName, FontSize = formatoPai.FontSize, Bold = formatoPai.Bold, Italic = formatoPai.Italic };
            switch (nome)
            {
                case "b": case "strong": case "th": formato.Bold = true; break;
                case "i": case "em": formato.Italic = true; break;
                case "h1": formato.FontSize = 24; formato.Bold = true; break;
                case "h2": formato.FontSize = 18; formato.Bold = true; break;
                case "h3": formato.FontSize = 14; formato.Bold = true; break;
                case "h4": formato.FontSize = 12; formato.Bold = true; break;
                case "h5": formato.FontSize = 10; formato.Bold = true; break;
                case "h6": formato.FontSize = 8; formato.Bold = true; break;
                case "small": formato.FontSize = Math.Max(6, formato.FontSize - 2); break;
            }
            Match tamanho = Regex.Match(no.GetAttributeValue("style", ""), @"font-size\s*:\s*([\d.]+)\s*(px|pt)", RegexOptions.IgnoreCase);
            if (tamanho.Success && float.TryParse(tamanho.Groups[1].Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float valor))
            {
                formato.FontSize = tamanho.Groups[2].Value.Equals("px", StringComparison.OrdinalIgnoreCase) ? valor * 0.75f : valor;
            }
            HorizontalAlignment alinhamento = Alinhamento(no) ?? (nome == "center" ? HorizontalAlignment.Center : alinhamentoPai);

            switch (nome)
            {
                case "br":
                    Paragrafo(alinhamento).ChildEntities.Add(new Break(BreakType.LineBreak));
                    return;
                case "img":
                    Imagem(no, alinhamento);
                    return;
                case "table":
                    _paragrafo = null;
                    Tabela(no, formato, alinhamento);
                    return;
            }

            bool bloco = Blocos.Contains(nome);
            if (bloco)
            {
                _paragrafo = null;
            }
            Percorrer(no, formato, alinhamento, preformatado || nome == "pre");
            if (bloco)
            {
                if (nome == "hr" || nome == "p" && _paragrafo == null)
                {
                    Paragrafo(alinhamento);
                }
                _paragrafo = null;
            }
        }

        private static HorizontalAlignment? Alinhamento(HtmlNode no)
        {
            string valor = no.GetAttributeValue("align", "");
            Match estilo = Regex.Match(no.GetAttributeValue("style", ""), @"text-align\s*:\s*(\w+)", RegexOptions.IgnoreCase);
            if (estilo.Success)
            {
                valor = estilo.Groups[1].Value;
            }
            return valor.ToLowerInvariant() switch
            {
                "center" => HorizontalAlignment.Center,
                "right" => HorizontalAlignment.Right,
                "justify" => HorizontalAlignment.Justify,
                "left" => HorizontalAlignment.Left,
                _ => null
            };
        }

        private WParagraph Paragrafo(HorizontalAlignment alinhamento)
        {
            if (_paragrafo == null)
            {
                _paragrafo = (WParagraph)_corpo.AddParagraph();
                _paragrafo.ParagraphFormat.HorizontalAlignment = alinhamento;
            }
            return _paragrafo;
        }

        private void Tabela(HtmlNode tabelaHtml, WCharacterFormat formato, HorizontalAlignment alinhamento)
        {
            WTable tabela = new();
            foreach (HtmlNode linhaHtml in tabelaHtml.Descendants("tr").Where(tr => tr.Ancestors("table").FirstOrDefault() == tabelaHtml))
            {
                WTableRow linha = new();
                // colspan and rowspan are not read, so each td or th becomes exactly one cell. A
                // browser spans such a cell across columns or rows.
                foreach (HtmlNode celulaHtml in linhaHtml.ChildNodes.Where(n => n.Name is "td" or "th"))
                {
                    WTableCell celula = new();
                    LeitorHtml leitor = new(celula);
                    WCharacterFormat formatoCelula = new() { FontName = formato.FontName, FontSize = formato.FontSize, Bold = formato.Bold || celulaHtml.Name == "th", Italic = formato.Italic };
                    leitor.Percorrer(celulaHtml, formatoCelula, Alinhamento(celulaHtml) ?? alinhamento, false);
                    linha.Cells.Add(celula);
                }
                if (linha.Cells.Count > 0)
                {
                    tabela.Rows.Add(linha);
                }
            }
            if (tabela.Rows.Count > 0)
            {
                _corpo.ChildEntities.Add(tabela);
            }
        }

        /// <summary>Só imagens embutidas (data:...;base64); largura e altura em pixels viram pontos.</summary>
        private void Imagem(HtmlNode no, HorizontalAlignment alinhamento)
        {
            Match dados = Regex.Match(no.GetAttributeValue("src", ""), @"^data:[^;,]*;base64,(.*)$", RegexOptions.Singleline);
            if (!dados.Success)
            {
                return;
            }
            byte[] bytes;
            try
            {
                bytes = System.Convert.FromBase64String(dados.Groups[1].Value.Trim());
            }
            catch (FormatException)
            {
                return;
            }

            WPicture imagem = new();
            imagem.LoadImage(new MemoryStream(bytes));
            // The size is set only when both width and height parse as numbers. With just one of
            // them, a percentage or a CSS width, the picture keeps the size LoadImage gives it. A
            // browser instead scales the missing side to keep the aspect ratio.
            if (float.TryParse(no.GetAttributeValue("width", ""), out float largura) && float.TryParse(no.GetAttributeValue("height", ""), out float altura))
            {
                imagem.Width = largura * 0.75f;
                imagem.Height = altura * 0.75f;
            }
            Paragrafo(alinhamento).ChildEntities.Add(imagem);
        }
    }
}
