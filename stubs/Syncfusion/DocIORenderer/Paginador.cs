// Stands in for the layout of Syncfusion.DocIORenderer (Syncfusion document libraries): lines of text and pictures
// placed on pages of the section's size and margins, header and footer on every page, drawn with PdfSharpCore.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using PdfSharpCore.Drawing;
using Syncfusion.DocIO.DLS;
using Syncfusion.Pdf;

namespace Syncfusion.DocIORenderer
{
    internal sealed class Paginador
    {
        private const double AlturaMinimaDoCorpo = 24;

        /// <summary>Pedaço de uma linha: texto numa fonte, imagem ou número de página.</summary>
        private sealed class Peca
        {
            public string Texto;
            public XFont Fonte;
            public WPicture Imagem;
            public FieldType? Campo;
            public double Largura;
            public double Altura;
        }

        private sealed class Linha
        {
            public readonly List<Peca> Pecas = new();
            public double Largura;
            public double Altura;
            public double Antes;
            public double Depois;
            public double Recuo;
            public double Disponivel;
            public HorizontalAlignment Alinhamento;
            public bool QuebraDePagina;
        }

        /// <summary>Um bloco posto na página: uma linha, ou uma linha de tabela com as linhas de cada célula.</summary>
        private sealed class Colocado
        {
            public Linha Linha;
            public List<(double X, double Largura, List<Linha> Linhas)> Celulas;
            public double X;
            public double Y;
        }

        private sealed class Pagina
        {
            public WSection Secao;
            public readonly List<Colocado> Blocos = new();
        }

        private static readonly Regex Palavras = new(@"\S+\s*|\s+", RegexOptions.Compiled);

        public static PdfSharpCore.Pdf.PdfDocument Gerar(WordDocument documento)
        {
            List<Pagina> paginas = new();
            foreach (WSection secao in documento.Sections)
            {
                DistribuirSecao(secao, paginas);
            }

            PdfSharpCore.Pdf.PdfDocument pdf = new();
            for (int i = 0; i < paginas.Count; i++)
            {
                Pagina pagina = paginas[i];
                WPageSetup setup = pagina.Secao.PageSetup;
                PdfSharpCore.Pdf.PdfPage folha = pdf.AddPage();
                folha.Width = XUnit.FromPoint(setup.PageSize.Width);
                folha.Height = XUnit.FromPoint(setup.PageSize.Height);
                using XGraphics g = XGraphics.FromPdfPage(folha);

                string numero = (i + 1).ToString(CultureInfo.InvariantCulture);
                string total = paginas.Count.ToString(CultureInfo.InvariantCulture);
                foreach (Colocado bloco in pagina.Blocos)
                {
                    Desenhar(g, bloco, numero, total);
                }

                double larguraUtil = setup.PageSize.Width - setup.Margins.Left - setup.Margins.Right;
                double y = setup.HeaderDistance;
                // Every page gets the odd-page header and footer, and the even-page and first-page
                // ones are never drawn. Syncfusion draws those when the section's page setup asks
                // for a different first page or for different odd and even pages.
                foreach (Linha linha in Linhas(pagina.Secao.HeadersFooters.Header, larguraUtil))
                {
                    y += linha.Antes;
                    Desenhar(g, new Colocado { Linha = linha, X = setup.Margins.Left, Y = y }, numero, total);
                    y += linha.Altura + linha.Depois;
                }

                List<Linha> rodape = Linhas(pagina.Secao.HeadersFooters.Footer, larguraUtil);
                y = setup.PageSize.Height - setup.FooterDistance - Altura(rodape);
                foreach (Linha linha in rodape)
                {
                    y += linha.Antes;
                    Desenhar(g, new Colocado { Linha = linha, X = setup.Margins.Left, Y = y }, numero, total);
                    y += linha.Altura + linha.Depois;
                }
            }
            return pdf;
        }

        private static double Altura(IEnumerable<Linha> linhas) => linhas.Sum(l => l.Antes + l.Altura + l.Depois);

        /// <summary>Põe as linhas do corpo da seção em páginas, abrindo outra quando a atual enche.</summary>
        private static void DistribuirSecao(WSection secao, List<Pagina> paginas)
        {
            WPageSetup setup = secao.PageSetup;
            double larguraUtil = setup.PageSize.Width - setup.Margins.Left - setup.Margins.Right;
            double alturaCabecalho = Altura(Linhas(secao.HeadersFooters.Header, larguraUtil));
            double alturaRodape = Altura(Linhas(secao.HeadersFooters.Footer, larguraUtil));
            double topo = Math.Max(setup.Margins.Top, setup.HeaderDistance + alturaCabecalho);
            double base_ = Math.Min(setup.PageSize.Height - setup.Margins.Bottom, setup.PageSize.Height - setup.FooterDistance - alturaRodape);
            if (base_ - topo < AlturaMinimaDoCorpo)
            {
                base_ = topo + AlturaMinimaDoCorpo;
            }

            Pagina pagina = new() { Secao = secao };
            paginas.Add(pagina);
            double y = topo;

            void NovaPagina()
            {
                pagina = new Pagina { Secao = secao };
                paginas.Add(pagina);
                y = topo;
            }

            // The paragraph format's KeepFollow is never read, so a paragraph can end a page apart
            // from the one after it. Syncfusion moves it so that the two stay on one page.
            foreach (Entity item in secao.Body.ChildEntities)
            {
                if (item is WParagraph paragrafo)
                {
                    foreach (Linha linha in LinhasDoParagrafo(paragrafo, larguraUtil))
                    {
                        double altura = linha.Antes + linha.Altura;
                        if (y + altura > base_ && pagina.Blocos.Count > 0)
                        {
                            NovaPagina();
                        }
                        pagina.Blocos.Add(new Colocado { Linha = linha, X = setup.Margins.Left, Y = y + linha.Antes });
                        y += altura + linha.Depois;
                        if (linha.QuebraDePagina)
                        {
                            NovaPagina();
                        }
                    }
                }
                else if (item is WTable tabela)
                {
                    foreach (WTableRow linhaTabela in tabela.Rows)
                    {
                        // Each table row is placed whole: a row that does not fit moves to the
                        // next page, and a row taller than the body runs past the bottom.
                        // Syncfusion, by default, lets a row break across pages.
                        Colocado bloco = LinhaDeTabela(linhaTabela, larguraUtil, setup.Margins.Left);
                        double altura = bloco.Celulas.Count == 0 ? 0 : bloco.Celulas.Max(c => Altura(c.Linhas));
                        if (y + altura > base_ && pagina.Blocos.Count > 0)
                        {
                            NovaPagina();
                        }
                        bloco.Y = y;
                        pagina.Blocos.Add(bloco);
                        y += altura;
                    }
                }
            }
        }

        private static Colocado LinhaDeTabela(WTableRow linha, double larguraUtil, double esquerda)
        {
            const double Folga = 2;
            double declarada = linha.Cells.Sum(c => c.Width);
            double x = esquerda;
            Colocado bloco = new() { Celulas = new() };
            foreach (WTableCell celula in linha.Cells)
            {
                double largura = declarada > 0 && celula.Width > 0
                    ? celula.Width * Math.Min(1, larguraUtil / declarada)
                    : larguraUtil / Math.Max(1, linha.Cells.Count);
                bloco.Celulas.Add((x + Folga, largura - 2 * Folga, Linhas(celula, Math.Max(1, largura - 2 * Folga))));
                x += largura;
            }
            return bloco;
        }

        /// <summary>As linhas de um corpo inteiro (cabeçalho, rodapé, célula), tabelas linha a linha.</summary>
        private static List<Linha> Linhas(WTextBody corpo, double largura)
        {
            List<Linha> linhas = new();
            foreach (Entity item in corpo.ChildEntities)
            {
                if (item is WParagraph paragrafo)
                {
                    linhas.AddRange(LinhasDoParagrafo(paragrafo, largura));
                }
                else if (item is WTable tabela)
                {
                    foreach (WTableRow linha in tabela.Rows)
                    {
                        // Dentro de cabeçalho e rodapé a tabela vira uma linha por célula.
                        foreach (WTableCell celula in linha.Cells)
                        {
                            linhas.AddRange(Linhas(celula, largura));
                        }
                    }
                }
            }
            return linhas;
        }

        /// <summary>Quebra o parágrafo em linhas que cabem na largura.</summary>
        private static List<Linha> LinhasDoParagrafo(WParagraph paragrafo, double largura)
        {
            WParagraphFormat formato = paragrafo.ParagraphFormat;
            List<Linha> linhas = new();
            double disponivelBase = Math.Max(10, largura - formato.LeftIndent - formato.RightIndent);

            Linha NovaLinha()
            {
                bool primeira = linhas.Count == 0;
                Linha linha = new()
                {
                    Recuo = formato.LeftIndent + (primeira ? formato.FirstLineIndent : 0),
                    Alinhamento = formato.HorizontalAlignment
                };
                linha.Disponivel = Math.Max(10, disponivelBase - (primeira ? formato.FirstLineIndent : 0));
                linhas.Add(linha);
                return linha;
            }

            Linha atual = NovaLinha();
            XFont fonteDoParagrafo = null;
            List<Entity> itens = paragrafo.ChildEntities.ToList();
            for (int i = 0; i < itens.Count; i++)
            {
                Entity item = itens[i];
                switch (item)
                {
                    case WField campo when campo.FieldType is FieldType.FieldPage or FieldType.FieldNumPages:
                    {
                        // O número é desenhado no lugar do resultado guardado, que é pulado até a marca de fim.
                        WCharacterFormat formatoCampo = campo.CharacterFormat;
                        int j = i + 1;
                        if (j < itens.Count && itens[j] is WFieldMark { Type: FieldMarkType.FieldSeparator })
                        {
                            while (j < itens.Count && !(itens[j] is WFieldMark { Type: FieldMarkType.FieldEnd }))
                            {
                                if (itens[j] is WTextRange resultado && resultado is not WField)
                                {
                                    formatoCampo = resultado.CharacterFormat;
                                }
                                j++;
                            }
                            i = j;
                        }
                        XFont fonte = Fonte(formatoCampo);
                        fonteDoParagrafo ??= fonte;
                        Acrescentar(ref atual, new Peca { Campo = campo.FieldType, Fonte = fonte, Largura = Fontes.Largura("99", fonte), Altura = fonte.GetHeight() }, NovaLinha);
                        break;
                    }
                    case WField:
                    case WFieldMark:
                        break;
                    case WTextRange trecho:
                    {
                        string texto = Limpar(trecho.Text);
                        if (texto.Length == 0)
                        {
                            break;
                        }
                        XFont fonte = Fonte(trecho.CharacterFormat);
                        fonteDoParagrafo ??= fonte;
                        foreach (Match palavra in Palavras.Matches(texto))
                        {
                            Acrescentar(ref atual, new Peca { Texto = palavra.Value, Fonte = fonte, Largura = Fontes.Largura(palavra.Value, fonte), Altura = fonte.GetHeight() }, NovaLinha);
                        }
                        break;
                    }
                    case WPicture imagem:
                        Acrescentar(ref atual, new Peca { Imagem = imagem, Largura = imagem.Width, Altura = imagem.Height }, NovaLinha);
                        break;
                    case Break quebra:
                        if (quebra.BreakType == BreakType.PageBreak)
                        {
                            atual.QuebraDePagina = true;
                        }
                        atual = NovaLinha();
                        break;
                }
            }

            double alturaPadrao = (fonteDoParagrafo ?? Fontes.Obter("Times New Roman", 12, false, false)).GetHeight();
            foreach (Linha linha in linhas)
            {
                double natural = linha.Pecas.Count == 0 ? alturaPadrao : linha.Pecas.Max(p => p.Altura);
                linha.Altura = formato.LineSpacingRule switch
                {
                    LineSpacingRule.AtLeast => Math.Max(natural, formato.LineSpacing),
                    LineSpacingRule.Exactly => formato.LineSpacing,
                    _ => natural * (formato.LineSpacing > 0 ? formato.LineSpacing / 12.0 : 1)
                };
            }
            linhas[0].Antes = formato.BeforeSpacing;
            linhas[^1].Depois = formato.AfterSpacing;
            if (formato.PageBreakAfter)
            {
                linhas[^1].QuebraDePagina = true;
            }
            return linhas;
        }

        private static void Acrescentar(ref Linha atual, Peca peca, Func<Linha> novaLinha)
        {
            // Espaços no fim da palavra podem passar da margem.
            double largura = peca.Texto != null ? Fontes.Largura(peca.Texto.TrimEnd(), peca.Fonte) : peca.Largura;
            if (atual.Pecas.Count > 0 && atual.Largura + largura > atual.Disponivel)
            {
                atual = novaLinha();
                if (peca.Texto != null && peca.Texto.Trim().Length == 0)
                {
                    return;
                }
            }
            atual.Pecas.Add(peca);
            atual.Largura += peca.Largura;
        }

        /// <summary>Tira caracteres sem desenho (largura zero, controles) e troca a tabulação por espaços.</summary>
        private static string Limpar(string texto)
        {
            if (string.IsNullOrEmpty(texto))
            {
                return "";
            }
            StringBuilder limpo = new(texto.Length);
            foreach (char c in texto)
            {
                if (c == '\t')
                {
                    // A tab becomes four spaces wherever it falls. It does not reach the next tab
                    // stop as it does in Syncfusion's layout.
                    limpo.Append("    ");
                }
                else if (!char.IsControl(c) && CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.Format)
                {
                    limpo.Append(c);
                }
            }
            return limpo.ToString();
        }

        private static XFont Fonte(WCharacterFormat formato) =>
            Fontes.Obter(formato.FontName, formato.FontSize > 0 ? formato.FontSize : 12, formato.Bold, formato.Italic);

        private static void Desenhar(XGraphics g, Colocado bloco, string numero, string total)
        {
            // Cells are drawn as their text and pictures only, with no borders or shading. The
            // Syncfusion renderer draws the borders a table has.
            if (bloco.Celulas != null)
            {
                foreach ((double x, double largura, List<Linha> linhas) in bloco.Celulas)
                {
                    double y = bloco.Y;
                    foreach (Linha linha in linhas)
                    {
                        y += linha.Antes;
                        Desenhar(g, new Colocado { Linha = linha, X = x, Y = y }, numero, total);
                        y += linha.Altura + linha.Depois;
                    }
                }
                return;
            }

            Linha l = bloco.Linha;
            double sobra = l.Disponivel - l.Largura;
            // Justify falls to the default case, so justified lines are drawn left-aligned with
            // their word gaps unchanged. Syncfusion stretches those gaps to fill the line.
            double x0 = bloco.X + l.Recuo + l.Alinhamento switch
            {
                HorizontalAlignment.Center => Math.Max(0, sobra / 2),
                HorizontalAlignment.Right => Math.Max(0, sobra),
                _ => 0
            };
            double natural = l.Pecas.Count == 0 ? 0 : l.Pecas.Max(p => p.Altura);
            double fundo = bloco.Y + Math.Min(l.Altura, natural);

            // Palavras seguidas na mesma fonte saem num texto só.
            double xPeca = x0;
            StringBuilder texto = new();
            XFont fonteTexto = null;
            double xTexto = x0;
            void DescarregarTexto()
            {
                if (texto.Length > 0)
                {
                    // All text is drawn in black. Syncfusion draws each run in its own text
                    // colour.
                    g.DrawString(texto.ToString(), fonteTexto, XBrushes.Black, new XRect(xTexto, fundo - fonteTexto.GetHeight(), 10000, fonteTexto.GetHeight()), XStringFormats.TopLeft);
                }
                texto.Clear();
            }

            foreach (Peca peca in l.Pecas)
            {
                if (peca.Texto != null && peca.Fonte == fonteTexto)
                {
                    texto.Append(peca.Texto);
                }
                else
                {
                    DescarregarTexto();
                    if (peca.Texto != null)
                    {
                        fonteTexto = peca.Fonte;
                        xTexto = xPeca;
                        texto.Append(peca.Texto);
                    }
                    else if (peca.Campo != null)
                    {
                        fonteTexto = null;
                        string valor = peca.Campo == FieldType.FieldPage ? numero : total;
                        g.DrawString(valor, peca.Fonte, XBrushes.Black, new XRect(xPeca, fundo - peca.Fonte.GetHeight(), 10000, peca.Fonte.GetHeight()), XStringFormats.TopLeft);
                        peca.Largura = Fontes.Largura(valor, peca.Fonte);
                    }
                    else if (peca.Imagem != null)
                    {
                        fonteTexto = null;
                        DesenharImagem(g, peca.Imagem, xPeca, fundo - peca.Altura);
                    }
                }
                xPeca += peca.Largura;
            }
            DescarregarTexto();
        }

        private static void DesenharImagem(XGraphics g, WPicture imagem, double x, double y)
        {
            if (imagem.ImageBytes == null || imagem.Width <= 0 || imagem.Height <= 0)
            {
                return;
            }
            try
            {
                using XImage figura = XImage.FromStream(() => new MemoryStream(imagem.ImageBytes));
                g.DrawImage(figura, x, y, imagem.Width, imagem.Height);
            }
            catch (Exception)
            {
                // Formato que não se desenha (um metafile que não foi convertido): o espaço fica reservado.
            }
        }
    }
}
