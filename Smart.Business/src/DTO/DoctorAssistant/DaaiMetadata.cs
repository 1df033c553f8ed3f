/*
 * Client metadata carrying version, origin, a mobile flag, operating system and browser as plain
 * properties.
 */
using System;

namespace Smart.Business.DTO.DoctorAssistant
{
    public class DaaiMetadata
    {
        public string Version { get; set; }
        public string Origin { get; set; }
        public bool IsMobile { get; set; }
        public string Os { get; set; }
        public string Browser { get; set; }

    }
}
