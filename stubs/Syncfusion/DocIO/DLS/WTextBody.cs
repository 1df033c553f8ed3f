// Stands in for Syncfusion.DocIO.DLS text bodies (Syncfusion document libraries): the paragraphs and tables of a section body, header, footer or table cell.
using System.Collections;

namespace Syncfusion.DocIO.DLS
{
    public class WTextBody : Entity
    {
        public WTextBody()
        {
            ChildEntities = new EntityCollection(this);
            Paragraphs = new WParagraphCollection(ChildEntities);
            Tables = new WTableCollection(ChildEntities);
        }

        /// <summary>Parágrafos e tabelas, na ordem do documento.</summary>
        public EntityCollection ChildEntities { get; }

        public IWParagraphCollection Paragraphs { get; }

        public IWTableCollection Tables { get; }

        public IWParagraph AddParagraph()
        {
            WParagraph paragrafo = new();
            ChildEntities.Add(paragrafo);
            return paragrafo;
        }

        internal void CopiarPara(WTextBody destino)
        {
            foreach (Entity item in ChildEntities)
            {
                destino.ChildEntities.Add(item.Clone());
            }
        }

        internal void ColetarLinhas(List<string> linhas)
        {
            foreach (Entity item in ChildEntities)
            {
                if (item is WParagraph paragrafo)
                {
                    linhas.Add(paragrafo.Text.Replace("\v", "\r\n"));
                }
                else if (item is WTable tabela)
                {
                    foreach (WTableRow linha in tabela.Rows)
                    {
                        linhas.Add(string.Join("\t", linha.Cells.Select(c => string.Join(" ", c.Paragraphs.Select(p => p.Text)))));
                    }
                }
            }
        }

        public override Entity Clone()
        {
            WTextBody copia = new();
            CopiarPara(copia);
            return copia;
        }
    }

    public interface IWParagraphCollection : IEnumerable<WParagraph>
    {
        int Count { get; }
        WParagraph this[int index] { get; }
        void RemoveAt(int index);
    }

    public interface IWTableCollection : IEnumerable<WTable>
    {
        int Count { get; }
        WTable this[int index] { get; }
    }

    /// <summary>Os parágrafos de um corpo, vistos na lista das partes do corpo.</summary>
    internal class WParagraphCollection : IWParagraphCollection
    {
        private readonly EntityCollection _partes;

        internal WParagraphCollection(EntityCollection partes) { _partes = partes; }

        private List<WParagraph> Lista => _partes.OfType<WParagraph>().ToList();

        public int Count => Lista.Count;

        public WParagraph this[int index] => Lista[index];

        public void RemoveAt(int index) => _partes.Remove(Lista[index]);

        public IEnumerator<WParagraph> GetEnumerator() => Lista.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    internal class WTableCollection : IWTableCollection
    {
        private readonly EntityCollection _partes;

        internal WTableCollection(EntityCollection partes) { _partes = partes; }

        private List<WTable> Lista => _partes.OfType<WTable>().ToList();

        public int Count => Lista.Count;

        public WTable this[int index] => Lista[index];

        public IEnumerator<WTable> GetEnumerator() => Lista.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
