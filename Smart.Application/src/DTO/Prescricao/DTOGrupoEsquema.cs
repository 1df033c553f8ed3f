/*
 * One Idx group with its Esq header fields and, in Itens, the DTOEsqItemDetalhe rows under it;
 * Itens starts null.
 */
namespace Smart.Application.DTO.Prescricao;

public class DTOGrupoEsquema
{
    public string? IdxTipo { get; set; }
    public short IdxN1 { get; set; }
    public short IdxN2 { get; set; }
    public string? IdxTxt2 { get; set; }
    public string? IdxCod1 { get; set; }
    public string? IdxCod2 { get; set; }
    public string? IdxBmp { get; set; }
    public string? IdxIndPscSeparado { get; set; }
    public int? IdxPscPrtCopias { get; set; }
    public string? IdxDelLogica { get; set; }
    /// <summary>
    /// Declared as int here while DTOEsqItemDetalhe.EsqAsc is short, so copying from group to item
    /// needs an explicit cast.
    /// </summary>
    public int EsqAsc { get; set; }
    public string EsqTipo { get; set; }
    public string EsqCod { get; set; }
    public string? EsqDescr { get; set; }
    public List<DTOEsqItemDetalhe> Itens { get; set; }
}
