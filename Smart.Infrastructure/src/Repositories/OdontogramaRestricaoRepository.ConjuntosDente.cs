/*
 * Reads active set restrictions (RtcConjuAtivo "S", RtcConjuDentes "P") joined with their
 * RtcConjuSmk rows, for all sets or one set id, as untracked entities.
 */
using Dapper;
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.Repositories;

public partial class OdontogramaRestricaoRepository : IOdontogramaRestricaoRepository
{
    public async Task<(List<RtcConjuSmk> rtcSmk, List<RtcConju> rtc)> ObterRestricaoConjuntoAtivoSmkAsync()
    {
        // Untracked, so changes made to these entities are not saved through the context.
        var rtcSmkList = await (
            from rtcSmk in _context.RtcConjuSmks
            join rtc in _context.RtcConjus on rtcSmk.RtcConjuId equals rtc.RtcConjuId
            where rtc.RtcConjuAtivo == "S" && rtc.RtcConjuDentes == "P"
            select rtcSmk
        ).AsNoTracking().ToListAsync();

        // Same join and filter, but projects the parent side, so a RtcConju appears once per
        // matching RtcConjuSmk row; a set with three rows appears three times.
        var rtcList = await (
            from rtcSmk in _context.RtcConjuSmks
            join rtc in _context.RtcConjus on rtcSmk.RtcConjuId equals rtc.RtcConjuId
            where rtc.RtcConjuAtivo == "S" && rtc.RtcConjuDentes == "P"
            select rtc
        ).AsNoTracking().ToListAsync();

        return (rtcSmkList, rtcList);
    }

    /// <summary>
    /// Returns an empty list when the id has no rows, or when its set is inactive or not "P".
    /// </summary>
    public async Task<List<RtcConjuSmk>> ListarRestricaoConjuntoAtivoSmkPorIdAsync(int rtcConjuId)
    {
        return await (
            from rtcSmk in _context.RtcConjuSmks
            join rtc in _context.RtcConjus on rtcSmk.RtcConjuId equals rtc.RtcConjuId
            where rtc.RtcConjuAtivo == "S"
            && rtc.RtcConjuDentes == "P"
            && rtc.RtcConjuId == rtcConjuId
            select rtcSmk
        ).AsNoTracking().ToListAsync();
    }
}
