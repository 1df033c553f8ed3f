// Stands in for Syncfusion.DocIO.DLS tables (Syncfusion document libraries): rows of cells, each cell a body of paragraphs.
namespace Syncfusion.DocIO.DLS
{
    public class WTable : TextBodyItem
    {
        public List<WTableRow> Rows { get; } = new();

        public override Entity Clone()
        {
            WTable copia = new();
            foreach (WTableRow linha in Rows)
            {
                WTableRow novaLinha = new();
                foreach (WTableCell celula in linha.Cells)
                {
                    WTableCell novaCelula = new() { Width = celula.Width };
                    celula.CopiarPara(novaCelula);
                    novaLinha.Cells.Add(novaCelula);
                }
                copia.Rows.Add(novaLinha);
            }
            return copia;
        }
    }

    public class WTableRow
    {
        public List<WTableCell> Cells { get; } = new();
    }

    public class WTableCell : WTextBody
    {
        /// <summary>Largura em pontos; 0 divide a largura da tabela por igual.</summary>
        public float Width { get; set; }
    }
}
