// Stands in for the signing and validation of the Syncfusion PDF library: the signature goes into an incremental update
// (signature dictionary, widget, appearance, page and form) and its CMS/CAdES envelope is written here; SignedCms checks it.
using System.Formats.Asn1;
using System.Globalization;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.Advanced;
using PdfSharpCore.Pdf.IO;

namespace Syncfusion.Pdf.Security
{
    internal static class AssinadorPdf
    {
        // Espaço reservado para o envelope CMS (bytes); em hexadecimal ocupa o dobro.
        private const int TamanhoReservado = 24000;
        private const string MarcaIntervalo = "/ByteRange [0 0000000000 0000000000 0000000000]";

        public static byte[] Assinar(byte[] original, PdfSignature assinatura)
        {
            using PdfSharpCore.Pdf.PdfDocument documento = PdfReader.Open(new MemoryStream(original), PdfDocumentOpenMode.Import);
            string fim = Encoding.Latin1.GetString(original, Math.Max(0, original.Length - 4096), Math.Min(4096, original.Length));

            long xrefAnterior = long.Parse(Regex.Matches(fim, @"startxref\s+(\d+)").Last().Groups[1].Value, CultureInfo.InvariantCulture);
            int proximo = documento.Internals.GetAllObjects().Max(o => o.Reference?.ObjectNumber ?? 0) + 1;
            foreach (Match tamanho in Regex.Matches(Encoding.Latin1.GetString(original), @"/Size\s+(\d+)"))
            {
                proximo = Math.Max(proximo, int.Parse(tamanho.Groups[1].Value, CultureInfo.InvariantCulture));
            }

            PdfPage pagina = documento.Pages[assinatura.Pagina];
            PdfCatalog catalogo = documento.Internals.Catalog;

            int numAssinatura = proximo, numCampo = proximo + 1, numAparencia = proximo + 2, numFonte = proximo + 3;
            proximo += 4;

            Dictionary<int, string> objetos = new();

            // Dicionário da assinatura, com os lugares do intervalo e do envelope a preencher depois.
            StringBuilder sig = new("<< /Type /Sig /Filter /Adobe.PPKLite");
            sig.Append(assinatura.Settings.CryptographicStandard == CryptographicStandard.CADES ? " /SubFilter /ETSI.CAdES.detached" : " /SubFilter /adbe.pkcs7.detached");
            sig.Append(' ').Append(MarcaIntervalo);
            sig.Append(" /Contents <").Append('0', TamanhoReservado * 2).Append('>');
            sig.Append(" /M ").Append(TextoPdf(DataPdf(assinatura.Data)));
            sig.Append(" /Name ").Append(TextoPdf(NomeDoTitular(assinatura)));
            if (!string.IsNullOrEmpty(assinatura.Reason)) sig.Append(" /Reason ").Append(TextoPdf(assinatura.Reason));
            if (!string.IsNullOrEmpty(assinatura.LocationInfo)) sig.Append(" /Location ").Append(TextoPdf(assinatura.LocationInfo));
            if (!string.IsNullOrEmpty(assinatura.ContactInfo)) sig.Append(" /ContactInfo ").Append(TextoPdf(assinatura.ContactInfo));
            sig.Append(" >>");
            objetos[numAssinatura] = sig.ToString();

            // Widget do campo, na página; a área vem de cima para baixo e o PDF conta de baixo para cima.
            double alturaPagina = pagina.Height.Point;
            Drawing.RectangleF area = assinatura.Bounds;
            string retangulo = area.IsEmpty
                ? "[0 0 0 0]"
                : $"[{N(area.X)} {N(alturaPagina - area.Y - area.Height)} {N(area.X + area.Width)} {N(alturaPagina - area.Y)}]";
            objetos[numCampo] = $"<< /Type /Annot /Subtype /Widget /FT /Sig /F 132 /T {TextoPdf(assinatura.Nome)} /V {numAssinatura} 0 R " +
                                $"/P {pagina.Reference.ObjectNumber} {pagina.Reference.GenerationNumber} R /Rect {retangulo} /AP << /N {numAparencia} 0 R >> >>";

            string desenho = Aparencia(assinatura, area.IsEmpty ? 0 : area.Height);
            objetos[numAparencia] = $"<< /Type /XObject /Subtype /Form /BBox [0 0 {N(Math.Max(area.Width, 0))} {N(Math.Max(area.Height, 0))}] " +
                                    $"/Resources << /Font << /F1 {numFonte} 0 R >> >> /Length {Encoding.Latin1.GetByteCount(desenho)} >>\nstream\n{desenho}\nendstream";
            objetos[numFonte] = $"<< /Type /Font /Subtype /Type1 /BaseFont /{NomeFonte(assinatura)} /Encoding /WinAnsiEncoding >>";

            string referenciaCampo = $"{numCampo} 0 R";

            // A página ganha o widget em /Annots.
            PdfItem anotacoes = pagina.Elements["/Annots"];
            if (anotacoes is PdfReference refAnotacoes)
            {
                objetos[refAnotacoes.ObjectNumber] = AcrescentarNaLista(refAnotacoes.Value as PdfArray, referenciaCampo);
            }
            else
            {
                objetos[pagina.Reference.ObjectNumber] = Dicionario(pagina, "/Annots", AcrescentarNaLista(anotacoes as PdfArray, referenciaCampo));
            }

            // O formulário do catálogo ganha o campo em /Fields.
            PdfItem itemFormulario = catalogo.Elements["/AcroForm"];
            PdfDictionary formulario = itemFormulario is PdfReference refFormulario ? refFormulario.Value as PdfDictionary : itemFormulario as PdfDictionary;
            PdfItem campos = formulario?.Elements["/Fields"];
            string novoFormulario;
            if (campos is PdfReference refCampos)
            {
                objetos[refCampos.ObjectNumber] = AcrescentarNaLista(refCampos.Value as PdfArray, referenciaCampo);
                novoFormulario = Dicionario(formulario, "/SigFlags", "3");
            }
            else
            {
                string lista = AcrescentarNaLista(campos as PdfArray, referenciaCampo);
                novoFormulario = formulario == null
                    ? $"<< /Fields {lista} /SigFlags 3 >>"
                    : Dicionario(formulario, "/Fields", lista, "/SigFlags", "3");
            }
            if (itemFormulario is PdfReference refForm)
            {
                objetos[refForm.ObjectNumber] = novoFormulario;
            }
            else
            {
                objetos[catalogo.Reference.ObjectNumber] = Dicionario(catalogo, "/AcroForm", novoFormulario);
            }

            // Atualização incremental: os objetos novos ou alterados, a tabela xref e o trailer com /Prev.
            using MemoryStream saida = new();
            saida.Write(original);
            Escrever(saida, "\n");
            SortedDictionary<int, long> posicoes = new();
            foreach ((int numero, string corpo) in objetos.OrderBy(o => o.Key))
            {
                posicoes[numero] = saida.Position;
                Escrever(saida, $"{numero} 0 obj\n{corpo}\nendobj\n");
            }
            long xref = saida.Position;
            StringBuilder tabela = new("xref\n");
            foreach ((int numero, long posicao) in posicoes)
            {
                tabela.Append($"{numero} 1\n{posicao:D10} 00000 n \n");
            }
            tabela.Append($"trailer\n<< /Size {Math.Max(proximo, posicoes.Keys.Max() + 1)} /Root {catalogo.Reference.ObjectNumber} {catalogo.Reference.GenerationNumber} R");
            Match info = Regex.Matches(fim, @"/Info\s+(\d+\s+\d+\s+R)").LastOrDefault();
            if (info != null) tabela.Append(" /Info ").Append(info.Groups[1].Value);
            Match id = Regex.Matches(fim, @"/ID\s*\[[^\]]*\]").LastOrDefault();
            if (id != null) tabela.Append(' ').Append(id.Value);
            tabela.Append($" /Prev {xrefAnterior} >>\nstartxref\n{xref}\n%%EOF\n");
            Escrever(saida, tabela.ToString());

            byte[] arquivo = saida.ToArray();
            PreencherAssinatura(arquivo, assinatura);
            return arquivo;
        }

        /// <summary>Calcula o intervalo assinado, assina-o e grava intervalo e envelope nos lugares reservados.</summary>
        private static void PreencherAssinatura(byte[] arquivo, PdfSignature assinatura)
        {
            string texto = Encoding.Latin1.GetString(arquivo);
            int posIntervalo = texto.LastIndexOf(MarcaIntervalo, StringComparison.Ordinal);
            int inicioEnvelope = texto.IndexOf("/Contents <", posIntervalo, StringComparison.Ordinal) + "/Contents ".Length;
            int fimEnvelope = inicioEnvelope + TamanhoReservado * 2 + 2;

            long[] intervalo = { 0, inicioEnvelope, fimEnvelope, arquivo.Length - fimEnvelope };
            string novoIntervalo = $"/ByteRange [{intervalo[0]} {intervalo[1]} {intervalo[2]} {intervalo[3]}]";
            novoIntervalo = novoIntervalo.PadRight(MarcaIntervalo.Length);
            Encoding.ASCII.GetBytes(novoIntervalo).CopyTo(arquivo, posIntervalo);

            byte[] dados = DadosAssinados(arquivo, intervalo);
            byte[] envelope = EnvelopeCms(dados, assinatura);
            if (envelope.Length > TamanhoReservado)
            {
                throw new InvalidOperationException("A assinatura não cabe no espaço reservado do documento.");
            }
            Encoding.ASCII.GetBytes(Convert.ToHexString(envelope)).CopyTo(arquivo, inicioEnvelope + 1);
        }

        private static byte[] DadosAssinados(byte[] arquivo, long[] intervalo)
        {
            byte[] dados = new byte[intervalo[1] + intervalo[3]];
            Array.Copy(arquivo, intervalo[0], dados, 0, intervalo[1]);
            Array.Copy(arquivo, intervalo[2], dados, intervalo[1], intervalo[3]);
            return dados;
        }

        private static HashAlgorithmName Resumo(DigestAlgorithm algoritmo) => algoritmo switch
        {
            DigestAlgorithm.SHA1 => HashAlgorithmName.SHA1,
            DigestAlgorithm.SHA384 => HashAlgorithmName.SHA384,
            DigestAlgorithm.SHA512 => HashAlgorithmName.SHA512,
            _ => HashAlgorithmName.SHA256
        };

        private static string OidResumo(HashAlgorithmName resumo) =>
            resumo == HashAlgorithmName.SHA1 ? "1.3.14.3.2.26"
            : resumo == HashAlgorithmName.SHA384 ? "2.16.840.1.101.3.4.2.2"
            : resumo == HashAlgorithmName.SHA512 ? "2.16.840.1.101.3.4.2.3"
            : "2.16.840.1.101.3.4.2.1";

        /// <summary>SignedData destacado: atributos assinados (tipo, resumo, data e, em CAdES, o certificado do assinante), assinados pelo certificado ou pelo assinador externo.</summary>
        private static byte[] EnvelopeCms(byte[] dados, PdfSignature assinatura)
        {
            HashAlgorithmName resumo = assinatura.AssinadorExterno != null
                ? new HashAlgorithmName(assinatura.AssinadorExterno.HashAlgorithm.Replace("-", "").ToUpperInvariant())
                : Resumo(assinatura.Settings.DigestAlgorithm);
            List<X509Certificate2> certificados = assinatura.AssinadorExterno != null
                ? assinatura.CertificadosPublicos ?? new List<X509Certificate2>()
                : new List<X509Certificate2> { assinatura.Certificado.Certificado };
            X509Certificate2 assinante = certificados.FirstOrDefault()
                ?? throw new InvalidOperationException("A assinatura não tem o certificado do assinante.");
            string oidResumo = OidResumo(resumo);

            AsnWriter atributos = new(AsnEncodingRules.DER);
            using (atributos.PushSetOf())
            {
                EscreverAtributo(atributos, "1.2.840.113549.1.9.3", w => w.WriteObjectIdentifier("1.2.840.113549.1.7.1"));
                if (assinatura.Settings.CryptographicStandard != CryptographicStandard.CADES)
                {
                    // Em CAdES a data declarada fica só no /M do dicionário da assinatura.
                    EscreverAtributo(atributos, "1.2.840.113549.1.9.5", w => w.WriteUtcTime(assinatura.Data.ToUniversalTime()));
                }
                EscreverAtributo(atributos, "1.2.840.113549.1.9.4", w => w.WriteOctetString(CryptographicOperations.HashData(resumo, dados)));
                if (assinatura.Settings.CryptographicStandard == CryptographicStandard.CADES)
                {
                    // signingCertificateV2: o resumo do certificado do assinante.
                    EscreverAtributo(atributos, "1.2.840.113549.1.9.16.2.47", w =>
                    {
                        using (w.PushSequence())
                        using (w.PushSequence())
                        using (w.PushSequence())
                        {
                            if (resumo != HashAlgorithmName.SHA256)
                            {
                                using (w.PushSequence())
                                {
                                    w.WriteObjectIdentifier(oidResumo);
                                }
                            }
                            w.WriteOctetString(CryptographicOperations.HashData(resumo, assinante.RawData));
                        }
                    });
                }
            }
            byte[] mensagem = atributos.Encode();

            byte[] assinaturaCrua;
            byte[] carimbo = null;
            string oidAssinatura;
            if (assinatura.AssinadorExterno != null)
            {
                assinaturaCrua = assinatura.AssinadorExterno.Sign(mensagem, out carimbo);
                oidAssinatura = assinante.GetECDsaPublicKey() != null ? "1.2.840.10045.4.3.2" : "1.2.840.113549.1.1.1";
            }
            else if (assinante.GetRSAPrivateKey() is RSA rsa)
            {
                using (rsa)
                {
                    assinaturaCrua = rsa.SignData(mensagem, resumo, RSASignaturePadding.Pkcs1);
                }
                oidAssinatura = "1.2.840.113549.1.1.1";
            }
            else if (assinante.GetECDsaPrivateKey() is ECDsa ecdsa)
            {
                using (ecdsa)
                {
                    assinaturaCrua = ecdsa.SignData(mensagem, resumo, DSASignatureFormat.Rfc3279DerSequence);
                }
                oidAssinatura = "1.2.840.10045.4.3.2";
            }
            else
            {
                throw new InvalidOperationException("O certificado não tem chave privada para assinar.");
            }

            AsnWriter cms = new(AsnEncodingRules.DER);
            using (cms.PushSequence())
            {
                cms.WriteObjectIdentifier("1.2.840.113549.1.7.2");
                using (cms.PushSequence(new Asn1Tag(TagClass.ContextSpecific, 0)))
                using (cms.PushSequence())
                {
                    cms.WriteInteger(1);
                    using (cms.PushSetOf())
                    {
                        EscreverAlgoritmo(cms, oidResumo, false);
                    }
                    using (cms.PushSequence())
                    {
                        cms.WriteObjectIdentifier("1.2.840.113549.1.7.1");
                    }
                    using (cms.PushSetOf(new Asn1Tag(TagClass.ContextSpecific, 0)))
                    {
                        foreach (X509Certificate2 certificado in certificados)
                        {
                            cms.WriteEncodedValue(certificado.RawData);
                        }
                    }
                    using (cms.PushSetOf())
                    using (cms.PushSequence())
                    {
                        cms.WriteInteger(1);
                        using (cms.PushSequence())
                        {
                            cms.WriteEncodedValue(assinante.IssuerName.RawData);
                            cms.WriteInteger(assinante.GetSerialNumber().Reverse().ToArray());
                        }
                        EscreverAlgoritmo(cms, oidResumo, false);
                        // Os atributos assinados vão com a marca [0] no lugar da de conjunto.
                        byte[] implicito = (byte[])mensagem.Clone();
                        implicito[0] = 0xA0;
                        cms.WriteEncodedValue(implicito);
                        EscreverAlgoritmo(cms, oidAssinatura, oidAssinatura == "1.2.840.113549.1.1.1");
                        cms.WriteOctetString(assinaturaCrua);
                        if (carimbo != null && carimbo.Length > 0)
                        {
                            using (cms.PushSetOf(new Asn1Tag(TagClass.ContextSpecific, 1)))
                            {
                                EscreverAtributo(cms, "1.2.840.113549.1.9.16.2.14", w => w.WriteEncodedValue(carimbo));
                            }
                        }
                    }
                }
            }
            return cms.Encode();
        }

        private static void EscreverAtributo(AsnWriter escritor, string oid, Action<AsnWriter> valor)
        {
            using (escritor.PushSequence())
            {
                escritor.WriteObjectIdentifier(oid);
                using (escritor.PushSetOf())
                {
                    valor(escritor);
                }
            }
        }

        private static void EscreverAlgoritmo(AsnWriter escritor, string oid, bool comNulo)
        {
            using (escritor.PushSequence())
            {
                escritor.WriteObjectIdentifier(oid);
                if (comNulo)
                {
                    escritor.WriteNull();
                }
            }
        }

        /// <summary>Confere a assinatura guardada entre as duas partes do intervalo.</summary>
        public static PdfSignatureValidationResult Validar(byte[] arquivo, long[] intervalo, string dataDeclarada)
        {
            if (intervalo[0] != 0 || intervalo[1] < 0 || intervalo[2] < intervalo[1] || intervalo[2] + intervalo[3] > arquivo.Length)
            {
                throw new InvalidOperationException("O intervalo assinado (ByteRange) não cabe no documento.");
            }

            string hexa = Encoding.ASCII.GetString(arquivo, (int)intervalo[1], (int)(intervalo[2] - intervalo[1])).Trim().TrimStart('<').TrimEnd('>');
            byte[] envelope = Convert.FromHexString(hexa.Length % 2 == 0 ? hexa : hexa + "0");
            AsnDecoder.ReadEncodedValue(envelope, AsnEncodingRules.BER, out _, out _, out int tamanho);
            envelope = envelope.Take(tamanho).ToArray();

            byte[] dados = DadosAssinados(arquivo, intervalo);
            SignedCms cms = new(new ContentInfo(dados), true);
            cms.Decode(envelope);
            SignerInfo assinante = cms.SignerInfos[0];

            byte[] resumoGuardado = assinante.SignedAttributes.Cast<CryptographicAttributeObject>()
                .Where(a => a.Oid.Value == "1.2.840.113549.1.9.4")
                .SelectMany(a => a.Values.Cast<AsnEncodedData>())
                .Select(v => new Pkcs9MessageDigest { RawData = v.RawData }.MessageDigest)
                .FirstOrDefault();
            HashAlgorithmName resumo = new(assinante.DigestAlgorithm.FriendlyName?.ToUpperInvariant() switch
            {
                "SHA1" => "SHA1",
                "SHA384" => "SHA384",
                "SHA512" => "SHA512",
                _ => "SHA256"
            });
            bool modificado = resumoGuardado == null || !CryptographicOperations.HashData(resumo, dados).SequenceEqual(resumoGuardado);

            bool valida;
            try
            {
                assinante.CheckSignature(true);
                valida = true;
            }
            catch (CryptographicException)
            {
                valida = false;
            }

            DateTime data = assinante.SignedAttributes.Cast<CryptographicAttributeObject>()
                .Where(a => a.Oid.Value == "1.2.840.113549.1.9.5")
                .SelectMany(a => a.Values.Cast<AsnEncodedData>())
                .Select(v => (DateTime?)new Pkcs9SigningTime(v.RawData).SigningTime.ToUniversalTime())
                .FirstOrDefault() ?? LerDataPdf(dataDeclarada) ?? DateTime.UtcNow;
            X509Certificate2 certificado = assinante.Certificate;

            return new PdfSignatureValidationResult
            {
                IsDocumentModified = modificado,
                IsSignatureValid = valida,
                SignatureStatus = valida && !modificado ? SignatureStatus.Valid : SignatureStatus.Invalid,
                RevocationResult = new RevocationResult(),
                IsValidAtSignedTime = certificado != null && certificado.NotBefore.ToUniversalTime() <= data && data <= certificado.NotAfter.ToUniversalTime(),
                SignerCertificates = certificado == null ? Array.Empty<PdfSignerCertificate>() : new[] { new PdfSignerCertificate { Certificate = certificado } },
                Certificates = cms.Certificates
            };
        }

        /// <summary>Data do PDF (D:AAAAMMDDHHmmSS+HH'mm') em UTC.</summary>
        private static DateTime? LerDataPdf(string texto)
        {
            Match data = Regex.Match(texto ?? "", @"D:(\d{14})(?:([+\-])(\d{2})'?(\d{2})?)?");
            if (!data.Success || !DateTime.TryParseExact(data.Groups[1].Value, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime local))
            {
                return null;
            }
            TimeSpan fuso = data.Groups[2].Success
                ? new TimeSpan(int.Parse(data.Groups[3].Value, CultureInfo.InvariantCulture), data.Groups[4].Success ? int.Parse(data.Groups[4].Value, CultureInfo.InvariantCulture) : 0, 0) * (data.Groups[2].Value == "-" ? -1 : 1)
                : TimeSpan.Zero;
            return DateTime.SpecifyKind(local - fuso, DateTimeKind.Utc);
        }

        private static string Aparencia(PdfSignature assinatura, float altura)
        {
            StringBuilder desenho = new();
            foreach ((string texto, Graphics.PdfFont fonte, Graphics.PdfBrush pincel, Drawing.PointF ponto) in assinatura.Appearance.Normal.Graphics.Textos)
            {
                double baseLinha = altura - ponto.Y - fonte.Size * 0.8;
                desenho.Append($"BT {N(pincel.R)} {N(pincel.G)} {N(pincel.B)} rg /F1 {N(fonte.Size)} Tf {N(ponto.X)} {N(baseLinha)} Td {TextoWinAnsi(texto)} Tj ET\n");
            }
            return desenho.ToString();
        }

        /// <summary>
        /// Every text of the appearance uses one font, that of the first text drawn, or Helvetica
        /// when there is none; Syncfusion keeps each text in the font it was drawn with.
        /// </summary>
        private static string NomeFonte(PdfSignature assinatura) =>
            assinatura.Appearance.Normal.Graphics.Textos.Select(t => t.Fonte.NomeBase).FirstOrDefault() ?? "Helvetica";

        private static string NomeDoTitular(PdfSignature assinatura)
        {
            X509Certificate2 certificado = assinatura.AssinadorExterno != null ? assinatura.CertificadosPublicos?.FirstOrDefault() : assinatura.Certificado?.Certificado;
            return certificado?.GetNameInfo(X509NameType.SimpleName, false) ?? "";
        }

        private static string N(double valor) => valor.ToString("0.###", CultureInfo.InvariantCulture);

        private static string DataPdf(DateTime data)
        {
            TimeSpan fuso = TimeZoneInfo.Local.GetUtcOffset(data);
            string sinal = fuso < TimeSpan.Zero ? "-" : "+";
            return $"D:{data:yyyyMMddHHmmss}{sinal}{Math.Abs(fuso.Hours):D2}'{Math.Abs(fuso.Minutes):D2}'";
        }

        /// <summary>Texto do PDF em UTF-16 (hexadecimal com a marca FEFF).</summary>
        private static string TextoPdf(string texto) => "<FEFF" + Convert.ToHexString(Encoding.BigEndianUnicode.GetBytes(texto ?? "")) + ">";

        private static string TextoWinAnsi(string texto)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            byte[] bytes = Encoding.GetEncoding(1252, new EncoderReplacementFallback("?"), DecoderFallback.ReplacementFallback).GetBytes(texto);
            return "<" + Convert.ToHexString(bytes) + ">";
        }

        private static void Escrever(Stream saida, string texto)
        {
            byte[] bytes = Encoding.Latin1.GetBytes(texto);
            saida.Write(bytes, 0, bytes.Length);
        }

        private static string AcrescentarNaLista(PdfArray lista, string referencia)
        {
            StringBuilder texto = new("[");
            if (lista != null)
            {
                foreach (PdfItem item in lista.Elements)
                {
                    texto.Append(SerializadorPdf.Escrever(item)).Append(' ');
                }
            }
            return texto.Append(referencia).Append(']').ToString();
        }

        /// <summary>O dicionário com as chaves dadas trocadas (ou acrescentadas) por valores já escritos.</summary>
        private static string Dicionario(PdfDictionary dicionario, params string[] trocas)
        {
            Dictionary<string, string> novos = new();
            for (int i = 0; i < trocas.Length; i += 2)
            {
                novos[trocas[i]] = trocas[i + 1];
            }

            StringBuilder texto = new("<<");
            foreach (string chave in dicionario.Elements.Keys)
            {
                if (novos.ContainsKey(chave))
                {
                    continue;
                }
                texto.Append(' ').Append(SerializadorPdf.Nome(chave)).Append(' ').Append(SerializadorPdf.Escrever(dicionario.Elements[chave]));
            }
            foreach ((string chave, string valor) in novos)
            {
                texto.Append(' ').Append(chave).Append(' ').Append(valor);
            }
            return texto.Append(" >>").ToString();
        }
    }

    /// <summary>Escreve objetos diretos lidos pelo PdfSharpCore na sintaxe do PDF.</summary>
    internal static class SerializadorPdf
    {
        public static string Escrever(PdfItem item)
        {
            switch (item)
            {
                case null:
                case PdfNull:
                    return "null";
                case PdfReference referencia:
                    return $"{referencia.ObjectNumber} {referencia.GenerationNumber} R";
                case PdfObject objeto when objeto.IsIndirect:
                    return $"{objeto.Reference.ObjectNumber} {objeto.Reference.GenerationNumber} R";
                case PdfName nome:
                    return Nome(nome.Value);
                case PdfBoolean logico:
                    return logico.Value ? "true" : "false";
                case PdfInteger inteiro:
                    return inteiro.Value.ToString(CultureInfo.InvariantCulture);
                case PdfReal real:
                    return real.Value.ToString("0.#####", CultureInfo.InvariantCulture);
                case PdfString texto:
                    return Texto(texto.Value);
                case PdfRectangle retangulo:
                    return string.Create(CultureInfo.InvariantCulture, $"[{retangulo.X1:0.###} {retangulo.Y1:0.###} {retangulo.X2:0.###} {retangulo.Y2:0.###}]");
                case PdfArray lista:
                    return "[" + string.Join(" ", lista.Elements.Select(Escrever)) + "]";
                case PdfDictionary dicionario:
                    return "<<" + string.Concat(dicionario.Elements.Keys.Select(k => " " + Nome(k) + " " + Escrever(dicionario.Elements[k]))) + " >>";
                case PdfLiteral literal:
                    return literal.Value;
                default:
                    return item.ToString();
            }
        }

        public static string Nome(string nome)
        {
            StringBuilder texto = new("/");
            foreach (char c in nome.TrimStart('/'))
            {
                if (c > 0x20 && c < 0x7F && "()<>[]{}/%#".IndexOf(c) < 0)
                {
                    texto.Append(c);
                }
                else
                {
                    texto.Append('#').Append(((int)c & 0xFF).ToString("X2", CultureInfo.InvariantCulture));
                }
            }
            return texto.ToString();
        }

        private static string Texto(string valor)
        {
            valor ??= "";
            byte[] bytes = valor.Any(c => c > 0xFF)
                ? new byte[] { 0xFE, 0xFF }.Concat(Encoding.BigEndianUnicode.GetBytes(valor)).ToArray()
                : Encoding.Latin1.GetBytes(valor);
            return "<" + Convert.ToHexString(bytes) + ">";
        }
    }
}
