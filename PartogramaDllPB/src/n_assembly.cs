using Smart.Util;

namespace velvibex
{
    /// <summary>
    /// Encrypts a user's password keyed by the login; the rule is Smart.Util's MD5Crypt.FCripSenha.
    /// </summary>
    public class n_assembly
    {
        public string fn_encripta_senha(string as_login, string as_senha)
        {
            return MD5Crypt.FCripSenha(as_login, as_senha);
        }
    }
}
