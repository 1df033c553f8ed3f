namespace Smart.Application.DTO.Prescricao;

public class DTORestricaoPat
{
    // PM_RESTR_PAT
    public string PatCod { get; set; }
    public string PatAcao { get; set; }
    
    // BULARIO
    public decimal? PatRefValorMin { get; set; }
    public decimal? BptValor { get; set; }
    public decimal? PatRefValorMax { get; set; }
    public decimal? PatRefIdadeMin { get; set; }
    public decimal? PatRefIdadeMax { get; set; }
    public decimal? PatRefPesoMin { get; set; }
    public decimal? PatRefPesoMax { get; set; }
    public decimal? PatRefScMin { get; set; }
    public decimal? PatRefScMax { get; set; }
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
}
