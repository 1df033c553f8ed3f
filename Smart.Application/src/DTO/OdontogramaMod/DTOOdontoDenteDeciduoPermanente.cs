/*
 * Pairs denteDeciduoCod with dentePermanenteCod under one odontoCod, and gives each its own active
 * flag.
 */
namespace Smart.Application.DTO.OdontogramaMod
{
    public class DTOOdontoDenteDeciduoPermanente
    {
        public int odontoCod { get; set; }
        public int denteDeciduoCod { get; set; }
        public bool deciduoAtivo { get; set; }
        public int dentePermanenteCod { get; set; }
        public bool permanenteAtivo { get; set; }
    }
}
