/*
 * Declares the asynchronous data-access contract for patient-level data keyed by pacReg. It covers
 * reads that return DTO lists or single rows, inserts of PacNot, VcnAplic, Pdg, IhGcs and Dpd
 * entities, and one update through AtualizarPrincipalAsync. Every member returns a Task, so
 * callers await each call. Single-row lookups are declared nullable, so a caller must handle a
 * null result.
 */
using Smart.Application.DTO.Diagnostico;
using Smart.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smart.Application.Interfaces.Repositories
{
    public interface IDiagnosticoRepository
    {
        public Task<IReadOnlyList<DTOPaginas>> ObterPaginasPacienteAsync();
        public Task<IReadOnlyList<DTOQuestionario>> BuscarQuestionariosAsync();
        public Task<bool> ExisteEsquemaVacinalAsync();
        public Task<IReadOnlyList<DTOPacienteNota>> BuscarNotasPacienteAsync(int pacReg);
        public Task AdicionarNotaAsync(PacNot nota);
        /// <summary>
        /// Takes pacReg as decimal, unlike the int-keyed members such as
        /// ObterPacVersaoPorDataAsync. The int? result lets the implementation report the absence
        /// of a version as null.
        /// </summary>
        public Task<int?> ObterVersaoPorDataAsync(decimal pacReg, DateTime dataOcorrencia);
        public Task<List<DTOLembrete>> BuscarPorPacienteAsync(int pacReg);
        public Task<List<DTOVacinaPaciente>> BuscarVacinasPacienteAsync(int pacReg);
        public Task<DateTime?> ObterDataNascimentoPacienteAsync(int pacReg);
        public Task AdicionarAsync(VcnAplic entity);
        public Task<VcnAplic?> ObterPorIdAsync(int id);
        public Task<DTOProblemaDiagnostico?> ObterProblemaDiagnosticoAsync(int pacReg, int pdgNum);
        public Task AdicionarProblemaAsync(Pdg pdg);
        public Task<int> BuscarPdgMaxNumAsync(int pacReg);
        public Task<bool> ValidarOmissaoCidAsync(string cidCod, int pacReg);
        public Task<int?> ObterPacVersaoPorDataAsync(int pacReg, DateTime data);
        /// <summary>
        /// hspNum is nullable, so this update can be requested without an hsp number, while pdgNum
        /// is always required.
        /// </summary>
        public Task AtualizarPrincipalAsync(int pacReg, int? hspNum, int pdgNum);
        /// <summary>
        /// Keys are long here while the other members use int, so int arguments widen implicitly at
        /// call sites.
        /// </summary>
        public Task<IEnumerable<DTOProblemaDiagnostico>> BuscarDiagnosticosAtivosAsync(long pacReg, long hspNum);
        public Task<IEnumerable<DTOProblemaDiagnostico>> ListarProblemaDiagnosticoAsync(int pacReg);
        /// <summary>
        /// Paging is driven by page and pageSize, with dtIni and dtFin declared nullable. The five
        /// bool flags are independent inclusion switches, and a single paginated DTO carries the
        /// result.
        /// </summary>
        public Task<DTOProblemaDiagnosticoPaginado> ListarHistoricoPaginadoAsync(int pacReg, int page, int pageSize, DateTime? dtIni, DateTime? dtFin, bool incluirAtivos, bool incluirResolvidos, bool incluirAfastados, bool incluirMonitoramento, bool incluirExcluidos);
        public Task<Pdg?> ObterPdgPorNumeroAsync(int pac, int numero);
        public Task AdicionarIhGcsAsync(IhGcs entity);
        public Task<IhGcs?> ObterIhGcsAsync(int pac, short hsp);
        public Task<IEnumerable<DTOCidDpg>> ListarCidsDropdownAsync();
        public Task AddDpdAsync(Dpd entity);
        public Task<Dpd?> GetByIdDpdAsync(int pacReg, int pdgNum, int dpdNum);
        /// <summary>
        /// This is the only member declared without the public modifier, but interface members are
        /// public by default in C#, so its access is the same.
        /// </summary>
        Task<List<DTOProblemaEnfermagem>> BuscarProblemaEnfermagemAsync(int pacReg, int hspNum);
    }
}
