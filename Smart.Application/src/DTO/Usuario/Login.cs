/*
 * Seven strings: username, password, site, unidade, ambiente, url and newpassword. None has an
 * initializer, so each stays null until it is bound or set.
 */
namespace Smart.Application.DTO.Usuario
{
    public class Login
    {
        public string username { get; set; }
        public string password { get; set; }
        public string site { get; set; }
        public string unidade { get; set; }
        public string ambiente { get; set; }
        public string url { get; set; }
        public string newpassword { get; set; }

    }
}
