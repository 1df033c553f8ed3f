/*
 * Holds four string settings. None is validated or defaulted, so each stays null until assigned.
 */
namespace Smart.Domain.Entities
{
    public class DaaiCfg
    {
        
        public string  DaaiCfgApikey { get; set; }
        public string  DaaiCfgProfessional { get; set; }
        public string  DaaiCfgUrla { get; set; }
        public string  DaaiCfgUrlr { get; set; }
    }
}
