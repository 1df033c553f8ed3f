/*
 * Flat row that pairs a descriptor (DscCod, DscRot) with one numbered attribute and Smk codes;
 * AtrNum is non-nullable, so an unset number reads as 0.
 */
namespace Smart.Application.DTO.Laboratorio
{
    public class DTOAtributoResultado
    {
        public  int DscCod { get; set; }

        public string DscRot { get; set; }

        public int AtrNum { get; set; }

        public string AtrRot { get; set; }

        public string AtrTipo { get; set; }

        public string AtrForm { get; set; }

        public string AtrUnid { get; set; }

        public string SmkCod { get; set; }

        public string SmkTipo { get; set; }

        public string SmkLd { get; set; }
    }
}
