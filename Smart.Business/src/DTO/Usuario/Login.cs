/*
 * Login payload holding credentials, site, unidade, ambiente, url and newpassword. Every member is
 * nullable, so the caller must check which ones are present.
 */
using System.ComponentModel.DataAnnotations;

namespace Smart.Business.DTO.Usuario
{
    public class Login
    {
        public string? username { get; set; }
        public string? password { get; set; }
        public string? site { get; set; }
        public string? unidade { get; set; }
        public string? ambiente { get; set; }
        public string? url { get; set; }
        public string? newpassword { get; set; }
    }
}
