/*
 * Response pairing an rtf string with a string-to-string valores map; both start null.
 */
using System.Collections.Generic;

namespace Smart.Application.DTO.RegistroClinico;

public class DTOInfoRclResponse
{
    public string rtf { get; set; }
    public Dictionary<string, string> valores { get; set; }

}
