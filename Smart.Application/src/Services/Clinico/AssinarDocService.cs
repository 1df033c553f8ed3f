/*
 * Signs base64 PDFs with an A1 (PKCS#12) certificate and validates signatures on existing PDFs.
 * Assinar takes its candidates from a file, a directory or the Windows MY stores.
 * AssinarComCertificadoDoPrestadorAsync decrypts a single PFX held in the database for one
 * prestador. Both routes send the candidates through SelecionarCertificado: private key, validity
 * window, optional name, then ownership of the CPF/CNPJ, and the latest NotAfter wins.
 * AssinarComCertificadoEscolhido then stamps the PDF and builds the response. Every certificate
 * that is not picked is disposed along the way, and the picked one is disposed once signing ends.
 * ValidarAssinatura gives a full per-field verdict in which the worst result wins, while
 * ValidarAssinaturaNuvem checks only integrity and authenticity.
 */
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Smart.Application.DTO.AssinaturaDigital;
using Smart.Application.Extensao;
using Smart.Domain.Entities;
using Smart.Domain.Enums;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.UTIL;
using Smart.Util;
using Syncfusion.Drawing;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Parsing;
using Syncfusion.Pdf.Security;

namespace Smart.Application.Services.Clinico
{
    /// <summary>
    /// Assina documentos PDF com certificado digital A1 (PFX/PKCS#12).
    /// A escolha do certificado tem duas camadas:
    /// 1) Filtro pelo titular: apenas certificados que pertencem ao CPF/CNPJ informado (documento) são usados
    ///    (evita que o prestador assine com o certificado de outra pessoa).
    /// 2) Escolha do usuário: quando informado, o nome restringe a seleção (substring no subject / FriendlyName).
    /// Ambiguidades são desambiguadas deterministicamente: apenas o certificado válido com maior validade é retornado.
    /// No Windows os certificados podem ser lidos do repositório do SO (MY); no Linux deve ser indicado o arquivo ou diretório .pfx/.p12.
    /// </summary>
    public sealed class AssinarDocService
    {
        /// <summary>
        /// Allowed extensions for the directory scan in CarregarDeArquivos. They are compared
        /// against the extension after ToLowerInvariant, so ".PFX" also matches.
        /// </summary>
        private static readonly string[] ExtensoesCertificado = [".pfx", ".p12"];

        private readonly ICertA1Repository _certA1Repository;
        private readonly ICertPsvRepository _certPsvRepository;
        private readonly ICertificadoDigitalRepository _certificadoDigitalRepository;
        /// <summary>
        /// Read once per instance. It decides whether LocalizarCertificados may fall back to the
        /// Windows store and whether CarregarPfx retries with a user key set.
        /// </summary>
        private readonly bool _isWindows = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);

        /// <summary>
        /// Origin labels attached to each candidate and copied into the response's Origem field, so
        /// the caller can see where the signing certificate came from.
        /// </summary>
        private const string OrigemArquivo = "Arquivo";
        private const string OrigemRepositorioWindows = "RepositorioWindows";
        private const string OrigemBancoDados = "CertificadoPrestador";

        public AssinarDocService(ICertA1Repository certA1Repository, ICertPsvRepository certPsvRepository, ICertificadoDigitalRepository certificadoDigitalRepository)
        {
            _certA1Repository = certA1Repository;
            _certPsvRepository = certPsvRepository;
            _certificadoDigitalRepository = certificadoDigitalRepository;
        }

        /// <summary>
        /// Assina o PDF (base64) com o certificado A1 e retorna o PDF assinado em base64.
        /// A escolha do certificado é determinística: apenas o certificado pertencente ao titular (valida o CPF)
        /// é considerado; quando informado, o nome ajuda a desambiguar. Ambiguidades restantes são
        /// resolvidas escolhendo o certificado válido com maior validade.
        /// </summary>
        public DTOAssinaturaA1Response Assinar(DTOAssinaturaA1Request request)
        {
            // Rejected before any lookup, because every later step dereferences the request.
            if (request == null)
            {
                throw new SmartErrorException("Informe os dados para assinatura do documento!");
            }

            // Validation runs before any certificate is loaded. The cleaned CPF/CNPJ it returns is
            // the ownership key that SelecionarCertificado checks.
            var documento = ValidarEntrada(request);
            var candidatos = LocalizarCertificados(request);
            // The user's NomeCertificado is passed here only; the database route passes null, so
            // no name filter applies there.
            var escolhido = SelecionarCertificado(candidatos, request.NomeCertificado, documento);

            return AssinarComCertificadoEscolhido(request, documento, escolhido);
        }

        /// <summary>
        /// Assina o PDF (base64) com o certificado A1 cadastrado para o prestador informado (vínculo prestador x certificadora).
        /// O certificado é carregado do banco de dados (CERT_A1), descriptografando o PFX e a senha armazenados.
        /// Diferente de <see cref="Assinar"/>, não depende do arquivo de certificado estar no servidor.
        /// </summary>
        public async Task<DTOAssinaturaA1Response> AssinarComCertificadoDoPrestadorAsync(int psvCod, DTOAssinaturaA1Request request)
        {
            if (request == null)
            {
                throw new SmartErrorException("Informe os dados para assinatura do documento!");
            }

            // The prestador must have an active certificadora definition of type A1; a missing
            // definition and a different type both give the same warning.
            var definicao = await _certPsvRepository.ObterAtivoPorPsvCodAsync(psvCod);

            if (definicao == null || definicao.CertPsvCertId != (int)TipoCertificadora.A1)
            {
                throw new SmartWarningException("Este prestador não está configurado para assinar com certificado A1.");
            }

            var certA1 = await _certA1Repository.ObterPorPsvCodAsync(psvCod);

            if (certA1 == null)
            {
                throw new SmartWarningException("Certificado A1 não configurado para este prestador. Configure em Cadastros > Vínculo Prestador x Certificadora.");
            }

            // Verifica se o CPF do prestador (cadastro) é o mesmo do certificado A1 cadastrado
            var cpfPrestador = await _certificadoDigitalRepository.BuscarPsvCpfPorCodAsync(psvCod);

            // Both sides go through LimparCPF before the comparison, so the registered CPF and the
            // stored certificate identifier must agree once cleaned. An empty CPF on the prestador
            // is rejected outright.
            if (string.IsNullOrWhiteSpace(cpfPrestador) || CpfCnpj.LimparCPF(cpfPrestador) != CpfCnpj.LimparCPF(certA1.CertA1Identificador))
            {
                throw new SmartWarningException("O CPF cadastrado para o prestador não corresponde ao do certificado A1 cadastrado. Verifique o cadastro do prestador e do certificado.");
            }

            // Fills in a missing CpfCnpj from the stored identifier, which mutates the caller's
            // request object. ValidarEntrada then accepts it, and the ownership check is made
            // against the stored certificate's own identifier.
            if (string.IsNullOrWhiteSpace(request.CpfCnpj))
            {
                request.CpfCnpj = certA1.CertA1Identificador;
            }

            var documento = ValidarEntrada(request);

            // Both the PFX bytes and its password are stored encrypted and are decrypted here just
            // before loading.
            var pfx = CertA1Crypto.DecryptBytes(certA1.CertA1Arquivo);
            var senha = CertA1Crypto.DecryptTexto(certA1.CertA1Senha);
            var certificado = CarregarPfx(pfx, senha) ?? throw new SmartErrorException("Não foi possível abrir o certificado A1 cadastrado. Verifique a senha informada e se o arquivo é um PKCS#12 válido!");

            // A one-element candidate list lets the database certificate go through the same key,
            // validity and ownership checks as certificates found on disk or in the store.
            var candidatos = new List<CertificadoCandidato> { new(certificado, OrigemBancoDados) };
            var escolhido = SelecionarCertificado(candidatos, null, documento);

            return AssinarComCertificadoEscolhido(request, documento, escolhido);
        }

        /// <summary>
        /// Valida as assinaturas digitais de um PDF. Cada campo de assinatura é verificado (integridade, revogação,
        /// validade na data da assinatura e ancoragem da cadeia na lista de certificados raiz de confiança).
        /// Prevalece o pior resultado: inválida, depois indeterminada; caso contrário o documento é válido.
        /// </summary>
        public DTOValidacaoAssinatura ValidarAssinatura(byte[] pdf, ISet<string> thumbprintsConfiaveis)
        {
            if (pdf == null || pdf.Length == 0)
            {
                throw new SmartWarningException("Documento sem conteúdo para validar a assinatura.");
            }

            PdfLoadedDocument documento;

            try
            {
                // A PDF that cannot be parsed gives an Indeterminada result rather than an
                // exception, so only empty input throws from this method.
                documento = new PdfLoadedDocument(pdf);
            }
            catch (Exception erro)
            {
                return DTOValidacaoAssinatura.Indeterminada($"Não foi possível abrir o documento PDF para validação. {erro.Message}");
            }

            try
            {
                // Only signature fields count; a document without a form or fields is treated the
                // same as one with no signatures.
                var campos = documento.Form?.Fields?.OfType<PdfLoadedSignatureField>().ToList() ?? new List<PdfLoadedSignatureField>();

                if (campos.Count == 0)
                {
                    return DTOValidacaoAssinatura.Indeterminada("Não foram encontradas assinaturas digitais no documento.");
                }

                var resultados = new List<DTOValidacaoAssinatura>();

                foreach (var campo in campos)
                {
                    // Each field is checked on its own, so an exception on one field becomes an
                    // Indeterminada entry for that field and does not stop the others.
                    try
                    {
                        var resultado = campo.ValidateSignature();
                        resultados.Add(AvaliarAssinatura(resultado, thumbprintsConfiaveis));
                    }
                    catch (Exception erro)
                    {
                        resultados.Add(DTOValidacaoAssinatura.Indeterminada($"Falha ao verificar a assinatura '{campo.Name}': {erro.Message}"));
                    }
                }

                // The worst result wins. For example, fields that evaluate to Valida,
                // Indeterminada and Invalida return the Invalida entry. If there are only Valida
                // and Indeterminada, the first Indeterminada is returned. A new Valida is built
                // only when no field failed.
                return resultados.FirstOrDefault(r => r.Status == "INVALIDA")
                    ?? resultados.FirstOrDefault(r => r.Status == "INDETERMINADA")
                    ?? DTOValidacaoAssinatura.Valida("Documento válido!");
            }
            finally
            {
                // Runs on every path after the document opened, including the early return for a
                // PDF without signature fields.
                documento.Close(true);
            }
        }

        /// <summary>
        /// The checks run from most to least severe. Modification, failed cryptography and
        /// revocation make a signature invalid. A certificate that was not valid at signing time,
        /// or a chain not anchored in the trust list, makes it indeterminate.
        /// </summary>
        private static DTOValidacaoAssinatura AvaliarAssinatura(PdfSignatureValidationResult resultado, ISet<string> confiaveis)
        {
            if (resultado.IsDocumentModified)
            {
                return DTOValidacaoAssinatura.Invalida("O documento foi alterado após a assinatura.");
            }

            if (!resultado.IsSignatureValid || resultado.SignatureStatus == SignatureStatus.Invalid)
            {
                return DTOValidacaoAssinatura.Invalida("Assinatura inválida — a verificação criptográfica falhou.");
            }

            // Revocation is judged only when the library returned a revocation result, either from
            // the CRL flag or from an OCSP status of Revoked.
            if (resultado.RevocationResult != null && (resultado.RevocationResult.IsRevokedCRL || resultado.RevocationResult.OcspRevocationStatus == RevocationStatus.Revoked))
            {
                return DTOValidacaoAssinatura.Invalida("O certificado utilizado na assinatura está revogado.");
            }

            if (!resultado.IsValidAtSignedTime)
            {
                return DTOValidacaoAssinatura.Indeterminada("O certificado não estava vigente na data da assinatura.");
            }

            var (encadeia, confiavel, raizInf) = AnalisarCadeia(resultado, confiaveis);

            // The chain check is skipped when the trust set is empty. Otherwise the signature
            // needs at least one authority certificate and at least one of them must be in the
            // set. The first unanchored authority name is added to the message when one exists.
            if (confiaveis.Count > 0 && (!encadeia || !confiavel))
            {
                return DTOValidacaoAssinatura.Indeterminada("A cadeia de certificação do documento não está ancorada na lista de certificados raiz de confiança" + (raizInf is null ? "" : $" (\"{raizInf}\")") + ".");
            }

            return DTOValidacaoAssinatura.Valida("Documento válido!");
        }

        /// <summary>
        /// Analisa a cadeia de certificação de uma assinatura PDF (autoridades no keystore):
        /// (encadeia) há algum certificado além do assinante; (confiavel) algum deles é âncora da lista de confiança;
        /// (raizInf) nome do primeiro certificado da cadeia sem âncora na lista.
        /// </summary>
        private static (bool Encadeia, bool Confiavel, string? RaizInformativa) AnalisarCadeia(PdfSignatureValidationResult resultado, ISet<string> confiaveis)
        {
            // Null entries and blank thumbprints are dropped, so an empty string never stands for
            // a signer.
            var thumbprintsAssinantes = new HashSet<string>((resultado.SignerCertificates ?? [])
                .Where(s => s?.Certificate != null)
                .Select(s => s.Certificate!.Thumbprint?.ToUpperInvariant() ?? string.Empty)
                .Where(t => t.Length > 0));

            var autoridades = (resultado.Certificates ?? new X509Certificate2Collection())
                .OfType<X509Certificate2>()
                .Where(c => !thumbprintsAssinantes.Contains(c.Thumbprint?.ToUpperInvariant() ?? string.Empty))
                .ToList();

            // No certificates besides the signer means nothing can anchor the chain.
            // AvaliarAssinatura reports this as Indeterminada when a trust set is given.
            if (autoridades.Count == 0)
            {
                return (false, false, null);
            }

            string? raizInformativa = null;
            var confiavel = false;

            foreach (var ac in autoridades)
            {
                var thumbprint = ac.Thumbprint?.ToUpperInvariant() ?? string.Empty;

                // An anchored authority marks the chain as trusted and is never used as the
                // informational name.
                if (confiaveis.Contains(thumbprint))
                {
                    confiavel = true;
                    continue;
                }

                // Only the first unanchored authority's simple name is kept; later ones leave it
                // unchanged.
                raizInformativa ??= ac.GetNameInfo(X509NameType.SimpleName, false);
            }

            return (true, confiavel, raizInformativa);
        }

        /// <summary>
        /// Valida as assinaturas de um PDF assinado na nuvem verificando apenas a integridade e autenticidade de cada assinatura.
        /// A validação completa, com âncora na lista de confiança, é feita por <see cref="ValidarAssinatura(byte[], ISet{string})"/>.
        /// </summary>
        public DTOValidacaoAssinatura ValidarAssinaturaNuvem(byte[] pdf)
        {
            if (pdf == null || pdf.Length == 0)
            {
                throw new SmartWarningException("Documento sem conteúdo para validar a assinatura.");
            }

            try
            {
                // Here `using` disposes the document, so no explicit Close is needed.
                using var documento = new PdfLoadedDocument(pdf);
                var campos = documento.Form?.Fields?.OfType<PdfLoadedSignatureField>().ToList() ?? new List<PdfLoadedSignatureField>();

                if (campos.Count == 0)
                {
                    return DTOValidacaoAssinatura.Indeterminada("Não foram encontradas assinaturas digitais no documento.");
                }

                // Stops at the first field that fails. Revocation, validity dates and chain trust
                // are not looked at here.
                foreach (var campo in campos)
                {
                    var resultado = campo.ValidateSignature();

                    if (resultado.IsDocumentModified)
                    {
                        return DTOValidacaoAssinatura.Invalida("O documento foi alterado após a assinatura.");
                    }

                    if (!resultado.IsSignatureValid)
                    {
                        return DTOValidacaoAssinatura.Invalida("Assinatura inválida — a verificação de integridade e autenticidade falhou.");
                    }
                }

                return DTOValidacaoAssinatura.Valida("Documento válido!");
            }
            catch (Exception erro)
            {
                // Any exception, including one thrown by ValidateSignature on a field, turns into
                // Indeterminada instead of propagating.
                return DTOValidacaoAssinatura.Indeterminada($"Não foi possível concluir a validação da assinatura deste documento. {erro.Message}");
            }
        }

        /// <summary>
        /// Assina o PDF com o certificado informado e monta a resposta de assinatura.
        /// Libera o certificado ao final.
        /// </summary>
        private static DTOAssinaturaA1Response AssinarComCertificadoEscolhido(DTOAssinaturaA1Request request, string documento, CertificadoCandidato escolhido)
        {
            try
            {
                // Base64 was already checked by ValidarEntrada, which is why the null-forgiving
                // operator is used.
                var pdf = Convert.FromBase64String(request.Base64!);

                // The object initializer runs completely, signing included, before the finally
                // block disposes the certificate. Every property is read while the certificate is
                // still alive.
                return new DTOAssinaturaA1Response
                {
                    Base64Assinado = AssinarPdf(pdf, escolhido.Certificado, request),
                    Titular = CertificadoIcpBrasil.ObterTitular(escolhido.Certificado),
                    CpfCnpj = CertificadoIcpBrasil.ObterCpf(escolhido.Certificado) ?? CertificadoIcpBrasil.ObterCnpj(escolhido.Certificado) ?? documento,
                    Emissor = escolhido.Certificado.Issuer,
                    NumeroSerie = escolhido.Certificado.SerialNumber,
                    Thumbprint = escolhido.Certificado.Thumbprint,
                    ValidoDe = escolhido.Certificado.NotBefore,
                    ValidoAte = escolhido.Certificado.NotAfter,
                    Origem = escolhido.Origem,
                    Visivel = request.Visivel
                };
            }
            finally
            {
                // Ownership ends here: SelecionarCertificado has already disposed every other
                // candidate, so this releases the last one whether signing worked or threw.
                escolhido.Certificado.Dispose();
            }
        }

        /// <summary>
        /// Returns the cleaned CPF/CNPJ. Throws when the base64 or the document is missing, or when
        /// the document fails validation.
        /// </summary>
        private static string ValidarEntrada(DTOAssinaturaA1Request request)
        {
            if (string.IsNullOrWhiteSpace(request.Base64) || !UtilFormatarDados.IsBase64String(request.Base64!))
            {
                throw new SmartErrorException("Informe um documento válido em base64 para assinatura!");
            }

            if (string.IsNullOrWhiteSpace(request.CpfCnpj))
            {
                throw new SmartErrorException("Informe o CPF/CNPJ do titular do certificado!");
            }

            var documento = CpfCnpj.LimparCPF(request.CpfCnpj!);

            // The cleaned length alone picks the document type: 11 characters is checked as a CPF,
            // 14 as a CNPJ. Any other length leaves the type empty and is rejected below.
            var tipoDocumento = documento.Length switch
            {
                11 => "CPF",
                14 => "CNPJ",
                _ => string.Empty
            };

            if (string.IsNullOrEmpty(tipoDocumento) || !CpfCnpj.ValidarCpfCnpj(tipoDocumento, documento))
            {
                throw new SmartErrorException("CPF/CNPJ informado é inválido!");
            }

            return documento;
        }

        /// <summary>
        /// Obtém os certificados A1 do local informado (arquivo ou diretório) ou do repositório do Windows (MY).
        /// No Linux o certificado A1 deve ser fornecido por arquivo ou diretório.
        /// </summary>
        private List<CertificadoCandidato> LocalizarCertificados(DTOAssinaturaA1Request request)
        {
            // An explicit location wins on every platform; the Windows store is searched only when
            // no location is given.
            if (!string.IsNullOrWhiteSpace(request.LocalCertificado))
            {
                return CarregarDeArquivos(request.LocalCertificado, request.Senha);
            }

            if (!_isWindows)
            {
                throw new SmartErrorException("No Linux é obrigatório informar o local (arquivo .pfx/.p12 ou diretório) do certificado A1!");
            }

            return CarregarDoRepositorioWindows();
        }

        /// <summary>
        /// The one password is tried on every file found. Files that fail to open are skipped
        /// silently, and an error is raised only if none of them open.
        /// </summary>
        private List<CertificadoCandidato> CarregarDeArquivos(string local, string? senha)
        {
            string[] arquivos;

            if (File.Exists(local))
            {
                arquivos = new[] { local };
            }
            else if (Directory.Exists(local))
            {
                // Lists only the top level of the directory; subdirectories are not searched.
                arquivos = Directory.EnumerateFiles(local)
                    .Where(a => ExtensoesCertificado.Contains(Path.GetExtension(a).ToLowerInvariant()))
                    .ToArray();
            }
            else
            {
                throw new SmartErrorException("Local do certificado não encontrado: " + local);
            }

            if (arquivos.Length == 0)
            {
                throw new SmartErrorException("Nenhum arquivo de certificado (.pfx/.p12) encontrado em: " + local);
            }

            var certificados = new List<CertificadoCandidato>();

            foreach (var arquivo in arquivos)
            {
                var certificado = CarregarPfx(arquivo, senha);

                if (certificado != null)
                {
                    certificados.Add(new CertificadoCandidato(certificado, OrigemArquivo));
                }
            }

            if (certificados.Count == 0)
            {
                throw new SmartErrorException("Não foi possível abrir o certificado A1. Verifique a senha informada e se o arquivo é um PKCS#12 válido!");
            }

            return certificados;
        }

        /// <summary>
        /// Only IOException is turned into null. Other read failures, such as
        /// UnauthorizedAccessException, propagate to the caller.
        /// </summary>
        private X509Certificate2? CarregarPfx(string arquivo, string? senha)
        {
            byte[] conteudo;

            try
            {
                conteudo = File.ReadAllBytes(arquivo);
            }
            catch (IOException)
            {
                return null;
            }

            return CarregarPfx(conteudo, senha);
        }

        /// <summary>
        /// Returns null instead of throwing on a wrong password or bad content, so callers can skip
        /// the file or report their own message.
        /// </summary>
        private X509Certificate2? CarregarPfx(byte[] conteudo, string? senha)
        {
            try
            {
                // EphemeralKeySet evita gravar chaves privadas em disco
                return new X509Certificate2(conteudo, senha, X509KeyStorageFlags.EphemeralKeySet);
            }
            catch (CryptographicException) when (_isWindows)
            {
                // Fallback Windows: nova tentativa com chave no repositório do usuário
                try
                {
                    // This fallback runs only on Windows. When it also fails, the result is null
                    // just as on other platforms.
                    return new X509Certificate2(conteudo, senha, X509KeyStorageFlags.UserKeySet | X509KeyStorageFlags.Exportable);
                }
                catch (CryptographicException)
                {
                    return null;
                }
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        /// <summary>
        /// Searches CurrentUser before LocalMachine and keeps only certificates with a private key.
        /// Certificates without one are disposed at once.
        /// </summary>
        private static List<CertificadoCandidato> CarregarDoRepositorioWindows()
        {
            var certificados = new List<CertificadoCandidato>();
            var locais = new[] { StoreLocation.CurrentUser, StoreLocation.LocalMachine };

            foreach (var local in locais)
            {
                try
                {
                    using var store = new X509Store(StoreName.My, local);
                    // OpenExistingOnly keeps a missing store from being created; the resulting
                    // exception is absorbed below.
                    store.Open(OpenFlags.OpenExistingOnly);

                    foreach (var certificado in store.Certificates)
                    {
                        if (certificado.HasPrivateKey)
                        {
                            certificados.Add(new CertificadoCandidato(certificado, OrigemRepositorioWindows));
                        }
                        else
                        {
                            certificado.Dispose();
                        }
                    }
                }
                catch (Exception)
                {
                    // Repositório inacessível para o usuário atual — segue nos demais repositórios
                }
            }

            // An error is raised only after both stores have been tried and nothing usable was
            // found.
            if (certificados.Count == 0)
            {
                throw new SmartErrorException("Nenhum certificado com chave privada encontrado no repositório de certificados do Windows!");
            }

            return certificados;
        }

        /// <summary>
        /// Filtra os certificados pelo titular do documento (CPF/CNPJ) e, opcionalmente, pelo nome indicado pelo usuário.
        /// Apenas certificados do titular são considerados. O nome serve como critério adicional de desambiguação.
        /// Ambiguidades são resolvidas deterministicamente: certificado válido com maior validade vence.
        /// </summary>
        private static CertificadoCandidato SelecionarCertificado(List<CertificadoCandidato> candidatos, string? nome, string documento)
        {
            var comChave = candidatos.Where(c => c.Certificado.HasPrivateKey).ToList();
            DescartarNaoSelecionados(candidatos, comChave);

            if (comChave.Count == 0)
            {
                throw new SmartErrorException("O certificado localizado não possui chave privada para assinatura!");
            }

            // Compared with DateTime.Now, the same local time base as NotBefore and NotAfter.
            var agora = DateTime.Now;
            var vigentes = comChave.Where(c => c.Certificado.NotBefore <= agora && agora <= c.Certificado.NotAfter).ToList();

            if (vigentes.Count == 0)
            {
                // The message names the certificate that expires last among those with a key, and
                // it is built before the disposal below releases that certificate.
                var maisRecente = comChave.OrderByDescending(c => c.Certificado.NotAfter).First();
                var mensagem = $"Certificado de {CertificadoIcpBrasil.ObterTitular(maisRecente.Certificado)} fora da validade " +
                               $"(de {maisRecente.Certificado.NotBefore:dd/MM/yyyy} até {maisRecente.Certificado.NotAfter:dd/MM/yyyy})!";
                // The vigentes list is empty here, so every keyed candidate is disposed before the
                // throw.
                DescartarNaoSelecionados(comChave, vigentes);
                throw new SmartErrorException(mensagem);
            }

            DescartarNaoSelecionados(comChave, vigentes);

            // Nome informado pelo usuário: critério adicional, nunca obrigatório
            var candidatosConsiderados = vigentes;

            if (!string.IsNullOrWhiteSpace(nome))
            {
                // Matches a case-insensitive substring of either the Subject or the FriendlyName.
                // For example, "silva" matches a subject that contains "SILVA".
                var porNome = candidatosConsiderados.Where(c => Contem(c.Certificado.Subject, nome) || Contem(c.Certificado.FriendlyName, nome)).ToList();
                DescartarNaoSelecionados(candidatosConsiderados, porNome);

                if (porNome.Count == 0)
                {
                    throw new SmartErrorException("Nenhum certificado A1 encontrado com o nome informado: " + nome);
                }

                candidatosConsiderados = porNome;
            }

            // O certificado deve pertencer ao titular informado no documento (CPF/CNPJ) — um prestador não pode
            // assinar com o certificado de outro CPF
            var pertencentes = candidatosConsiderados.Where(c => CertificadoIcpBrasil.PertenceA(c.Certificado, documento)).ToList();
            DescartarNaoSelecionados(candidatosConsiderados, pertencentes);

            if (pertencentes.Count == 0)
            {
                throw new SmartErrorException("Nenhum certificado A1 encontrado para o CPF/CNPJ informado!");
            }

            // Desambiguação determinística: o certificado válido com maior validade vence
            var escolhido = pertencentes.OrderByDescending(c => c.Certificado.NotAfter).First();
            // Disposes every owned certificate except the winner.
            DescartarNaoSelecionados(pertencentes, [escolhido]);

            return escolhido;
        }

        private static string AssinarPdf(byte[] pdf, X509Certificate2 certificado, DTOAssinaturaA1Request request)
        {
            try
            {
                using var entrada = new MemoryStream(pdf);
                using var documento = new PdfLoadedDocument(entrada);

                // Invisible signatures always go on the first page (index 0), whatever Pagina
                // says. Pagina is zero-based.
                var pagina = request.Visivel ? request.Pagina : 0;

                // The message shows the page one-based. For example, Pagina 3 on a three-page PDF
                // reports "Página inválida (4)" with 3 pages.
                if (pagina < 0 || pagina >= documento.Pages.Count)
                {
                    throw new SmartErrorException($"Página inválida ({pagina + 1}). O documento contém {documento.Pages.Count} página(s).");
                }

                var certificadoPdf = new PdfCertificate(certificado);
                // Each call gets a new field name from a 32-hex-digit Guid, so a PDF that already
                // carries signatures does not get a clashing field name.
                var assinatura = new PdfSignature(documento, documento.Pages[pagina], certificadoPdf, $"SmartA1_{Guid.NewGuid():N}", DateTime.Now);

                // Assinatura CAdES com SHA-256
                assinatura.Settings.DigestAlgorithm = DigestAlgorithm.SHA256;
                assinatura.Settings.CryptographicStandard = CryptographicStandard.CADES;

                if (!string.IsNullOrWhiteSpace(request.Motivo))
                {
                    assinatura.Reason = request.Motivo;
                }

                if (!string.IsNullOrWhiteSpace(request.Local))
                {
                    assinatura.LocationInfo = request.Local;
                }

                if (!string.IsNullOrWhiteSpace(request.Contato))
                {
                    assinatura.ContactInfo = request.Contato;
                }

                if (request.Visivel)
                {
                    // Sets the bounds and the appearance text from the request; the invisible
                    // branch leaves the bounds empty instead.
                    DesenharSelo(assinatura, certificado, request);
                }
                else
                {
                    // Sem área visual
                    assinatura.Bounds = RectangleF.Empty;
                }

                using var saida = new MemoryStream();
                // Saves into a fresh stream; the input stream only feeds PdfLoadedDocument.
                documento.Save(saida);

                return Convert.ToBase64String(saida.ToArray());
            }
            catch (SmartErrorException)
            {
                throw;
            }
            catch (Exception erro)
            {
                throw new SmartErrorException("Falha ao assinar o documento com certificado A1!", erro);
            }
        }

        /// <summary>
        /// The rectangle comes straight from the request's PosX, PosY, Largura and Altura, with no
        /// clamping. Text is drawn in 6-point Helvetica at y offsets 0, 9, 18 and 27 inside the
        /// appearance.
        /// </summary>
        private static void DesenharSelo(PdfSignature assinatura, X509Certificate2 certificado, DTOAssinaturaA1Request request)
        {
            var x = request.PosX;
            var y = request.PosY;
            var largura = request.Largura;
            var altura = request.Altura;

            // The bounds are set before drawing into assinatura.Appearance.Normal.Graphics.
            assinatura.Bounds = new RectangleF(x, y, largura, altura);

            var titular = CertificadoIcpBrasil.ObterTitular(certificado);
            var cpfCnpj = CertificadoIcpBrasil.ObterCpf(certificado) ?? CertificadoIcpBrasil.ObterCnpj(certificado) ?? string.Empty;

            var graficos = assinatura.Appearance.Normal.Graphics;
            var fonte = new PdfStandardFont(PdfFontFamily.Helvetica, 6);

            graficos.DrawString("Assinado digitalmente por:", fonte, PdfBrushes.Black, new PointF(0, 0));
            graficos.DrawString(titular, fonte, PdfBrushes.Black, new PointF(0, 9));

            // When the certificate yields neither a CPF nor a CNPJ, this line is skipped and the
            // date stays at offset 27, leaving a gap.
            if (!string.IsNullOrEmpty(cpfCnpj))
            {
                graficos.DrawString("CPF/CNPJ: " + cpfCnpj, fonte, PdfBrushes.Black, new PointF(0, 18));
            }

            graficos.DrawString($"Data: {DateTime.Now:dd/MM/yyyy HH:mm}", fonte, PdfBrushes.Black, new PointF(0, 27));
        }

        private static void DescartarNaoSelecionados(List<CertificadoCandidato> todos, List<CertificadoCandidato> selecionados)
        {
            foreach (var candidato in todos.Where(c => !selecionados.Any(s => ReferenceEquals(s, c))))
            {
                candidato.Certificado.Dispose();
            }
        }

        /// <summary>
        /// Case-insensitive substring test; a null or empty value on either side never matches.
        /// </summary>
        private static bool Contem(string? origem, string busca)
        {
            return !string.IsNullOrEmpty(origem) && !string.IsNullOrEmpty(busca) && origem.Contains(busca, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Pairs a loaded certificate with its origin label; the record owns the certificate until
        /// it is disposed by the selection or signing code.
        /// </summary>
        private sealed record CertificadoCandidato(X509Certificate2 Certificado, string Origem);
    }
}
