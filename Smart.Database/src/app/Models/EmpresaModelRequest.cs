/*
 * Request carrying a company and an environment as plain strings.
 */
namespace app.Models
{
    public class EmpresaModelRequest
    {
        public string Empresa { get; set; }
        public string Ambiente { get; set; }
    }
}
