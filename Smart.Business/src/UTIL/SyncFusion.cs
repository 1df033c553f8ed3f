/*
 * Builds print documents and converts text between RTF, the SFDT JSON used by the Syncfusion web
 * document editor, plain text and Base64 PDF. ConfigurarImpressao drives the print path on a
 * single DocIO WordDocument. Header and footer RTF are cloned into the first section, and the
 * detail and end-of-text RTF are appended to its body. Page size and margins are then set on every
 * section, a page-number line is added to the footer, and the result is rendered to PDF and
 * Base64-encoded. The ConverteRtfPbToSyncfusion overloads rewrite RTF \field groups, either into
 * named form fields or by filling in their result text from supplied values. They use the injected
 * RTF helper to name fields that have no '@', then pass the text to ConvertRtfToSfdt.
 */
using Newtonsoft.Json;
using Smart.Business.DTO.Impressao;
using Smart.Business.Service;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Syncfusion.DocIORenderer;
using Syncfusion.EJ2.DocumentEditor;
using Syncfusion.HtmlConverter;
using Syncfusion.Pdf;
using System.Text.RegularExpressions;
using WFormatType = Syncfusion.DocIO.FormatType;
using WordDocument = Syncfusion.DocIO.DLS.WordDocument;

namespace Smart.Business.UTIL;

public partial class SyncFusion
{
    /// <summary>
    /// Shape of the JSON the web editor sends back; Content holds the SFDT string that
    /// ConvertSfdtToRtf and ConvertSfdtToText pass to the EJ2 Save call.
    /// </summary>
    public class SaveParameter
    {
        public string? Content { get; set; }
        public string? FileName { get; set; }
    }

    /// <summary>
    /// Supplies BuscaCampo, used to name fields without an '@', and rtfVazio, the RTF loaded when
    /// ConvertRtfToSfdt receives an empty string.
    /// </summary>
    private RTF _rtf;

    public SyncFusion(RTF rtf)
    {
        _rtf = rtf;
    }

    /// <summary>
    /// Order matters. The header/footer step guarantees a first section before ConfigurarCorpo and
    /// InserirPaginacao index Sections[0]. Pagination runs after the footer content is copied, so
    /// the page line ends up below it.
    /// </summary>
    public string ConfigurarImpressao(DTOImpressao dtoImpressao)
    {
        var wordDocumentControl = new WordDocument();

        ConfigurarCabecalhoRodape(dtoImpressao, wordDocumentControl);

        ConfigurarCorpo(dtoImpressao, wordDocumentControl);

        TratarMargens(dtoImpressao, wordDocumentControl);

        InserirPaginacao(wordDocumentControl);

        return ExportToBase64(wordDocumentControl);
    }

    private void InserirPaginacao(WordDocument wordDocumentControl)
    {
        // Only the first section gets the page line; ConfigurarCorpo places all content there.
        var section = wordDocumentControl.Sections[0];

        // An empty paragraph separates the page line from any footer content copied in earlier.
        section.HeadersFooters.Footer.AddParagraph();

        var paragraphPaginacao = section.HeadersFooters.Footer.AddParagraph();
        paragraphPaginacao.AppendText("PÁGINA ");
        // Page and NumPages are fields, so each rendered page shows its own numbers, e.g. "PÁGINA
        // 2/5".
        paragraphPaginacao.AppendField("Page", FieldType.FieldPage);
        paragraphPaginacao.AppendText("/");
        paragraphPaginacao.AppendField("NumPages", FieldType.FieldNumPages);
        paragraphPaginacao.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Right;
    }

    private void TratarMargens(DTOImpressao dtoImpressao, WordDocument wordDocumentControl)
    {
        // Every section gets the same page size and margins from the DTO; SetMarginSection also
        // writes default margins back into the DTO when they are null.
        foreach (WSection section in wordDocumentControl.Sections)
        {
            wordDocumentControl.SetMarginSection(section, dtoImpressao);
        }
    }

    /// <summary>
    /// banda selects what is processed in every section: "C" the header, "D" the body, "R" the
    /// footer. Any other value does nothing. Each paragraph of the chosen part is handed to
    /// ConverterWmfToBMP.
    /// </summary>
    private void TratarImagens(WordDocument wordDocument, string banda)
    {
        foreach (WSection section in wordDocument.Sections)
        {
            switch (banda)
            {
                case "C":
                    foreach (WParagraph paragraph in section.HeadersFooters.Header.Paragraphs)
                    {
                        ConverterWmfToBMP(paragraph);
                    }
                    break;
                case "D":
                    foreach (WParagraph paragraph in section.Body.Paragraphs)
                    {
                        ConverterWmfToBMP(paragraph);
                    }
                    break;
                case "R":
                    foreach (WParagraph paragraph in section.HeadersFooters.Footer.Paragraphs)
                    {
                        ConverterWmfToBMP(paragraph);
                    }
                    break;
            }
        }
    }

    private void ConfigurarCabecalhoRodape(DTOImpressao dtoImpressao, WordDocument wordDocumentControl)
    {
        // A first section is guaranteed even when no header or footer is added, because later
        // steps index Sections[0].
        if (wordDocumentControl.Sections.Count == 0)
        {
            wordDocumentControl.AddSection();
        }

        // Both header and footer RTF are required; if either is null or empty, neither is added.
        if (string.IsNullOrEmpty(dtoImpressao.regCab) || string.IsNullOrEmpty(dtoImpressao.regRod))
            return;

        var HeaderControledocument = new WordDocument();

        OpenDocument(HeaderControledocument, dtoImpressao.regCab, WFormatType.Rtf);

        var FooterControledocument = new WordDocument();

        OpenDocument(FooterControledocument, dtoImpressao.regRod, WFormatType.Rtf);

        // Setting header and footer
        var section = wordDocumentControl.Sections[0];

        // Content is cloned from each source body, which is why both sources can be closed right
        // after.
        wordDocumentControl.SetHeaderAndFooter(section, HeaderControledocument, FooterControledocument);

        // An empty paragraph is appended below the copied header content.
        section.HeadersFooters.Header.AddParagraph();

        HeaderControledocument.Close();
        FooterControledocument.Close();

        // Image handling runs only after the cloned content is in the destination document.
        TratarImagens(wordDocumentControl, "C");
        TratarImagens(wordDocumentControl, "R");
    }

    /// <summary>
    /// Appends the detail RTF, then the end-of-text RTF when present, to the body of the first
    /// section, in that order. Items are cloned so they can move into the other document before the
    /// source is closed.
    /// </summary>
    public void ConfigurarCorpo(DTOImpressao dtoImpressao, WordDocument wordDocumentControl)
    {
        //Documento do corpo do texto
        var html = new WordDocument();
        // EnsureMinimal gives the source a section with a paragraph, so Sections[0] exists even
        // when regDetail is empty and OpenDocument opens nothing.
        html.EnsureMinimal();

        OpenDocument(html, dtoImpressao.regDetail, WFormatType.Rtf);

        //Conversão do corpo para processar e conteudo de 2 ou mais folhas
        var section = wordDocumentControl.Sections[0];

        // Paragraphs and tables are added in source order.
        foreach (TextBodyItem item in html.Sections[0].Body.ChildEntities)
        {
            section.Body.ChildEntities.Add(item.Clone());
        }
        html.Close();


        //Rodape
        if (dtoImpressao.regFimDoTexto != null && !string.IsNullOrEmpty(dtoImpressao.regFimDoTexto.Trim()))
        {
            // End text that is only whitespace is skipped; otherwise its items follow the detail
            // items in the same body.
            html = new WordDocument();
            html.EnsureMinimal();

            OpenDocument(html, dtoImpressao.regFimDoTexto, WFormatType.Rtf);
            section = wordDocumentControl.Sections[0];

            foreach (TextBodyItem item in html.Sections[0].Body.ChildEntities)
            {
                section.Body.ChildEntities.Add(item.Clone());
            }
        }

        // Body images are processed after both parts have been copied in.
        TratarImagens(wordDocumentControl, "D");
    }

    // Converte o documento Syncfuison para base64
    public string ExportToBase64(WordDocument document)
    {
        // DocIORenderer lays out the DocIO document as a PdfDocument, which is saved to memory and
        // returned as Base64 text.
        using var converter = new DocIORenderer();
        {
            var pdfDocument = converter.ConvertToPDF(document);
            using (MemoryStream ms = new MemoryStream())
            {
                // The PDF is saved before Close, and the Base64 string is built from the full
                // stream contents.
                pdfDocument.Save(ms);
                pdfDocument.Close();
                return Convert.ToBase64String(ms.ToArray());
            }
        }
    }

    /// <summary>
    /// RTF text is encoded as Windows-1252 bytes before loading. A null string throws from
    /// GetBytes. An empty string gives zero bytes, so the document is left as it was, keeping the
    /// content EnsureMinimal gave it, if any.
    /// </summary>
    private WordDocument OpenDocument(WordDocument wDocument, string rtf, WFormatType formatType)
    {
        byte[] dataBytes = System.Text.Encoding.GetEncoding("windows-1252").GetBytes(rtf);

        if (dataBytes.Length != 0)
        {
            using (MemoryStream stream = new MemoryStream(dataBytes))
            {
                wDocument.Open(stream, formatType);
            }
        }

        return wDocument;

    }


    /// <summary>
    /// Each \field group is examined. Its name comes from the '@' rule or from _rtf.BuscaCampo, and
    /// the first entry in valores whose key occurs in that name supplies the value. With
    /// removeCampo false, the field is rewritten into a named form field. With removeCampo true,
    /// the {\fldrslt group found after the name gets the value, or a blank when nothing matched.
    /// </summary>
    public string ConverteRtfPbToSyncfusion(string rtf, Dictionary<string, string> valores, bool removeCampo = true)
    {
        // Matches \field, any non-brace text, then a brace group up to its first '}' (lazy).
        // Singleline lets the match cross line breaks. Example: "\field{\*\fldinst{ MERGEFIELD
        // @CAMPO1 }".
        string pattern = @"\\field\b[^{]*\{(.*?)\}";
        var matches = Regex.Matches(rtf, pattern, RegexOptions.Singleline);

        foreach (Match match in matches)
        {
            string textoOriginal = match.Value;
            string textoConvertido = match.Value;

            string campoNome = "";

            // IndexOf > 0 requires an '@' after the first character. In the example match, 9
            // characters remain from '@', so the name becomes "@CAMPO1 }", closing brace included.
            if (textoConvertido.IndexOf('@') > 0)
            {
                // Takes up to 11 characters starting at '@', fewer when the text ends sooner.
                // Backslashes are then removed.
                campoNome = textoConvertido.Substring(textoConvertido.IndexOf('@'), Math.Min(11, textoConvertido.Length - textoConvertido.IndexOf('@'))).Replace("\\", "");
            }
            else
            {
                campoNome = _rtf.BuscaCampo(textoConvertido);
            }

            // Matching is by substring: a key "@CA" also matches "@CAMPO1 }". When several keys
            // match, the first one the dictionary enumerates wins.
            var valoresFiltrados = valores.Where(x => campoNome.Contains(x.Key)).ToList();

            string? valorFinal = null;

            if (valoresFiltrados.Count() > 0)
            {
                valorFinal = valoresFiltrados.FirstOrDefault().Value;
            }

            string fldinstPattern = @"(\\fldinst\s*\{)[^\}]*\}";
            // The fldinst contents up to its first '}' become " \rtlch FORMTEXT", keeping
            // "\fldinst{" via $1. The example becomes "\field{\*\fldinst{ \rtlch FORMTEXT".
            textoConvertido = Regex.Replace(textoConvertido, fldinstPattern, @"$1 \rtlch FORMTEXT");

            if (!string.IsNullOrEmpty(campoNome))
            {
                string substituicao = "{\\formfield{\\fftype0\\fftypetxt0{\\ffname " + campoNome + "}}}";
                // The added brace closes the fldinst group that the replacement left open, and a
                // text form field carrying campoNome as its ffname follows.
                textoConvertido = textoConvertido + "}" + substituicao;
            }

            if (!removeCampo)
            {
                // string.Replace changes every occurrence, so identical fields elsewhere in the
                // text are converted in the same pass.
                rtf = rtf.Replace(textoOriginal, textoConvertido);
            }
            else
            {
                //Remover campos
                int posInicial = string.IsNullOrEmpty(campoNome) ? rtf.IndexOf(textoOriginal) : rtf.IndexOf(campoNome);

                // The search for {\fldrslt starts at the field name when there is one, otherwise
                // at the matched text. A field with no result group after that point is left
                // unchanged.
                int inicio = posInicial < 0 ? -1 : rtf.IndexOf(@"{\fldrslt", posInicial);
                if (inicio < 0)
                    continue;
                int fim = rtf.IndexOf("}", inicio);
                // campo runs from "{\fldrslt" through the first '}' after it. For "{\fldrslt{ old
                // }}" it is "{\fldrslt{ old }", which becomes "{\fldrslt{ value }", keeping the
                // outer closing brace.
                string campo = rtf.Substring(inicio, fim - (inicio - 1));
                string substituicaoCampo = @"{\fldrslt{ " + (valorFinal != null ? valorFinal : "") + " }";
                rtf = rtf.Substring(0, inicio) + substituicaoCampo + rtf.Substring(inicio + campo.Length);
            }
        }

        // Escaped literal braces (\{ and \}) are deleted from the text, so they do not appear in
        // the converted document.
        rtf = rtf.Replace("\\}", "");
        rtf = rtf.Replace("\\{", "");

        // An empty result returns "" directly, instead of the rtfVazio SFDT that ConvertRtfToSfdt
        // would produce.
        if (string.IsNullOrEmpty(rtf))
        {
            return "";
        }

        return ConvertRtfToSfdt(rtf);

    }

    //Usado para validar o RTF, converter os campos criados pelo PB em campo para o syncfuison
    public string ConverteRtfPbToSyncfusion(string rtf)
    {
        //Isso indica que não é um texto RTF        
        if (!rtf.Trim().StartsWith("{"))
            return "";

        // Uses the same \field pattern and naming rules as the overload that takes values, but
        // only rewrites fields into named form fields. No result text is replaced and escaped
        // braces are kept.
        string pattern = @"\\field\b[^{]*\{(.*?)\}";
        var matches = Regex.Matches(rtf, pattern, RegexOptions.Singleline);

        foreach (Match match in matches)
        {
            string textoOriginal = match.Value;
            string textoConvertido = match.Value;

            string campoNome = "";

            if (textoConvertido.IndexOf('@') > 0)
            {
                campoNome = textoConvertido.Substring(textoConvertido.IndexOf('@'), Math.Min(11, textoConvertido.Length - textoConvertido.IndexOf('@'))).Replace("\\", "");
            }
            else
            {
                campoNome = _rtf.BuscaCampo(textoConvertido);
            }

            //Caso o campo não seja identificado, segue sem convertê-lo para o syncfusion
            if (campoNome == "")
                continue;

            string fldinstPattern = @"(\\fldinst\s*\{)[^\}]*\}";
            textoConvertido = Regex.Replace(textoConvertido, fldinstPattern, @"$1 \rtlch FORMTEXT");

            if (!string.IsNullOrEmpty(campoNome))
            {
                string substituicao = "{\\formfield{\\fftype0\\fftypetxt0{\\ffname " + campoNome + "}}}";
                textoConvertido = textoConvertido + "}" + substituicao;
            }

            rtf = rtf.Replace(textoOriginal, textoConvertido);
        }

        // Text still goes to ConvertRtfToSfdt when some or none of its fields were converted.
        return ConvertRtfToSfdt(rtf);

    }

    // Converte o RTF para o SFDT usada na versão web do editor de texto 
    public string ConvertRtfToSfdt(string rtf)
    {
        // converte o RTF para SFDT antes de ser enviado e exibido no MS

        if (rtf == "")
        {
            // An empty string is replaced by _rtf.rtfVazio before loading. A null string is not
            // replaced, and it fails in GetBytes inside the try.
            rtf = _rtf.rtfVazio;
        }

        try
        {
            // Bytes are Windows-1252, as in OpenDocument. The loaded EJ2 WordDocument is
            // serialized with Json.NET to produce the SFDT string.
            using (MemoryStream rtfStream = new MemoryStream(System.Text.Encoding.GetEncoding(1252).GetBytes(rtf)))
            {
                using (Syncfusion.EJ2.DocumentEditor.WordDocument documentView = Syncfusion.EJ2.DocumentEditor.WordDocument.Load(rtfStream, Syncfusion.EJ2.DocumentEditor.FormatType.Rtf))
                {
                    return JsonConvert.SerializeObject(documentView);
                }
            }
        }
        catch (Exception ex)
        {
            // Any load or serialization failure is rethrown as one exception, with the original as
            // InnerException.
            throw new Exception("Erro ao converter RTF para SFDT.", ex);
        }


    }

    // Converte o SFDT para RTF usada na versão web do editor de texto 
    public string ConvertSfdtToRtf(string sfdtContent)
    {
        // Input is the editor's JSON wrapper, not raw SFDT; Content carries the SFDT. Invalid JSON
        // makes Json.NET throw.
        SaveParameter? data = JsonConvert.DeserializeObject<SaveParameter>(sfdtContent);

        string rtfContent = "";

        using (Stream rtfStreamText = Syncfusion.EJ2.DocumentEditor.WordDocument.Save(data.Content, Syncfusion.EJ2.DocumentEditor.FormatType.Rtf))
        {
            // The stream is rewound before reading, since its position after Save may be at the
            // end.
            rtfStreamText.Position = 0;
            using (StreamReader streamReader = new StreamReader(rtfStreamText, System.Text.Encoding.UTF8))
            {
                rtfContent = streamReader.ReadToEnd();
            }
        }

        return Texto.ReplaceCaracterEspecial(rtfContent); ;

    }

    internal string ConvertSfdtToText(string sfdtContent)
    {
        // Same flow as ConvertSfdtToRtf, but with Txt as the output format, giving plain text from
        // the editor content.
        SaveParameter? data = JsonConvert.DeserializeObject<SaveParameter>(sfdtContent);

        string txtContent = "";

        using (Stream txtStreamText = Syncfusion.EJ2.DocumentEditor.WordDocument.Save(data.Content, Syncfusion.EJ2.DocumentEditor.FormatType.Txt))
        {
            txtStreamText.Position = 0;
            using (StreamReader streamReader = new StreamReader(txtStreamText, System.Text.Encoding.UTF8))
            {
                txtContent = streamReader.ReadToEnd();
            }
        }

        return Texto.ReplaceCaracterEspecial(txtContent);

    }

    internal string ConvertRtfToText(string rclTxt)
    {
        using WordDocument document = new WordDocument();
            // The RTF is read from UTF-8 bytes here, whereas ConvertRtfToPlainText and
            // OpenDocument use Windows-1252. DocIO saves the result as Txt, and the bytes are
            // decoded as UTF-8.
            document.Open(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(rclTxt)), WFormatType.Rtf);
            using MemoryStream stream = new MemoryStream();
            document.Save(stream, WFormatType.Txt);

        return System.Text.Encoding.UTF8.GetString(stream.ToArray());
    }

    internal string ConvertRtfToPlainText(string rtfContent)
    {
        // Empty input returns "" before any DocIO work. Other input is read as Windows-1252 RTF,
        // saved as Txt and decoded as UTF-8.
        if (rtfContent == "")
        {
            return "";
        }

        using (MemoryStream rtfStream = new MemoryStream(System.Text.Encoding.GetEncoding(1252).GetBytes(rtfContent)))
        {
            using (WordDocument document = new WordDocument(rtfStream, WFormatType.Rtf))
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    document.Save(stream, WFormatType.Txt);
                    return System.Text.Encoding.UTF8.GetString(stream.ToArray());
                }
            }
        }
    }

    public string ConvertHtmlToPdf(string htmlContent)
    {
        HtmlToPdfConverter htmlConverter = new HtmlToPdfConverter();

        // String.Empty is passed as the base URL for the HTML markup.
        Syncfusion.Pdf.PdfDocument document = htmlConverter.Convert(htmlContent, String.Empty);

        using (MemoryStream ms = new MemoryStream())
        {
            document.Save(ms);
            // Close(true) disposes the PDF document after its bytes are in the stream.
            document.Close(true);
            return Convert.ToBase64String(ms.ToArray());
        }
    }
}
