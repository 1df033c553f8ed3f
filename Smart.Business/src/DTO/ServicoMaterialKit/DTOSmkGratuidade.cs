using Smart.Business.DTO.Icd10;
using System.ComponentModel.DataAnnotations;

namespace Smart.Business.DTO.ServicoMaterialKit;

/// <summary>
/// DTO para configuração de gratuidades de serviços
/// </summary>
public class DTOSmkGratuidade
{

    /// <summary>
    /// Tipo do serviço (S=Serviço, M=Material, K=Kit)
    /// </summary>
    public string? smkTipo { get; set; }

    /// <summary>
    /// Código do serviço
    /// </summary>
    public string? smkCod { get; set; }

    /// <summary>
    /// Quantidade de procedimentos gratuitos
    /// </summary>
    public int? smkQtdFree { get; set; }

    /// <summary>
    /// Quantidade de procedimentos gratuitos já utilizados
    /// </summary>
    public int? smkQtdFreeUtilizada { get; set; }
}
