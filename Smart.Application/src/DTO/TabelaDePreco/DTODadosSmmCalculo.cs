using Smart.Application.DTO.OrdemDeServico;

namespace Smart.Application.DTO.TabelaDePreco;

/// <summary>
/// Every field is non-nullable, so unset decimals read as zero and HoraEspecial as false.
/// </summary>
public class DTODadosSmmCalculo
{
    public string SetorExecutante { get; set; }
    public string Moeda { get; set; }
    public decimal RaioX { get; set; }
    public decimal ValorCh { get; set; }
    public long MedicoExecutante { get; set; }
    public string PreCcv { get; set; }
    public decimal ValorReal { get; set; }
    public bool HoraEspecial { get; set; }
    public string TabelaPrincipal { get; set; }
    /// <summary>
    /// The priced lines of an exploded kit, or service with components or X-ray; empty otherwise.
    /// </summary>
    public IReadOnlyList<DTONovaSmm> ItensExplodidos { get; set; } = Array.Empty<DTONovaSmm>();
}
