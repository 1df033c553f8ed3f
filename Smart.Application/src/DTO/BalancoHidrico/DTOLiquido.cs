using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Application.DTO.BalancoHidrico
{
    /// <summary>
    /// A fluid or material in the fluid balance; Tipo A is administered, P is loss.
    /// </summary>
    public class DTOLiquido
    {
        /// <summary>
        /// Codigo do Material [PK] [NOTNULL]
        /// </summary>
        public string Codigo { get; set; }

        /// <summary>
        /// Nome do Material [NOTNULL]
        /// </summary>
        public string Descricao { get; set; }

        /// <summary>
        /// Tipo (A)Administrado, (P)Perda [NOTNULL]
        /// </summary>
        public string Tipo { get; set; }

        /// <summary>
        /// Hemoderivado (S) Sim, (N) Nao [NOTNULL]
        /// </summary>
        public string IndSangue { get; set; }
        /// <summary>
        /// Not marked required, so may be null.
        /// </summary>
        public string InfoObs { get; set; }
        public string AlfNum { get; set; }
    }
}
