using System.Formats.Asn1;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using Smart.Util;

namespace Smart.Application.UTIL
{
    /// <summary>
    /// Lê os dados de identificação embutidos na extensão SubjectAlternativeName (OID 2.5.29.17)
    /// dos certificados ICP-Brasil:
    ///   - 2.16.76.1.3.1  CPF do titular (PF) — posição 0-7 data de nascimento, 8-18 CPF
    ///   - 2.16.76.1.3.3  CNPJ da entidade (PJ) — os 14 primeiros dígitos identificam a empresa
    ///   - 2.16.76.1.3.4  CPF do responsável legal (PJ) — posição 0-7 data de nascimento, 8-18 CPF
    ///
    /// A extensão é lida diretamente do DER com um leitor ASN.1.
    /// </summary>
    public static class CertificadoIcpBrasil
    {
        private const string OidSubjectAlternativeName = "2.5.29.17";
        private const string OidPessoaFisica = "2.16.76.1.3.1";
        private const string OidPessoaJuridica = "2.16.76.1.3.3";
        private const string OidResponsavelPessoaJuridica = "2.16.76.1.3.4";

        private const int TamanhoDataNascimento = 8;
        private const int TamanhoCpf = 11;
        private const int TamanhoCnpj = 14;

        // Um CPF (11 dígitos sem formatação) ou CNPJ (14 dígitos) isolado no Subject —
        // fallback quando o documento não é encontrado nos otherNames.
        private static readonly Regex DocumentoNoSubject = new(@"(?<!\d)(\d{11}|\d{14})(?!\d)", RegexOptions.Compiled);

        /// <summary>
        /// Returns only the 11 CPF digits that follow the 8-digit birth date.
        /// </summary>
        public static string? ObterCpf(X509Certificate2 cert)
            => ExtrairDocumentoPosData(LerOtherNames(cert), OidPessoaFisica, TamanhoCpf);

        public static string? ObterCnpj(X509Certificate2 cert)
        {
            if (!LerOtherNames(cert).TryGetValue(OidPessoaJuridica, out var valor))
                return null;

            // Non-digits are stripped first; only the first 14 digits are kept, and any extra
            // trailing digits are ignored.
            var digitos = CpfCnpj.LimparCPF(valor);
            if (digitos.Length < TamanhoCnpj)
                return null;

            return digitos[..TamanhoCnpj];
        }

        public static string? ObterCpfResponsavel(X509Certificate2 cert)
            => ExtrairDocumentoPosData(LerOtherNames(cert), OidResponsavelPessoaJuridica, TamanhoCpf);

        /// <summary>
        /// true se o documento informado pertence ao titular (PF), ao responsável legal (PJ) ou à empresa (PJ).
        /// </summary>
        public static bool PertenceA(X509Certificate2 cert, string documento)
        {
            if (cert is null || string.IsNullOrWhiteSpace(documento))
                return false;

            // The input is reduced to digits, so formatted values such as "123.456.789-01" still
            // compare equal.
            documento = CpfCnpj.LimparCPF(documento);
            var otherNames = LerOtherNames(cert);

            var candidatos = new List<string?>
            {
                ExtrairDocumentoPosData(otherNames, OidPessoaFisica, TamanhoCpf),
                ExtrairDocumentoPosData(otherNames, OidResponsavelPessoaJuridica, TamanhoCpf),
                otherNames.TryGetValue(OidPessoaJuridica, out var pj) && CpfCnpj.LimparCPF(pj).Length >= TamanhoCnpj
                    ? CpfCnpj.LimparCPF(pj)[..TamanhoCnpj] : null
            };
            if (candidatos.Any(c => c == documento))
                return true;

            // Documento não encontrado nos otherNames — procura o CPF/CNPJ no Subject (ex.: campo CN)
            return DocumentoNoSubject.Matches(cert.Subject ?? string.Empty).Any(m => m.Value == documento);
        }

        /// <summary>
        /// Nome do titular (PF) ou da empresa (PJ) sem o sufixo ":TODOS OS NÚMEROS DO CNPJ" que algumas ACs acrescentam.
        /// </summary>
        public static string ObterTitular(X509Certificate2 cert)
        {
            var nome = cert?.GetNameInfo(X509NameType.SimpleName, false) ?? string.Empty;
            if (string.IsNullOrWhiteSpace(nome))
                nome = cert?.Subject ?? string.Empty;

            // Cuts at the first colon only when it is not at position 0; for example "ACME
            // LTDA:12345678000199" becomes "ACME LTDA".
            var posicaoSufixo = nome.IndexOf(':');
            if (posicaoSufixo > 0)
                nome = nome[..posicaoSufixo];

            return nome.Trim();
        }

        private static string? ExtrairDocumentoPosData(IReadOnlyDictionary<string, string> otherNames, string oid, int tamanho)
        {
            if (!otherNames.TryGetValue(oid, out var valor))
                return null;

            var digitos = CpfCnpj.LimparCPF(valor);
            // Example: "01011980" followed by an 11-digit CPF gives 19 digits, and characters 8 to
            // 18 are returned.
            if (digitos.Length >= TamanhoDataNascimento + tamanho)
                return digitos.Substring(TamanhoDataNascimento, tamanho);

            // Valor já no formato documento puro (sem os 8 dígitos de data de nascimento), por segurança
            return digitos.Length == tamanho ? digitos : null;
        }

        /// <summary>
        /// Lê todos os SubjectAltName/otherName do certificado direto do DER da extensão (leitor ASN.1),
        /// devolvendo a string do otherName indexada pelo OID informado (ver comentário da classe).
        ///
        ///   GeneralName [0] OtherName  ::= SEQUENCE { type-id OID, value [0] EXPLICIT ANY }
        ///
        /// - Vários otherName na mesma extensão viram várias chaves no dicionário (cada OID é um).
        /// - Com o mesmo OID em vários otherName, prevalece o último valor lido.
        /// - Em caso de erro de leitura, retorna o que já foi lido.
        /// </summary>
        private static Dictionary<string, string> LerOtherNames(X509Certificate2 cert)
        {
            var otherNames = new Dictionary<string, string>();
            // No certificate or no SAN extension gives an empty dictionary, so every lookup
            // returns null.
            var extension = cert?.Extensions[OidSubjectAlternativeName];
            if (extension is null)
                return otherNames;

            try
            {
                // The extension value is a SEQUENCE of GeneralName entries.
                var sequenciaGeral = new AsnReader(extension.RawData, AsnEncodingRules.DER).ReadSequence();

                while (sequenciaGeral.HasData)
                {
                    var tag = sequenciaGeral.PeekTag();

                    // Não é um otherName [0] (pode vir um [1] email, [2] DNS etc.) — pula o nó inteiro.
                    if (tag.TagClass != TagClass.ContextSpecific || tag.TagValue != 0 || !tag.IsConstructed)
                    {
                        sequenciaGeral.ReadEncodedValue();
                        continue;
                    }

                    // otherName is an IMPLICIT [0] over a SEQUENCE, so it is read using the peeked
                    // tag itself.
                    var otherName = sequenciaGeral.ReadSequence(tag);
                    var oid = otherName.ReadObjectIdentifier();
                    var valor = LerValor(otherName.ReadSequence(new Asn1Tag(TagClass.ContextSpecific, 0, isConstructed: true)));

                    // Empty or unsupported values are never stored, so they cannot overwrite an
                    // earlier entry for the same OID.
                    if (!string.IsNullOrEmpty(valor))
                        otherNames[oid] = valor;
                }
            }
            catch (AsnContentException)
            {
                // Extensão inválida em relação ao DER — segue com o que já foi lido antes do erro.
            }
            catch (Exception)
            {
                // Qualquer outra falha de leitura (truncada, OID malformado, etc.) — retorna parcial/vazio.
            }

            return otherNames;
        }

        /// <summary>
        /// Valor do otherName dentro do [0] EXPLICIT. Aceita OCTET STRING (lida como Latin1)
        /// e UTF8String/PrintableString/IA5String; demais tipos retornam vazio.
        /// </summary>
        private static string LerValor(AsnReader reader)
        {
            if (!reader.HasData)
                return string.Empty;

            var tag = reader.PeekTag();

            // Tag não universal — não tratada.
            if (tag.TagClass != TagClass.Universal)
                return string.Empty;

            switch ((UniversalTagNumber)tag.TagValue)
            {
                case UniversalTagNumber.OctetString:
                    // Latin1 maps each byte to one character, so non-UTF-8 bytes never throw.
                    return System.Text.Encoding.Latin1.GetString(reader.ReadOctetString()).Trim();

                case UniversalTagNumber.UTF8String:
                case UniversalTagNumber.PrintableString:
                case UniversalTagNumber.IA5String:
                    return reader.ReadCharacterString((UniversalTagNumber)tag.TagValue).Trim();

                default:
                    return string.Empty;
            }
        }
    }
}
