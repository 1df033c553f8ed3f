using Smart.Domain.Entities;

namespace Smart.Application.DTO.OdontogramaMod
{
    /// <summary>
    /// Groups the domain entities that make up one dental procedure line.
    /// </summary>
    public class DTOOdontoItem
    {
        public OdontoPlano plano { get; set; }
        public Iop iop { get; set; }
        public Smk smk { get; set; }
        public Dente dente { get; set; }
        public OdontoDente odontoDente { get; set; }
        public OdontoLocal local { get; set; }
    }
}
