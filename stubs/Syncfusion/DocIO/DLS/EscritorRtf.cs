// Stands in for the RTF writing of Syncfusion.DocIO (Syncfusion document libraries): writes sections, headers and footers, paragraphs, text, fields, pictures and tables as RTF.
using System.Globalization;
using System.Text;

namespace Syncfusion.DocIO.DLS
{
    /// <summary>
    /// Turns a WordDocument into one RTF string: each section's page setup, its non-empty header
    /// and footer bands and its body, with fonts gathered from text runs and written into the font
    /// table last. The first section's page also sets the document defaults. Text runs keep only
    /// font name, size, bold and italic. Paragraphs keep only alignment, spacing, indents,
    /// keep-with-next and page-break-after. Other formatting, such as underline, font color, styles
    /// and lists, is dropped here, whereas DocIO's own RTF export keeps it.
    /// </summary>
    internal sealed class EscritorRtf
    {
        private static readonly Encoding Cp1252 = CodePagesEncoding();
        private readonly List<string> _fontes = new();
        private readonly StringBuilder _rtf = new();

        private static Encoding CodePagesEncoding()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            return Encoding.GetEncoding(1252, EncoderFallback.ExceptionFallback, DecoderFallback.ReplacementFallback);
        }

        public static string Escrever(WordDocument documento)
        {
            EscritorRtf escritor = new();
            StringBuilder corpo = escritor._rtf;
            for (int i = 0; i < documento.Sections.Count; i++)
            {
                WSection secao = documento.Sections[i];
                if (i > 0)
                {
                    corpo.Append("\\sect\\sectd");
                }
                WPageSetup pagina = secao.PageSetup;
                corpo.Append($"\\pgwsxn{Twips(pagina.PageSize.Width)}\\pghsxn{Twips(pagina.PageSize.Height)}")
                     .Append($"\\marglsxn{Twips(pagina.Margins.Left)}\\margrsxn{Twips(pagina.Margins.Right)}")
                     .Append($"\\margtsxn{Twips(pagina.Margins.Top)}\\margbsxn{Twips(pagina.Margins.Bottom)}")
                     .Append($"\\headery{Twips(pagina.HeaderDistance)}\\footery{Twips(pagina.FooterDistance)}\r\n");
                escritor.EscreverBanda("header", secao.HeadersFooters.OddHeader);
                escritor.EscreverBanda("headerl", secao.HeadersFooters.EvenHeader);
                escritor.EscreverBanda("headerf", secao.HeadersFooters.FirstPageHeader);
                escritor.EscreverBanda("footer", secao.HeadersFooters.OddFooter);
                escritor.EscreverBanda("footerl", secao.HeadersFooters.EvenFooter);
                escritor.EscreverBanda("footerf", secao.HeadersFooters.FirstPageFooter);
                escritor.EscreverCorpo(secao.Body, false);
            }

            WPageSetup primeira = documento.Sections.Count > 0 ? documento.Sections[0].PageSetup : new WPageSetup();
            StringBuilder rtf = new("{\\rtf1\\ansi\\ansicpg1252\\deff0{\\fonttbl");
            if (escritor._fontes.Count == 0)
            {
                escritor._fontes.Add("Times New Roman");
            }
            for (int i = 0; i < escritor._fontes.Count; i++)
            {
                rtf.Append($"{{\\f{i}\\fnil {Escapar(escritor._fontes[i])};}}");
            }
            rtf.Append("}\r\n")
               .Append($"\\paperw{Twips(primeira.PageSize.Width)}\\paperh{Twips(primeira.PageSize.Height)}")
               .Append($"\\margl{Twips(primeira.Margins.Left)}\\margr{Twips(primeira.Margins.Right)}")
               .Append($"\\margt{Twips(primeira.Margins.Top)}\\margb{Twips(primeira.Margins.Bottom)}\r\n")
               .Append(corpo)
               .Append('}');
            return rtf.ToString();
        }

        private static int Twips(float pontos) => (int)Math.Round(pontos * 20);

        private void EscreverBanda(string palavra, HeaderFooter banda)
        {
            if (banda.ChildEntities.Count == 0)
            {
                return;
            }
            _rtf.Append("{\\").Append(palavra).Append(' ');
            EscreverCorpo(banda, false);
            _rtf.Append("}\r\n");
        }

        private void EscreverCorpo(WTextBody corpo, bool emTabela)
        {
            foreach (Entity item in corpo.ChildEntities)
            {
                if (item is WParagraph paragrafo)
                {
                    EscreverParagrafo(paragrafo, emTabela);
                    if (!emTabela)
                    {
                        _rtf.Append("\\par\r\n");
                    }
                }
                else if (item is WTable tabela)
                {
                    EscreverTabela(tabela);
                }
            }
        }

        private void EscreverTabela(WTable tabela)
        {
            foreach (WTableRow linha in tabela.Rows)
            {
                _rtf.Append("\\trowd");
                float limite = 0;
                foreach (WTableCell celula in linha.Cells)
                {
                    limite += celula.Width > 0 ? celula.Width : 100f;
                    _rtf.Append("\\cellx").Append(Twips(limite));
                }
                _rtf.Append("\r\n");
                foreach (WTableCell celula in linha.Cells)
                {
                    List<WParagraph> paragrafos = celula.Paragraphs.ToList();
                    for (int i = 0; i < paragrafos.Count; i++)
                    {
                        EscreverParagrafo(paragrafos[i], true);
                        _rtf.Append(i < paragrafos.Count - 1 ? "\\par " : "\\cell ");
                    }
                    if (paragrafos.Count == 0)
                    {
                        _rtf.Append("\\pard\\intbl\\cell ");
                    }
                }
                _rtf.Append("\\row\r\n");
            }
            _rtf.Append("\\pard\r\n");
        }

        private void EscreverParagrafo(WParagraph paragrafo, bool emTabela)
        {
            WParagraphFormat formato = paragrafo.ParagraphFormat;
            _rtf.Append("\\pard\\plain");
            if (emTabela)
            {
                _rtf.Append("\\intbl");
            }
            _rtf.Append(formato.HorizontalAlignment switch
            {
                HorizontalAlignment.Center => "\\qc",
                HorizontalAlignment.Right => "\\qr",
                HorizontalAlignment.Justify => "\\qj",
                _ => "\\ql"
            });
            _rtf.Append($"\\sb{Twips(formato.BeforeSpacing)}\\sa{Twips(formato.AfterSpacing)}");
            _rtf.Append(formato.LineSpacingRule switch
            {
                LineSpacingRule.AtLeast => $"\\sl{Twips(formato.LineSpacing)}\\slmult0",
                LineSpacingRule.Exactly => $"\\sl-{Twips(formato.LineSpacing)}\\slmult0",
                _ => $"\\sl{Twips(formato.LineSpacing)}\\slmult1"
            });
            if (formato.LeftIndent != 0) _rtf.Append("\\li").Append(Twips(formato.LeftIndent));
            if (formato.RightIndent != 0) _rtf.Append("\\ri").Append(Twips(formato.RightIndent));
            if (formato.FirstLineIndent != 0) _rtf.Append("\\fi").Append(Twips(formato.FirstLineIndent));
            if (formato.KeepFollow) _rtf.Append("\\keepn");
            _rtf.Append(' ');

            bool campoAberto = false;
            foreach (Entity item in paragrafo.ChildEntities)
            {
                switch (item)
                {
                    case WTextFormField formulario:
                        _rtf.Append("{\\field{\\*\\fldinst{FORMTEXT}}{\\fldrslt{\\*\\formfield{\\fftype0{\\ffname ")
                            .Append(Escapar(formulario.Name ?? "")).Append("}}}");
                        campoAberto = true;
                        break;
                    case WField campo:
                        _rtf.Append("{\\field{\\*\\fldinst ").Append(Escapar(campo.FieldCode ?? "")).Append("}{\\fldrslt ");
                        campoAberto = true;
                        break;
                    case WFieldMark marca when marca.Type == FieldMarkType.FieldEnd:
                        if (campoAberto)
                        {
                            _rtf.Append("}}");
                            campoAberto = false;
                        }
                        break;
                    case WTextRange trecho:
                        EscreverTrecho(trecho);
                        break;
                    case Break quebra:
                        _rtf.Append(quebra.BreakType == BreakType.PageBreak ? "\\page " : "\\line ");
                        break;
                    case WPicture imagem:
                        EscreverImagem(imagem);
                        break;
                }
            }
            if (campoAberto)
            {
                _rtf.Append("}}");
            }
            if (formato.PageBreakAfter)
            {
                _rtf.Append("\\page ");
            }
        }

        private void EscreverTrecho(WTextRange trecho)
        {
            WCharacterFormat formato = trecho.CharacterFormat;
            int fonte = _fontes.IndexOf(formato.FontName ?? "Times New Roman");
            if (fonte < 0)
            {
                _fontes.Add(formato.FontName ?? "Times New Roman");
                fonte = _fontes.Count - 1;
            }
            _rtf.Append("{\\f").Append(fonte).Append("\\fs").Append((int)Math.Round(formato.FontSize * 2));
            if (formato.Bold) _rtf.Append("\\b");
            if (formato.Italic) _rtf.Append("\\i");
            _rtf.Append(' ').Append(Escapar(trecho.Text ?? "")).Append('}');
        }

        private void EscreverImagem(WPicture imagem)
        {
            byte[] bytes = imagem.ImageBytes;
            if (bytes == null || bytes.Length == 0)
            {
                return;
            }

            string tipo;
            if (bytes.Length > 4 && bytes[0] == 0x89 && bytes[1] == 0x50)
            {
                tipo = "\\pngblip";
            }
            else if (bytes.Length > 3 && bytes[0] == 0xFF && bytes[1] == 0xD8)
            {
                tipo = "\\jpegblip";
            }
            else if (bytes.Length > 44 && bytes[0] == 0x01 && bytes[1] == 0 && bytes[40] == 0x20 && bytes[41] == 0x45)
            {
                tipo = "\\emfblip";
            }
            else if (bytes.Length > 4 && bytes[0] == 0xD7 && bytes[1] == 0xCD || bytes.Length > 2 && bytes[0] == 1 && bytes[1] == 0)
            {
                tipo = "\\wmetafile8";
            }
            else
            {
                // Outros formatos (BMP, GIF...) vão como PNG.
                try
                {
                    using SixLabors.ImageSharp.Image figura = SixLabors.ImageSharp.Image.Load(bytes);
                    using MemoryStream png = new();
                    SixLabors.ImageSharp.ImageExtensions.SaveAsPng(figura, png);
                    bytes = png.ToArray();
                    tipo = "\\pngblip";
                }
                catch (Exception)
                {
                    return;
                }
            }

            _rtf.Append("{\\pict").Append(tipo)
                .Append("\\picwgoal").Append(Twips(imagem.Width))
                .Append("\\pichgoal").Append(Twips(imagem.Height)).Append("\r\n")
                .Append(Convert.ToHexString(bytes))
                .Append('}');
        }

        /// <summary>Texto em RTF de 7 bits: \'xx na página 1252, \uN? fora dela.</summary>
        internal static string Escapar(string texto)
        {
            StringBuilder saida = new(texto.Length);
            foreach (char c in texto)
            {
                switch (c)
                {
                    case '\\': saida.Append("\\\\"); break;
                    case '{': saida.Append("\\{"); break;
                    case '}': saida.Append("\\}"); break;
                    case '\t': saida.Append("\\tab "); break;
                    case '\v':
                    case '\n': saida.Append("\\line "); break;
                    case '\r': break;
                    default:
                        if (c < 0x80)
                        {
                            saida.Append(c);
                        }
                        else
                        {
                            byte[] bytes;
                            try
                            {
                                bytes = Cp1252.GetBytes(c.ToString());
                            }
                            catch (EncoderFallbackException)
                            {
                                bytes = null;
                            }
                            if (bytes != null && bytes.Length == 1)
                            {
                                saida.Append("\\'").Append(bytes[0].ToString("x2", CultureInfo.InvariantCulture));
                            }
                            else
                            {
                                saida.Append("\\u").Append(((short)c).ToString(CultureInfo.InvariantCulture)).Append('?');
                            }
                        }
                        break;
                }
            }
            return saida.ToString();
        }
    }
}
