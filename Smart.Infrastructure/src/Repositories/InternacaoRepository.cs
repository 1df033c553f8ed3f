using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories;

public class InternacaoRepository : Application.Interfaces.Repositories.IInternacaoRepository
{
    private readonly SmartDbContext _context;

    public InternacaoRepository(SmartDbContext context)
    {
        _context = context;
    }

    public async Task<List<(Hsp hsp, Psv psv)>> BuscarHspComPsvAsync(int pacReg, int? hspNum, bool condAtiva)
    {
        // Inner join on unit code, so a stay whose HspMde matches no Psv is left out. An hspNum of
        // null or 0 returns every stay of the patient, and condAtiva limits results to status "A".
        // The tuples are built after the query has run.
        return await _context.Hsps
            .Join(_context.Psvs, hsp => hsp.HspMde!, psv => psv.PsvCod!, (hsp, psv) => new { hsp, psv })
            .Where(x => x.hsp.HspPac == pacReg
                && (!condAtiva || x.hsp.HspStat == "A") // Somente se condicional for true, inicial apenas frase igual "A"
                && (x.hsp.HspNum == hspNum || hspNum == null || hspNum == 0)) // Se hspNum 0 ou null, buscar todos
            .AsNoTracking()
            .Select(x => new { x.hsp, x.psv })
            .ToListAsync()
            .ContinueWith(t => t.Result.Select(x => (x.hsp, x.psv)).ToList());
    }

    /// <summary>
    /// Internações do paciente com o médico (HspMde) e o convênio; com período informado, só as de
    /// entrada (HspDthre) dentro dele.
    /// </summary>
    public async Task<List<(Hsp Hsp, Psv Psv, Cnv Cnv)>> BuscarHspComPsvECnvAsync(int pacReg, DateTime? inicioDia = null, DateTime? fimDia = null)
    {
        var resultado = await (
            from hsp in _context.Hsps
            join psv in _context.Psvs on hsp.HspMde! equals psv.PsvCod
            join cnv in _context.Cnvs on hsp.HspCnv equals cnv.CnvCod
            where hsp.HspPac == pacReg
                  && (inicioDia == null || hsp.HspDthre >= inicioDia)
                  && (fimDia == null || hsp.HspDthre <= fimDia)
            select new { hsp, psv, cnv })
            .AsNoTracking()
            .ToListAsync();

        return resultado.Select(x => (x.hsp, x.psv, x.cnv)).ToList();
    }

    public async Task<Hsp?> BuscarHspPorChaveAsync(int hspNum, int hspPac)
    {
        // The result is tracked, which lets AtualizarHspAsync changes be persisted.
        return await _context.Hsps
            .Where(h => h.HspNum == hspNum && h.HspPac == hspPac)
            .FirstOrDefaultAsync();
    }

    public async Task<Fle?> BuscarFleParaEncerrarAsync(int hspPac, DateTime dtOntem, DateTime? hspDthra)
    {
        // Takes visits with status A, E or P that arrived between dtOntem and hspDthra, both ends
        // included. The query has no ordering, so which match comes back is not fixed. The entity
        // is tracked so it can be changed and saved.
        return await _context.Fles
            .Where(f => f.FlePacReg == hspPac
                        && (f.FleStatus == "A" || f.FleStatus == "E" || f.FleStatus == "P")
                        && f.FleDthrChegada >= dtOntem && f.FleDthrChegada <= hspDthra)
            .FirstOrDefaultAsync();
    }

    public async Task AtualizarHspAsync(Hsp hsp)
    {
        // This only marks the entity as modified. Nothing is written until SaveChanges runs on the
        // context.
        _context.Hsps.Update(hsp);
        await Task.CompletedTask;
    }

    public async Task AtualizarFleAsync(Fle fle)
    {
        _context.Fles.Update(fle);
        await Task.CompletedTask;
    }
    /// <summary>
    /// Busca o maior número do GIH para o paciente e HSP especificados.
    /// </summary>
    public async Task<string> BuscarMaxGihNumeroAsync(int pacReg, short hspNum)
    {
        // GihNumero is a string, so the maximum is by text order, not numeric value.
        return await _context.Gihs
            .Where(x => x.GihPacReg == pacReg && x.GihHspNum == hspNum)
            .AsNoTracking()
            .MaxAsync(x => x.GihNumero);
    }

    /// <summary>
    /// Busca o maior nome do esquema ADP ligado aos GIH do paciente e HSP especificados.
    /// </summary>
    public async Task<string> BuscarEsquemaAdpAsync(int hspPac, short hspNum)
    {
        // Joins on the type and code pair together. Both key shapes are pairs of strings, so
        // their types match.
        return await _context.Gihs
            .Join(_context.Adps,
                gih => new { Tipo = gih.GihEsquemaAdpTipo, Cod = gih.GihEsquemaAdpCod },
                adp => new { Tipo = adp.AdpTipo, Cod = adp.AdpCod },
                (gih, adp) => new { gih, adp })
            .Where(x => x.gih.GihPacReg == hspPac && x.gih.GihHspNum == hspNum)
            .AsNoTracking()
            .MaxAsync(x => x.adp.AdpNome);
    }
}
