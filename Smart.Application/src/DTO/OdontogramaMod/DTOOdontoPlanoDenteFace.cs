/*
 * One nullable code and six boolean face flags that all default to false; it holds values only.
 */
namespace Smart.Application.DTO.OdontogramaMod
{
    public class DTOOdontoPlanoDenteFace
    {
        public int? PlanoDenteFaceCod { get; set; }
        public bool FaceLeft { get; set; }
        public bool FaceRight { get; set; }
        public bool FaceTop { get; set; }
        public bool FaceLow { get; set; }
        public bool FaceCenter { get; set; }
        public bool FaceFundo { get; set; }
    }
}
