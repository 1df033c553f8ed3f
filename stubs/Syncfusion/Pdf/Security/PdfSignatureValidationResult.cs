// Stands in for Syncfusion.Pdf.Security validation results (Syncfusion PDF library): what the signature held in the document shows.
using System.Security.Cryptography.X509Certificates;

namespace Syncfusion.Pdf.Security
{
    public enum SignatureStatus
    {
        Unknown,
        Valid,
        Invalid
    }

    public enum RevocationStatus
    {
        None,
        Good,
        Revoked,
        Unknown
    }

    /// <summary>Revogação: o documento não traz respostas de CRL/OCSP que o stand-in consulte, então fica desconhecida.</summary>
    public class RevocationResult
    {
        public bool IsRevokedCRL { get; internal set; }

        public RevocationStatus OcspRevocationStatus { get; internal set; } = RevocationStatus.Unknown;
    }

    public class PdfSignerCertificate
    {
        public X509Certificate2 Certificate { get; internal set; }
    }

    public class PdfSignatureValidationResult
    {
        /// <summary>O resumo do intervalo assinado não bate com o que a assinatura guarda.</summary>
        public bool IsDocumentModified { get; internal set; }

        /// <summary>A verificação criptográfica da assinatura passou.</summary>
        public bool IsSignatureValid { get; internal set; }

        public SignatureStatus SignatureStatus { get; internal set; }

        public RevocationResult RevocationResult { get; internal set; }

        /// <summary>O certificado do assinante estava vigente na data da assinatura.</summary>
        public bool IsValidAtSignedTime { get; internal set; }

        public PdfSignerCertificate[] SignerCertificates { get; internal set; }

        public X509Certificate2Collection Certificates { get; internal set; }
    }
}
