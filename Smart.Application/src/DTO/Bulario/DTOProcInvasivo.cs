/*
 * Carries one invasive-procedure record for a patient stay. The start and registration times are
 * required, while PitDthrFim is nullable, so a record can exist without an end time.
 */
namespace Smart.Application.DTO.Bulario
{
	/// <summary>
	/// Modelo para transportar dados da tabela de procedimentos invasivos do paciente.
	/// </summary>
	public class DTOProcInvasivo
	{
		public DateTime PitDthr { get; set; }
		public int PitPacReg { get; set; }
		public short PitHspNum { get; set; }
		public int PitNum { get; set; }
		/// <summary>
		/// PitAdpTipo, PitAdpCod and AdpNome follow the names of the key pair and description in
		/// DTOAdpCcih.
		/// </summary>
		public string PitAdpTipo { get; set; }
		public string PitAdpCod { get; set; }
		public string PitValor { get; set; }
		public string PitUsrLogin { get; set; }
		public DateTime PitDthrReg { get; set; }
		public DateTime? PitDthrFim { get; set; }
		public string PitStrCod { get; set; }
		public string AdpNome { get; set; }
		public string PitSitCod { get; set; }
		public string PitLocCod { get; set; }
	}
}
