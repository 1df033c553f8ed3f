/*
 * Declares text operations over RTF strings. The asynchronous Carrega members each take RTF or
 * header text plus record keys and return the resulting string. ProcessarCamposRTF,
 * TratarFormatoValor and RemoverCamposNaoPreenchidos work synchronously on strings the caller
 * supplies.
 */
using Smart.Domain.Entities;

namespace Smart.LaudoGen.Contracts;

public interface ILaudoRtfPlaceholderService
{
    Task<string> CarregaDadosPacienteNoRtf(string rtf, int pacReg);
    /// <summary>
    /// Every parameter after usuario is optional, so a caller passing only text and user gets
    /// pacReg 0, sign false, and an empty hash and QR key.
    /// </summary>
    Task<string> CarregaDadosPrestadorNoRtf(string cabTexto, string usuario, int pacReg = 0, bool sign = false, string sHash = "", string sCdgChaveQrCode = "", int psvCodRegistro = 0);
    Task<string> CarregaDadosGenericosNoRtf(string cabTexto, string usuario, Rcl? registroClinico = default);
    Task<string> CarregaDadosOsNoRtf(string rtf, Rcl registroClinico, Smk? servico = default);
    Task<string> CarregaDceRtf(string cabTexto, int pacReg, string smkTipo, string smkCod, DateTime? registroDthr, int hspNum);
    Task<string> BuscarDescritorTexto(int dscCod, DateTime? dtAlter = default);
    Task<string> BuscarResultadoAtributo(int dscCod, int atrNum, string atrTipo, string rclTxt, int rclPac, string rclTpcod, string rclCod, DateTime rclDthr);
    string ProcessarCamposRTF(string rtf, Dictionary<string, string> valores, string smkLd = "");
    string TratarFormatoValor(string valor, string formato);
    Task<string> CarregaDadosPexRtf(string rtf, int pexPac, DateTime pexDthr, IReadOnlyCollection<string>? somenteCampos = null);
    Task<string> CarregaDadosPscRtf(string rtf, int apmPac, int apmHsp, int apmNum);
    string RemoverCamposNaoPreenchidos(string rtf);
}
