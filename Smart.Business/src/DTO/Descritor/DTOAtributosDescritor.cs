/*
 * One attribute of a descriptor: the integer keys dsc_cod and atr_num, several atr_ string fields,
 * and the value entered for it.
 */
namespace Smart.Business.DTO.Descritor
{
    public  class DTOAtributosDescritor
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
