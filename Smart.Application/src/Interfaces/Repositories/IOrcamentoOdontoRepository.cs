/*
 * Declares reads of OdontoPlano, either by the orpNum/iopNum pair or by plan code, plus name and
 * code lookups for the areas a plan refers to, and one update.
 */
using Smart.Domain.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smart.Application.Interfaces.Repositories
{
    public interface IOrcamentoOdontoRepository
    {
        /// <summary>
        /// Takes a list of plan codes and returns names, not entities.
        /// </summary>
        Task<List<string>> BuscarNomesPlanoConflitantesAsync(List<int> codigosPlano);
        Task<OdontoPlano?> BuscarOdontoPlanoAsync(int orpNum, int iopNum);
        Task<OdontoPlano?> BuscarOdontoPlanoPorCodAsync(int planoCod);
        /// <summary>Plano com tracking (para uso em PUT de edição).</summary>
        Task<OdontoPlano?> BuscarOdontoPlanoPorCodTrackingAsync(int planoCod);
        Task<int?> BuscarDenteFdiAsync(int orpNum, int iopNum);
        Task<string?> BuscarLocalAsync(int orpNum, int iopNum);
        Task<OdontoPlanoDenteFace?> BuscarFacesAsync(int planoCod);
        Task<int?> BuscarRaizAsync(int odontoRaizCod);
        Task<string?> BuscarArcadaNomeAsync(int odontoArcadaCod);
        Task<string?> BuscarHemiarcoNomeAsync(int odontoHemiarcoCod);
        Task<string?> BuscarSextanteNomeAsync(int odontoSextanteCod);
        Task<string?> BuscarLocalDescrAsync(int odontoLocalCod);

        /// <summary>
        /// This is the only member that is synchronous and void; every read returns a Task.
        /// </summary>
        void AtualizarOdontoPlano(OdontoPlano plano);
    }
}
