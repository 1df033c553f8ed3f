/*
 * Response data with an identifier, the company, its name and its environment, all stored as
 * strings.
 */
namespace app.Models
{
    public class EmpresaModelResponse
    {
        public string VelvibexId { get; set; }
        public string Empresa { get; set; }
        public string EmpresaNome { get; set; }    
        public string Ambiente { get; set; }  

      
    }
}
