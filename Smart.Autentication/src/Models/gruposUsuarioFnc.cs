using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Autentication.Models
{
    /// <summary>
    /// Classe que representa a query,
    /// onde contém os dados do grupo do usuário e suas funcionalidades.
    /// </summary>
    public class gruposUsuarioFnc
    {
        public string? acs_fnc_cod { get; set; }
        public string? usg_usr_login { get; set; }
        public string? usg_grp_cod { get; set; }
        /// <summary>
        /// Levels are int here but strings in UserRecord and AccessRecord, so the values are not
        /// directly interchangeable.
        /// </summary>
        public int usg_nivel { get; set; }
        public string? acs_grp_cod { get; set; }
        public int acs_nivel { get; set; }
        /// <summary>
        /// Both validity dates are non-nullable and read as DateTime.MinValue when unset.
        /// </summary>
        [Column(TypeName = "datetime")]
        public DateTime usg_dt_ini_vigencia { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime usg_dt_fim_vigencia { get; set; }
        public string? usr_grp { get; set; }
        public int usr_nivel { get; set; }
        public string? fnc_bloq { get; set; }
    }
}
