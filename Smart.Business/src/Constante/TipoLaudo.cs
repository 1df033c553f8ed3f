/*
 * String codes for two report types, kept as two-digit text with a leading zero.
 */
namespace Smart.Business.Constante;

public class TipoLaudo
{
    public const string Diversos = "03";
    public const string Formulario = "15";
}
