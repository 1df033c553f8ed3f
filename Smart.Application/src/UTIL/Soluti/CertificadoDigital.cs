/*
 * Drives a remote signing service over SOAP for a user identified by CPF. It builds XML envelopes
 * by string concatenation, posts them to apiUrl and reads status elements from the replies. All
 * user data in the envelopes comes from the public properties, so those must be set before any
 * builder runs. Signing a PDF goes from upload to apiUrlUpload for a hash, to a batch signature
 * request, to status queries on the transaction and a download from apiDownload. HTTP errors come
 * back as "ERRO - " text, and the token and signing methods report failure as an empty string or
 * false.
 */
using System.Net.Http;
using System.Text;
using System.Xml.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Smart.Application.UTIL.Soluti
{
    public class CertificadoDigital
    {
        /// <summary>
        /// Sent both as the request TimeOut and as TokenValidity inside the fingerprint.
        /// </summary>
        public int timeToken { get; set; }
        /// <summary>
        /// Sent as OtpValue in the fingerprint of the release and batch-signing envelopes.
        /// </summary>
        public string birdid { get; set; }
        /// <summary>
        /// Goes into the ApId attribute of the status, release and batch envelopes.
        /// </summary>
        public string appId { get; set; }
        /// <summary>
        /// Goes into the User Identifier of the status, release and batch envelopes.
        /// </summary>
        public string cpf { get; set; }
        public string url { get; set; }
        /// <summary>
        /// Endpoint for every SOAP post made by ComunicarAsync.
        /// </summary>
        public string apiUrl { get; set; }
        /// <summary>
        /// Upload endpoint that AssinarDocumentoToken passes to UploadAsync.
        /// </summary>
        public string apiUrlUpload { get; set; }
        /// <summary>
        /// Base for downloads; the TransactionId is appended after a slash.
        /// </summary>
        public string apiDownload { get; set; }


        public CertificadoDigital()
        {

        }
        public CertificadoDigital(string appId, string email)
        {
            this.appId = appId;
            email = email;
        }

        /// <summary>
        /// Asks for the token status of the user. appId and cpf are concatenated without escaping,
        /// so they must not contain quotes or angle brackets.
        /// </summary>
        public string gerarXmlComunicacao()
        {
            var dados =

            "" +
                "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:ap=\"http://esec.com.br/mss/ap\">" +
            "   <soapenv:Header/>" +
            "   <soapenv:Body>" +
            "      <ap:ExecuteTokenCmd>" +
            "         <TokenCmdReq ApId=\"" + appId + "\">" +
            "            <User Identifier=\"" + cpf + "\"/>" +
            "            <Command>OperationType=TOKEN_STATUS</Command>" +
            "         </TokenCmdReq>" +
            "      </ap:ExecuteTokenCmd>" +
            "   </soapenv:Body>" +
            "</soapenv:Envelope>";

            return dados;
        }

        /// <summary>
        /// Asynchronous simple-signature request that releases the token: a fixed text is signed
        /// under the HSM certificate filter, with validity and one-time password carried in the
        /// fingerprint.
        /// </summary>
        public string gerarXmlAutenticar()
        {
            var dados =

             "" +
             "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:ap=\"http://esec.com.br/mss/ap\">" +
             "<soapenv:Header/>" +
             "<soapenv:Body>" +
             "<ap:SimpleSignature>" +
             $"<SimpleSignatureReqType SignaturePolicy = \"AD_RB\" SignatureStandard = \"cades\" TimeOut = \"{timeToken}\" MessagingMode = \"asynchClientServer\" ApId = \"{appId}\" >" +
             "<User Identifier = \"" + cpf + "\" />" +            // CPF do usuário
             "<DataToBeSigned>Liberar Token</DataToBeSigned>" +
             $"<Fingerprint>UseToken=true;TokenValidity={timeToken};OtpValue={birdid}</Fingerprint>" +  // OTP para liberação do token
             "<CertificateFilters>" +
             "<HsmCertificate value=\"true\"/>" +
             "</CertificateFilters>" +
             "</SimpleSignatureReqType>" +
             "</ap:SimpleSignature>" +
             "</soapenv:Body>" +
             "</soapenv:Envelope>";

            return dados;
        }

        /// <summary>
        /// Batch request to sign one PDF in adobepdf format; only the document name and the hash
        /// from the upload are sent, not the file.
        /// </summary>
        public string criarDocumentoToken(string nome, string hash)
        {
            var dados =

             "" +
             "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:ap=\"http://esec.com.br/mss/ap\">" +
             "<soapenv:Header/>" +
             "<soapenv:Body>" +
             "<ap:BatchSignature>" +
             "<BatchSignatureReqType MessagingMode=\"asynchClientServer\" SignatureStandard=\"adobepdf\" SignaturePolicy=\"AD_RB\" ApId=\"" + appId + "\">" +
             "<User Identifier=\"" + cpf + "\"/>" +            // CPF do usuário
             "<DataToBeDisplayed> Assinatura Velvibex </DataToBeDisplayed>" +
             $"<Fingerprint>UseToken=true;TokenValidity={timeToken};OtpValue={birdid}</Fingerprint>" +  // OTP para verificar o token
             "<CertificateFilters>" +
             "<HsmCertificate value=\"true\"/>" +
             "</CertificateFilters>" +
             $"<DocumentsToBeSigned ContentType=\"application/pdf\" DocumentName=\"{nome}\" Hash=\"{hash}\"/>" +
             "</BatchSignatureReqType>" +
             "</ap:BatchSignature>" +
             "</soapenv:Body>" +
             "</soapenv:Envelope>";


            return dados;
        }

        /// <summary>
        /// Status query that sends only the transaction id; a null id gives an empty TransactionId
        /// attribute.
        /// </summary>
        public string validarTransactionId(string transaction)
        {
            var dados =

             "" +
             "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:ap=\"http://esec.com.br/mss/ap\">" +
             "<soapenv:Header/>" +
             "<soapenv:Body>" +
             "<ap:SignatureStatusQuery>" +
             "<SignatureStatusReq TransactionId=\"" + transaction + "\"/>" +
             "</ap:SignatureStatusQuery>" +
             "</soapenv:Body>" +
             "</soapenv:Envelope>";

            return dados;
        }

        /// <summary>
        /// Accepts the token only when the first Value contains "status=valid" in any letter case.
        /// An "ERRO - " reply is not XML, so parsing fails and false is returned; network
        /// exceptions from the post still propagate.
        /// </summary>
        public async Task<bool> ValidarTokenAsync(string dados)
        {

            var respostaXML = await ComunicarAsync(dados);
            XDocument xml;
            try { xml = XDocument.Parse(respostaXML); } catch (System.Xml.XmlException) { return false; }
            var statusCode = xml.Descendants("Status").FirstOrDefault()?.Value;

            var value = xml.Descendants("Value").FirstOrDefault()?.Value;

            // A response with no Value element gives null here and is treated as not valid.
            if (value != null && value.ToLower().Contains("status=valid"))
            {
                return true;
            }
            else { return false; }
        }

        public async Task<string> AutorizarTokenAsync(string dados, int contador)
        {
            try
            {

                var respostaXML = await ComunicarAsync(dados);
                var xml = XDocument.Parse(respostaXML);
                var statusCode = xml.Descendants("StatusCode").FirstOrDefault()?.Value;
                var statusMessage = xml.Descendants("StatusMessage").FirstOrDefault()?.Value;
                var statusDetail = xml.Descendants("StatusDetail").FirstOrDefault()?.Value;


                // While in progress, the same release envelope is posted again after a one-second
                // blocking sleep. Starting from 0, calls with counters 0 to 4 make at most 5 posts
                // before "" is returned.
                if (statusMessage == "TRANSACTION_IN_PROGRESS")
                {
                    contador++;
                    if (contador < 5)
                    {
                        System.Threading.Thread.Sleep(1000);
                        return await AutorizarTokenAsync(dados, contador);
                    }

                    return "";
                }
                else if (statusCode == "100")
                {
                    return "OK";
                }
                else { return ""; }
            }
            catch (Exception ex)
            {
                // Any exception, including the parse failure of an "ERRO - " reply, becomes "".
                return "";
            }
        }

        /// <summary>
        /// Returns "OK" once every file is signed and downloaded, or "" if upload, signing or
        /// download fails; the signed file path from DocumentoToken is not returned.
        /// </summary>
        public async Task<string> AssinarDocumentoToken(string pdfPath)
        {

            try
            {
                // The list holds only pdfPath, so the loop runs once.
                var listArquivos = new List<string>();

                listArquivos.Add(pdfPath);

                foreach (var item in listArquivos)
                {
                    var hash = await UploadAsync(apiUrlUpload, item);
                    // A failed upload stops before any batch request is built.
                    if (hash.StartsWith("ERRO - ")) { return ""; }

                    // Only the file name, not its folder, goes into DocumentName.
                    var nomeDocumento = Path.GetFileName(item);

                    if (await DocumentoToken(apiUrl, nomeDocumento, hash) == "") { return ""; }
                }

                return "OK";
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// Submits the batch signature, queries the transaction status until it is no longer in
        /// progress (5 queries at most), then, once signed (status code 100), downloads the result
        /// by TransactionId into a new GUID-named file.
        /// </summary>
        public async Task<string> DocumentoToken(string url, string documento, string hash)
        {
            var dados = criarDocumentoToken(documento, hash);

            var respostaXML = await ComunicarAsync(dados);
            // An "ERRO - " reply makes this parse throw; AssinarDocumentoToken catches it and
            // returns "".
            var xml = XDocument.Parse(respostaXML);
            var statusCode = xml.Descendants("StatusCode").FirstOrDefault()?.Value;
            var statusMessage = xml.Descendants("StatusMessage").FirstOrDefault()?.Value;
            var statusDetail = xml.Descendants("StatusDetail").FirstOrDefault()?.Value;

            // Matched by local name, so the element is found whatever namespace the reply gives
            // it; if it is absent, transacao is null.
            var transacao = xml.Descendants()
                         .FirstOrDefault(e => e.Name.LocalName == "BatchSignatureRespType")
                         ?.Attribute("TransactionId")?.Value;

            var dadosTransacao = validarTransactionId(transacao);

            var respostaXML1 = await ComunicarAsync(dadosTransacao);
            var xml1 = XDocument.Parse(respostaXML1);
            // While the transaction is still in progress the status is queried again about once a
            // second, up to 5 queries in all, as in AutorizarTokenAsync.
            for (int tentativa = 1; tentativa < 5 && xml1.Descendants("StatusMessage").FirstOrDefault()?.Value == "TRANSACTION_IN_PROGRESS"; tentativa++)
            {
                await Task.Delay(1000);
                xml1 = XDocument.Parse(await ComunicarAsync(dadosTransacao));
            }
            var xml1statusCode = xml1.Descendants("StatusCode").FirstOrDefault()?.Value;
            var xml1statusMessage = xml1.Descendants("StatusMessage").FirstOrDefault()?.Value;
            var xml1statusDetail = xml1.Descendants("StatusDetail").FirstOrDefault()?.Value;
            var xml1mobileStatus = xml1.Descendants("MobileStatus").FirstOrDefault()?.Value;

            var TransactionId = xml1.Descendants()
                    .FirstOrDefault(e => e.Name.LocalName == "DocumentSignatureStatus")
                    ?.Attribute("TransactionId")?.Value;

            var xml1DocumentName = xml1.Descendants("DocumentName").FirstOrDefault()?.Value;

            //PENDENTE
            var xml1statusCodeP = xml1.Descendants("StatusCode").Skip(1).FirstOrDefault()?.Value;
            var xml1statusMessageP = xml1.Descendants("StatusMessage").Skip(1).FirstOrDefault()?.Value;
            var xml1statusDetailP = xml1.Descendants("StatusDetail").Skip(1).FirstOrDefault()?.Value;

            var xml1Signature = xml1.Descendants("Signature").FirstOrDefault()?.Value;

            // Any code other than 100, including a transaction still in progress after the last
            // query, ends without a download.
            if (xml1statusCode != "100") return "";
            var urlDownload = apiDownload + "/" + TransactionId;

            // Each call writes a new GUID-named file, which is not deleted here. The folder must
            // already exist, otherwise the write fails inside DownloadFileAsync and "" is
            // returned.
            string tempFileP = $@"C:\smart\TEMP\{Guid.NewGuid()}.pdf";

            // The path is returned only once the file is written, otherwise "", because
            // DownloadFileAsync logs errors instead of throwing.
            await DownloadFileAsync(urlDownload, tempFileP);


            return File.Exists(tempFileP) ? tempFileP : "";
        }

        /// <summary>
        /// Fetches the URL and writes the whole body to filePath, replacing any existing file. A
        /// non-success status, a network error or a file error is only written to the console.
        /// </summary>
        public async Task DownloadFileAsync(string url, string filePath)
        {
            using (HttpClient client = new HttpClient())
            {
                try
                {
                    // Faz a requisição para a URL da API
                    using (HttpResponseMessage response = await client.GetAsync(url))
                    {
                        // Verifica se a resposta foi bem-sucedida
                        response.EnsureSuccessStatusCode();

                        // Lê o conteúdo da resposta como array de bytes
                        byte[] fileBytes = await response.Content.ReadAsByteArrayAsync();

                        // Salva os bytes no arquivo
                        await File.WriteAllBytesAsync(filePath, fileBytes);

                        Console.WriteLine("Download concluído! Arquivo salvo em: " + filePath);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Erro ao baixar o arquivo: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Posts the envelope as UTF-8 text/xml with a new HttpClient per call. A non-success
        /// status returns text such as "ERRO - InternalServerError", which is not XML, so callers
        /// that parse it throw. Network exceptions propagate.
        /// </summary>
        public async Task<string> ComunicarAsync(string dados)
        {

            using (HttpClient client = new HttpClient())
            {
                var content = new StringContent(dados, Encoding.UTF8, "text/xml");
                var response = await client.PostAsync(apiUrl, content);

                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadAsStringAsync();
                }
                else
                {
                    Console.WriteLine("Erro na autenticação: " + response.StatusCode);
                    return "ERRO - " + response.StatusCode.ToString();
                }
            }
        }
        /// <summary>
        /// On failure the "ERRO - " text is returned in place of a hash.
        /// </summary>
        public async Task<string> UploadAsync(string url, string pdfPath)
        {

            // Reads the whole file into memory, so a missing file throws here. The raw bytes are
            // posted as application/octet-stream, and the response body text is used as the
            // document hash.
            using (HttpClient client = new HttpClient())
            {
                var inputFileBytes = await File.ReadAllBytesAsync(pdfPath);

                var content = new ByteArrayContent(inputFileBytes);
                content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");

                var response = await client.PostAsync(url, content);

                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadAsStringAsync();
                }
                else
                {
                    Console.WriteLine("Erro ao enviar PDF: " + response.StatusCode);
                    return "ERRO - " + response.StatusCode.ToString();
                }


            }
        }

        public async Task<string> GravarCdg()
        {

            return "";

        }



    }
}
