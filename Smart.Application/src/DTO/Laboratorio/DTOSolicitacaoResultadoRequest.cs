/*
 * Request body with two string keys, codigo_lis and codigo_entidade, bound by explicit JSON names
 * and carrying no logic.
 */
using Smart.Application.DTO.Impressao;
using Smart.LaudoGen.Contracts;
using System.Text.Json.Serialization;

namespace Smart.Application.DTO.Laboratorio
{
    public class DTOSolicitacaoResultadoRequest
    {
        [JsonPropertyName("codigo_lis")]
        public string CodigoLis { get; set; }

        [JsonPropertyName("codigo_entidade")]
        public string CodigoEntidade { get; set; }
    }
}
