/*
 * Declares clinical support: a knowledge-base access check and dosage and interaction messages for
 * a pending prescription against active ones.
 */
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Services;

public interface ISuporteClinicoService
{
    Task<bool> VerificarAcessoBaseConhecimentoAsync();

    Task<IEnumerable<DTOMensagemSuporteClinico>> ConsultarDosagemEInteracaoAsync(
        int pacienteId,
        int hspNum,
        int apmNum,
        Psc pscPendente,
        IEnumerable<Psc> prescricoesAtivasDoPaciente);
}
