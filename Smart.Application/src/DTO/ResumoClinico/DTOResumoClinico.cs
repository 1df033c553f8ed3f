/*
 * DTOResumoClinicoResponse joins a list of DTOResumoClinicoItem rows and a list of
 * DTOResumoClinicoLabLink entries, both starting empty.
 */
namespace Smart.Application.DTO.ResumoClinico;

public class DTOResumoClinicoItem
{
    public DateTime? DataRef { get; set; }
    public DateTime? DataRefFim { get; set; }
    public string? Evento { get; set; }
    public string? Obs { get; set; }
    public string? Texto { get; set; }
    /// <summary>
    /// Origem is a plain int, and DscCod and AtrNum are non-nullable, so all three read 0 when
    /// unset.
    /// </summary>
    public int Origem { get; set; }
    public string? Responsavel { get; set; }
    public string? CidCod { get; set; }
    public decimal? ItemId { get; set; }
    public string? Codigo { get; set; }
    public string? RclTxt { get; set; }
    public int DscCod { get; set; }
    public int AtrNum { get; set; }
    public string CidNome { get; set; }
}

public class DTOResumoClinicoLabLink
{
    public long EmpCod { get; set; }
    /// <summary>
    /// null! only silences the nullable warning; the value is still null until assigned.
    /// </summary>
    public string EmpNomeFantasia { get; set; } = null!;
    public string? LoginMedico { get; set; }
    public string? SenhaMedico { get; set; }
    public string? LoginPaciente { get; set; }
    public int Ordem { get; set; }
    public string? LinkWeblaudos { get; set; }
    public string? B2bPadrao { get; set; }
    public string Url { get; set; }
}

public class DTOResumoClinicoResponse
{
    public List<DTOResumoClinicoItem> Itens { get; set; } = new();
    public List<DTOResumoClinicoLabLink> Laboratorios { get; set; } = new();
}
