/*
 * Stores the text fields of one entry. DceQuery is kept as a plain string that the class neither
 * parses nor runs, and DceIndTeste and DceUsrLoginTeste are independent strings with nothing tying
 * one to the other.
 */
namespace Smart.Domain.Entities
{
    public class Dce
    {
        
        public int  DceId { get; set; }
        public string  DceNome { get; set; }
        public string  DceTipo { get; set; }
        public string  DceObs { get; set; }
        public string  DceQuery { get; set; }
        public string  DceFormato { get; set; }
        public string  DceFuncao { get; set; }
        public string  DceIndTeste { get; set; }
        public string  DceUsrLoginTeste { get; set; }
        public string  DceFncCod { get; set; }
        public string  DceObjeto { get; set; }
    }
}
