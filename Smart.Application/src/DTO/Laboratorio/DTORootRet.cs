/*
 * Nested shapes for a response root: the answers hold requests, and each request holds a lab code,
 * a patient code and an exam list.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Smart.Application.DTO.Laboratorio
{
    // Raiz do protocolo - mantém as respostas estruturadas
    public class DTORootRet
    {
        [JsonPropertyName("respostas")]
        public DTORespostasRet Respostas { get; set; }
    }

    public class DTORespostasRet
    {
        [JsonPropertyName("solicitacao")]
        public List<DTOSolicitacaoRet> Solicitacao { get; set; } = new List<DTOSolicitacaoRet>();
    }

    public class DTOSolicitacaoRet
    {
        [JsonPropertyName("codigo_lis")]
        public string CodigoLis { get; set; }

        [JsonPropertyName("codigo_paciente")]
        public string CodigoPaciente { get; set; }

        [JsonPropertyName("exame")]
        public List<DTOExameRet> Exame { get; set; } = new List<DTOExameRet>();
    }
}
