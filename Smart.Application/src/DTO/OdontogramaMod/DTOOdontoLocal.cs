/*
 * Holds an integer id plus description and status strings.
 */
namespace Smart.Application.DTO.OdontogramaMod
{
    public class DTOOdontoLocal
    {
        public int OdontoLocalId { get; set; }
        public string OdontoLocalDescr { get; set; }
        public string OdontoLocalStatus { get; set; }
    }
}
