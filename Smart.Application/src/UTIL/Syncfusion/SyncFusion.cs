using ImageMagick;
using Newtonsoft.Json;
using Smart.Application.DTO.Impressao;
using Smart.Util;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Syncfusion.DocIORenderer;
using Syncfusion.HtmlConverter;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Parsing;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using SfdtDocument = Syncfusion.EJ2.DocumentEditor.WordDocument;
using SfdtFormatType = Syncfusion.EJ2.DocumentEditor.FormatType;
using SfSize = Syncfusion.Drawing.Size;
using SfSizeF = Syncfusion.Drawing.SizeF;

namespace Smart.Application.UTIL.Syncfusion
{
    public partial class SyncFusion
    {
        // Detecta a plataforma UMA vez no construtor, evitando a chamada nativa por
        // página no conversor de metafiles. SO Linux
        private readonly bool _isSOLinux;
        // Campos de formulário cujo texto de certificação não pode ser alterado.
        private static readonly HashSet<string> CamposDeCertificacao = new(StringComparer.OrdinalIgnoreCase)
        {
            "ASS_ELETRONICA",
            "QRCODE_ASS_DIGITAL_ITI"
        };
        // "\par\plain" sem "\pard" entre eles: o parágrafo seguinte herdaria a formatação do anterior.
        private static readonly Regex RegexParSemPard = new(@"\\par\\plain", RegexOptions.Compiled);
        // Alinhamento e recuos do parágrafo vigente.
        private static readonly Regex RegexFormatacaoParagrafo = new(@"\\(?:q[clrj]|li-?\d+|ri-?\d+|fi-?\d+)(?![a-zA-Z0-9])", RegexOptions.Compiled);
        // Campo de formulário no formato "\{@id#code\}".
        private static readonly Regex _pbCampoRegex = new(@"\\\{@(?<id>\d+)#(?<code>\w+)\\\}", RegexOptions.Compiled);
        // Campo solto no formato "@id#code".
        private static readonly Regex _pbCampoSoltoRegex = new(@"@(?<id>\d+)#(?<code>\d{2,3}[A-Za-z])", RegexOptions.Compiled);
        // Fração máxima da área útil da página que o conteúdo do rodapé pode ocupar
        // antes de o documento ser considerado apertado.
        private const double FracaoMaximaDoRodape = 1.0 / 3.0;
        // Toda vez que o rodapé é medido acima do limite, cada linha é encolhida
        // para 90% do seu tamanho anterior.
        private const double FatorDeReducaoDoRodape = 0.9;
        // Número máximo de medições de rodapé que o documento pode sofrer, e
        // também o número máximo de passadas de redução do rodapé.
        private const int MaximoDeReducoesDoRodape = 10;
        // Limite da SEGUNDA redução (em pontos).
        private const float TamanhoMinimoNoRodape = 5f;
        // Limite da PRIMEIRA redução (em pontos): o menor tamanho ainda legível de um certificado.
        private const float TamanhoLegivelNoRodape = 7f;
        // Distância mínima da borda da folha até o texto do rodapé (em pontos).
        private const float DistanciaMinimaDaBorda = 20f;
        // Fração máxima da área útil da página que cabeçalho + rodapé podem ocupar
        // antes de o documento ser considerado apertado.
        private const double FracaoMaximaDeCabecalhoERodape = 0.6;
        // Largura média de um caractere, relativa ao seu tamanho em pontos.
        private const double LarguraMediaDoCaractere = 0.5;
        // Texto da paginação no rodapé — deve corresponder ao de InserirPaginacao.
        private const string MarcaDePaginacao = "PÁGINA ";
        // Espaçamento inserido antes da paginação pelo método InserirPaginacao.
        private const float EspacamentoAntesDaPaginacao = 6f;
        // TxTextControl trata uma entrelinha de 12pt como "simples".
        // Aplica-se aos parágrafos do cabeçalho e do rodapé.
        private const float EntrelinhaSimplesEmPontos = 12f;
        // Fator aplicado à entrelinha múltipla dos parágrafos do corpo, para aproximá-la
        // da renderização do TxTextControl.
        private const float FatorEntrelinhaCompativelComTxTextControl = 1.2f;
        // Padrão do TxTextControl para cabeçalho e rodapé, em pontos: usado quando o
        // RTF de origem não declara a distância.
        private const float DistanciaCabecalhoRodapePadrao = 36f;
        // Fração máxima da área útil da PÁGINA que os gráficos declarados no
        // cabeçalho podem ocupar, considerando juntos todos os cabeçalhos do
        // laudo que serão concatenados na primeira página.
        private const double FracaoMaximaDeImagemNoCabecalho = 0.25;
        public SyncFusion()
        {
            _isSOLinux = RuntimeInformation.IsOSPlatform(OSPlatform.Linux);
        }

        /// <summary>
        /// Garante que o documento tenha pelo menos uma seção e devolve a primeira.
        /// </summary>
        private static WSection EnsureFirstSection(WordDocument doc)
        {
            if (doc.Sections.Count == 0)
            {
                doc.AddSection();
            }

            return doc.Sections[0];
        }

        /// <summary>
        /// Monta cabeçalho, corpo e rodapé e entrega o documento finalizado em Base64.
        /// </summary>
        public string ConfigurarImpressao(DTOImpressao dtoImpressao)
        {
            WordDocument wordDocumentControl = new();

            // O rodapé pode ficar CHEIO de campos de certificação — assinatura eletrônica
            // e QR code de documento assinado — cujo texto aumenta o rodapé só na folha que
            // efetivamente sairá assinada. Ele é medido sem eles: o limite permanece o do
            // rodapé que esta impressão produzirá na maior parte das folhas.
            HashSet<Entity> textoDeCertificacao = MontarCabecalhoRodape(dtoImpressao, wordDocumentControl);
            ConfigurarCorpo(dtoImpressao, wordDocumentControl);
            // Margins are applied after the body is set up because ConfigurarCorpo may overwrite
            // the margin values in the DTO with those of the body document.
            TratarMargens(dtoImpressao, wordDocumentControl);
            // 4. Reduz imagens declaradas em cm cujo tamanho intrínseco excede a área útil da página.
            AjustarImagensAoEspacoUtil(wordDocumentControl);
            InserirPaginacao(wordDocumentControl);
            // This must run last: the export measures the footer and checks the rendered first
            // page for the pagination mark that InserirPaginacao has just added, so the mark has
            // to be in the footer before this call.
            return ExportarGarantindoRodapeIntegro(wordDocumentControl, textoDeCertificacao);
        }

        /// <summary>
        /// Localiza o texto e as imagens dos campos de formulário cujo nome consta em
        /// <see cref="CamposDeCertificacao"/>, do campo até a sua marca de fim.
        /// </summary>
        private static HashSet<Entity> LocalizarTextoDeCertificacao(IWParagraphCollection paragraphs)
        {
            // Items are compared by reference. The measurement code later asks whether a given
            // footer item is in this set, so only those exact instances are excluded. An
            // equal-looking copy would not match.
            HashSet<Entity> certificacao = new(ReferenceEqualityComparer.Instance);

            foreach (WParagraph paragraph in paragraphs)
            {
                bool coletando = false;

                foreach (Entity item in paragraph.ChildEntities)
                {
                    if (item is WTextFormField campo)
                    {
                        // Collection starts right after a certification field and includes its
                        // instruction text as well as its displayed value. Any other form field
                        // switches collection off.
                        coletando = CamposDeCertificacao.Contains(campo.Name ?? string.Empty);
                        continue;
                    }

                    // A marca de `end` fecha o campo.
                    if (item is WFieldMark marca && marca.Type == FieldMarkType.FieldEnd)
                    {
                        coletando = false;
                        continue;
                    }

                    // Field marks, and any other kinds of item, are never collected. Only text and
                    // pictures count towards the footer height.
                    if (coletando && (item is WTextRange || item is WPicture))
                    {
                        certificacao.Add(item);
                    }
                }
            }

            return certificacao;
        }

        /// <summary>
        /// Aproxima o rodapé da borda inferior da folha, até <see cref="DistanciaMinimaDaBorda"/>.
        /// </summary>
        /// <returns>
        /// <c>true</c> quando a distância do rodapé foi reduzida para
        /// <see cref="DistanciaMinimaDaBorda"/>: ir abaixo disso adentraria a zona de
        /// corte da impressora.
        /// </returns>
        private static bool AproximarRodapeDaBorda(WordDocument documento)
        {
            if (documento.Sections.Count == 0)
            {
                return false;
            }

            WPageSetup setup = documento.Sections[0].PageSetup;

            // If the distance is already at or below the minimum, it is left untouched and the
            // method reports that nothing changed.
            if (setup.FooterDistance <= DistanciaMinimaDaBorda)
            {
                return false;
            }

            setup.FooterDistance = DistanciaMinimaDaBorda;
            return true;
        }

        /// <summary>
        /// Traz também o cabeçalho para a borda.
        ///
        /// <c>WPageSetup.HeaderDistance</c> é a distância da BORDA DA FOLHA ao texto do
        /// cabeçalho.
        /// </summary>
        private static void AproximarCabecalhoDaBorda(WordDocument documento)
        {
            if (documento.Sections.Count == 0)
            {
                return;
            }

            WPageSetup setup = documento.Sections[0].PageSetup;

            // Only reduces the distance; a header already at or below the minimum keeps its value.
            if (setup.HeaderDistance > DistanciaMinimaDaBorda)
            {
                setup.HeaderDistance = DistanciaMinimaDaBorda;
            }
        }

        /// <summary>
        /// Apaga o parágrafo de fechamento do cabeçalho quando ele não carrega
        /// nada — o espaçador que separa o cabeçalho do conteúdo.
        /// </summary>
        private static void RemoverEspacadorDoCabecalho(WordDocument documento)
        {
            if (documento.Sections.Count == 0)
            {
                return;
            }

            IWParagraphCollection paragrafos = documento.Sections[0].HeadersFooters.Header.Paragraphs;

            if (paragrafos.Count > 0)
            {
                WParagraph ultimo = paragrafos[paragrafos.Count - 1];

                // Only a paragraph with no child entities at all is removed. This is normally the
                // blank paragraph added to close the header, and it is never anything with text,
                // fields or pictures.
                if (ultimo.ChildEntities.Count == 0)
                {
                    paragrafos.RemoveAt(paragrafos.Count - 1);
                }
            }
        }

        /// <summary>
        /// Exporta o documento garantindo que o conteúdo do rodapé seja impresso inteiro
        /// na primeira página. Quando a página está apertada, cabeçalho e rodapé são
        /// compactados; se o rodapé AINDA não sair inteiro, ele passa a ser encolhido, em até
        /// <see cref="MaximoDeReducoesDoRodape"/> passadas.
        /// </summary>
        /// <returns>Os bytes do PDF resultante, codificados em Base64.</returns>
        private string ExportarGarantindoRodapeIntegro(WordDocument documento, ISet<Entity> textoDeCertificacao)
        {
            // O DocIO recalcula a margem do corpo a partir da altura dos cabeçalhos/rodapés;
            // um rodapé grande demais acaba truncado.
            if (PaginaApertada(documento, textoDeCertificacao))
            {
                // Compaction measures the footer including the certification text, so it can keep
                // shrinking after the page-tightness check, which ignored that text, has already
                // passed.
                CompactarCabecalhoERodape(documento);
            }
            // Se a página é breve, nada a fazer
            else if (!RodapeAcimaDaFracaoMaxima(documento))
            {
                return ExportToBase64(documento);
            }

            string base64 = ExportToBase64(documento);

            // Última possibilidade: encolhe o rodapé até o tamanho mínimo.
            for (int tentativa = 0; tentativa < MaximoDeReducoesDoRodape && !RodapeSaiuInteiro(base64); tentativa++)
            {
                // The floor here is 5pt, below the 7pt that compaction stops at. So this loop can
                // keep shrinking a footer that compaction left at 7pt.
                if (!ReduzirRodape(documento, TamanhoMinimoNoRodape))
                {
                    break;
                }

                base64 = ExportToBase64(documento);
            }

            return base64;
        }

        /// <summary>
        /// Aproxima cabeçalho e rodapé das bordas da página, remove o espaçador em
        /// branco do cabeçalho e, enfim, encolhe o texto do rodapé enquanto ele
        /// estiver acima da fração máxima.
        /// </summary>
        private static void CompactarCabecalhoERodape(WordDocument documento)
        {
            // Both distances are pulled in before any text is shrunk, so the footer only loses
            // size if moving it to the edge was not enough.
            AproximarCabecalhoDaBorda(documento);
            RemoverEspacadorDoCabecalho(documento);
            AproximarRodapeDaBorda(documento);

            // Primeira redução: até TamanhoLegivelNoRodape (7pt).
            for (int tentativa = 0; tentativa < MaximoDeReducoesDoRodape && RodapeAcimaDaFracaoMaxima(documento); tentativa++)
            {
                if (!ReduzirRodape(documento, TamanhoLegivelNoRodape))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Mede um rodapé, com a mesma estimativa e a mesma regra de entrelinha que
        /// <see cref="AlturaEstimadaDoParagrafo"/> usa na área útil da página.
        /// </summary>
        /// <param name="ignorar">
        /// Itens que ficam fora da medição: o texto de certificação do rodapé.
        /// </param>
        private static bool RodapeAcimaDaFracaoMaxima(WordDocument documento, ISet<Entity>? ignorar = null)
        {
            if (documento.Sections.Count == 0)
            {
                return false;
            }

            WSection secao = documento.Sections[0];
            WPageSetup setup = secao.PageSetup;

            double areaUtilAltura = setup.PageSize.Height - setup.Margins.Top - setup.Margins.Bottom;
            double areaUtilLargura = setup.PageSize.Width - setup.Margins.Left - setup.Margins.Right;
            // Margins of zero size or larger than the page make the usable area non-positive. Both
            // checks then report "not over", so nothing is compacted.
            if (areaUtilAltura <= 0 || areaUtilLargura <= 0)
            {
                return false; // margens inválidas: não há área útil confiável, sem compactação
            }

            double totalRodape = 0;
            foreach (WParagraph paragrafo in secao.HeadersFooters.Footer.Paragraphs)
            {
                totalRodape += AlturaEstimadaDoParagrafo(paragrafo, areaUtilLargura, ignorar);
            }
            // Example: an A4 page 842pt high with 72pt top and bottom margins has 698pt of usable
            // height. The footer is then over the limit above 698 / 3 ≈ 232.7pt.
            return totalRodape > areaUtilAltura * FracaoMaximaDoRodape;
        }

        /// <summary>
        /// True quando o rodapé sozinho ou cabeçalho + rodapé estão acima da fração máxima
        /// da área útil.
        /// </summary>
        private static bool PaginaApertada(WordDocument documento, ISet<Entity>? ignorar)
        {
            if (documento.Sections.Count == 0)
            {
                return false;
            }

            WSection secao = documento.Sections[0];
            WPageSetup setup = secao.PageSetup;

            double areaUtilAltura = setup.PageSize.Height - setup.Margins.Top - setup.Margins.Bottom;
            double areaUtilLargura = setup.PageSize.Width - setup.Margins.Left - setup.Margins.Right;
            if (areaUtilAltura <= 0 || areaUtilLargura <= 0)
            {
                return false; // margens inválidas: não há área útil confiável, sem compactação
            }
            // Primeiro o rodapé sozinho; depois cabeçalho e rodapé somados.
            if (RodapeAcimaDaFracaoMaxima(documento, ignorar))
            {
                return true;
            }

            double totalNaPagina = 0;

            // CABEÇALHO não pode ser ignorado.
            foreach (WParagraph paragrafo in secao.HeadersFooters.Header.Paragraphs)
            {
                // No ignore set is passed: every header item, certification or not, counts.
                totalNaPagina += AlturaEstimadaDoParagrafo(paragrafo, areaUtilLargura);
            }

            // RODAPÉ.
            foreach (WParagraph paragrafo in secao.HeadersFooters.Footer.Paragraphs)
            {
                totalNaPagina += AlturaEstimadaDoParagrafo(paragrafo, areaUtilLargura, ignorar);
            }

            // With the same 698pt, header and footer together may take up to 0.6 × 698 = 418.8pt.
            return totalNaPagina > areaUtilAltura * FracaoMaximaDeCabecalhoERodape;
        }

        /// <summary>
        /// Estima a altura ocupada por um parágrafo: a maior altura de linha encontrada entre
        /// seus itens multiplicada pelo número estimado de linhas. Imagens contribuem com sua
        /// própria altura, texto com 1,2 × o tamanho da fonte.
        /// </summary>
        private static double AlturaEstimadaDoParagrafo(WParagraph paragraph, double larguraUtil, ISet<Entity>? ignorar = null)
        {
            double alturaMaxima = 0;
            double caracteres = 0;

            foreach (Entity item in paragraph.ChildEntities)
            {
                if (ignorar is not null && ignorar.Contains(item))
                {
                    continue;
                }
                if (item is WPicture imagem)
                {
                    // A picture raises the line height to its own height. It adds nothing to the
                    // character run, so a paragraph holding only a picture counts as one line of
                    // that height.
                    alturaMaxima = Math.Max(alturaMaxima, imagem.Height);
                    continue;
                }
                if (item is WTextRange texto)
                {
                    double tamanho = texto.CharacterFormat.FontSize;
                    alturaMaxima = Math.Max(alturaMaxima, tamanho * 1.2);
                    caracteres += (texto.Text?.Length ?? 0) * tamanho * LarguraMediaDoCaractere;
                }
            }
            // The line count is estimated from an average character width. Example: 200 characters
            // at 10pt add 200 × 10 × 0.5 = 1000pt of run. On a 450pt-wide area that is ceil(2.22)
            // = 3 lines. With a 12pt line height that gives 36pt, plus the spacing before and
            // after.
            double linhas = Math.Max(1, Math.Ceiling(caracteres / larguraUtil));
            // A paragraph with no text and no picture, or one whose items were all ignored, is
            // still counted as one 12pt line.
            if (alturaMaxima == 0)
            {
                alturaMaxima = 12;
            }

            return (linhas * AplicarRegraDeEntrelinha(paragraph.ParagraphFormat, alturaMaxima))
                 + paragraph.ParagraphFormat.BeforeSpacing
                 + paragraph.ParagraphFormat.AfterSpacing;
        }

        /// <summary>
        /// Aplica a regra de entrelinha ao espaço-de-linha da fonte: na entrelinha MÍNIMA
        /// vale o maior dos dois, na entrelinha EXATA o valor declarado vale mesmo que
        /// corte a linha.
        /// </summary>
        private static double AplicarRegraDeEntrelinha(WParagraphFormat formato, double alturaDaLinha)
        {
            // For Multiple, the declared multiplier is not applied in the estimate; the font-based
            // height is used as is. AtLeast never goes below the font height. Exactly uses the
            // declared value even when it is smaller.
            return formato.LineSpacingRule switch
            {
                LineSpacingRule.Multiple => alturaDaLinha,
                LineSpacingRule.AtLeast => Math.Max(alturaDaLinha, formato.LineSpacing),
                LineSpacingRule.Exactly => formato.LineSpacing,
                _ => alturaDaLinha,
            };
        }
        /// <summary>
        /// <c>true</c> quando o rodapé saiu INTEIRO na primeira página: nela aparece a
        /// marca de paginação.
        /// </summary>
        private static bool RodapeSaiuInteiro(string base64Pdf)
        {
            try
            {
                byte[] bytes = Convert.FromBase64String(base64Pdf);
                using PdfLoadedDocument carregado = new(bytes);
                // A PDF with no pages counts as whole, so the reduction loop stops.
                if (carregado.Pages.Count == 0)
                {
                    return true;
                }

                // The footer counts as whole when its last line, the "PÁGINA " paragraph, appears
                // in the first page's text. This relies on MarcaDePaginacao matching the text that
                // InserirPaginacao appends, character for character.
                return carregado.Pages[0].ExtractText(true).Contains(MarcaDePaginacao, StringComparison.Ordinal);
            }
            catch
            {
                // Sem como conferir: devolve o PDF como está em vez de derrubar a impressão inteira
                return true;
            }
        }

        /// <summary>
        /// Encolhe entrelinha mínima, texto e imagens do rodapé pelo fator de redução.
        /// Retorna <c>false</c> quando nada mais pôde ser reduzido acima de
        /// <paramref name="tamanhoMinimo"/>.
        /// </summary>
        private static bool ReduzirRodape(WordDocument documento, float tamanhoMinimo)
        {
            if (documento.Sections.Count == 0)
            {
                return false;
            }

            bool reduziu = false;
            foreach (WParagraph paragrafo in documento.Sections[0].HeadersFooters.Footer.Paragraphs)
            {
                // Espaçamento → reduz junto com a fonte, limitado ao tamanho mínimo.
                WParagraphFormat formato = paragrafo.ParagraphFormat;
                if (formato.LineSpacingRule == LineSpacingRule.AtLeast && formato.LineSpacing > tamanhoMinimo)
                {
                    // Example at the 7pt floor: 10 → 9 → 8.1 → 7.29 → 7. After that the paragraph
                    // no longer reports a reduction.
                    formato.LineSpacing = (float)Math.Max(tamanhoMinimo, formato.LineSpacing * FatorDeReducaoDoRodape);
                    reduziu = true;
                }

                foreach (object item in paragrafo.ChildEntities)
                {
                    // Text already at or below the floor is left as is. The method returns false
                    // once no paragraph, text or picture changed, and that ends the calling loops.
                    if (item is WTextRange texto && texto.CharacterFormat.FontSize > tamanhoMinimo)
                    {
                        texto.CharacterFormat.FontSize = (float)Math.Max(tamanhoMinimo, texto.CharacterFormat.FontSize * FatorDeReducaoDoRodape);
                        reduziu = true;
                    }
                    else if (item is WPicture imagem && imagem.Height > 1f)
                    {
                        imagem.Height = (float)(imagem.Height * FatorDeReducaoDoRodape);
                        imagem.Width = (float)(imagem.Width * FatorDeReducaoDoRodape);
                        reduziu = true;
                    }
                }
            }

            return reduziu;
        }

        /// <summary>
        /// Adiciona "PÁGINA X/N" ao rodapé, alinhada à direita.
        /// </summary>
        private void InserirPaginacao(WordDocument wordDocumentControl)
        {
            // The pagination paragraph is added after all other footer content, so it is the
            // footer's last line. RodapeSaiuInteiro relies on that to tell whether the whole
            // footer printed.
            IWParagraph footerParagraph = EnsureFirstSection(wordDocumentControl).HeadersFooters.Footer.AddParagraph();

            footerParagraph.ParagraphFormat.BeforeSpacing = EspacamentoAntesDaPaginacao;

            footerParagraph.AppendText(MarcaDePaginacao);
            // These are live fields. The rendered page shows the current page number and total
            // page count, not the field names.
            footerParagraph.AppendField("Page", FieldType.FieldPage);
            footerParagraph.AppendText("/");
            footerParagraph.AppendField("NumPages", FieldType.FieldNumPages);
            footerParagraph.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Right;

            AplicarFonteRodapePaginacao(footerParagraph);
        }

        /// <summary>
        /// Aplica Times New Roman 10pt ao parágrafo de paginação do rodapé.
        /// </summary>
        private static void AplicarFonteRodapePaginacao(IWParagraph footerParagraph)
        {
            foreach (ParagraphItem item in footerParagraph.ChildEntities)
            {
                // WField herda de WTextRange, então os campos PAGE/NUMPAGES entram aqui.
                if (item is WTextRange texto)
                {
                    texto.CharacterFormat.FontName = "Times New Roman";
                    texto.CharacterFormat.FontSize = 10f;
                    continue;
                }

                if (item is WField campo)
                {
                    campo.CharacterFormat.FontName = "Times New Roman";
                    campo.CharacterFormat.FontSize = 10f;
                }
            }
        }

        /// <summary>
        /// Aplica as margens solicitadas a todas as seções do documento.
        /// </summary>
        private void TratarMargens(DTOImpressao dtoImpressao, WordDocument wordDocumentControl)
        {
            foreach (WSection secao in wordDocumentControl.Sections)
            {
                SyncFusionHeaderFooterExtension.SetMarginSection(wordDocumentControl, secao, dtoImpressao);
            }
        }

        /// <summary>
        /// Converte os pictures WMF encontrados no parágrafo para BMP.
        ///   What can convert the WMF InLinePicture to BMP automatically?
        ///   https://www.syncfusion.com/kb/14236/what-can-convert-the-wmf-inlinepicture-to-bmp-automatically
        /// </summary>
        private void ConverterWmfToBMP(WParagraph paragraph)
        {
            foreach (Entity item in paragraph.ChildEntities)
            {
                if (item is not WPicture foto)
                    continue;

                byte[]? wmfBytes = foto.ImageBytes;
                if (wmfBytes is null || wmfBytes.Length == 0)
                    continue;

                // O tamanho declarado é guardado antes da conversão e restaurado depois.
                float larguraDeclarada = foto.Width;
                float alturaDeclarada = foto.Height;
                try
                {
                    byte[]? bmpBytes = ConverterWmfParaBmp(wmfBytes);
                    if (bmpBytes is null || bmpBytes.Length == 0)
                        continue;

                    using MemoryStream bmpStream = new(bmpBytes);
                    foto.LoadImage(bmpStream);
                    // Aspect ratio is unlocked so that width and height can be restored
                    // independently.
                    foto.LockAspectRatio = false;

                    // `LoadImage` redefine o tamanho de acordo com os bytes carregados.
                    if (larguraDeclarada > 0 && alturaDeclarada > 0)
                    {
                        foto.Width = larguraDeclarada;
                        foto.Height = alturaDeclarada;
                    }
                }
                catch (System.Exception)
                {
                }
            }
        }

        /// <summary>
        /// Converte um WMF em BMP. No Linux usa o ImageMagick instalado no sistema;
        /// nos demais, o Magick.NET e, se ele falhar, o GDI+.
        /// </summary>
        private byte[] ConverterWmfParaBmp(byte[] wmfBytes)
        {
            // On Linux only the external convert tool is used, with no fallback. On other systems,
            // Magick.NET is tried first and GDI+ only if it throws.
            if (_isSOLinux)
                return ConverterViaImageMagick6(wmfBytes);

            try
            {
                return ConverterViaMagickNet(wmfBytes);
            }
            catch (System.Exception)
            {
                return ConverterViaGDI(wmfBytes);
            }
        }

        /// <summary>
        /// Conversão via Magick.NET, com fundo branco.
        /// </summary>
        /// <param name="wmfBytes"></param>
        /// <returns></returns>
        private byte[] ConverterViaMagickNet(byte[] wmfBytes)
        {
            MagickReadSettings settings = new()
            {
                Format = MagickFormat.Wmf,
                Density = new Density(300)   // 300 DPI
            };

            using MagickImage image = new(wmfBytes, settings);
            image.BackgroundColor = MagickColors.White;
            // Transparency is flattened onto the white background, because BMP output carries no
            // alpha.
            image.Alpha(AlphaOption.Remove);
            image.Format = MagickFormat.Bmp;

            return image.ToByteArray();
        }

        /// <summary>
        /// Via ImageMagick como filtro em um "convert input.wmf output.bmp",
        /// usando arquivos temporários.
        /// </summary>
        /// <param name="wmfBytes"></param>
        /// <returns></returns>
        private byte[] ConverterViaImageMagick6(byte[] wmfBytes)
        {
            // Names are based on a GUID, so concurrent conversions never share temporary files.
            string arquivoWmf = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".wmf");
            string arquivoBmp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".bmp");

            try
            {
                File.WriteAllBytes(arquivoWmf, wmfBytes);

                ConverterViaImageMagick6(arquivoWmf, arquivoBmp);

                // Returns null when convert produced no output file. The callers treat null as
                // "keep the original image".
                return File.Exists(arquivoBmp) ? File.ReadAllBytes(arquivoBmp) : null;
            }
            finally
            {
                // The temporary files are deleted whether the conversion succeeded or threw.
                if (File.Exists(arquivoWmf)) File.Delete(arquivoWmf);
                if (File.Exists(arquivoBmp)) File.Delete(arquivoBmp);
            }
        }

        /// <summary>
        /// Forma de chamar o ImageMagick 6 que funciona em SO.
        /// </summary>
        /// <param name="inputPath"></param>
        /// <param name="outputPath"></param>
        /// <exception cref="InvalidOperationException"></exception>
        private void ConverterViaImageMagick6(string inputPath, string outputPath)
        {
            // Precisa estar instalado no SO: sudo apt update && sudo apt install -y imagemagick
            System.Diagnostics.ProcessStartInfo psi = new()
            {
                FileName = "/usr/bin/convert",
                Arguments = $"\"{inputPath}\" \"{outputPath}\"",
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };

            System.Diagnostics.Process process;
            try
            {
                process = System.Diagnostics.Process.Start(psi)
                    ?? throw new InvalidOperationException("Falha ao iniciar '/usr/bin/convert'.");
            }
            catch (System.Exception ex) when (ex is not InvalidOperationException)
            {
                throw new InvalidOperationException(
                    "Não foi possível iniciar '/usr/bin/convert'. Verifique se o pacote 'imagemagick' está instalado no container. " +
                    "Detalhe: " + ex.Message, ex);
            }

            using (process)
            {
                // Standard error is drained in parallel. If the pipe buffer filled up, the child
                // process would block and never exit.
                System.Threading.Tasks.Task<string> erroTask = System.Threading.Tasks.Task.Run(() => process.StandardError.ReadToEnd());

                // 300000 ms is 300 s. The process is killed before the exception is thrown, so it
                // does not outlive the request.
                if (!process.WaitForExit(300000))
                {
                    process.Kill();
                    throw new InvalidOperationException("ImageMagick convert ultrapassou o tempo limite de 300 s.");
                }

                string erroStd = erroTask.Result;

                if (process.ExitCode != 0)
                    throw new InvalidOperationException("ImageMagick convert falhou: " + erroStd);
            }
        }

        /// <summary>
        /// Converte usando GDI+ (Windows), com fundo branco.
        /// </summary>
        /// <param name="wmfBytes"></param>
        /// <returns></returns>
        private byte[] ConverterViaGDI(byte[] wmfBytes)
        {
            using (var ms = new MemoryStream(wmfBytes))
            {
                using (var metafile = new System.Drawing.Imaging.Metafile(ms))
                {
                    if (metafile.Width <= 0 || metafile.Height <= 0)
                        throw new InvalidOperationException($"Metafile WMF com dimensões inválidas ({metafile.Width}x{metafile.Height}).");

                    using (var bmp = new Bitmap(metafile.Width, metafile.Height))
                    {
                        using (Graphics g = Graphics.FromImage(bmp))
                        {
                            // The bitmap is cleared to white before drawing, so transparent areas
                            // of the metafile come out white.
                            g.Clear(System.Drawing.Color.White);
                            g.DrawImage(metafile, new Rectangle(0, 0, bmp.Width, bmp.Height));
                        }

                        using (MemoryStream bmpStream = new())
                        {
                            bmp.Save(bmpStream, ImageFormat.Bmp);
                            return bmpStream.ToArray();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converte as imagens WMF da banda indicada: "C" cabeçalho, "D" corpo, "R" rodapé.
        /// </summary>
        private void TratarImagens(WordDocument wordDocument, string banda)
        {
            foreach (WSection secao in wordDocument.Sections)
            {
                switch (banda)
                {
                    case "C":
                        foreach (WParagraph paragrafo in secao.HeadersFooters.Header.Paragraphs)
                        {
                            ConverterWmfToBMP(paragrafo);
                        }
                        break;
                    case "D":
                        foreach (WParagraph paragrafo in secao.Body.Paragraphs)
                        {
                            ConverterWmfToBMP(paragrafo);
                        }
                        break;
                    case "R":
                        foreach (WParagraph paragrafo in secao.HeadersFooters.Footer.Paragraphs)
                        {
                            ConverterWmfToBMP(paragrafo);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Aumenta a entrelinha múltipla do parágrafo pelo fator compatível com o TxTextControl.
        /// </summary>
        private static void AplicarEntrelinhaCorpo(WParagraph paragraph)
        {
            if (paragraph.ParagraphFormat.LineSpacingRule == LineSpacingRule.Multiple)
            {
                // Example: a multiple line spacing of 1.0 becomes 1.2. AtLeast and Exactly
                // spacings are not changed.
                paragraph.ParagraphFormat.LineSpacing *= FatorEntrelinhaCompativelComTxTextControl;
            }
        }

        /// <summary>
        /// Zera os espaçamentos antes e depois dos parágrafos e aplica a entrelinha simples.
        /// </summary>
        private void ZerarEspacamentoDeParagrafos(WordDocument wordDocument)
        {
            foreach (WSection secao in wordDocument.Sections)
            {
                foreach (WParagraph paragrafo in secao.Body.Paragraphs)
                {
                    paragrafo.ParagraphFormat.BeforeSpacing = 0f;
                    paragrafo.ParagraphFormat.AfterSpacing = 0f;
                    // Spacing becomes at least 12pt, so a line with a larger font can still grow.
                    paragrafo.ParagraphFormat.LineSpacing = EntrelinhaSimplesEmPontos;
                    paragrafo.ParagraphFormat.LineSpacingRule = LineSpacingRule.AtLeast;
                }
            }
        }

        /// <summary>
        /// Remove os parágrafos em branco do fim do documento e esvazia os trechos
        /// só de espaços dos parágrafos que têm imagem.
        /// </summary>
        private void LimparEspacosEParagrafosFantasmas(WordDocument wordDocument)
        {
            foreach (WSection secao in wordDocument.Sections)
            {
                IWParagraphCollection paragrafos = secao.Body.Paragraphs;

                while (paragrafos.Count > 0)
                {
                    WParagraph ultimo = paragrafos[paragrafos.Count - 1];
                    bool ultimoTemImagem = ultimo.ChildEntities.OfType<WPicture>().Any();

                    // A trailing paragraph with a picture is kept even when it has no text.
                    // Removal stops at the first paragraph from the end that has text or a
                    // picture.
                    if (ultimoTemImagem || !string.IsNullOrWhiteSpace(ultimo.Text))
                    {
                        break;
                    }

                    paragrafos.RemoveAt(paragrafos.Count - 1);
                }

                foreach (WParagraph paragrafo in paragrafos)
                {
                    if (!paragrafo.ChildEntities.OfType<WPicture>().Any())
                    {
                        continue;
                    }

                    foreach (object item in paragrafo.ChildEntities)
                    {
                        // Only in paragraphs that contain a picture: runs made entirely of
                        // whitespace become empty, and any other text is kept.
                        if (item is WTextRange texto && texto.Text.Length > 0 && string.IsNullOrWhiteSpace(texto.Text))
                        {
                            texto.Text = "";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Troca cada "\par\plain" por um "\par\pard" que repete o alinhamento e os recuos
        /// do parágrafo vigente, para que o parágrafo seguinte não herde o resto da formatação.
        /// </summary>
        public string GarantirPardAntesDeParagrafo(string rtf)
        {
            if (string.IsNullOrEmpty(rtf))
            {
                return rtf;
            }

            // Each match looks backwards in the original text, not the rewritten one, to find the
            // formatting in force. Rewriting one "\par" therefore never changes what a later one
            // inherits.
            return RegexParSemPard.Replace(rtf, match =>
                "\\par\\pard\\itap0\\nowidctlpar" + FormatacaoParagrafoVigente(rtf, match.Index) + "\\plain");
        }

        /// <summary>
        /// Alinhamento e recuos declarados desde o último "\pard" até <paramref name="posicaoPar"/>.
        /// </summary>
        private static string FormatacaoParagrafoVigente(string rtf, int posicaoPar)
        {
            // This searches backwards from the "\par" position. When there is no earlier "\pard",
            // the scan covers everything from the start of the RTF.
            int inicio = rtf.LastIndexOf("\\pard", posicaoPar, StringComparison.Ordinal);
            if (inicio < 0)
            {
                inicio = 0;
            }

            string trecho = rtf.Substring(inicio, posicaoPar - inicio);
            string alinhamento = "";
            string recuoEsquerdo = "";
            string recuoDireito = "";
            string recuoPrimeiraLinha = "";

            // Later declarations overwrite earlier ones. Example: with "\ql\li200 ... \qc" before
            // the "\par", the result is "\qc\li200".
            foreach (Match match in RegexFormatacaoParagrafo.Matches(trecho))
            {
                string valor = match.Value;
                if (valor.StartsWith("\\q", StringComparison.Ordinal))
                {
                    alinhamento = valor;
                }
                else if (valor.StartsWith("\\li", StringComparison.Ordinal))
                {
                    recuoEsquerdo = valor;
                }
                else if (valor.StartsWith("\\ri", StringComparison.Ordinal))
                {
                    recuoDireito = valor;
                }
                else
                {
                    recuoPrimeiraLinha = valor;
                }
            }

            // The order is always: alignment, left indent, right indent, first-line indent. Kinds
            // that were not declared contribute nothing.
            return alinhamento + recuoEsquerdo + recuoDireito + recuoPrimeiraLinha;
        }

        /// <summary>
        /// Copia para <paramref name="destino"/> as distâncias de cabeçalho e rodapé declaradas
        /// nos documentos de origem, ou <see cref="DistanciaCabecalhoRodapePadrao"/> quando não há.
        /// </summary>
        private static void AplicarDistanciaCabecalhoRodape(WSection destino, WordDocument? origemCabecalho = null, WordDocument? origemRodape = null)
        {
            // A declared distance of zero or below counts as not declared, and the 36pt default is
            // used.
            destino.PageSetup.HeaderDistance = DistanciaDeclarada(origemCabecalho, ps => ps.HeaderDistance) ?? DistanciaCabecalhoRodapePadrao;
            destino.PageSetup.FooterDistance = DistanciaDeclarada(origemRodape, ps => ps.FooterDistance) ?? DistanciaCabecalhoRodapePadrao;
        }

        private static float? DistanciaDeclarada(WordDocument? origem, Func<WPageSetup, float> seletor)
        {
            if (origem is null || origem.Sections.Count == 0)
            {
                return null;
            }

            float distancia = seletor(origem.Sections[0].PageSetup);
            return distancia > 0f ? distancia : null;
        }

        /// <summary>
        /// Configura o cabeçalho e o rodapé do documento a partir do RTF de cada um.
        /// </summary>
        public void ConfigurarCabecalhoRodape(DTOImpressao dtoImpressao, WordDocument wordDocumentControl)
        {
            MontarCabecalhoRodape(dtoImpressao, wordDocumentControl);
        }

        private HashSet<Entity> MontarCabecalhoRodape(DTOImpressao dtoImpressao, WordDocument wordDocumentControl)
        {
            EnsureFirstSection(wordDocumentControl);
            // Default distances are set before the early return, so a document without a header or
            // footer still gets them.
            AplicarDistanciaCabecalhoRodape(wordDocumentControl.Sections[0]);

            // Sem cabeçalho ou sem rodapé não há nada a compor.
            if (string.IsNullOrEmpty(dtoImpressao.regCab) || string.IsNullOrEmpty(dtoImpressao.regRod))
                return new HashSet<Entity>();

            // The RTF is rewritten before it is parsed, so paragraphs that follow "\par\plain"
            // carry only their own alignment and indents.
            dtoImpressao.regCab = GarantirPardAntesDeParagrafo(dtoImpressao.regCab);
            dtoImpressao.regRod = GarantirPardAntesDeParagrafo(dtoImpressao.regRod);

            WordDocument wordDocumentCabecalho = new();
            OpenDocument(wordDocumentCabecalho, dtoImpressao.regCab, FormatType.Rtf);
            // Spacing is reset in the body of each helper document before SetHeaderAndFooter moves
            // that content into the header or footer.
            ZerarEspacamentoDeParagrafos(wordDocumentCabecalho);
            LimparEspacosEParagrafosFantasmas(wordDocumentCabecalho);

            WordDocument wordDocumentRodape = new();
            OpenDocument(wordDocumentRodape, dtoImpressao.regRod, FormatType.Rtf);
            ZerarEspacamentoDeParagrafos(wordDocumentRodape);
            LimparEspacosEParagrafosFantasmas(wordDocumentRodape);

            WSection firstSection = EnsureFirstSection(wordDocumentControl);
            wordDocumentControl.SetHeaderAndFooter(firstSection, wordDocumentCabecalho, wordDocumentRodape);
            // This runs after SetHeaderAndFooter so that the distances declared in the source RTFs
            // override the defaults set at the top. A source value of zero or below keeps the 36pt
            // default.
            AplicarDistanciaCabecalhoRodape(firstSection, wordDocumentCabecalho, wordDocumentRodape);

            // Fecha o plano de cabeçalho com um parágrafo em branco, que separa o cabeçalho do corpo.
            firstSection.HeadersFooters.Header.AddParagraph();

            wordDocumentCabecalho.Close();
            wordDocumentRodape.Close();

            // Legacy images are converted in place through LoadImage on the same WPicture objects,
            // so the certification pictures collected below keep their identity.
            TratarImagens(wordDocumentControl, "C");
            TratarImagens(wordDocumentControl, "R");

            // This lookup must run before AchatarCamposDeFormulario. It depends on the
            // WTextFormField items and the FieldEnd marks, and flattening removes both. The text
            // ranges and pictures it collects stay in the paragraph as the same instances, so the
            // set still matches them later.
            HashSet<Entity> textoDeCertificacao = LocalizarTextoDeCertificacao(firstSection.HeadersFooters.Footer.Paragraphs);

            AchatarCamposDeFormulario(firstSection.HeadersFooters.Header.Paragraphs);
            AchatarCamposDeFormulario(firstSection.HeadersFooters.Footer.Paragraphs);
            return textoDeCertificacao;
        }

        /// <summary>
        /// Reduz as imagens do corpo de cada seção que excedem a área útil da página
        /// (tamanho da folha menos as margens).
        /// </summary>
        private static void AjustarImagensAoEspacoUtil(WordDocument wordDocumentControl)
        {
            foreach (WSection secao in wordDocumentControl.Sections)
            {
                WPageSetup setup = secao.PageSetup;
                double areaUtilAltura = setup.PageSize.Height - setup.Margins.Top - setup.Margins.Bottom;
                double areaUtilLargura = setup.PageSize.Width - setup.Margins.Left - setup.Margins.Right;
                if (areaUtilAltura <= 0 || areaUtilLargura <= 0)
                {
                    continue;
                }

                ReduzirImagens(secao.Body.Paragraphs, areaUtilLargura, areaUtilAltura);
            }
        }

        /// <summary>
        /// Reduz proporcionalmente as imagens que excederem a largura ou a altura máxima.
        /// </summary>
        private static void ReduzirImagens(IWParagraphCollection paragraphs, double larguraMaxima, double alturaMaxima)
        {
            foreach (WParagraph paragrafo in paragraphs)
            {
                foreach (Entity item in paragrafo.ChildEntities)
                {
                    if (item is not WPicture imagem || imagem.Width <= 0 || imagem.Height <= 0)
                    {
                        continue;
                    }

                    // A factor of 1 or more means the picture already fits, and it is left alone.
                    double fator = Math.Min(larguraMaxima / imagem.Width, alturaMaxima / imagem.Height);
                    if (fator >= 1)
                    {
                        continue;
                    }

                    // Example: a 600×300 picture with a 400×400 limit gets the factor min(0.667,
                    // 1.333) = 0.667 and becomes 400×200. The original aspect-ratio lock is
                    // restored afterwards.
                    bool lockAspectRatioOriginal = imagem.LockAspectRatio;
                    imagem.LockAspectRatio = false;
                    imagem.Width = (float)(imagem.Width * fator);
                    imagem.Height = (float)(imagem.Height * fator);
                    imagem.LockAspectRatio = lockAspectRatioOriginal;
                }
            }
        }

        /// <summary>
        /// Transforma em texto simples os campos de formulário do TxTextControl: o campo e
        /// suas marcas são removidos, o texto da instrução vira um caractere sem largura e o
        /// valor exibido permanece no parágrafo.
        /// </summary>
        private void AchatarCamposDeFormulario(IWParagraphCollection paragraphs)
        {
            foreach (WParagraph paragraph in paragraphs)
            {
                List<int> remove = new();

                // Falso durante a instrução, verdadeiro depois da marca de separação.
                List<int>? candidatosDoCampo = null;
                bool marcaInicialJaLida = false;
                bool naInstrucao = false;

                for (int i = 0; i < paragraph.ChildEntities.Count; i++)
                {
                    Entity item = paragraph.ChildEntities[i];
                    if (item is WTextFormField)
                    {
                        candidatosDoCampo = new List<int> { i };
                        marcaInicialJaLida = true;
                        naInstrucao = false;
                        continue;
                    }

                    // Um WField comum não é tocado.
                    if (item is WField)
                    {
                        // A plain WField ends any pending form field. The pending field's
                        // collected indices are dropped without removing them.
                        candidatosDoCampo = null;
                        marcaInicialJaLida = false;
                        naInstrucao = false;
                        continue;
                    }

                    if (item is WFieldMark marca)
                    {
                        // Marks are only recorded inside a form field. Marks belonging to other
                        // fields are never removed.
                        if (marcaInicialJaLida)
                        {
                            // Dentro de um campo de formulário: as marcas saem junto com ele.
                            candidatosDoCampo?.Add(i);
                        }

                        if (marca.Type == FieldMarkType.FieldSeparator)
                        {
                            // A partir daqui o texto é o valor exibido: é conteúdo do laudo e
                            // nunca pode sair do documento.
                            naInstrucao = true;
                        }
                        else if (marca.Type == FieldMarkType.FieldEnd)
                        {
                            // Removal happens only when a FieldEnd closes a form field. If a
                            // paragraph ends before that, its field and marks stay, even though
                            // its instruction text has already been blanked.
                            if (marcaInicialJaLida && candidatosDoCampo != null)
                            {
                                remove.AddRange(candidatosDoCampo);
                            }

                            candidatosDoCampo = null;
                            marcaInicialJaLida = false;
                            naInstrucao = false;
                        }

                        continue;
                    }

                    // Texto da instrução do campo: vira caractere sem largura.
                    if (marcaInicialJaLida && !naInstrucao && item is WTextRange textoRange)
                    {
                        // The instruction text is replaced with a zero-width space rather than
                        // removed. The range stays in the paragraph, so the indices already
                        // collected for removal still point at the right items.
                        textoRange.Text = "\u200B";
                    }
                }

                // Removidos de trás pra frente, ou cada remoção desloca os índices do próximo.
                for (int j = remove.Count - 1; j >= 0; j--)
                {
                    paragraph.ChildEntities.RemoveAt(remove[j]);
                }
            }
        }

        /// <summary>
        /// Processa o RTF de detalhe concatenando-o ao corpo do laudo e, quando há
        /// texto de fim, concatena também esse anexo.
        /// </summary>
        public void ConfigurarCorpo(DTOImpressao dtoImpressao, WordDocument wordDocumentControl)
        {
            WordDocument wordDocumentCorpo = new();
            wordDocumentCorpo.EnsureMinimal();
            OpenDocument(wordDocumentCorpo, dtoImpressao.regDetail, FormatType.Rtf);

            // Usa as margens do próprio detalhamento no documento final.
            if (dtoImpressao.PreservarMargensCorpo && wordDocumentCorpo.Sections.Count > 0)
            {
                // Copies the body's own margins into the DTO. TratarMargens then applies them to
                // every section of the final document.
                WPageSetup like = wordDocumentCorpo.Sections[0].PageSetup;
                MarginsF m = like.Margins;
                dtoImpressao.MargemEsquerdaPt = m.Left;
                dtoImpressao.MargemDireitaPt = m.Right;
                dtoImpressao.MargemSuperiorPt = m.Top;
                dtoImpressao.MargemInferiorPt = m.Bottom;
            }

            WSection targetSection = EnsureFirstSection(wordDocumentControl);
            bool temDetalhamento = !string.IsNullOrWhiteSpace(dtoImpressao.regFimDoTexto);

            // The body items (paragraphs and tables, in source order) are taken as a list, so the
            // items copied below are clones of a fixed set.
            List<TextBodyItem> paragrafosDoCorpo = EnsureFirstSection(wordDocumentCorpo).Body.ChildEntities.Cast<TextBodyItem>().ToList();

            if (temDetalhamento)
            {
                int fim = paragrafosDoCorpo.Count - 1;
                // Trailing blank paragraphs are dropped only when there is an attachment, so no
                // empty gap appears between the full text and the attachment.
                while (fim >= 0 && paragrafosDoCorpo[fim] is WParagraph ultimoDoCorpo && string.IsNullOrWhiteSpace(ultimoDoCorpo.Text))
                {
                    fim--;
                }

                paragrafosDoCorpo = paragrafosDoCorpo.Take(fim + 1).ToList();
            }

            // Texto integral + RTF anexo no mesmo documento: com RepetirCabecalhoNasPaginas
            // o texto integral vai para o cabeçalho; caso contrário, para o corpo.
            if (temDetalhamento && dtoImpressao.RepetirCabecalhoNasPaginas)
            {
                HeaderFooter wordDocumentHeader = targetSection.HeadersFooters.Header;
                foreach (TextBodyItem p in paragrafosDoCorpo)
                {
                    wordDocumentHeader.ChildEntities.Add(p.Clone());
                }
                // Fecha o cabeçalho para as linhas do anexo ficarem fora dele.
                wordDocumentHeader.AddParagraph();
            }
            else
            {
                foreach (TextBodyItem p in paragrafosDoCorpo)
                {
                    targetSection.Body.ChildEntities.Add(p.Clone());
                }
            }

            wordDocumentCorpo.Close();

            if (temDetalhamento)
            {
                wordDocumentCorpo = new WordDocument();
                wordDocumentCorpo.EnsureMinimal(); // mesmo motivo do documento do corpo
                OpenDocument(wordDocumentCorpo, dtoImpressao.regFimDoTexto, FormatType.Rtf);

                targetSection = EnsureFirstSection(wordDocumentControl);

                if (dtoImpressao.RepetirCabecalhoNasPaginas)
                {
                    // Copia todas as seções do anexo para o corpo.
                    foreach (WSection pagina in wordDocumentCorpo.Sections)
                    {
                        foreach (TextBodyItem p in pagina.Body.ChildEntities)
                        {
                            targetSection.Body.ChildEntities.Add(p.Clone());
                        }
                    }
                }
                else
                {
                    // Sem cabeçalho repetido, o texto integral é repetido no corpo a cada
                    // nova página do anexo.
                    WordDocument corpoAlinhado = new();
                    corpoAlinhado.EnsureMinimal();
                    OpenDocument(corpoAlinhado, dtoImpressao.regDetail, FormatType.Rtf);
                    List<TextBodyItem> itensDoCorpo = EnsureFirstSection(corpoAlinhado).Body.ChildEntities.Cast<TextBodyItem>().ToList();

                    int fimCorpo = itensDoCorpo.Count - 1;
                    while (fimCorpo >= 0 && itensDoCorpo[fimCorpo] is WParagraph ultimoDoCorpo && string.IsNullOrWhiteSpace(ultimoDoCorpo.Text))
                    {
                        fimCorpo--;
                    }

                    // Uma nova página começa em cada seção seguinte do anexo e depois de
                    // cada parágrafo com quebra de página.
                    bool primeiroSegmento = true;
                    foreach (WSection secaoDoAnexo in wordDocumentCorpo.Sections)
                    {
                        if (!primeiroSegmento)
                        {
                            // From the second attachment section on, the trimmed full text is
                            // repeated before that section's content.
                            for (int i = 0; i <= fimCorpo; i++)
                            {
                                targetSection.Body.ChildEntities.Add(itensDoCorpo[i].Clone());
                            }
                        }

                        foreach (TextBodyItem p in secaoDoAnexo.Body.ChildEntities)
                        {
                            targetSection.Body.ChildEntities.Add(p.Clone());
                            // A page break after this paragraph, whether through its paragraph
                            // format or an explicit Break item, is followed by a copy of the full
                            // text so that it opens the next page.
                            if (p is WParagraph paragrafo && (paragrafo.ParagraphFormat.PageBreakAfter
                                || paragrafo.Items.OfType<Break>().Any(b => b.BreakType == BreakType.PageBreak)))
                            {
                                for (int i = 0; i <= fimCorpo; i++)
                                {
                                    targetSection.Body.ChildEntities.Add(itensDoCorpo[i].Clone());
                                }
                            }
                        }

                        primeiroSegmento = false;
                    }

                    corpoAlinhado.Close();
                }

                wordDocumentCorpo.Close();
            }

            // This runs once, after the attachment has been added. A second pass would apply the
            // 1.2 factor again: for example, a multiple of 1.0 would become 1.2 and then 1.44.
            AplicarEntrelinhaDetalhe(wordDocumentControl);

            if (dtoImpressao.ManterItensDoCorpoJuntos)
                ManterBlocosDoCorpoJuntos(wordDocumentControl);

            // Body images are converted after all content, including the attachment, has been
            // copied into the final document.
            TratarImagens(wordDocumentControl, "D");
        }

        /// <summary>
        /// Aplica <see cref="AplicarEntrelinhaCorpo"/> a todo parágrafo do corpo.
        /// </summary>
        private static void AplicarEntrelinhaDetalhe(WordDocument wordDocument)
        {
            foreach (WSection secao in wordDocument.Sections)
            {
                foreach (WParagraph paragrafo in secao.Body.Paragraphs)
                {
                    AplicarEntrelinhaCorpo(paragrafo);
                }
            }
        }

        /// <summary>
        /// Liga "manter com o próximo" em cada parágrafo com texto seguido de outro
        /// parágrafo com texto, para que os blocos do corpo não sejam quebrados entre páginas.
        /// </summary>
        private static void ManterBlocosDoCorpoJuntos(WordDocument wordDocument)
        {
            foreach (WSection secao in wordDocument.Sections)
            {
                IWParagraphCollection paragrafos = secao.Body.Paragraphs;

                for (int i = 0; i < paragrafos.Count - 1; i++)
                {
                    // Only pairs of paragraphs that both have text are chained. A blank paragraph
                    // breaks the chain, and so ends the block that must stay together.
                    if (string.IsNullOrWhiteSpace(paragrafos[i].Text)
                        || string.IsNullOrWhiteSpace(paragrafos[i + 1].Text))
                    {
                        continue;
                    }

                    paragrafos[i].ParagraphFormat.KeepFollow = true;
                }
            }
        }

        /// <summary>
        /// Converte o documento em PDF e devolve os bytes em Base64.
        /// </summary>
        public string ExportToBase64(WordDocument document)
        {
            using DocIORenderer renderer = new();
            // The PDF is saved to the stream and closed before the renderer is disposed at the end
            // of the method.
            PdfDocument pdfDocument = renderer.ConvertToPDF(document);

            using MemoryStream stream = new();
            pdfDocument.Save(stream);
            pdfDocument.Close();

            return Convert.ToBase64String(stream.ToArray());
        }

        private WordDocument OpenDocument(WordDocument wDocument, string rtf, FormatType formatType)
        {
            // Fonts and OLE objects are normalised before encoding, so the parser never sees them
            // in their original form.
            rtf = RtfUtil.NormalizarFontesLegadoParaImpressao(rtf);
            rtf = RtfUtil.AchatarObjetosOleRtf(rtf);
            // Code page 1252 must be registered through an encoding provider at startup in .NET 8,
            // or GetEncoding throws.
            byte[] rtfBytes = System.Text.Encoding.GetEncoding("windows-1252").GetBytes(rtf);

            // An empty RTF leaves the document as it was, so it is not opened at all.
            if (rtfBytes.Length > 0)
            {
                using MemoryStream rclStreamTXT = new(rtfBytes);
                wDocument.Open(rclStreamTXT, formatType);
            }
            return wDocument;
        }

        /// <summary>
        /// Substitui os campos do RTF pelos valores informados e converte o resultado em SFDT.
        /// </summary>
        public string ConverteRtfPbToSyncfusion(string rtf, Dictionary<string, string> valores, bool removeCampo = true)
        {
            if (string.IsNullOrEmpty(rtf))
            {
                return "";
            }

            rtf = SubstituirCamposPB(rtf, valores, removeCampo);
            rtf = AchatarBlocosTxField(rtf);
            return ConvertRtfToSfdt(rtf);
        }

        /// <remarks>
        /// Igual a <see cref="ConverteRtfPbToSyncfusion(string, Dictionary{string, string}, bool)"/>, porém
        /// sem valores: os campos são reemitidos como campos de formulário FORMTEXT com o valor
        /// já presente no RTF. Devolve vazio quando o texto não começa com '{'.
        /// </remarks>
        public string ConverteRtfPbToSyncfusion(string rtf)
        {
            string rtfAux = rtf?.Trim() ?? "";

            // The check uses the trimmed text, but the conversion below uses the original,
            // untrimmed string.
            if (rtfAux.Length == 0 || rtfAux[0] != '{')
            {
                return "";
            }

            rtf = SubstituirCamposPB(rtf, null, false);
            rtf = AchatarBlocosTxField(rtf);

            return ConvertRtfToSfdt(rtf);
        }

        private static string SubstituirCamposPB(string rtf, Dictionary<string, string>? valores, bool removeCampo)
        {
            StringBuilder output = new(rtf.Length);
            int pos = 0;

            while (pos < rtf.Length)
            {
                int inicio = rtf.IndexOf(@"{\field", pos);
                if (inicio < 0)
                {
                    output.Append(rtf, pos, rtf.Length - pos);
                    break;
                }

                output.Append(rtf, pos, inicio - pos);

                // If a field's braces never balance, the returned end is the end of the text.
                // Everything from "{\field" to the end then becomes one block.
                int fim = EncontrarFechamentoCampo(rtf, inicio);
                string bloco = rtf.Substring(inicio, fim - inicio);

                output.Append(ConverterCampoPB(bloco, valores, removeCampo));

                pos = fim;
            }

            return output.ToString();
        }

        /// <remarks>
        /// Os blocos '{\txfielddef...}' são códigos internos do TxTextControl que o Syncfusion
        /// não reconhece; mantém-se apenas o texto de exibição.
        /// </remarks>
        private static string AchatarBlocosTxField(string rtf)
        {
            if (string.IsNullOrEmpty(rtf))
            {
                return rtf;
            }

            StringBuilder output = new(rtf.Length);
            int pos = 0;

            while (pos < rtf.Length)
            {
                int inicio = LocalizarInicioTxField(rtf, pos);
                if (inicio < 0)
                {
                    output.Append(rtf, pos, rtf.Length - pos);
                    break;
                }

                output.Append(rtf, pos, inicio - pos);

                int fim = EncontrarFechamentoCampo(rtf, inicio);
                string bloco = rtf.Substring(inicio, fim - inicio);

                output.Append(ExtrairTextoExibicaoTxField(bloco));

                pos = fim;
            }

            return output.ToString();
        }

        private static int LocalizarInicioTxField(string rtf, int from)
        {
            int inicio = rtf.IndexOf(@"{\txfielddef", from, StringComparison.Ordinal);
            int inicioEstrela = rtf.IndexOf(@"{\*\txfielddef", from, StringComparison.Ordinal);

            if (inicio < 0)
            {
                return inicioEstrela;
            }

            if (inicioEstrela < 0)
            {
                return inicio;
            }

            // When both forms are present, the one that appears earlier is taken.
            return Math.Min(inicio, inicioEstrela);
        }

        /// <summary>
        /// Extrai apenas o texto de exibição de um bloco <c>{\txfielddef...}</c>,
        /// descartando o grupo da definição técnica.
        /// </summary>
        private static string ExtrairTextoExibicaoTxField(string bloco)
        {
            if (string.IsNullOrEmpty(bloco) || bloco.Length < 2 || bloco[0] != '{')
            {
                return bloco;
            }

            int pos = 1;

            // Both "{\txfielddef" and "{\*\txfielddef" are accepted.
            if (pos < bloco.Length && bloco[pos] == '\\')
            {
                pos++;
            }

            if (pos < bloco.Length && bloco[pos] == '*')
            {
                pos++;

                if (pos < bloco.Length && bloco[pos] == '\\')
                {
                    pos++;
                }
            }

            const string keyword = "txfielddef";
            if (pos + keyword.Length > bloco.Length
                || string.Compare(bloco, pos, keyword, 0, keyword.Length, StringComparison.Ordinal) != 0)
            {
                return bloco;
            }

            pos += keyword.Length;

            // Up to two definition groups are skipped, and whatever follows, up to the final
            // brace, is the display text. Example: "{\txfielddef{a}{b}Nome}" gives "Nome".
            int gruposIgnorados = 0;
            while (pos < bloco.Length && gruposIgnorados < 2)
            {
                while (pos < bloco.Length && char.IsWhiteSpace(bloco[pos]))
                {
                    pos++;
                }

                if (pos >= bloco.Length || bloco[pos] != '{')
                {
                    break;
                }

                pos = EncontrarFechamentoCampo(bloco, pos);
                gruposIgnorados++;
            }

            // A block with nothing after its groups is returned unchanged, not emptied.
            if (pos >= bloco.Length)
            {
                return bloco;
            }

            int fimBloco = bloco.Length;
            if (fimBloco > 0 && bloco[fimBloco - 1] == '}')
            {
                fimBloco--;
            }

            if (fimBloco <= pos)
            {
                return "";
            }

            return bloco.Substring(pos, fimBloco - pos);
        }

        private static int EncontrarFechamentoCampo(string s, int start)
        {
            int depth = 0;
            for (int i = start; i < s.Length; i++)
            {
                // A backslash skips the next character, so escaped "\{" and "\}" do not change the
                // depth.
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    i++;
                    continue;
                }
                if (s[i] == '{') depth++;
                else if (s[i] == '}')
                {
                    depth--;
                    if (depth == 0)
                    {
                        return i + 1; // posição logo após o '}' de fechamento do campo
                    }
                }
            }
            // Braces that never balance return the string's length, so the caller consumes the
            // rest of the input as one block.
            return s.Length;
        }

        private static string ConverterCampoPB(string bloco, Dictionary<string, string>? valores, bool removeCampo)
        {
            // Campo de formulário no formato "\{@id#code\}".
            Match match = _pbCampoRegex.Match(bloco);

            // Pode ser um campo solto, com o código apenas na instrução do campo.
            if (!match.Success)
            {
                string tag = ExtrairFldinstBruto(bloco);
                if (tag != null)
                {
                    match = _pbCampoSoltoRegex.Match(tag);
                }
            }

            if (!match.Success)
            {
                return bloco;
            }

            string id = match.Groups["id"].Value;
            string code = match.Groups["code"].Value;
            string campoNome = "@" + id + "#" + code;

            // Valor usado na renderização: do dicionário (quando fornecido) ou do valor embutido no RTF.
            string? valorCampo = null;
            if (valores != null)
            {
                // Keys match when they appear anywhere in the field name, and the first match in
                // the dictionary's enumeration order is used. Example: the key "#12A" matches
                // "@5#12A".
                KeyValuePair<string, string> valorKvp = valores.FirstOrDefault(x => campoNome.Contains(x.Key));
                if (valorKvp.Value != null)
                {
                    valorCampo = valorKvp.Value;
                }
            }

            string? fldrslt = ExtrairFldrsltBruto(bloco);

            // The embedded displayed value is used only when no dictionary value was found and the
            // value is not itself another field code.
            if (fldrslt != null && !_pbCampoRegex.IsMatch(fldrslt) && !_pbCampoSoltoRegex.IsMatch(fldrslt) && valorCampo == null)
            {
                valorCampo = RtfUtil.ObterValorCampo(fldrslt);
            }

            valorCampo ??= "";

            // Caso forçado de retirar todos os codigos.
            if (removeCampo)
            {
                // When removing fields, an empty value deletes the field entirely rather than
                // leaving blank space behind.
                if (string.IsNullOrEmpty(valorCampo))
                {
                    return "";
                }

                return EscaparRtf(valorCampo);
            }

            // Reemite o campo como campo de formulário FORMTEXT.
            string visual = string.IsNullOrEmpty(valorCampo) ? "     " : EscaparRtf(valorCampo);

            // The field is re-emitted as FORMTEXT with the name "@id#code". An empty value is
            // shown as five spaces, so the field still takes up visible width.
            return "{\\field{\\*\\fldinst{FORMTEXT}}{\\fldrslt{\\*\\formfield"
                + "{\\fftype0\\fftypetxt0{\\ffname " + campoNome + "}}}" + visual + "}}";
        }

        private static string? ExtrairFldinstBruto(string bloco)
        {
            foreach (string tag in new[] { @"{\*\fldinst", @"{\fldinst" })
            {
                string? conteudo = RtfUtil.ObterConteudoTags(bloco, tag).FirstOrDefault();
                if (conteudo != null)
                {
                    // Example: "{\fldinst X}" becomes " X". The tag and the closing brace are
                    // dropped.
                    return conteudo.Substring(tag.Length, conteudo.Length - tag.Length - 1);
                }
            }

            return null;
        }

        private static string? ExtrairFldrsltBruto(string bloco)
        {
            string? conteudo = RtfUtil.ObterConteudoTags(bloco, @"{\fldrslt").FirstOrDefault();
            if (conteudo == null)
            {
                return null;
            }

            return conteudo.Substring(@"{\fldrslt".Length, conteudo.Length - @"{\fldrslt".Length - 1);
        }

        private static string EscaparRtf(string texto)
        {
            if (string.IsNullOrEmpty(texto))
            {
                return texto;
            }

            return texto
                .Replace(@"\", @"\\")
                .Replace("{", @"\{")
                .Replace("}", @"\}");
        }

        /// <summary>
        /// Converte um RTF no SFDT utilizado no Syncfusion Document Editor.
        /// </summary>
        public string ConvertRtfToSfdt(string rtf)
        {
            // Um RTF vazio é trocado pelo RTF vazio padrão antes de ser carregado.
            if (rtf == "")
            {
                rtf = RtfUtil.rtfVazio;
            }

            rtf = RtfUtil.AchatarObjetosOleRtf(rtf);

            // Metafiles são trocados por PNG antes de o RTF ser carregado.
            rtf = RtfUtil.TrocarMetafilesPorPng(rtf, ConverterMetafileParaPng);

            try
            {
                using MemoryStream rtfMemoryStream = new(Encoding.GetEncoding(1252).GetBytes(rtf));
                using SfdtDocument document = SfdtDocument.Load(rtfMemoryStream, SfdtFormatType.Rtf);
                return JsonConvert.SerializeObject(document);
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao converter RTF para SFDT.", ex);
            }
        }

        private byte[]? ConverterMetafileParaPng(byte[] metafile)
        {
            try
            {
                byte[]? bmp = ConverterWmfParaBmp(metafile);
                if (bmp is null || bmp.Length == 0)
                {
                    return null;
                }

                using MagickImage image = new(bmp);
                image.Format = MagickFormat.Png;
                return image.ToByteArray();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Converte o conteúdo SFDT (no formato de <see cref="SaveParameter"/>) em RTF.
        /// </summary>
        public string ConvertSfdtToRtf(string sfdtContent)
        {
            SaveParameter dto = JsonConvert.DeserializeObject<SaveParameter>(sfdtContent);
            string documentRtf = "";
            using (Stream stream = SfdtDocument.Save(dto.Content, SfdtFormatType.Rtf))
            {
                stream.Position = 0;
                using (StreamReader sfdtReader = new(stream, Encoding.UTF8))
                {
                    // Output the converted RTF.
                    documentRtf = sfdtReader.ReadToEnd();
                }
            }
            // O RTF pode chegar como string JSON entre aspas (barras duplicadas).
            documentRtf = DesembalarRtfComAspasEnvolventes(documentRtf);
            return Texto.ReplaceCaracterEspecial(documentRtf);
        }

        /// <summary>
        /// Turns a JSON-escaped payload enclosed in quotes back into plain RTF.
        /// Anything that is not enclosed in quotes goes unchanged.
        /// </summary>
        private static string DesembalarRtfComAspasEnvolventes(string rtf)
        {
            if (string.IsNullOrEmpty(rtf))
            {
                return rtf;
            }

            string rtfAjustado = rtf.Trim();
            if (rtfAjustado.Length < 2)
            {
                return rtf;
            }

            // If it is not enclosed in quotes, it is a clean RTF: unchanged.
            if (rtfAjustado[0] != '"' || rtfAjustado[rtfAjustado.Length - 1] != '"')
            {
                return rtf;
            }

            try
            {
                // Undoes the JSON escaping. Example: the quoted text "{\\rtf1}" becomes {\rtf1}.
                return JsonConvert.DeserializeObject<string>(rtfAjustado) ?? rtf;
            }
            catch
            {
                // Hand-strip if the deserializer rejects the payload.
                return rtfAjustado.Substring(1, rtfAjustado.Length - 2);
            }
        }

        /// <summary>
        /// Converte o conteúdo SFDT (no formato de <see cref="SaveParameter"/>) em texto simples.
        /// </summary>
        public string ConvertSfdtToText(string sfdtContent)
        {
            SaveParameter dto = JsonConvert.DeserializeObject<SaveParameter>(sfdtContent);
            string plainText = "";
            using (Stream stream = SfdtDocument.Save(dto.Content, SfdtFormatType.Txt))
            {
                stream.Position = 0;
                using (StreamReader sfdtReader = new(stream, Encoding.UTF8))
                {
                    // Output the converted Text.
                    plainText = sfdtReader.ReadToEnd();
                }
            }

            return Texto.ReplaceCaracterEspecial(plainText);
        }

        /// <summary>
        /// Converts the RTF text to plain text.
        /// </summary>
        /// <param name="rclTxt">The RTF text.</param>
        internal string ConvertRtfToText(string rclTxt)
        {
            using WordDocument wordDocumentControl = new();
            // This reads the RTF as UTF-8 bytes, while ConvertRtfToPlainText uses code page 1252.
            wordDocumentControl.Open(new MemoryStream(Encoding.UTF8.GetBytes(rclTxt)), FormatType.Rtf);

            using MemoryStream outStream = new();
            wordDocumentControl.Save(outStream, FormatType.Txt);
            return Encoding.UTF8.GetString(outStream.ToArray());
        }

        /// <summary>
        /// Converts the RTF content to plain text by loading it into a <see cref="WordDocument"/>
        /// and saving it as <see cref="FormatType.Txt"/>.
        /// </summary>
        /// <param name="rtfContent">The RTF content.</param>
        public string ConvertRtfToPlainText(string rtfContent)
        {
            // Only the exact empty string short-circuits; whitespace-only input is still parsed as
            // RTF.
            if (rtfContent == "")
            {
                return "";
            }

            using MemoryStream rtfStream = new(Encoding.GetEncoding(1252).GetBytes(rtfContent));
            using WordDocument document = new(rtfStream, FormatType.Rtf);
            using MemoryStream outStream = new();
            document.Save(outStream, FormatType.Txt);
            return Encoding.UTF8.GetString(outStream.ToArray());
        }

        /// <summary>
        /// Converte um texto HTML em PDF e retorna a string correspondente em base64.
        /// </summary>
        /// <param name="htmlContent">Conteúdo do HTML</param>
        /// <param name="viewportWidth">Largura da página/tela em pixels. <c>0</c> deixa o valor padrão do motor.</param>
        /// <param name="viewportHeight">Altura da página/tela em pixels. <c>0</c> deixa o valor padrão do motor.</param>
        /// <param name="orientation">Orientação do PDF. Em <see cref="PdfPageOrientation.Landscape"/>, altura e largura da página também são trocadas.</param>
        public string ConvertHtmlToPdf(string htmlContent,
                                        int viewportWidth = 0,
                                        int viewportHeight = 0,
                                        PdfPageOrientation orientation = PdfPageOrientation.Portrait)
        {
            try
            {
                HtmlToPdfConverter htmlConverter = new(HtmlRenderingEngine.Blink);
                BlinkConverterSettings settings = new();

                if (System.OperatingSystem.IsLinux())
                {
                    // Caminho do navegador: variável BLINK_PATH, Chrome do pacote ou o do sistema.
                    string blinkExe = Environment.GetEnvironmentVariable("BLINK_PATH") ?? ObterChromiumDoPacote()
                        ?? (File.Exists("/usr/bin/google-chrome-stable") ? "/usr/bin/google-chrome-stable" : "/usr/bin/chromium");

                    settings = new BlinkConverterSettings
                    {
                        BlinkPath = blinkExe,
                        TempPath = "/tmp"
                    };

                    // Impede que o Chromium use o /dev/shm (tmpfs), que pode estar lotado
                    settings.CommandLineArguments.Add("--no-sandbox");
                    settings.CommandLineArguments.Add("--disable-dev-shm-usage");
                }

                // The viewport is set only when both dimensions are positive; otherwise the
                // engine's default applies.
                if (viewportWidth > 0 && viewportHeight > 0)
                {
                    settings.ViewPortSize = new SfSize(viewportWidth, viewportHeight);
                }

                settings.Orientation = orientation;
                if (orientation == PdfPageOrientation.Landscape)
                {
                    // Em paisagem, troca altura/largura da página.
                    settings.PdfPageSize = new SfSizeF(settings.PdfPageSize.Height, settings.PdfPageSize.Width);
                }

                htmlConverter.ConverterSettings = settings;

                // No base URL is given, so relative paths in the HTML have nothing to resolve
                // against.
                PdfDocument document = htmlConverter.Convert(htmlContent, string.Empty);

                using MemoryStream stream = new();
                document.Save(stream);
                document.Close(true);

                return Convert.ToBase64String(stream.ToArray());
            }
            catch (Exception ex)
            {
                Console.WriteLine("Erro: " + ex.Message + "\n" + ex.StackTrace);
                // The error is logged and rethrown unchanged, so callers still get the original
                // exception.
                throw;
            }
        }

        /// <summary>
        /// Localiza o Chrome do próprio pacote NuGet: <c>runtimes/linux/native/chrome</c>
        /// ou <c>chrome</c> no diretório base da aplicação.
        /// </summary>
        private static string? ObterChromiumDoPacote() =>
            new[]
            {
            Path.Combine(AppContext.BaseDirectory, "runtimes", "linux", "native", "chrome"),
            Path.Combine(AppContext.BaseDirectory, "chrome"),
            }.FirstOrDefault(File.Exists);
        /// <summary>
        /// Conteúdo SFDT enviado pelo editor de documentos.
        /// </summary>
        public class SaveParameter
        {
            public string Content { get; set; }
            public string FileName { get; set; }
        }
    }
}
