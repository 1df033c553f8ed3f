/*
 * Deserialization shape for a request document: a version and a service order at the top, then an
 * entity holding patients, doctors and requests, with each request holding one sample that holds
 * one exam. The patient, doctor and request lists go through SingleOrArrayConverter, and
 * JsonIgnore accessors expose the first element or wrap single objects in lists, so callers read
 * one shape. These accessors return null or an empty list rather than throwing when data is
 * absent.
 */
using Smart.Application.DTO.Convenio;
using Smart.Application.DTO.Impressao;
using Smart.LaudoGen.Contracts;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Smart.Application.DTO.Laboratorio
{
    public class DTOSolicitacoesRequest
    {
        [JsonPropertyName("versao")]
        public string Versao { get; set; }
        [JsonPropertyName("@versao")]
        public string VersaoAttr { get; set; }
        public string VersaoFinal => Versao ?? VersaoAttr;

        [JsonPropertyName("ordem_de_servico")]
        public string OrdemServico { get; set; }
        [JsonPropertyName("@ordem_de_servico")]
        public string OrdemServicoAttr { get; set; }
        /// <summary>
        /// Uses the same fallback as VersaoFinal and is null only when both keys are missing.
        /// </summary>
        public string OrdemServicoFinal => OrdemServico ?? OrdemServicoAttr;

        [JsonPropertyName("entidade")]
        public DTOEntidade Entidade { get; set; }
    }

    public class DTOEntidade
    {
        [JsonPropertyName("codigo")]
        public string Codigo { get; set; }

        [JsonPropertyName("chave")]
        public string Chave { get; set; }

        [JsonPropertyName("pacientes")]
        public DTOPacientesWrapper Pacientes { get; set; }

        [JsonPropertyName("medicos")]
        public DTOMedicosWrapper Medicos { get; set; }

        [JsonPropertyName("solicitacao")]
        [System.Text.Json.Serialization.JsonConverter(typeof(SingleOrArrayConverter<DTOSolicitacao>))]
        public List<DTOSolicitacao> Solicitacoes { get; set; }

        [JsonIgnore]
        public DTOSolicitacao Solicitacao => Solicitacoes?.FirstOrDefault();
    }

    public class DTOPacientesWrapper
    {
        [JsonPropertyName("paciente")]
        [System.Text.Json.Serialization.JsonConverter(typeof(SingleOrArrayConverter<DTOPacienteLabApoio>))]
        public List<DTOPacienteLabApoio> Lista { get; set; }

        [JsonIgnore]
        public DTOPacienteLabApoio Paciente => Lista?.FirstOrDefault();
    }

    public class DTOMedicosWrapper
    {
        [JsonPropertyName("medico")]
        [System.Text.Json.Serialization.JsonConverter(typeof(SingleOrArrayConverter<DTOMedico>))]
        public List<DTOMedico> Lista { get; set; }

        [JsonIgnore]
        public DTOMedico Medico => Lista?.FirstOrDefault();
    }

    public class DTOSolicitacao
    {
        [JsonPropertyName("codigo_lis")]
        public string CodigoLis { get; set; }

        [JsonPropertyName("codigo_paciente")]
        public string CodigoPaciente { get; set; }

        [JsonPropertyName("crm")]
        public string Crm { get; set; }

        [JsonPropertyName("crm2")]
        public string Crm2 { get; set; }

        [JsonPropertyName("crm3")]
        public string Crm3 { get; set; }

        [JsonPropertyName("unidade_solicitante")]
        public string UnidadeSolicitante { get; set; }
        [JsonPropertyName("data")]
        public string Data { get; set; }

        [JsonPropertyName("dados_adicionais")]
        public string DadosAdicionais { get; set; }
        [JsonPropertyName("observacao")]
        public string Observacao { get; set; }

        [JsonPropertyName("plano")]
        public string Plano { get; set; }

        [JsonPropertyName("local_entrega")]
        public string LocalEntrega { get; set; }

        [JsonPropertyName("convenio")]
        public DTOConvenio Convenio { get; set; }

        [JsonPropertyName("amostra")]
        public DTOAmostra Amostra { get; set; }

        [JsonIgnore]
        public List<DTOAmostra> Amostras => Amostra != null ? new List<DTOAmostra> { Amostra } : new();
    }

    public class DTOAmostra
    {
        [JsonPropertyName("material")]
        public string Material { get; set; }

        [JsonPropertyName("identificacao")]
        public string Identificacao { get; set; }

        [JsonPropertyName("exame")]
        public DTOExame ExameUnico { get; set; }

        /// <summary>
        /// Wraps the same way as Amostras: it holds at most one exam, and each call returns a fresh
        /// list.
        /// </summary>
        [JsonIgnore]
        public List<DTOExame> Exames => ExameUnico != null ? new List<DTOExame> { ExameUnico } : new();
    }
}
