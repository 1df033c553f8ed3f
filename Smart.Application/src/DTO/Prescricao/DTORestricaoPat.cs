/*
 * Flattens restriction data into a single row. PatCod and PatAcao come from PM_RESTR_PAT, the
 * reference ranges from the Bulario, and the CID code, type and action from PM_RESTR_CID. The row
 * also holds linking keys, descriptive text from IMEDICAM, and Psc item keys.
 */
namespace Smart.Application.DTO.Prescricao;

public class DTORestricaoPat
{
    // PM_RESTR_PAT
    public string PatCod { get; set; }
    public string PatAcao { get; set; }
    
    // BULARIO
    public decimal? PatRefValorMin { get; set; }
    /// <summary>
    /// BptValor sits between the nullable value bounds. Each missing bound reads as null, not zero.
    /// </summary>
    public decimal? BptValor { get; set; }
    public decimal? PatRefValorMax { get; set; }
    /// <summary>
    /// The age, weight and Sc bounds use the same nullable min/max pattern as the value pair.
    /// </summary>
    public decimal? PatRefIdadeMin { get; set; }
    public decimal? PatRefIdadeMax { get; set; }
    public decimal? PatRefPesoMin { get; set; }
    public decimal? PatRefPesoMax { get; set; }
    public decimal? PatRefScMin { get; set; }
    public decimal? PatRefScMax { get; set; }
    /// <summary>
    /// PatRefPeriodo is a single nullable decimal and has no min/max pair.
    /// </summary>
    public decimal? PatRefPeriodo { get; set; }

    // PM_RESTR_CID
    public string CidCod { get; set; }
    public string CidTip { get; set; }
    public string PatCidAcao { get; set; }

    // Chaves de relacionamento
    public string PatNome { get; set; }
    public string PatRefBunCod { get; set; }
    
    // IMEDICAM
    public string CidNome { get; set; }
    public string PatDescri { get; set; }
    public string Medicamento { get; set; }
    public string EntidadePrincipal { get; set; }
    public string DoseMaximaAlerta { get; set; }
    public string NumeroUsos { get; set; }
    public string SilNumero { get; set; }
    public string PrincipioAtivo { get; set; }
    public string RestIndicAdulto { get; set; }
    public string RestIndicPct { get; set; }
    public string RestIndicMed { get; set; }
    public string Alerta { get; set; }
    public string MsgParaSistemaDiagnostico { get; set; }
    public string AmbCod { get; set; }
    public string Mensagem { get; set; }
    public string? PscTip { get; set; }
    /// <summary>
    /// PscNum is a required short, while PscAsc and PscCod may be null.
    /// </summary>
    public short PscNum { get; set; }
    public short? PscAsc { get; set; }
    public string? PscCod { get; set; }
}
