/*
 * Sealed holder of three independent yes-or-no switches for an item, each false until assigned.
 */
namespace Smart.Application.DTO.Prescricao;

public sealed class DTOConfigItemExtra
{
    public bool PermiteLancamentoManual { get; set; }
    public bool ExigeJustificativaLancamento { get; set; }
    public bool ExigePosologia { get; set; }
}
