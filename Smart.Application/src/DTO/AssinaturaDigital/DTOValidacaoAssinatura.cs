/*
 * Reports the result of a signature check as a bool, one of three status strings and a message.
 * The static factories build each result so that Valido is set to match its Status.
 */
namespace Smart.Application.DTO.AssinaturaDigital
{
    public class DTOValidacaoAssinatura
    {
        public const string StatusValida = "VALIDA";
        public const string StatusInvalida = "INVALIDA";
        public const string StatusIndeterminada = "INDETERMINADA";

        public bool Valido { get; set; }
        /// <summary>
        /// A newly built instance reads as indeterminate with Valido false, the same state
        /// Indeterminada gives apart from the message.
        /// </summary>
        public string Status { get; set; } = StatusIndeterminada;
        public string Mensagem { get; set; } = string.Empty;

        /// <summary>
        /// This is the only factory that sets Valido to true, and with no argument its message is a
        /// fixed Portuguese confirmation.
        /// </summary>
        public static DTOValidacaoAssinatura Valida(string mensagem = "Documento válido!")
        {
            return new DTOValidacaoAssinatura
            {
                Valido = true,
                Status = StatusValida,
                Mensagem = mensagem
            };
        }

        public static DTOValidacaoAssinatura Invalida(string mensagem)
        {
            return new DTOValidacaoAssinatura
            {
                Valido = false,
                Status = StatusInvalida,
                Mensagem = mensagem
            };
        }

        /// <summary>
        /// Differs from Invalida only in Status, so callers can tell an invalid result from an
        /// indeterminate one while both report Valido false.
        /// </summary>
        public static DTOValidacaoAssinatura Indeterminada(string mensagem)
        {
            return new DTOValidacaoAssinatura
            {
                Valido = false,
                Status = StatusIndeterminada,
                Mensagem = mensagem
            };
        }
    }
}
