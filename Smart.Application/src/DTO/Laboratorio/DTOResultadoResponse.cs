/*
 * Shapes for a result payload read or written with System.Text.Json: a root holding a service
 * order and a list of requests, with each request carrying patient and doctor fields plus sample
 * and exam lists, and a separate result-item shape. Every property is bound to an explicit JSON
 * key, so renaming a C# property does not change the wire format.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Smart.Application.DTO.Laboratorio
{
    public class DTOResultadoResponse
    {
        [JsonPropertyName("ordem_de_servico")]
        public string OrdemDeServico { get; set; }

        [JsonPropertyName("cnpj_lab")]
        public string CnpjLab { get; set; }

        [JsonPropertyName("solicitacoes")]
        public List<SolicitacaoResponse> Solicitacoes { get; set; }

        [JsonPropertyName("diligenciamento")]
        public string Diligenciamento { get; set; }
    }

    public class SolicitacaoResponse
    {
        [JsonPropertyName("codigo")]
        public string Codigo { get; set; }

        [JsonPropertyName("codigo_aol")]
        public string CodigoAol { get; set; }

        [JsonPropertyName("codigo_lis")]
        public string CodigoLis { get; set; }

        /// <summary>
        /// Dates stay strings, so no parsing or format check happens during deserialization and the
        /// text is kept exactly as sent.
        /// </summary>
        [JsonPropertyName("data_solicitacao")]
        public string DataSolicitacao { get; set; }

        [JsonPropertyName("data_realizacao")]
        public string DataRealizacao { get; set; }

        [JsonPropertyName("paciente")]
        public string Paciente { get; set; }

        [JsonPropertyName("nome_paciente")]
        public string NomePaciente { get; set; }

        [JsonPropertyName("chave_paciente")]
        public string ChavePaciente { get; set; }

        /// <summary>
        /// Kept as a string, so leading zeros in the number survive a round trip.
        /// </summary>
        [JsonPropertyName("pac_numcpf")]
        public string PacNumCpf { get; set; }

        [JsonPropertyName("pac_nasc")]
        public string PacNasc { get; set; }

        [JsonPropertyName("pac_sexo")]
        public string PacSexo { get; set; }

        [JsonPropertyName("pac_matricula")]
        public string PacMatricula { get; set; }

        [JsonPropertyName("med_solic_nome")]
        public string MedSolicNome { get; set; }

        [JsonPropertyName("med_solic_crm")]
        public string MedSolicCrm { get; set; }

        /// <summary>
        /// AmostraResponse and ExameResponse are bound the same way; a missing key leaves these
        /// lists null.
        /// </summary>
        [JsonPropertyName("amostras")]
        public List<AmostraResponse> Amostras { get; set; }

        [JsonPropertyName("exames")]
        public List<ExameResponse> Exames { get; set; }
    }

    /// <summary>
    /// Result item shape in which every value, including numeric results and units, is a string, so
    /// any conversion is left to the consumer.
    /// </summary>
    public class ResultadoItemResponse
    {
        [JsonPropertyName("amostra")]
        public string Amostra { get; set; }

        [JsonPropertyName("cod_tabela")]
        public string CodTabela { get; set; }

        [JsonPropertyName("atributo")]
        public string Atributo { get; set; }

        [JsonPropertyName("status")]
        public string Status { get; set; }

        [JsonPropertyName("linharesultado")]
        public string LinhaResultado { get; set; }

        [JsonPropertyName("metodo")]
        public string Metodo { get; set; }

        [JsonPropertyName("resultado")]
        public string Resultado { get; set; }

        [JsonPropertyName("resultadotexto")]
        public string ResultadoTexto { get; set; }

        [JsonPropertyName("unidade")]
        public string Unidade { get; set; }

        [JsonPropertyName("conclusao")]
        public string Conclusao { get; set; }

        [JsonPropertyName("vlr_referencia")]
        public string VlrReferencia { get; set; }

        [JsonPropertyName("antibiotico")]
        public string Antibiotico { get; set; }

        [JsonPropertyName("imagem")]
        public string Imagem { get; set; }

        [JsonPropertyName("observacao")]
        public string Observacao { get; set; }

        /// <summary>
        /// These three keys are PascalCase, unlike the lowercase keys above; the attribute pins
        /// this exact spelling.
        /// </summary>
        [JsonPropertyName("ObsEritrograma")]
        public string ObsEritrograma { get; set; }

        [JsonPropertyName("ObsLeucograma")]
        public string ObsLeucograma { get; set; }

        [JsonPropertyName("ObsContagemPlaquetas")]
        public string ObsContagemPlaquetas { get; set; }
    }
}
