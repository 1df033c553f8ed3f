/*
 * Menu shortcut holding a group code and description plus a service's SmkCod, SmkTipo and SmkRot.
 */
namespace Smart.Business.DTO.Configuracoes
{
    public class DTOAtalhoMenu
    {
        public string GrpCod { get; set; }
        public string GrpDescr { get; set; }
        public string SmkCod { get; set; }
        public string SmkTipo { get; set; }
        public string SmkRot { get; set; }
    }
}
