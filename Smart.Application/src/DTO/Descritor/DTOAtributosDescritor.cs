/*
 * Holds one descriptor attribute under snake_case names, and valor is a string whatever atr_tipo
 * says, so any typed value arrives as text.
 */
namespace Smart.Application.DTO.Descritor
{
    public class DTOAtributosDescritor
    {
        public int dsc_cod { get; set; }
        public int atr_num { get; set; }
        public string atr_tipo { get; set; }
        public string atr_form { get; set; }
        public string atr_rot { get; set; }
        public string atr_formtab { get; set; }
        public string atr_obr { get; set; }
        public string valor { get; set; }
    }
}
