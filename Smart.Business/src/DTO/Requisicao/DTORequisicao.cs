/*
 * Describes an outgoing HTTP request as data: url, method name, header key/value pairs and a
 * string body.
 */
using Smart.Business.DTO.Mnemonico;
using System.ComponentModel.DataAnnotations;

namespace Smart.Business.DTO.Requisicao
{
    public class DTOHeader
    {
        public string? key { get; set; }
        public string? value { get; set; }
    }

    public class DTORequisicao
    {

        public string? url { get; set; }
        public string? metodo { get; set; }
        /// <summary>
        /// Headers are a list rather than a dictionary, so repeated keys are allowed.
        /// </summary>
        public List<DTOHeader>? headers { get; set; }
        public string? body { get; set; }
    }
}
