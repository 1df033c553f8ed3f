/*
 * Holds user fields named after usr columns, with the birth date typed as a datetime column. It
 * can be built from a Usr domain entity by copying each field, with missing nullable values
 * replaced by defaults.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Smart.Domain.Entities;

namespace Smart.Autentication.Models
{
    /// <summary>
    /// Representação da tabela usr no banco de dados
    /// </summary>
    public class UserRecord
    {
        public short usr_cod { get; set; }
        public string? usr_login { get; set; }
        public string? usr_nome { get; set; }
        public string? usr_senha { get; set; }
        public string? usr_grp { get; set; }
        public string? usr_nivel { get; set; }
        public string? usr_status { get; set; }
        public int usr_psv { get; set; }
        public string? usr_senha_hash { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime usr_dt_nasc { get; set; }
        public int usr_sel_rec { get; set; }
        public string? usr_ssu { get; set; }
        public string? usr_email { get; set; }

        /// <summary>
        /// Ignores the instance it is called on and returns a new record. A null UsrPsv becomes 0,
        /// a null UsrDtNasc becomes DateTime.MinValue, and a null UsrSsu becomes the string "0".
        /// usr_sel_rec stays 0 because it is never mapped.
        /// </summary>
        public UserRecord ToUsrSmart(Usr usuario)
        {
            var usrSmart = new UserRecord
            {
                usr_cod = usuario.UsrCod,
                usr_login = usuario.UsrLogin,
                usr_nome = usuario.UsrNome,
                usr_senha = usuario.UsrSenha,
                usr_grp = usuario.UsrGrp,
                usr_nivel = usuario.UsrNivel,
                usr_status = usuario.UsrStatus,
                usr_psv = usuario.UsrPsv ?? 0,
                usr_senha_hash = usuario.UsrSenhaHash,
                usr_dt_nasc = usuario.UsrDtNasc ?? DateTime.MinValue,
                usr_ssu = (usuario.UsrSsu ?? 0).ToString(),
                usr_email = usuario.UsrEmail
            };

            return usrSmart;
        }



    }
}
