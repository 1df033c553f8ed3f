/*
 * Carries one request to sign Base64 content with an A1 certificate. It holds the certificate's
 * name, location and password, the signer's CPF/CNPJ, reason, place and contact, and where a
 * visible signature stamp goes.
 */
namespace Smart.Application.DTO.AssinaturaDigital
{
    public class DTOAssinaturaA1Request
    {
        public int PsvCod { get; set; }
        public string Base64 { get; set; } = string.Empty;

        public string NomeCertificado { get; set; }

        public string LocalCertificado { get; set; }

        public string Senha { get; set; }

        public string CpfCnpj { get; set; } = string.Empty;

        public string Motivo { get; set; }

        public string Local { get; set; }

        public string Contato { get; set; }

        public bool Visivel { get; set; }

        public int Pagina { get; set; }

        /// <summary>
        /// Unset placement fields give a 200 by 60 box with its corner at 350, 700, so its far
        /// edges fall at 550 and 760.
        /// </summary>
        public float PosX { get; set; } = 350;

        public float PosY { get; set; } = 700;

        public float Largura { get; set; } = 200;

        public float Altura { get; set; } = 60;
    }
}
