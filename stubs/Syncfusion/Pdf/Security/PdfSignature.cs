// Stands in for Syncfusion.Pdf.Security signing (Syncfusion PDF library): a signature field signed with the caller's X509 certificate, or by an external signer, when the loaded document is saved.
using System.Security.Cryptography.X509Certificates;
using Syncfusion.Drawing;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Parsing;

namespace Syncfusion.Pdf.Security
{
    public class PdfCertificate
    {
        public PdfCertificate(X509Certificate2 certificate)
        {
            Certificado = certificate;
        }

        internal X509Certificate2 Certificado { get; }
    }

    public enum DigestAlgorithm
    {
        SHA1,
        SHA256,
        SHA384,
        SHA512
    }

    public enum CryptographicStandard
    {
        CMS,
        CADES
    }

    public class PdfSignatureSettings
    {
        public DigestAlgorithm DigestAlgorithm { get; set; } = DigestAlgorithm.SHA256;

        public CryptographicStandard CryptographicStandard { get; set; } = CryptographicStandard.CMS;
    }

    /// <summary>Assina a mensagem (os atributos assinados) e devolve a assinatura crua.</summary>
    public interface IPdfExternalSigner
    {
        string HashAlgorithm { get; }

        byte[] Sign(byte[] message, out byte[] timeStampResponse);
    }

    public class PdfSignatureAppearance
    {
        public PdfTemplate Normal { get; } = new();
    }

    public class PdfSignature
    {
        public PdfSignature(PdfLoadedDocument document, PdfPageBase page, PdfCertificate certificate, string signatureName, DateTime signingTime)
        {
            Documento = document;
            Pagina = ((PdfLoadedPage)page).Indice;
            Certificado = certificate;
            Nome = signatureName;
            Data = signingTime;
            document.AssinaturasPendentes.Add(this);
        }

        public PdfSignature(PdfLoadedPage page, string signatureName, DateTime signingTime)
            : this(page.Documento, page, null, signatureName, signingTime)
        {
        }

        internal PdfLoadedDocument Documento { get; }
        internal int Pagina { get; }
        internal PdfCertificate Certificado { get; }
        internal string Nome { get; }
        internal DateTime Data { get; }
        internal IPdfExternalSigner AssinadorExterno { get; private set; }
        internal List<X509Certificate2> CertificadosPublicos { get; private set; }

        public PdfSignatureSettings Settings { get; } = new();

        public string Reason { get; set; }

        public string LocationInfo { get; set; }

        public string ContactInfo { get; set; }

        /// <summary>Área do selo na página, em pontos, com a origem no canto superior esquerdo; vazia é uma assinatura invisível.</summary>
        public RectangleF Bounds { get; set; } = RectangleF.Empty;

        public PdfSignatureAppearance Appearance { get; } = new();

        /// <summary>A assinatura é feita fora: o assinador recebe a mensagem; os certificados vão no documento.</summary>
        public void AddExternalSigner(IPdfExternalSigner signer, List<X509Certificate2> publicCertificates, byte[] Ocsp)
        {
            AssinadorExterno = signer;
            CertificadosPublicos = publicCertificates;
        }
    }
}
