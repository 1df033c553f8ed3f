/*
 * Builds SOAP envelopes for a remote signing service and posts them to apiUrl, filling them from
 * appId, cpf, timeToken and birdid. Token status is checked with gerarXmlComunicacao and
 * ValidarTokenAsync. The token is authorised with gerarXmlAutenticar and AutorizarTokenAsync,
 * which re-sends while the transaction is in progress. A PDF is signed by AssinarDocumentoToken:
 * it uploads the file to apiUrlUpload, requests a batch signature with the returned text as hash,
 * polls the transaction status and downloads the signed file from apiDownload into a temporary
 * folder. Most failures surface as an empty string or text beginning with "ERRO - ", not as
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;


namespace Smart.Business.UTIL.Soluti
{
    public class CertificadoDigital
    {
        /// <summary>
        /// Sent both as the signature TimeOut and as TokenValidity inside the Fingerprint.
        /// </summary>
        public int timeToken { get; set; }

        /// <summary>
        /// One-time value placed as OtpValue in the Fingerprint of the authorisation and batch
        /// signature requests.
        /// </summary>
        public string birdid { get; set; }
         
        public string appId { get; set; }

        /// <summary>
        /// Written as the User Identifier in every request built here except the status query.
        /// </summary>
        public string cpf { get; set; }

        public string url { get; set; }

        /// <summary>
        /// Target of every SOAP post made through ComunicarAsync.
        /// </summary>
        public string apiUrl { get; set; }
        /// <summary>
        /// Upload endpoint whose response body becomes the document hash.
        /// </summary>
        public string apiUrlUpload { get; set; }

        /// <summary>
        /// Base address; the signed file is fetched from this plus "/" and the transaction id.
        /// </summary>
        public string apiDownload { get; set; }


        public CertificadoDigital() { }
        /// <summary>
        /// Sets only appId; cpf, timeToken, birdid and the endpoints must be assigned before any
        /// request is built.
        /// </summary>
        public CertificadoDigital(string appId, string email)
        {
            this.appId = appId;
        }

        /// <summary>
        /// Asks for the token status of the user. Values are concatenated without XML escaping, so
        /// appId and cpf must not contain quotes or angle brackets.
        /// </summary>
        public string gerarXmlComunicacao()
        {

            string xml = "";


            xml = xml + "" +
                "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:ap=\"http://esec.com.br/mss/ap\">" +
                "   <soapenv:Header/>" +
                "   <soapenv:Body>" +
                "      <ap:ExecuteTokenCmd>" +
                "         <TokenCmdReq ApId=\""+ appId + "\">" +
                "            <User Identifier=\"" + cpf + "\"/>" +
                "            <Command>OperationType=TOKEN_STATUS</Command>" +
                "         </TokenCmdReq>" +
                "      </ap:ExecuteTokenCmd>" +
                "   </soapenv:Body>" +
                "</soapenv:Envelope>";



            return xml;
        }

        /// <summary>
        /// Requests a CAdES simple signature of fixed text in asynchronous client-server mode. This
        /// is the call that releases the token for the validity period in timeToken.
        /// </summary>
        public string gerarXmlAutenticar()
        {

            string xml = "";


            xml = xml + "" + 
            "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:ap=\"http://esec.com.br/mss/ap\">" + 
               "<soapenv:Header/>" +
               "<soapenv:Body>" +
              "<ap:SimpleSignature>" +
                    $"<SimpleSignatureReqType SignaturePolicy = \"AD_RB\" SignatureStandard = \"cades\" TimeOut = \"{timeToken}\" MessagingMode = \"asynchClientServer\" ApId = \"{appId}\" >" +
                        "<User Identifier = \"" + cpf+"\" />" +
                        "<DataToBeSigned>Liberar Token</DataToBeSigned>" +
                        $"<Fingerprint>UseToken=true;TokenValidity={timeToken};OtpValue={birdid}</Fingerprint>" +
                        "<CertificateFilters>" +
                            "<HsmCertificate value=\"true\"/>" +
                        "</CertificateFilters>" +
                    "</SimpleSignatureReqType>" +
                  "</ap:SimpleSignature>" +
               "</soapenv:Body>" +
            "</soapenv:Envelope>";



            return xml;
        }

        /// <summary>
        /// Requests a batch PDF signature. nome is the displayed DocumentName and hash is whatever
        /// UploadAsync returned for that file.
        /// </summary>
        public string criarDocumentoToken(string nome, string hash)
        {

            string xml = "";


            xml = xml + "" +
            "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:ap=\"http://esec.com.br/mss/ap\">" +
              "<soapenv:Header/>" +
               "<soapenv:Body>" +
                 "<ap:BatchSignature>" +
                "<BatchSignatureReqType MessagingMode=\"asynchClientServer\" SignatureStandard=\"adobepdf\" SignaturePolicy=\"AD_RB\" ApId=\""+appId+"\">" +
                    "<User Identifier=\"" + cpf+"\"/>" +
                    "<DataToBeDisplayed> Assinatura Velvibex </DataToBeDisplayed>" +
                           $"<Fingerprint>UseToken=true;TokenValidity={timeToken};OtpValue={birdid}</Fingerprint>" +
                    "<CertificateFilters>" +
                        "<HsmCertificate value=\"true\"/>" +
                    "</CertificateFilters>" +
                    $"<DocumentsToBeSigned ContentType=\"application/pdf\" DocumentName=\"{nome}\" Hash=\"{hash}\"/>" +
                "</BatchSignatureReqType>" +
                "</ap:BatchSignature>" +
                  "</soapenv:Body>" +
                "</soapenv:Envelope>";



            return xml;
        }

        /// <summary>
        /// Status query for a transaction id; a null id produces an empty TransactionId attribute.
        /// </summary>
        public string validarTransactionId(string transaction)
        {

            string xml = "";

            xml = xml + "" +
             "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:ap=\"http://esec.com.br/mss/ap\">" +
              "<soapenv:Header/>" +
               "<soapenv:Body>" +
               "<ap:SignatureStatusQuery>" +
                "<SignatureStatusReq TransactionId=\""+transaction+"\"/>" +
               "</ap:SignatureStatusQuery>" +
                  "</soapenv:Body>" +
             "</soapenv:Envelope>";



            return xml;
        }

        /// <summary>
        /// Only the first unqualified Value element is read; a response without one, or one that
        /// is not XML, counts as not valid.
        /// </summary>
        public async Task<bool> ValidarTokenAsync(string dados)
        {
            // An error from ComunicarAsync comes back as "ERRO - ..." text, which is not XML.
            string res = await ComunicarAsync(dados);

            XDocument doc;
            // Parse failures, including that error text, count as an invalid token instead of
            // throwing.
            try { doc = XDocument.Parse(res); } catch (System.Xml.XmlException) { return false; }

            string statusCode = doc.Descendants("Status").FirstOrDefault()?.Value;
            string statusMessage = doc.Descendants("Value").FirstOrDefault()?.Value;
            // The test is case-insensitive, and "status=invalid" does not contain "status=valid",
            // so it reads false.
            bool validate = statusMessage != null && statusMessage.ToLower().Contains("status=valid") ? true : false;

            return validate;
        }

        /// <summary>
        /// Each retry resends the whole authorisation request. Called with 0, it makes at most 5
        /// requests with 4 one-second waits, and then returns "".
        /// </summary>
        public async Task<string> AutorizarTokenAsync(string dados, int contador)
        {
            try { 
            string result = "";
            string res = await ComunicarAsync(dados);

            // Error text from ComunicarAsync fails to parse here and ends in the catch, which
            // returns "".
            XDocument doc = XDocument.Parse(res);

            string statusCode = doc.Descendants("StatusCode").FirstOrDefault()?.Value;
            string statusMessage = doc.Descendants("StatusMessage").FirstOrDefault()?.Value;
            string statusDetail= doc.Descendants("StatusDetail").FirstOrDefault()?.Value;

                if(statusMessage == "TRANSACTION_IN_PROGRESS")
                {
                    contador++;

                    // The counter is raised before this test, so the fifth in-progress reply stops
                    // the retries.
                    if(contador < 5)
                    {
                        // Thread.Sleep blocks the calling thread for each wait, unlike the
                        // Task.Delay in DocumentoToken.
                        System.Threading.Thread.Sleep(1000);

                        return await AutorizarTokenAsync(dados, contador);
                    }
                    return "";
                }

                else if (statusCode == "100")
                {
                    return "OK";
                }
                else
                {
                    return "";
                }
                }
            catch (Exception)
            {
                // Any failure, whether network, parse or retry, gives "", just as a non-100 status
                // does.
                return "";
            }
        }

        /// <summary>
        /// Returns "OK" once the signed file is on disk, or "" if upload, signing or download
        /// fails; the path from DocumentoToken is otherwise discarded.
        /// </summary>
        public async Task<string> AssinarDocumentoToken(string pdfPath)
        {
            try { 
            var jsonContent = new List<string>();
            jsonContent.Add(pdfPath);
                string pathFinal = "";
                foreach (var item in jsonContent)
                {
                    var caminho = await UploadAsync(apiUrlUpload, item);
                    // Relies on UploadAsync prefixing failures with "ERRO - "; any other body is
                    // taken as the document hash.
                    if (caminho.StartsWith("ERRO - ")) { return ""; }
                    // Only the file name, not the full path, is sent as DocumentName.
                    var p = System.IO.Path.GetFileName(item);
                    // Any non-empty path means the signed copy was written to disk.
                    pathFinal = await DocumentoToken(apiUrl, p, caminho);
                    if (pathFinal == "") return "";
                }
                
                return "OK";
            }
            catch (Exception)
            {
                return "";
            }
        }

        public async Task<string> DocumentoToken(string url, string documento, string hash)
        {
            // The url parameter is not used for sending; the request goes to apiUrl inside
            // ComunicarAsync.
            string dados = criarDocumentoToken(documento, hash);
            string res = await ComunicarAsync(dados);
            
            XDocument doc = XDocument.Parse(res);

            string statusCode = doc.Descendants("StatusCode").FirstOrDefault()?.Value;
            string statusMessage = doc.Descendants("StatusMessage").FirstOrDefault()?.Value;
            string statusDetail = doc.Descendants("StatusDetail").FirstOrDefault()?.Value;
            // Matched by local name, so the element is found whatever namespace prefix the
            // response uses.
            var transactionId = doc.Descendants()
                .FirstOrDefault(e => e.Name.LocalName == "BatchSignatureRespType")
                ?.Attribute("TransactionId")?.Value;


            // While the transaction is still in progress the status is queried again about once a
            // second, up to 5 queries in all, as in AutorizarTokenAsync.
            string dadosValidar = validarTransactionId(transactionId);
            res = await ComunicarAsync(dadosValidar);
            
            doc = XDocument.Parse(res);
            // The loop reads only the first StatusMessage, and leaves with the last reply still
            // parsed in doc.
            for (int tentativa = 1; tentativa < 5 && doc.Descendants("StatusMessage").FirstOrDefault()?.Value == "TRANSACTION_IN_PROGRESS"; tentativa++)
            {
                await Task.Delay(1000);
                res = await ComunicarAsync(dadosValidar);
                doc = XDocument.Parse(res);
            }

            statusCode = doc.Descendants("StatusCode").FirstOrDefault()?.Value;
            statusMessage = doc.Descendants("StatusMessage").FirstOrDefault()?.Value;
            statusDetail = doc.Descendants("StatusDetail").FirstOrDefault()?.Value;
            string mobileStatus = doc.Descendants("MobileStatus").FirstOrDefault()?.Value;

            // The transaction id used for the download comes from the status reply, not from the
            // initial batch response.
            var id= doc.Descendants()
                    .FirstOrDefault(e => e.Name.LocalName == "DocumentSignatureStatus")
                    ?.Attribute("TransactionId")?.Value;

            string documentName = doc.Descendants("DocumentName").FirstOrDefault()?.Value;
            // Skip(1) reads the second occurrence of each element.
            string secondStatusCode = doc.Descendants("StatusCode").Skip(1).FirstOrDefault()?.Value;
            string secondStatusMessage = doc.Descendants("StatusMessage").Skip(1).FirstOrDefault()?.Value;
            string secondStatusDetail = doc.Descendants("StatusDetail").Skip(1).FirstOrDefault()?.Value;
            string signature = doc.Descendants("Signature").FirstOrDefault()?.Value;

            // Download happens only when a DocumentSignatureStatus id is present and the first
            // StatusCode is "100".
            if (id == null || statusCode != "100") return "";
            string caminho = apiDownload + "/"+id;
            // The file name is a new GUID in a fixed folder; if that folder is missing, the write
            // fails inside DownloadFileAsync and is only logged.
            string nome = $@"C:\smart\TEMP\{Guid.NewGuid()}.pdf";

            // Awaited: the path is returned only once the file is written, otherwise "".
            await DownloadFileAsync(caminho, nome);

            return System.IO.File.Exists(nome) ? nome : "";
        }



        /// <summary>
        /// Never throws to the caller. A non-success status throws from EnsureSuccessStatusCode
        /// and, like write errors, is caught and printed, so callers must check that the file
        /// exists.
        /// </summary>
        public async Task DownloadFileAsync(string url, string filePath)
        {
            using (HttpClient client = new HttpClient())
            {
                try
                {
                    using (var response = await client.GetAsync(url))
                    {
                        // Turns an HTTP error status into an exception so the body is not saved as
                        // the file.
                        response.EnsureSuccessStatusCode();

                        byte[] fileBytes = await response.Content.ReadAsByteArrayAsync();
                        await System.IO.File.WriteAllBytesAsync(filePath, fileBytes);
                        Console.WriteLine($"Download concluído! Arquivo salvo em: {filePath}");

                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Erro ao baixar o arquivo: {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Posts the XML as UTF-8 text/xml. A non-success reply returns "ERRO - " plus the status
        /// name, such as "ERRO - BadRequest". Network exceptions are not caught here and reach the
        /// caller.
        /// </summary>
        public async Task<string> ComunicarAsync(string dados)
        {
            using (HttpClient client = new HttpClient())
            {
               
       
                // Corpo da requisição
                var jsonContent = new StringContent(dados, Encoding.UTF8, "text/xml");

                // Enviar requisição POST
                HttpResponseMessage response = await client.PostAsync(apiUrl, jsonContent);

                // Verificar resposta
                if (response.IsSuccessStatusCode)
                {
                    string responseBody = await response.Content.ReadAsStringAsync();
                    return responseBody;
                }
                else
                {
                    Console.WriteLine("Erro na autenticação: " + response.StatusCode);
                    return "ERRO - "+ response.StatusCode;
                }
            }
        }

        /// <summary>
        /// Reads the whole file into memory and posts it as raw octet-stream. A missing file throws
        /// from ReadAllBytesAsync.
        /// </summary>
        public async Task<string> UploadAsync(string url, string pdfPath)
        {
            using (HttpClient client = new HttpClient())
            {
                // Carregar o arquivo PDF
                byte[] pdfBytes = await System.IO.File.ReadAllBytesAsync(pdfPath);

                // Criar conteúdo do request
                var content = new ByteArrayContent(pdfBytes);
                content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream"); // Definir tipo correto

                // Enviar requisição POST
                HttpResponseMessage response = await client.PostAsync(url, content);

                // Verificar resposta
                if (response.IsSuccessStatusCode)
                {
                    // The success body is returned verbatim and used later as the Hash attribute.
                    string responseBody = await response.Content.ReadAsStringAsync();
                    return responseBody;
                }
                else
                {
                    Console.WriteLine("Erro ao enviar PDF: " + response.StatusCode);
                    return "ERRO - "+ response.StatusCode;
                }
            }
        }

        public async Task<string> GravarCdg()
        {
            
            
            return "";
        }
    }
}
