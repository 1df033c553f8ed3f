/*
 * Groups the certificate setup shapes: a certificate with its default parameters, an A1 file
 * entry, per-PsvCod parameter values and links, and a permission flag. DTOCert.Parametros holds
 * DTOCertCfg items that point back through CertCfgCertId. DTOCertParmLista bundles the DTOCertParm
 * values for one PsvCod and CertId pair.
 */
namespace Smart.Application.DTO.Cert
{
    public class DTOCert
    {
        public int CertId { get; set; }

        public string CertNome { get; set; } = null!;

        public string? CertPin { get; set; }

        /// <summary>
        /// Active flags are strings that start as "S", both here and on DTOCertPsv.
        /// </summary>
        public string CertAtivo { get; set; } = "S";

        /// <summary>
        /// Starts as an empty list, so a certificate built without parameters enumerates nothing
        /// instead of throwing.
        /// </summary>
        public List<DTOCertCfg> Parametros { get; set; } = new();
    }

    public class DTOCertA1
    {
        public int CertA1Id { get; set; }

        public string? CertA1NomeArquivo { get; set; }

        public string? CertA1ExtensaoArquivo { get; set; }

        public string? CertA1Identificador { get; set; }

        public int CertA1PsvCod { get; set; }
    }

    public class DTOCertCfg
    {
        public int CertCfgId { get; set; }

        public int CertCfgCertId { get; set; }

        public string? CertCfgParam { get; set; }

        public string? CertCfgDefault { get; set; }
    }

    public class DTOCertParm
    {
        public int CertParmId { get; set; }

        public int CertParmPsvCod { get; set; }

        public int CertParmCertId { get; set; }

        /// <summary>
        /// CertParmParam is an int, while the parameter name is kept in CertParmParamNome and the
        /// value in CertParmValor, both as strings.
        /// </summary>
        public int CertParmParam { get; set; }

        public string? CertParmParamNome { get; set; }

        public string? CertParmValor { get; set; }
    }

    public class DTOCertParmLista
    {
        public int PsvCod { get; set; }

        public int CertId { get; set; }

        public List<DTOCertParm> Parametros { get; set; } = new();
    }

    public class DTOCertPsv
    {
        public int CertPsvId { get; set; }

        public int CertPsvPsvCod { get; set; }

        public int CertPsvCertId { get; set; }

        public string CertPsvCertNome { get; set; } = null!;

        public string? CertPsvPin { get; set; }

        public string CertPsvAtivo { get; set; } = "S";
    }

    public class DTOCertPsvPermissoes
    {
        /// <summary>
        /// PsvCod is nullable, so a permission result can carry Administrador without naming a
        /// PsvCod.
        /// </summary>
        public int? PsvCod { get; set; }

        public bool Administrador { get; set; }
    }
}
