/*
 * Two plain property bags: DTOPrestador mixes Psv fields with lower-case prestador, solicitante
 * and cbo fields, and DTOPsvFilaNome pairs a PsvApel with a PsvFilaNome.
 */
namespace Smart.Application.DTO.Prestador;

public class DTOPrestador
{
   public int PsvCod { get; set; }
   public string PsvApel { get; set; }
   public string PsvNome { get; set; }
   public string PsvUf { get; set; }
   /// <summary>
   /// Nullable, unlike PsvCod, so a missing value stays null instead of becoming 0.
   /// </summary>
   public int? PsvCrm { get; set; }
   public string PsvTipo { get; set; }
   public string? PsvCc { get; set; }
   public string? PsvCpf { get; set; }
   public string? PsvSexo { get; set; }
   public string? PsvEmail { get; set; }
   public string? PsvConselho { get; set; }
   public string? PsvCidUf { get; set; }
   public string? PsvCrmGenerico { get; set; }
   public int prestadorCodigo { get; set; }
   public string? prestadorNome { get; set; }
   /// <summary>
   /// False by default; the neighbouring stSolicitanteCod is nullable, so having no code can be
   /// told apart from code 0.
   /// </summary>
   public bool solicitanteEditavel { get; set; }
   public int? stSolicitanteCod { get; set; }
   public string stSolicitanteNome { get; set; }
   public string cboCodigo { get; set; }
   public string cboDescricao { get; set; }
}

public class DTOPsvFilaNome
{
    public string PsvApel { get; set; }
    public string PsvFilaNome { get; set; }
}
