/*
 * GrpCod/GrpDescr pair with IndPrincipal, which is false unless set.
 */
namespace Smart.Application.DTO.Usuario
{
    public class DTOGrupoUsuario
    {
        public string? GrpCod { get; set; }
        public string? GrpDescr { get; set; }

        public bool IndPrincipal { get; set; }
    }
}
