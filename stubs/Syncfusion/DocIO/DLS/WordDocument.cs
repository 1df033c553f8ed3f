// Stands in for Syncfusion.DocIO.DLS.WordDocument (Syncfusion document libraries): a document of sections read from and written to RTF or plain text.
using System.Collections;
using System.Text;

namespace Syncfusion.DocIO.DLS
{
    public class WordDocument : Entity, IDisposable
    {
        public WordDocument()
        {
            Sections = new WSectionCollection(this);
        }

        public WordDocument(Stream stream, FormatType formatType) : this()
        {
            Open(stream, formatType);
        }

        public WSectionCollection Sections { get; }

        /// <summary>O próprio documento.</summary>
        public WordDocument Document => this;

        public WSection AddSection()
        {
            WSection secao = new();
            if (Sections.Count > 0)
            {
                secao.PageSetup.CopiarDe(Sections[Sections.Count - 1].PageSetup);
            }
            Sections.Add(secao);
            return secao;
        }

        /// <summary>Garante uma seção com um parágrafo.</summary>
        public void EnsureMinimal()
        {
            if (Sections.Count == 0)
            {
                AddSection();
            }
            if (Sections[0].Body.Paragraphs.Count == 0)
            {
                Sections[0].Body.AddParagraph();
            }
        }

        /// <summary>Substitui o conteúdo pelo do fluxo.</summary>
        public void Open(Stream stream, FormatType formatType)
        {
            using MemoryStream memoria = new();
            stream.CopyTo(memoria);
            byte[] bytes = memoria.ToArray();
            Sections.Clear();

            if (formatType == FormatType.Rtf)
            {
                // RTF is 7-bit text; Latin-1 keeps every byte as one character for the parser.
                LeitorRtf.Ler(Encoding.Latin1.GetString(bytes), this);
            }
            else
            {
                WSection secao = AddSection();
                string texto = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true).ReadToEnd();
                foreach (string linha in texto.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n'))
                {
                    secao.Body.AddParagraph().AppendText(linha);
                }
            }
        }

        public void Save(Stream stream, FormatType formatType)
        {
            string conteudo = formatType == FormatType.Rtf ? EscritorRtf.Escrever(this) : TextoSimples();
            byte[] bytes = formatType == FormatType.Rtf ? Encoding.ASCII.GetBytes(conteudo) : Encoding.UTF8.GetBytes(conteudo);
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>O texto de todas as seções, um parágrafo por linha.</summary>
        internal string TextoSimples()
        {
            List<string> linhas = new();
            foreach (WSection secao in Sections)
            {
                secao.Body.ColetarLinhas(linhas);
            }
            return string.Join("\r\n", linhas);
        }

        public override Entity Clone()
        {
            WordDocument copia = new();
            foreach (WSection secao in Sections)
            {
                copia.Sections.Add((WSection)secao.Clone());
            }
            return copia;
        }

        /// <summary>
        /// Close and Dispose do nothing in this stub, so the document stays usable after them. In
        /// Syncfusion they release the document's resources.
        /// </summary>
        public void Close()
        {
        }

        public void Dispose()
        {
        }
    }

    public class WSectionCollection : IEnumerable<WSection>
    {
        private readonly List<WSection> _secoes = new();
        private readonly WordDocument _documento;

        internal WSectionCollection(WordDocument documento) { _documento = documento; }

        public int Count => _secoes.Count;

        public WSection this[int index] => _secoes[index];

        public int Add(WSection secao)
        {
            secao.Owner = _documento;
            _secoes.Add(secao);
            return _secoes.Count - 1;
        }

        public void Clear() => _secoes.Clear();

        public IEnumerator<WSection> GetEnumerator() => _secoes.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
