using Smart.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Interfaces.Repositories;

namespace Smart.Infrastructure.Persistence.Repositories;

/// <summary>
/// Read-only repository for restriction rules; every query uses AsNoTracking, so returned entities
/// are detached and edits to them are not saved by this _context.
/// </summary>
public partial class OdontogramaRestricaoRepository : IOdontogramaRestricaoRepository
{
    /// <summary>
    /// Both lists are filtered by the plan's SmkCod, an active flag of "S" and an arch value other
    /// than 3; rows with a null arch also drop out, since SQL comparison with null is not true.
    /// </summary>
    public async Task<(List<RestricaoSmk1> restricoes1, List<RestricaoSmk2> restricoes2)> 
        GetListRestricoesPorPlanoAsync(DTOOdontoPlano plano)
    {
        // An inner join repeats a restriction once per matching RtcConjuPrt row, so duplicates are
        // possible.
        var restricoes1 = await _context.RestricaoSmk1s
            .Join(
                _context.RtcConjuPrts,
                r1 => r1.RtcConjuId,
                prt => prt.RtcConjuId,
                (r1, prt) => new { r1, prt }
            )
            .Where(x =>
                // compara a propriedade da entidade com a do plano
                x.r1.RtcConjuSmk == plano.SmkCod
                && x.prt.RtcConjuArcada != 3
                && x.prt.RtcConjuAtivo == "S"
            )
            .Select(x => x.r1)   // depois do Where/Join, extraímos as linhas que nos interessam
            .AsNoTracking()
            .ToListAsync();

        var restricoes2 = await _context.RestricaoSmk2s
            .Join(
                _context.RtcConjuPrts,
                r2 => r2.RtcConjuId,
                prt => prt.RtcConjuId,
                (r2, prt) => new { r2, prt }
            )
            .Where(x =>
                x.r2.RtcConjuSmk == plano.SmkCod
                && x.prt.RtcConjuArcada != 3
                && x.prt.RtcConjuAtivo == "S"
            )
            .Select(x => x.r2)
            .AsNoTracking()
            .ToListAsync();

        return (restricoes1, restricoes2);
    }

    /// <summary>
    /// Both queries apply the same join and filter, so each RtcConjuSmk row lines up with one
    /// RtcConju entry, and an RtcConju recurs once per linked RtcConjuSmk.
    /// </summary>
    public async Task<(List<RtcConjuSmk> rtcSmks, List<RtcConju> rtcs)> GetAllOdontoRestricoesAsync()
    {
        // Carrega os RtcConjuSmk cujo RtcConju está ativo e com arcada informada e diferente de 3
        var rtcSmks = await _context.RtcConjuSmks
            .Join(_context.RtcConjus,
                rtcSmk => rtcSmk.RtcConjuId,
                rtc => rtc.RtcConjuId,
                (rtcSmk, rtc) => new { rtcSmk, rtc })
            .Where(x => x.rtc.RtcConjuAtivo == "S" 
                        && x.rtc.RtcConjuArcada != null
                        && x.rtc.RtcConjuArcada != 3)
            .Select(x => x.rtcSmk)
            .AsNoTracking()
            .ToListAsync();

        // This is a second round trip; a change between the two queries can misalign the lists.
        var rtcs = await _context.RtcConjuSmks
            .Join(_context.RtcConjus,
                rtcSmk => rtcSmk.RtcConjuId,
                rtc => rtc.RtcConjuId,
                (rtcSmk, rtc) => new { rtcSmk, rtc })
            .Where(x => x.rtc.RtcConjuAtivo == "S" 
                        && x.rtc.RtcConjuArcada != null 
                        && x.rtc.RtcConjuArcada != 3)
            .Select(x => x.rtc)
            .AsNoTracking()
            .ToListAsync();

        return (rtcSmks, rtcs);
    }
}
