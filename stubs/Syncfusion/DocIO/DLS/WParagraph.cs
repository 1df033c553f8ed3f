// Stands in for Syncfusion.DocIO.DLS paragraphs (Syncfusion document libraries): the items of a paragraph and its format.
using System.Text;

namespace Syncfusion.DocIO.DLS
{
    public interface IWParagraph : IEntity
    {
        WParagraphFormat ParagraphFormat { get; }
        EntityCollection ChildEntities { get; }
        EntityCollection Items { get; }
        string Text { get; }
        IWTextRange AppendText(string text);
        WField AppendField(string fieldName, FieldType fieldType);
    }

    public class WParagraph : TextBodyItem, IWParagraph
    {
        public WParagraph()
        {
            ChildEntities = new EntityCollection(this);
        }

        public WParagraphFormat ParagraphFormat { get; private set; } = new();

        /// <summary>Itens do parágrafo: textos, campos e suas marcas, imagens e quebras.</summary>
        public EntityCollection ChildEntities { get; }

        public EntityCollection Items => ChildEntities;

        /// <summary>O texto exibido: os trechos de texto, sem os códigos dos campos.</summary>
        public string Text
        {
            get
            {
                StringBuilder texto = new();
                foreach (Entity item in ChildEntities)
                {
                    if (item is WTextRange trecho && item is not WField)
                    {
                        texto.Append(trecho.Text);
                    }
                    else if (item is Break quebra && quebra.BreakType == BreakType.LineBreak)
                    {
                        texto.Append('\v');
                    }
                }
                return texto.ToString();
            }
        }

        public IWTextRange AppendText(string text)
        {
            WTextRange trecho = new() { Text = text ?? "" };
            ChildEntities.Add(trecho);
            return trecho;
        }

        /// <summary>Acrescenta um campo com o seu resultado entre a marca de separação e a de fim.</summary>
        public WField AppendField(string fieldName, FieldType fieldType)
        {
            WField campo = new() { FieldType = fieldType, FieldCode = fieldName };
            ChildEntities.Add(campo);
            ChildEntities.Add(new WFieldMark(FieldMarkType.FieldSeparator));
            ChildEntities.Add(new WTextRange { Text = fieldType is FieldType.FieldPage or FieldType.FieldNumPages ? "1" : "" });
            ChildEntities.Add(new WFieldMark(FieldMarkType.FieldEnd));
            return campo;
        }

        internal WPicture AppendPicture(byte[] imageBytes)
        {
            WPicture imagem = new();
            imagem.LoadImage(new MemoryStream(imageBytes));
            ChildEntities.Add(imagem);
            return imagem;
        }

        public override Entity Clone()
        {
            WParagraph copia = new() { ParagraphFormat = ParagraphFormat.Copiar() };
            foreach (Entity item in ChildEntities)
            {
                copia.ChildEntities.Add(item.Clone());
            }
            return copia;
        }
    }

    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right,
        Justify
    }

    public enum LineSpacingRule
    {
        /// <summary>LineSpacing / 12 linhas: 12 é a entrelinha simples.</summary>
        Multiple,
        AtLeast,
        Exactly
    }

    /// <summary>Formato do parágrafo, medidas em pontos.</summary>
    public class WParagraphFormat
    {
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public float BeforeSpacing { get; set; }
        public float AfterSpacing { get; set; }
        public float LineSpacing { get; set; } = 12f;
        public LineSpacingRule LineSpacingRule { get; set; } = LineSpacingRule.Multiple;
        public float LeftIndent { get; set; }
        public float RightIndent { get; set; }
        public float FirstLineIndent { get; set; }
        public bool KeepFollow { get; set; }
        public bool PageBreakAfter { get; set; }

        internal WParagraphFormat Copiar() => (WParagraphFormat)MemberwiseClone();
    }

    public class WCharacterFormat
    {
        public string FontName { get; set; } = "Times New Roman";
        public float FontSize { get; set; } = 12f;
        public bool Bold { get; set; }
        public bool Italic { get; set; }

        internal WCharacterFormat Copiar() => (WCharacterFormat)MemberwiseClone();

        internal bool IgualA(WCharacterFormat outro) =>
            FontName == outro.FontName && FontSize == outro.FontSize && Bold == outro.Bold && Italic == outro.Italic;
    }
}
