// Stands in for Syncfusion.EJ2.DocumentEditor (Syncfusion document editor): RTF or text to the editor's JSON document
// (sections, paragraphs, text runs, fields, pictures, tables) and back, through the DocIO stand-in.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Dls = Syncfusion.DocIO.DLS;

namespace Syncfusion.EJ2.DocumentEditor
{
    /// <summary>
    /// Only Rtf and Txt are defined in this stub, while the library's FormatType also lists Docx
    /// and other Word formats that Load and Save accept there.
    /// </summary>
    public enum FormatType
    {
        Rtf,
        Txt
    }

    /// <summary>O documento do editor; serializado em JSON é o conteúdo que o editor abre.</summary>
    public class WordDocument : IDisposable
    {
        [JsonProperty("sections")]
        public JArray Sections { get; private set; } = new();

        /// <summary>
        /// Only page setup, paragraphs, text runs with font name, size, bold and italic, breaks,
        /// fields, pictures and tables reach the JSON in this stub; the library's Load also carries
        /// styles, lists and the rest of the character formatting, such as underline and font
        /// color.
        /// </summary>
        public static WordDocument Load(Stream stream, FormatType formatType)
        {
            Dls.WordDocument documento = new(stream, formatType == FormatType.Rtf ? DocIO.FormatType.Rtf : DocIO.FormatType.Txt);
            WordDocument editor = new();
            foreach (Dls.WSection secao in documento.Sections)
            {
                Dls.WPageSetup pagina = secao.PageSetup;
                editor.Sections.Add(new JObject
                {
                    ["sectionFormat"] = new JObject
                    {
                        ["pageWidth"] = pagina.PageSize.Width,
                        ["pageHeight"] = pagina.PageSize.Height,
                        ["leftMargin"] = pagina.Margins.Left,
                        ["rightMargin"] = pagina.Margins.Right,
                        ["topMargin"] = pagina.Margins.Top,
                        ["bottomMargin"] = pagina.Margins.Bottom,
                        ["headerDistance"] = pagina.HeaderDistance,
                        ["footerDistance"] = pagina.FooterDistance
                    },
                    ["blocks"] = Blocos(secao.Body),
                    ["headersFooters"] = new JObject
                    {
                        ["header"] = new JObject { ["blocks"] = Blocos(secao.HeadersFooters.Header) },
                        ["footer"] = new JObject { ["blocks"] = Blocos(secao.HeadersFooters.Footer) }
                    }
                });
            }
            return editor;
        }

        /// <summary>Converte o JSON do editor para RTF ou texto.</summary>
        public static Stream Save(string json, FormatType formatType)
        {
            // Only the keys that Load writes here are read back, so styles, lists and any other
            // formatting in the JSON are dropped in this stub, whereas the library's Save turns
            // them into the output document.
            JObject raiz = JObject.Parse(json);
            Dls.WordDocument documento = new();
            foreach (JObject secaoJson in (raiz["sections"] as JArray ?? new JArray()).OfType<JObject>())
            {
                Dls.WSection secao = documento.AddSection();
                if (secaoJson["sectionFormat"] is JObject formato)
                {
                    Dls.WPageSetup pagina = secao.PageSetup;
                    pagina.PageSize = new Drawing.SizeF(Numero(formato, "pageWidth", pagina.PageSize.Width), Numero(formato, "pageHeight", pagina.PageSize.Height));
                    pagina.Margins.Left = Numero(formato, "leftMargin", pagina.Margins.Left);
                    pagina.Margins.Right = Numero(formato, "rightMargin", pagina.Margins.Right);
                    pagina.Margins.Top = Numero(formato, "topMargin", pagina.Margins.Top);
                    pagina.Margins.Bottom = Numero(formato, "bottomMargin", pagina.Margins.Bottom);
                    pagina.HeaderDistance = Numero(formato, "headerDistance", pagina.HeaderDistance);
                    pagina.FooterDistance = Numero(formato, "footerDistance", pagina.FooterDistance);
                }
                LerBlocos(secaoJson["blocks"] as JArray, secao.Body);
                LerBlocos(secaoJson.SelectToken("headersFooters.header.blocks") as JArray, secao.HeadersFooters.Header);
                LerBlocos(secaoJson.SelectToken("headersFooters.footer.blocks") as JArray, secao.HeadersFooters.Footer);
            }
            if (documento.Sections.Count == 0)
            {
                documento.EnsureMinimal();
            }

            MemoryStream saida = new();
            documento.Save(saida, formatType == FormatType.Rtf ? DocIO.FormatType.Rtf : DocIO.FormatType.Txt);
            saida.Position = 0;
            return saida;
        }

        private static float Numero(JObject objeto, string nome, float padrao) =>
            objeto[nome] is JValue { Type: JTokenType.Integer or JTokenType.Float } valor ? valor.Value<float>() : padrao;

        private static JArray Blocos(Dls.WTextBody corpo)
        {
            JArray blocos = new();
            foreach (Dls.Entity item in corpo.ChildEntities)
            {
                if (item is Dls.WParagraph paragrafo)
                {
                    blocos.Add(Paragrafo(paragrafo));
                }
                else if (item is Dls.WTable tabela)
                {
                    blocos.Add(new JObject
                    {
                        ["rows"] = new JArray(tabela.Rows.Select(linha => new JObject
                        {
                            ["cells"] = new JArray(linha.Cells.Select(celula => new JObject
                            {
                                ["blocks"] = Blocos(celula),
                                ["cellFormat"] = new JObject { ["preferredWidth"] = celula.Width }
                            }))
                        }))
                    });
                }
            }
            return blocos;
        }

        private static JObject Paragrafo(Dls.WParagraph paragrafo)
        {
            Dls.WParagraphFormat formato = paragrafo.ParagraphFormat;
            JArray trechos = new();
            foreach (Dls.Entity item in paragrafo.ChildEntities)
            {
                switch (item)
                {
                    case Dls.WField campo:
                        JObject inicio = new() { ["fieldType"] = 0 };
                        if (campo is Dls.WTextFormField formulario)
                        {
                            inicio["formFieldData"] = new JObject { ["name"] = formulario.Name ?? "" };
                        }
                        trechos.Add(inicio);
                        trechos.Add(new JObject { ["text"] = campo.FieldCode ?? "" });
                        break;
                    case Dls.WFieldMark marca:
                        trechos.Add(new JObject { ["fieldType"] = marca.Type == Dls.FieldMarkType.FieldSeparator ? 2 : 1 });
                        break;
                    case Dls.WTextRange trecho:
                        trechos.Add(new JObject
                        {
                            ["text"] = trecho.Text,
                            ["characterFormat"] = new JObject
                            {
                                ["fontFamily"] = trecho.CharacterFormat.FontName,
                                ["fontSize"] = trecho.CharacterFormat.FontSize,
                                ["bold"] = trecho.CharacterFormat.Bold,
                                ["italic"] = trecho.CharacterFormat.Italic
                            }
                        });
                        break;
                    case Dls.WPicture imagem when imagem.ImageBytes != null:
                        trechos.Add(new JObject
                        {
                            ["imageString"] = "data:image/png;base64," + Convert.ToBase64String(imagem.ImageBytes),
                            ["width"] = imagem.Width,
                            ["height"] = imagem.Height
                        });
                        break;
                    case Dls.Break quebra:
                        trechos.Add(new JObject { ["text"] = quebra.BreakType == Dls.BreakType.PageBreak ? "\f" : "\v" });
                        break;
                }
            }

            return new JObject
            {
                ["paragraphFormat"] = new JObject
                {
                    ["textAlignment"] = formato.HorizontalAlignment.ToString(),
                    ["beforeSpacing"] = formato.BeforeSpacing,
                    ["afterSpacing"] = formato.AfterSpacing,
                    ["lineSpacing"] = formato.LineSpacingRule == Dls.LineSpacingRule.Multiple ? formato.LineSpacing / 12f : formato.LineSpacing,
                    ["lineSpacingType"] = formato.LineSpacingRule.ToString(),
                    ["leftIndent"] = formato.LeftIndent,
                    ["rightIndent"] = formato.RightIndent,
                    ["firstLineIndent"] = formato.FirstLineIndent
                },
                ["inlines"] = trechos
            };
        }

        private static void LerBlocos(JArray blocos, Dls.WTextBody corpo)
        {
            foreach (JObject bloco in (blocos ?? new JArray()).OfType<JObject>())
            {
                if (bloco["rows"] is JArray linhas)
                {
                    Dls.WTable tabela = new();
                    foreach (JObject linhaJson in linhas.OfType<JObject>())
                    {
                        Dls.WTableRow linha = new();
                        foreach (JObject celulaJson in (linhaJson["cells"] as JArray ?? new JArray()).OfType<JObject>())
                        {
                            Dls.WTableCell celula = new() { Width = celulaJson["cellFormat"] is JObject f ? Numero(f, "preferredWidth", 0) : 0 };
                            LerBlocos(celulaJson["blocks"] as JArray, celula);
                            linha.Cells.Add(celula);
                        }
                        tabela.Rows.Add(linha);
                    }
                    corpo.ChildEntities.Add(tabela);
                    continue;
                }

                Dls.WParagraph paragrafo = (Dls.WParagraph)corpo.AddParagraph();
                if (bloco["paragraphFormat"] is JObject formatoJson)
                {
                    Dls.WParagraphFormat formato = paragrafo.ParagraphFormat;
                    if (Enum.TryParse((string)formatoJson["textAlignment"] ?? "", true, out Dls.HorizontalAlignment alinhamento))
                    {
                        formato.HorizontalAlignment = alinhamento;
                    }
                    formato.BeforeSpacing = Numero(formatoJson, "beforeSpacing", 0);
                    formato.AfterSpacing = Numero(formatoJson, "afterSpacing", 0);
                    if (Enum.TryParse((string)formatoJson["lineSpacingType"] ?? "", true, out Dls.LineSpacingRule regra))
                    {
                        formato.LineSpacingRule = regra;
                    }
                    float entrelinha = Numero(formatoJson, "lineSpacing", formato.LineSpacingRule == Dls.LineSpacingRule.Multiple ? 1 : 12);
                    formato.LineSpacing = formato.LineSpacingRule == Dls.LineSpacingRule.Multiple ? entrelinha * 12f : entrelinha;
                    formato.LeftIndent = Numero(formatoJson, "leftIndent", 0);
                    formato.RightIndent = Numero(formatoJson, "rightIndent", 0);
                    formato.FirstLineIndent = Numero(formatoJson, "firstLineIndent", 0);
                }
                LerTrechos(bloco["inlines"] as JArray, paragrafo);
            }
        }

        /// <summary>Os trechos de um parágrafo; entre o início de um campo e a separação vem o código do campo.</summary>
        private static void LerTrechos(JArray trechos, Dls.WParagraph paragrafo)
        {
            Dls.WField campoAberto = null;
            foreach (JObject trecho in (trechos ?? new JArray()).OfType<JObject>())
            {
                if (trecho["fieldType"] is JValue tipo)
                {
                    switch (tipo.Value<int>())
                    {
                        case 0:
                            string nome = (string)trecho.SelectToken("formFieldData.name");
                            campoAberto = nome != null ? new Dls.WTextFormField { Name = nome, FieldType = Dls.FieldType.FieldFormTextInput } : new Dls.WField();
                            paragrafo.ChildEntities.Add(campoAberto);
                            break;
                        case 2:
                            if (campoAberto != null)
                            {
                                string palavra = campoAberto.FieldCode.Trim().Split(' ').FirstOrDefault()?.ToUpperInvariant();
                                if (campoAberto is not Dls.WTextFormField)
                                {
                                    campoAberto.FieldType = palavra == "PAGE" ? Dls.FieldType.FieldPage : palavra == "NUMPAGES" ? Dls.FieldType.FieldNumPages : Dls.FieldType.FieldUnknown;
                                }
                            }
                            campoAberto = null;
                            paragrafo.ChildEntities.Add(new Dls.WFieldMark(Dls.FieldMarkType.FieldSeparator));
                            break;
                        default:
                            campoAberto = null;
                            paragrafo.ChildEntities.Add(new Dls.WFieldMark(Dls.FieldMarkType.FieldEnd));
                            break;
                    }
                    continue;
                }

                if (trecho["imageString"] is JValue imagemJson)
                {
                    string dados = (string)imagemJson;
                    int virgula = dados.IndexOf(',');
                    try
                    {
                        byte[] bytes = Convert.FromBase64String(virgula >= 0 ? dados[(virgula + 1)..] : dados);
                        Dls.WPicture imagem = paragrafo.AppendPicture(bytes);
                        imagem.Width = Numero(trecho, "width", imagem.Width);
                        imagem.Height = Numero(trecho, "height", imagem.Height);
                    }
                    catch (FormatException)
                    {
                    }
                    continue;
                }

                string texto = (string)trecho["text"];
                if (texto == null)
                {
                    continue;
                }
                if (campoAberto != null)
                {
                    campoAberto.FieldCode += texto;
                    continue;
                }

                // Quebras do editor: \v de linha e \f de página.
                string[] partes = texto.Split('\v', '\f');
                int posicao = 0;
                for (int i = 0; i < partes.Length; i++)
                {
                    if (partes[i].Length > 0)
                    {
                        Dls.WTextRange run = (Dls.WTextRange)paragrafo.AppendText(partes[i]);
                        if (trecho["characterFormat"] is JObject formato)
                        {
                            run.CharacterFormat.FontName = (string)formato["fontFamily"] ?? run.CharacterFormat.FontName;
                            run.CharacterFormat.FontSize = Numero(formato, "fontSize", run.CharacterFormat.FontSize);
                            run.CharacterFormat.Bold = (bool?)formato["bold"] ?? false;
                            run.CharacterFormat.Italic = (bool?)formato["italic"] ?? false;
                        }
                    }
                    posicao += partes[i].Length;
                    if (i < partes.Length - 1)
                    {
                        paragrafo.ChildEntities.Add(new Dls.Break(texto[posicao] == '\f' ? Dls.BreakType.PageBreak : Dls.BreakType.LineBreak));
                        posicao++;
                    }
                }
            }
        }

        public void Dispose()
        {
        }
    }
}
