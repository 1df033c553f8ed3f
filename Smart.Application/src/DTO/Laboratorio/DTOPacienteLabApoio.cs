/*
 * Each snake_case key, such as codigo_lis, data_nasc or nome_mae, is bound to its property through
 * JsonPropertyName. Every field is a string, so nothing is type-checked or converted on
 * deserialization, and a key missing from the JSON leaves its property null.
 */
using System.Text.Json.Serialization;

namespace Smart.Application.DTO.Laboratorio
{
    /// <summary>
    /// Paciente enviado pelo laboratório de apoio na requisição.
    /// </summary>
    public class DTOPacienteLabApoio
    {
        [JsonPropertyName("codigo_lis")]
        public string CodigoLis { get; set; }

        [JsonPropertyName("nome")]
        public string Nome { get; set; }

        [JsonPropertyName("sexo")]
        public string Sexo { get; set; }

        /// <summary>
        /// The birth date stays as text in whatever format the sender uses; turning it into a date
        /// is left to the code that reads it.
        /// </summary>
        [JsonPropertyName("data_nasc")]
        public string DataNasc { get; set; }

        /// <summary>
        /// A CPF kept as text keeps its leading zeros, which a numeric type would drop.
        /// </summary>
        [JsonPropertyName("cpf")]
        public string Cpf { get; set; }

        [JsonPropertyName("telefone")]
        public string Telefone { get; set; }

        [JsonPropertyName("celular")]
        public string Celular { get; set; }

        [JsonPropertyName("email")]
        public string Email { get; set; }

        [JsonPropertyName("endereco")]
        public string Endereco { get; set; }

        [JsonPropertyName("matricula")]
        public string Matricula { get; set; }

        [JsonPropertyName("nome_mae")]
        public string NomeMae { get; set; }

        [JsonPropertyName("cidade")]
        public string Cidade { get; set; }

        [JsonPropertyName("estado")]
        public string Estado { get; set; }

        [JsonPropertyName("cep")]
        public string Cep { get; set; }
    }
}
