namespace Smart.Domain.Enums;

/// <summary>
/// Certificadoras de assinatura digital, pelos mesmos ids de CERT_ID que
/// Smart.Application.Services.Cadastros.DominioCertificadoras.
/// </summary>
public enum TipoCertificadora
{
    SafeWeb = 1,
    CertSign = 2,
    Certillion = 3,
    A1 = 4,
    IntegraIcp = 5
}
