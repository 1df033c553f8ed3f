/*
 * Drives the SyncFusion helper end to end. RTF is turned into plain text, into a base64 PDF
 * through ConfigurarImpressao, and into SFDT and back. Each PDF is reloaded with PdfLoadedDocument
 * to check its text and order. The last test signs that PDF through AssinarDocService using a
 * freshly made self-signed PFX, then checks the validation status with and without a later byte
 * change.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Newtonsoft.Json;
using Smart.Application.DTO.AssinaturaDigital;
using Smart.Application.DTO.Impressao;
using Smart.Application.Services.Clinico;
using Smart.Application.UTIL.Syncfusion;
using Syncfusion.Pdf.Parsing;

namespace BackEnd.Tests
{
    /// <summary>Impressão, editor de texto e assinatura digital sobre o stand-in de stubs/Syncfusion.</summary>
    public class SyncfusionTests
    {
        /// <summary>
        /// \'e1 is a cp1252 escape, so reading it depends on the code page registered in the
        /// constructor.
        /// </summary>
        private const string RtfDoisParagrafos =
            @"{\rtf1\ansi\ansicpg1252\deff0{\fonttbl{\f0 Arial;}}\pard\f0\fs24 Primeiro par\'e1grafo do laudo\par\pard Segundo par\'e1grafo\par}";

        /// <summary>
        /// The two paragraphs come back joined by CRLF with no trailing line break.
        /// </summary>
        private const string TextoDoisParagrafos = "Primeiro parágrafo do laudo\r\nSegundo parágrafo";

        /// <summary>
        /// xUnit creates a new instance for each test, so this runs before every test and none
        /// depends on another having registered the code page first.
        /// </summary>
        public SyncfusionTests()
        {
            // A API registra a página de código 1252 na partida; o SyncFusion a usa para ler o RTF.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        [Fact]
        public void RtfDeDoisParagrafosVoltaComoTextoEImprimeEmPdfComOMesmoTexto()
        {
            SyncFusion syncFusion = new();

            Assert.Equal(TextoDoisParagrafos, syncFusion.ConvertRtfToPlainText(RtfDoisParagrafos));

            string pdf = syncFusion.ConfigurarImpressao(new DTOImpressao { regDetail = RtfDoisParagrafos, PplId = 1 });
            using PdfLoadedDocument documento = new(Convert.FromBase64String(pdf));
            string texto = documento.Pages[0].ExtractText();
            Assert.Contains("Primeiro parágrafo do laudo", texto);
            Assert.Contains("Segundo parágrafo", texto);
            // The footer shows page 1 of 1, so this two-paragraph text fits on a single page.
            Assert.Contains("PÁGINA 1/1", texto);
        }

        [Fact]
        public void TabelaEntreParagrafosDoCorpoImprimeNoLugarDoTexto()
        {
            string rtf = @"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\pard\f0\fs24 Antes da tabela\par"
                + @"\trowd\cellx4000\pard\intbl Celula da tabela\cell\row\pard Depois da tabela\par}";

            string pdf = new SyncFusion().ConfigurarImpressao(new DTOImpressao { regDetail = rtf, PplId = 1 });
            using PdfLoadedDocument documento = new(Convert.FromBase64String(pdf));
            string texto = documento.Pages[0].ExtractText();

            // Comparing positions checks that the table row is laid out between the two
            // paragraphs; the extracted text is passed as the failure message.
            Assert.True(texto.IndexOf("Antes da tabela") < texto.IndexOf("Celula da tabela")
                && texto.IndexOf("Celula da tabela") < texto.IndexOf("Depois da tabela"), texto);
        }

        [Fact]
        public void RtfAbertoNoEditorVoltaComOMesmoTexto()
        {
            SyncFusion syncFusion = new();

            string sfdt = syncFusion.ConvertRtfToSfdt(RtfDoisParagrafos);
            // ConvertSfdtToText reads the JSON of a SaveParameter, not bare SFDT, so the document
            // is wrapped first.
            string conteudo = JsonConvert.SerializeObject(new SyncFusion.SaveParameter { Content = sfdt });

            Assert.Equal(TextoDoisParagrafos, syncFusion.ConvertSfdtToText(conteudo));
        }

        [Theory]
        [InlineData(false, DTOValidacaoAssinatura.StatusValida)]
        [InlineData(true, DTOValidacaoAssinatura.StatusInvalida)]
        public void PdfAssinadoComCertificadoA1ValidaSoSemAlteracao(bool alterarDepois, string status)
        {
            SyncFusion syncFusion = new();
            string pdf = syncFusion.ConfigurarImpressao(new DTOImpressao { regDetail = RtfDoisParagrafos, PplId = 1 });

            using RSA chave = RSA.Create(2048);
            // The number after the colon has the same digits as the CpfCnpj sent in the signing
            // request below.
            CertificateRequest pedido = new("CN=Prestador de Teste:12345678909", chave, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            using X509Certificate2 certificado = pedido.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
            // The service reads the certificate from a path, so a uniquely named PFX file is
            // written; finally deletes it even when signing or validation throws.
            string arquivo = Path.Combine(Path.GetTempPath(), $"a1-{Guid.NewGuid():N}.pfx");
            File.WriteAllBytes(arquivo, certificado.Export(X509ContentType.Pfx, "senha"));

            try
            {
                AssinarDocService servico = new(null, null, null);
                DTOAssinaturaA1Response resposta = servico.Assinar(new DTOAssinaturaA1Request
                {
                    Base64 = pdf,
                    CpfCnpj = "123.456.789-09",
                    LocalCertificado = arquivo,
                    Senha = "senha"
                });

                byte[] assinado = Convert.FromBase64String(resposta.Base64Assinado);
                if (alterarDepois)
                {
                    // Um byte do trecho assinado (a versão no cabeçalho "%PDF-1.x") muda depois da assinatura.
                    assinado[7] = assinado[7] == (byte)'4' ? (byte)'3' : (byte)'4';
                }

                Assert.Equal(status, servico.ValidarAssinatura(assinado, new HashSet<string>()).Status);
            }
            finally
            {
                File.Delete(arquivo);
            }
        }
    }
}
