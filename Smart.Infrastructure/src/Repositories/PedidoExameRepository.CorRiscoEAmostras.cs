/*
 * Looks up patient risk colours and sample data through the shared `_context`, with each method
 * running its own independent query. `ObterCodigoCorAsync` finds the lowest colour priority among
 * the patient's active classifications for a day, then returns a colour name with that priority.
 * The two sample methods join code tables on type and code keys and return the first matching
 * value, or null when no row matches.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Application.DTO.PedidoExame;

namespace Smart.Infrastructure.Persistence.Repositories;

/// <summary>
/// Repositorio de pedidos de exame (OS - Ordem de Servico).
/// </summary>
public partial class PedidoExameRepository : IPedidoExameRepository
{
    public async Task<string?> ObterCodigoCorAsync(int pacReg, DateTime pexDthr)
    {
        // `.Date` drops the time, so 14:30 on a day becomes 00:00. The equality filter below then
        // matches only classifications stored at exactly midnight of that day.
        var dtBase = pexDthr.Date;

        // Buscar a cor da classificacao de risco do paciente
        var minPrioridade = await _context.CrClss
            .Join(
                _context.CrCors,
                cls => cls.CrClsCorCod,
                cor => cor.CrCorCod,
                (cls, cor) => new { cls, cor }
            )
            .Where(joined => joined.cls.CrClsPacReg == pacReg
                && joined.cls.CrClsDthr == dtBase
                && joined.cls.CrClsDelLogica == "N")
            .Select(joined => (int?)joined.cor.CrCorPrioridade)
            .MinAsync();

        // The `int?` cast makes `MinAsync` return null on zero rows instead of throwing. A
        // priority of 0 is also treated as having no colour.
        if (minPrioridade == null || minPrioridade == 0)
        {
            return null;
        }

        // Several colours may share the minimum priority, and with no ordering the name returned
        // among them is unspecified.
        return await _context.CrCors
            .Where(c => c.CrCorPrioridade == minPrioridade)
            .Select(c => c.CrCorNome)
            .FirstOrDefaultAsync();
    }

    #region OS - Ordem de Servico

    public async Task<string?> GetCategoriaSamplesAsync(string smkTipo, string smkCod)
    {
        // Null or empty keys return null without querying.
        if (string.IsNullOrEmpty(smkTipo) || string.IsNullOrEmpty(smkCod))
        {
            return null;
        }

        // Both anonymous keys must use the same property names, `Tipo` and `Cod`, in the same
        // order for the composite join to match.
        return await _context.Smks
            .Join(_context.Ctfs,
                  smk => new { Tipo = smk.SmkTipo, Cod = smk.SmkCtf },
                  ctf => new { Tipo = ctf.CtfTipo, Cod = ctf.CtfCod },
                  (smk, ctf) => new { smk, ctf })
            .Where(j => j.smk.SmkTipo == smkTipo && j.smk.SmkCod == smkCod)
            .Select(j => j.ctf.CtfCateg)
            .FirstOrDefaultAsync();
    }

    public async Task<string?> GetAmoCodSamplesAsync(string smkCod, string obs)
    {
        // `obs` must equal `AmoQlfRot` exactly, and only rows whose type is "S" qualify.
        return await _context.Amss
            .Join(_context.Amos,
                  ams => ams.AmsAmoCod,
                  amo => amo.AmoCod,
                  (ams, amo) => new { ams, amo })
            .Where(j => j.ams.AmsSmkTipo == "S"
                     && j.ams.AmsSmkCod == smkCod
                     && j.amo.AmoQlfRot == obs)
            .Select(j => j.ams.AmsAmoCod)
            .FirstOrDefaultAsync();
    }

    #endregion
}
