/*
 * One history row per Rcl record, plus a page wrapper around a list of such rows. The wrapper's
 * Items starts as an empty list, and its four counters are stored as given, not computed.
 */
using Smart.Application.DTO.Descritor;

namespace Smart.Application.DTO.RegistroClinico;

public class DTOHistoricoRegistroClinico
{
    public string? RclTpCod { get; set; } 
    public DateTime RclDtHr { get; set; } 
    public string? RclCod { get; set; } 
    public string? NomePrestador { get; set; } 
    public string? NomeServico { get; set; } 
    public string? Status { get; set; } 
    public int NumeroAtendimento { get; set; } 
    public string? NomeGrupo { get; set; } 
    public int PacReg { get; set; }
    public int RclMed { get; set; }
    public string? RclBloqueio { get; set; }
    public string? RclSigiloso { get; set; }
    public string? SmkLd { get; set; }
    public int? RclCdgSerie { get; set; }
    public int? RclCdgNum { get; set; }
}

public class DTOHistoricoRegistroClinicoPaginado
{
    /// <summary>
    /// TotalPages is not derived here: with Total 45 and PageSize 20, whoever fills it must store 3
    /// itself, rounding up.
    /// </summary>
    public int Total { get; set; }
    public int Page { get; set; }
    public int PageSize { get; set; }
    public int TotalPages { get; set; }
    public List<DTOHistoricoRegistroClinico> Items { get; set; } = new List<DTOHistoricoRegistroClinico>();
}
