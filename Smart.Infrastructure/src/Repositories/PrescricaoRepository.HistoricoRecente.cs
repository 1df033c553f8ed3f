/*
 * Builds a patient's recent prescription history as DTOs from one database query, keeping
 * non-deleted prescriptions in an optional date range, newest first. Each row gets the
 * prescriber's display name, the signer's name and registration time, and a count of qualifying
 * items. Rows with no qualifying items are dropped before at most 50 are returned.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.Prescricao;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using System.Text.Json;

namespace Smart.Infrastructure.Persistence.Repositories;

public partial class PrescricaoRepository : IPrescricaoRepository
{
    public async Task<List<DTOHistoricoPrescricao>> ObterHistoricoPrescricoes(int pacReg, DateTime? dtIni, DateTime? dtFin)
    {
        var apms = _context.Apms
            .Where(apm => apm.ApmPac == pacReg && apm.ApmDelLogica != "S");

        if (dtIni.HasValue)
        {
            // Compares against midnight of dtIni, so its time of day is ignored.
            apms = apms.Where(apm => apm.ApmDthr >= dtIni.Value.Date);
        }

        if (dtFin.HasValue)
        {
            // The exclusive bound at the next midnight includes the whole final day, e.g. a dtFin
            // at 09:00 still matches records at 23:59 that day.
            apms = apms.Where(apm => apm.ApmDthr < dtFin.Value.Date.AddDays(1));
        }

        // Ordering before Take(50) makes the limit keep the most recent rows.
        apms = apms.OrderByDescending(apm => apm.ApmDthr);
        
        // Counted items exclude type I; status A always counts, while status T counts only when
        // ApmCodIntegraNexodata is set.
        return await apms.Select(apm => new DTOHistoricoPrescricao
        {
            ApmNum = apm.ApmNum,
            ApmPac = apm.ApmPac,
            ApmDthr = apm.ApmDthr,
            ApmHsp = apm.ApmHsp,
            ApmTipo = apm.ApmTipo,
            ApmCodIntegraNexodata = apm.ApmCodIntegraNexodata,
            Prestador = _context.Psvs
                .Where(psv => psv.PsvCod == apm.ApmMed)
                .Select(psv => (psv.PsvTrat + " " + psv.PsvNome).Trim())
                .FirstOrDefault(),
            CdgSerie = apm.ApmCdgSerie,
            CdgNum = apm.ApmCdgNum,
            IndAss = apm.ApmIndAss,
            Assinante = _context.Cdgs
                .Where(cdg => cdg.CdgSerie == apm.ApmCdgSerie && cdg.CdgNum == apm.ApmCdgNum)
                .Join(_context.Usrs, cdg => cdg.CdgUsrLogin, usr => usr.UsrLogin, (cdg, usr) => usr.UsrNome)
                .FirstOrDefault(),
            CdgDthr = _context.Cdgs
                .Where(cdg => cdg.CdgSerie == apm.ApmCdgSerie && cdg.CdgNum == apm.ApmCdgNum)
                .Select(cdg => cdg.CdgDthrReg)
                .FirstOrDefault(),
            QuantidadeItens = _context.Pscs
                .Where(psc =>
                    (psc.PscApm == apm.ApmNum) &&
                    (psc.PscPac == apm.ApmPac) &&
                    (psc.PscHsp == apm.ApmHsp) &&
                    (psc.PscTip != "I") &&
                    ((psc.PscStat == "A") ||
                    (
                        (apm.ApmCodIntegraNexodata != null) &&
                        (psc.PscStat == "T")
                    ))
                ).Count()
        })
        .Where(apm => apm.QuantidadeItens > 0)
        .AsNoTracking()
        .Take(50)
        .ToListAsync();
    }
}
