/*
 * Maps certificadora IDs to their display names. The constants give named access to IDs 1, 3, 4
 * and 5, while ID 2 appears only as a literal key.
 */
namespace Smart.Application.Services.Cadastros;

/// <summary>
/// Tabela de certificadoras por identificador.
/// </summary>
public static class DominioCertificadoras
{
    public const int CertIdSafeWeb = 1;
    public const int CertIdCertillion = 3;
    public const int CertIdA1 = 4;
    public const int CertIdIntegraIcp = 5;

    public static readonly IReadOnlyDictionary<int, string> Certificadoras = new Dictionary<int, string>
    {
        { CertIdSafeWeb, "SafeWeb" },
        { 2, "CertSign" },
        { CertIdCertillion, "Certillion" },
        { CertIdA1, "A1" },
        { CertIdIntegraIcp, "IntegraICP" }
    };
}
