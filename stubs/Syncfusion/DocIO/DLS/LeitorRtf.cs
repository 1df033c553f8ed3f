// Stands in for the RTF reading of Syncfusion.DocIO (Syncfusion document libraries): RtfPipe parses the RTF and this walks its groups into sections, paragraphs, text, fields, pictures and tables.
using RtfPipe;
using RtfPipe.Tokens;

namespace Syncfusion.DocIO.DLS
{
    /// <summary>
    /// Fills a WordDocument from RTF that RtfPipe parses. The token tree is walked depth-first with
    /// a copied Estado for each group, so formatting set inside a group ends with that group. The
    /// reader's own fields hold the open paragraph, cell, row and table, which \par, \cell, \row
    /// and \sect close in turn. Only font, size, bold, italic, alignment, spacing and indents are
    /// read. Underline, font color, styles, lists, keep-with-next and page-break-after are lost,
    /// unlike in DocIO's own RTF import.
    /// </summary>
    internal sealed class LeitorRtf
    {
        // Destinos sem conteúdo exibido.
        private static readonly HashSet<string> DestinosIgnorados = new(StringComparer.Ordinal)
        {
            "fonttbl", "colortbl", "stylesheet", "info", "listtable", "listoverridetable", "revtbl", "rsidtbl",
            "generator", "xmlnstbl", "themedata", "colorschememapping", "latentstyles", "datastore", "pgdsctbl",
            "mmathPr", "filetbl", "userprops", "docvar", "footnote", "annotation", "nonshppict", "shpinst",
            "bkmkstart", "bkmkend", "formfield", "object", "objdata", "do", "wgrffmtfilter", "pnseclvl", "fldtype"
        };

        private sealed class Estado
        {
            public WCharacterFormat Caractere = new();
            public WParagraphFormat Paragrafo = new();
            public bool EmTabela;
            public bool Oculto;

            public Estado Copiar() => new() { Caractere = Caractere.Copiar(), Paragrafo = Paragrafo.Copiar(), EmTabela = EmTabela, Oculto = Oculto };
        }

        private readonly WordDocument _documento;
        private WSection _secao;
        private WTextBody _corpo;
        private WParagraph _paragrafo;
        private WTable _tabela;
        private WTableRow _linha;
        private WTableCell _celula;
        private readonly List<float> _limitesCelulas = new();
        private string _fontePadrao = new WCharacterFormat().FontName;

        private Estado NovoEstado() => new() { Caractere = new WCharacterFormat { FontName = _fontePadrao } };

        static LeitorRtf()
        {
            // O RtfPipe decodifica o texto pelas páginas de código do RTF (1252...).
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
        }

        private LeitorRtf(WordDocument documento)
        {
            _documento = documento;
            _secao = documento.AddSection();
            _corpo = _secao.Body;
        }

        public static void Ler(string rtf, WordDocument documento)
        {
            LeitorRtf leitor = new(documento);
            Document arvore = new Parser(rtf).Parse();
            // A fonte de \deff vale onde o texto não escolhe outra.
            int padrao = arvore.Contents.OfType<DefaultFontRef>().Select(f => f.Value).FirstOrDefault();
            if (arvore.FontTable.TryGetValue(padrao, out RtfPipe.Font fonte) && !string.IsNullOrWhiteSpace(fonte.Name))
            {
                leitor._fontePadrao = fonte.Name.TrimEnd(';').Trim();
            }
            leitor.Percorrer(arvore, leitor.NovoEstado());
            leitor.FecharParagrafo(false);
            leitor.FecharTabela();
        }

        private void Percorrer(Group grupo, Estado estado)
        {
            foreach (IToken token in grupo.Contents)
            {
                if (token is Group filho)
                {
                    PercorrerGrupo(filho, estado.Copiar());
                    continue;
                }
                Aplicar(token, estado);
            }
        }

        private void PercorrerGrupo(Group grupo, Estado estado)
        {
            string destino = grupo.Destination?.Name ?? "";
            if (DestinosIgnorados.Contains(destino))
            {
                return;
            }

            switch (destino)
            {
                case "header":
                case "headerr":
                case "footer":
                case "footerr":
                case "headerl":
                case "footerl":
                case "headerf":
                case "footerf":
                    LerCabecalhoRodape(grupo, destino, estado);
                    return;
                case "field":
                    LerCampo(grupo, estado);
                    return;
                case "pict":
                    LerImagem(grupo, estado);
                    return;
                case "shp":
                    // Só o resultado da forma (a imagem pronta) é lido.
                    foreach (Group resultado in grupo.Contents.OfType<Group>().Where(g => g.Destination?.Name == "shprslt"))
                    {
                        Percorrer(resultado, estado);
                    }
                    return;
            }

            // Destino desconhecido marcado com \* não tem texto exibido.
            if (grupo.Contents.FirstOrDefault() is IgnoreUnrecognized && destino is not ("shppict" or "listtext" or "pntext"))
            {
                return;
            }

            Percorrer(grupo, estado);
        }

        private void Aplicar(IToken token, Estado estado)
        {
            switch (token)
            {
                case TextToken texto:
                    AcrescentarTexto(texto.Value, estado);
                    break;
                case RtfPipe.Font fonte:
                    estado.Caractere.FontName = (fonte.Name ?? "").TrimEnd(';').Trim();
                    break;
                case FontSize tamanho:
                    estado.Caractere.FontSize = (float)tamanho.Value.ToPt();
                    break;
                case IsBold negrito:
                    estado.Caractere.Bold = negrito.Value;
                    break;
                case IsItalic italico:
                    estado.Caractere.Italic = italico.Value;
                    break;
                case IsHidden oculto:
                    estado.Oculto = oculto.Value;
                    break;
                case PlainStyle:
                    estado.Caractere = new WCharacterFormat { FontName = _fontePadrao };
                    estado.Oculto = false;
                    break;
                case ParagraphDefault:
                    estado.Paragrafo = new WParagraphFormat();
                    estado.EmTabela = false;
                    break;
                case TextAlign alinhamento:
                    estado.Paragrafo.HorizontalAlignment = alinhamento.Value switch
                    {
                        TextAlignment.Center => HorizontalAlignment.Center,
                        TextAlignment.Right => HorizontalAlignment.Right,
                        TextAlignment.Justify => HorizontalAlignment.Justify,
                        _ => HorizontalAlignment.Left
                    };
                    break;
                case SpaceBefore antes:
                    estado.Paragrafo.BeforeSpacing = (float)antes.Value.ToPt();
                    break;
                case SpaceAfter depois:
                    estado.Paragrafo.AfterSpacing = (float)depois.Value.ToPt();
                    break;
                case SpaceBetweenLines entrelinha:
                    // \slN: N > 0 é "no mínimo" N twips, N < 0 é "exatamente"; com \slmult1 são N/240 linhas.
                    if (entrelinha.Value == 0)
                    {
                        estado.Paragrafo.LineSpacing = 12f;
                        estado.Paragrafo.LineSpacingRule = LineSpacingRule.Multiple;
                    }
                    else
                    {
                        estado.Paragrafo.LineSpacing = Math.Abs(entrelinha.Value) / 20f;
                        estado.Paragrafo.LineSpacingRule = entrelinha.Value > 0 ? LineSpacingRule.AtLeast : LineSpacingRule.Exactly;
                    }
                    break;
                case LineSpacingMultiple multipla:
                    if (multipla.Value == 1 && estado.Paragrafo.LineSpacingRule == LineSpacingRule.AtLeast)
                    {
                        estado.Paragrafo.LineSpacingRule = LineSpacingRule.Multiple;
                    }
                    break;
                case LeftIndent esquerdo:
                    estado.Paragrafo.LeftIndent = (float)esquerdo.Value.ToPt();
                    break;
                case RightIndent direito:
                    estado.Paragrafo.RightIndent = (float)direito.Value.ToPt();
                    break;
                case FirstLineIndent primeira:
                    estado.Paragrafo.FirstLineIndent = (float)primeira.Value.ToPt();
                    break;
                case ParagraphBreak:
                    FecharParagrafo(true, estado);
                    break;
                case LineBreak:
                    Paragrafo(estado).ChildEntities.Add(new Break(BreakType.LineBreak));
                    break;
                case Tab:
                    AcrescentarTexto("\t", estado);
                    break;
                case PageBreak:
                    Paragrafo(estado).ChildEntities.Add(new Break(BreakType.PageBreak));
                    break;
                case SectionBreak:
                    FecharParagrafo(false, estado);
                    FecharTabela();
                    _secao = _documento.AddSection();
                    _corpo = _secao.Body;
                    break;
                case InTable:
                    estado.EmTabela = true;
                    break;
                case RowDefaults:
                    _limitesCelulas.Clear();
                    break;
                case RightCellBoundary limite:
                    _limitesCelulas.Add((float)limite.Value.ToPt());
                    break;
                case CellBreak:
                    FecharCelula(estado);
                    break;
                case RowBreak:
                    FecharLinha();
                    break;
                case GenericWord palavra:
                    AplicarPagina(palavra.Name, palavra.Value);
                    break;
            }
        }

        /// <summary>Configuração da página, em twips.</summary>
        private void AplicarPagina(string nome, int valor)
        {
            WPageSetup pagina = _secao.PageSetup;
            float pontos = valor / 20f;
            switch (nome)
            {
                case "paperw":
                case "pgwsxn":
                    pagina.PageSize = new Drawing.SizeF(pontos, pagina.PageSize.Height);
                    break;
                case "paperh":
                case "pghsxn":
                    pagina.PageSize = new Drawing.SizeF(pagina.PageSize.Width, pontos);
                    break;
                case "margl":
                case "marglsxn":
                    pagina.Margins.Left = pontos;
                    break;
                case "margr":
                case "margrsxn":
                    pagina.Margins.Right = pontos;
                    break;
                case "margt":
                case "margtsxn":
                    pagina.Margins.Top = pontos;
                    break;
                case "margb":
                case "margbsxn":
                    pagina.Margins.Bottom = pontos;
                    break;
                case "headery":
                    pagina.HeaderDistance = pontos;
                    break;
                case "footery":
                    pagina.FooterDistance = pontos;
                    break;
            }
        }

        private WParagraph Paragrafo(Estado estado)
        {
            if (_paragrafo == null)
            {
                _paragrafo = new WParagraph();
            }
            return _paragrafo;
        }

        private void AcrescentarTexto(string texto, Estado estado)
        {
            // Hidden text is dropped outright in this stub, while DocIO keeps such text in the
            // document and marks it with the Hidden character property.
            if (estado.Oculto || string.IsNullOrEmpty(texto))
            {
                return;
            }

            WParagraph paragrafo = Paragrafo(estado);
            // Texto seguido com o mesmo formato fica num trecho só.
            if (paragrafo.ChildEntities.Count > 0
                && paragrafo.ChildEntities[paragrafo.ChildEntities.Count - 1] is WTextRange ultimo
                && ultimo is not WField
                && ultimo.CharacterFormat.IgualA(estado.Caractere))
            {
                ultimo.Text += texto;
                return;
            }

            paragrafo.ChildEntities.Add(new WTextRange { Text = texto, CharacterFormat = estado.Caractere.Copiar() });
        }

        /// <summary>Fecha o parágrafo corrente com o formato em vigor no \par e o põe no corpo, na célula ou na tabela.</summary>
        private void FecharParagrafo(bool porPar, Estado estado = null)
        {
            if (_paragrafo == null && !porPar)
            {
                return;
            }

            WParagraph paragrafo = Paragrafo(estado);
            if (estado != null)
            {
                AplicarFormato(paragrafo, estado.Paragrafo);
            }
            _paragrafo = null;

            if (estado != null && estado.EmTabela)
            {
                Celula().ChildEntities.Add(paragrafo);
                return;
            }

            FecharTabela();
            _corpo.ChildEntities.Add(paragrafo);
        }

        private static void AplicarFormato(WParagraph paragrafo, WParagraphFormat formato)
        {
            WParagraphFormat destino = paragrafo.ParagraphFormat;
            destino.HorizontalAlignment = formato.HorizontalAlignment;
            destino.BeforeSpacing = formato.BeforeSpacing;
            destino.AfterSpacing = formato.AfterSpacing;
            destino.LineSpacing = formato.LineSpacing;
            destino.LineSpacingRule = formato.LineSpacingRule;
            destino.LeftIndent = formato.LeftIndent;
            destino.RightIndent = formato.RightIndent;
            destino.FirstLineIndent = formato.FirstLineIndent;
        }

        private WTableCell Celula()
        {
            if (_celula == null)
            {
                _celula = new WTableCell();
            }
            return _celula;
        }

        private void FecharCelula(Estado estado)
        {
            if (_paragrafo != null || _celula == null || _celula.ChildEntities.Count == 0)
            {
                WParagraph paragrafo = Paragrafo(estado);
                AplicarFormato(paragrafo, estado.Paragrafo);
                Celula().ChildEntities.Add(paragrafo);
                _paragrafo = null;
            }

            _linha ??= new WTableRow();
            WTableCell celula = Celula();
            int indice = _linha.Cells.Count;
            if (indice < _limitesCelulas.Count)
            {
                float inicio = indice == 0 ? 0 : _limitesCelulas[indice - 1];
                celula.Width = Math.Max(0, _limitesCelulas[indice] - inicio);
            }
            _linha.Cells.Add(celula);
            _celula = null;
        }

        private void FecharLinha()
        {
            if (_linha == null)
            {
                return;
            }

            if (_tabela == null)
            {
                _tabela = new WTable();
                _corpo.ChildEntities.Add(_tabela);
            }
            _tabela.Rows.Add(_linha);
            _linha = null;
        }

        private void FecharTabela()
        {
            FecharLinha();
            _tabela = null;
        }

        private void LerCabecalhoRodape(Group grupo, string destino, Estado estado)
        {
            FecharParagrafo(false, estado);
            FecharTabela();
            WHeadersFooters bandas = _secao.HeadersFooters;
            WTextBody banda = destino switch
            {
                "headerl" => bandas.EvenHeader,
                "headerf" => bandas.FirstPageHeader,
                "footerl" => bandas.EvenFooter,
                "footerf" => bandas.FirstPageFooter,
                _ when destino.StartsWith("header", StringComparison.Ordinal) => bandas.OddHeader,
                _ => bandas.OddFooter
            };

            WTextBody corpoAnterior = _corpo;
            _corpo = banda;
            Percorrer(grupo, estado);
            FecharParagrafo(false, estado);
            FecharTabela();
            _corpo = corpoAnterior;
        }

        /// <summary>
        /// Um campo vira o início do campo (com o código e, no campo de formulário, o nome),
        /// a marca de separação, o resultado exibido e a marca de fim.
        /// </summary>
        private void LerCampo(Group grupo, Estado estado)
        {
            Group instrucao = grupo.Contents.OfType<Group>().FirstOrDefault(g => g.Destination?.Name == "fldinst");
            Group resultado = grupo.Contents.OfType<Group>().FirstOrDefault(g => g.Destination?.Name == "fldrslt");

            string codigo = instrucao == null ? "" : string.Concat(Textos(instrucao, false)).Trim();
            string nomeFormulario = Textos(grupo, true).FirstOrDefault();
            string palavra = codigo.Split(' ', StringSplitOptions.RemoveEmptyEntries).FirstOrDefault()?.ToUpperInvariant() ?? "";

            WField campo = palavra == "FORMTEXT"
                ? new WTextFormField { Name = nomeFormulario, FieldType = FieldType.FieldFormTextInput }
                : new WField
                {
                    FieldType = palavra switch
                    {
                        "PAGE" => FieldType.FieldPage,
                        "NUMPAGES" => FieldType.FieldNumPages,
                        _ => FieldType.FieldUnknown
                    }
                };
            campo.FieldCode = codigo;
            campo.CharacterFormat = estado.Caractere.Copiar();

            WParagraph paragrafo = Paragrafo(estado);
            paragrafo.ChildEntities.Add(campo);
            paragrafo.ChildEntities.Add(new WFieldMark(FieldMarkType.FieldSeparator));
            if (resultado != null)
            {
                Percorrer(resultado, estado.Copiar());
            }
            Paragrafo(estado).ChildEntities.Add(new WFieldMark(FieldMarkType.FieldEnd));
        }

        /// <summary>Os textos de um grupo; com <paramref name="soNomes"/>, só os dos grupos \ffname.</summary>
        private static IEnumerable<string> Textos(Group grupo, bool soNomes, bool dentroDoNome = false)
        {
            foreach (IToken token in grupo.Contents)
            {
                if (token is Group filho)
                {
                    string destino = filho.Destination?.Name ?? "";
                    if (!soNomes && destino == "formfield")
                    {
                        continue;
                    }
                    foreach (string texto in Textos(filho, soNomes, dentroDoNome || destino == "ffname"))
                    {
                        yield return texto;
                    }
                }
                else if (token is TextToken texto && (!soNomes || dentroDoNome))
                {
                    yield return texto.Value;
                }
            }
        }

        private void LerImagem(Group grupo, Estado estado)
        {
            byte[] bytes = grupo.Contents.OfType<BinaryToken>().FirstOrDefault()?.Value;
            if (bytes == null || bytes.Length == 0)
            {
                return;
            }

            double largura = 0, altura = 0, larguraMeta = 0, alturaMeta = 0;
            int escalaX = 100, escalaY = 100;
            foreach (IToken token in grupo.Contents)
            {
                switch (token)
                {
                    case PictureWidthGoal l: largura = l.Value.ToPt(); break;
                    case PictureHeightGoal a: altura = a.Value.ToPt(); break;
                    case PictureWidth l: larguraMeta = l.Value.ToPt(); break;
                    case PictureHeight a: alturaMeta = a.Value.ToPt(); break;
                    case PictureScaleX x: escalaX = x.Value; break;
                    case PictureScaleY y: escalaY = y.Value; break;
                }
            }

            WPicture imagem = new();
            imagem.LoadImage(new MemoryStream(bytes));
            if (largura <= 0 || altura <= 0)
            {
                largura = imagem.Width > 0 ? imagem.Width : larguraMeta;
                altura = imagem.Height > 0 ? imagem.Height : alturaMeta;
            }
            imagem.DefinirImagem(bytes, (float)(largura * escalaX / 100.0), (float)(altura * escalaY / 100.0));
            Paragrafo(estado).ChildEntities.Add(imagem);
        }
    }
}
