/*
 * Four small shapes used with Rtf data: DtoRtfEspecialidade, a logo with its bytes, an
 * StrEmpCod/StrStrCod pair and a user entry. Only UsrReg is non-nullable.
 */
namespace Smart.Application.DTO.RegistroClinico;

public class DtoRtfEspecialidade
{
    public string?      EspNome     { get; set; }
    public string?      EsmCodRqe   { get; set; }
}

public class DtoRtfLogotipoSetor
{
    /// <summary>
    /// Raw image bytes, null when no image is set.
    /// </summary>
    public byte[]?      ImgImagem   { get; set; }
    public int?         StrEmpCod   { get; set; }
    public string?      StrStrCod   { get; set; }
}

public class DtoRtfSetorEmpresa
{
    public int?         StrEmpCod   { get; set; }
    public string?      StrStrCod   { get; set; }
}

public class DtoRtfUsuarioLibera
{
    public string?      UsrLogin        { get; set; }
    public string?      PsvNome         { get; set; }
    public string?      PsvConselho     { get; set; }
    public int?         PsvCrm          { get; set; }
    public string? UsrNome { get; set; }
    public string UsrReg { get; set; }
}
