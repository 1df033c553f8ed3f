/*
 * Repository queries over the EF Core context for prescriptions. They find interaction records
 * between one medication and a set of others, read a diet note for a medication, resolve a user's
 * provider code, and read or stage per-provider "most used" records (Mmu). The interaction lookup
 * turns codes into activity codes, queries interaction rows, and keeps one row per interacting
 * name. The inactive list reads Apm rows, splits their codes by type across three catalogues, and
 * builds unsaved Mmu objects. Adds and removes are only staged on the context.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.Prescricao;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories;

/// <summary>
/// Implementação do repositório de prescrição.
/// </summary>
public partial class PrescricaoRepository : IPrescricaoRepository
{
    /// <summary>
    /// Translates codes to activity codes, then matches rows where one slot holds another activity
    /// and a different slot in the same group holds the main one. Normal and OBS slots are never
    /// mixed. Example: bulMed "A" maps to "X", "B" maps to "Y" and "C" has no BulTabs row, giving
    /// others ["Y","C"]. A row with ImdBulInt1 "X" and ImdBulInt2 "Y" then matches.
    /// </summary>
    public async Task<List<DTOInteracaoImd>> BuscarInteracoesImdEntreMedicamentosAsync(string bulMed, IEnumerable<string> outrosBulMed)
    {
        // Replica FN_IMD_INTERACAO + fnc_Smart_erroImd do Delphi (up_mob_ImportaPrescricao_REP):
        // 1. Traduz bulMed → atividade via BUL
        // 2. Para cada outroBulMed → atividade
        // 3. Busca interações IMD linha a linha entre essas atividades
        // 4. Seleciona apenas o registro mais específico (menor Tipo) por dupla

        // Passo 1: traduz bulMed → atividade
        var bulTabSet = _context.BulTabs;

        // When there is no row, or BulPlu is null, the result is null and bulMed itself is used.
        var atividadePrincipal = await bulTabSet
            .Where(t => t.BulCod == bulMed)
            .Select(t => t.BulPlu)
            .FirstOrDefaultAsync();

        // Se não tem atividade, fallback: usa o próprio BulCod como atividade
        var atividadeP = atividadePrincipal ?? bulMed;

        // Passo 2: traduz outrosBulMed → atividade
        var outrosAtividades = await bulTabSet
            .Where(t => outrosBulMed.Contains(t.BulCod))
            .Select(t => t.BulPlu ?? t.BulCod)
            .Distinct()
            .ToListAsync();

        // Codes that have a BulTabs row are recorded so codes without one can be appended as their
        // own activity. That comparison trims both sides and skips nulls. The main activity is
        // then removed so a medication is never matched with itself.
        var codigosComTab = await bulTabSet
            .Where(t => outrosBulMed.Contains(t.BulCod))
            .Select(t => t.BulCod)
            .Distinct()
            .ToListAsync();

        // garante que os outros BulCod sem BUL_TAB também estão na lista, pelo próprio código
        outrosAtividades = outrosAtividades
            .Concat(outrosBulMed.Where(c => !codigosComTab.Any(t => t != null && c != null && t.Trim() == c.Trim())))
            .Distinct()
            .Where(a => a != atividadeP)
            .ToList();

        // Passo 3: busca interações IMD linha a linha
        // Tipo 1-4: IMD_BUL_INT1...4
        // Tipo OBS: IMD_OBS_BUL_INT1...4
        var interacoes = await _context.ImdInteracoes
            .Where(i =>
                (i.ImdBulInt1 != null && outrosAtividades.Contains(i.ImdBulInt1) &&
                 (i.ImdBulInt2 == atividadeP || i.ImdBulInt3 == atividadeP || i.ImdBulInt4 == atividadeP))
                ||
                (i.ImdBulInt2 != null && outrosAtividades.Contains(i.ImdBulInt2) &&
                 (i.ImdBulInt1 == atividadeP || i.ImdBulInt3 == atividadeP || i.ImdBulInt4 == atividadeP))
                ||
                (i.ImdBulInt3 != null && outrosAtividades.Contains(i.ImdBulInt3) &&
                 (i.ImdBulInt1 == atividadeP || i.ImdBulInt2 == atividadeP || i.ImdBulInt4 == atividadeP))
                ||
                (i.ImdBulInt4 != null && outrosAtividades.Contains(i.ImdBulInt4) &&
                 (i.ImdBulInt1 == atividadeP || i.ImdBulInt2 == atividadeP || i.ImdBulInt3 == atividadeP))
                ||
                (i.ImdObsBulInt1 != null && outrosAtividades.Contains(i.ImdObsBulInt1) &&
                 (i.ImdObsBulInt2 == atividadeP || i.ImdObsBulInt3 == atividadeP || i.ImdObsBulInt4 == atividadeP))
                ||
                (i.ImdObsBulInt2 != null && outrosAtividades.Contains(i.ImdObsBulInt2) &&
                 (i.ImdObsBulInt1 == atividadeP || i.ImdObsBulInt3 == atividadeP || i.ImdObsBulInt4 == atividadeP))
                ||
                (i.ImdObsBulInt3 != null && outrosAtividades.Contains(i.ImdObsBulInt3) &&
                 (i.ImdObsBulInt1 == atividadeP || i.ImdObsBulInt2 == atividadeP || i.ImdObsBulInt4 == atividadeP))
                ||
                (i.ImdObsBulInt4 != null && outrosAtividades.Contains(i.ImdObsBulInt4) &&
                 (i.ImdObsBulInt1 == atividadeP || i.ImdObsBulInt2 == atividadeP || i.ImdObsBulInt3 == atividadeP))
            )
            .ToListAsync();

        // Passo 4: seleciona o registro mais específico por dupla (BulNomeInteracao)
        // Normais têm prioridade (tipo 1) sobre OBS (tipo 2)
        var resultado = interacoes
            // Normaliza trims (char padding)
            .Select(i => new
            {
                i.BulNomeInteracao,
                i.PatNomeOrig,
                i.PatNomeInteracao,
                ImdTipo = i.ImdTipo?.Trim() ?? "",
                ImdObs = i.ImdObs?.Trim() ?? "",
                ImdGrauRisco = i.ImdGrauRisco?.Trim() ?? "",
                ImdAcaoRisco = i.ImdAcaoRisco?.Trim() ?? "",
                // Prioridade: normal(1) < OBS(2)
                Tipo = i.ImdTipo?.Trim() == "OBS" ? 2 : 1
            })
            .GroupBy(i => i.BulNomeInteracao)
            .Select(g => g.OrderBy(i => i.Tipo).First())
            .Select(i => new DTOInteracaoImd
            {
                PatNomeOrig = i.PatNomeOrig,
                PatNomeInteracao = i.PatNomeInteracao,
                BulNomeInteracao = i.BulNomeInteracao,
                Tipo = i.ImdTipo,
                Obs = i.ImdObs,
                GrauRisco = i.ImdGrauRisco,
                AcaoRisco = i.ImdAcaoRisco,
            })
            .ToList();

        // There is at most one entry per BulNomeInteracao, and the list is empty when no row
        // matches. Example: an "OBS" row (Tipo 2) and a row of any other type (Tipo 1) with the
        // same name keep only the second.
        return resultado;
    }

    /// <summary>
    /// Returns the BraObs of the first Bras row for this code with BraTraId 1, or null when there
    /// is none.
    /// </summary>
    public async Task<string?> BuscarDietaObsAsync(string bulMed)
    {
        return await _context.Bras
            .Where(b => b.BraBulMed == bulMed && b.BraTraId == 1)
            .Select(b => b.BraObs)
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// Null when no user has this login or when that user's UsrPsv is null.
    /// </summary>
    public async Task<int?> BuscarPsvCodPorLoginAsync(string usrLogin)
    {
        return await _context.Usrs.AsNoTracking()
            .Where(u => u.UsrLogin == usrLogin)
            .Select(u => u.UsrPsv)
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// True as soon as one Mmu row exists for the provider.
    /// </summary>
    public async Task<bool> ExistemMaisUsadosDoPrestadorAsync(int psvCod)
    {
        return await _context.Mmus.AsNoTracking()
            .AnyAsync(m => m.MmuPsvCod == psvCod);
    }

    /// <summary>
    /// Rows are untracked, so editing them does not change the database when the context is saved.
    /// </summary>
    public async Task<List<Mmu>> ListarMaisUsadosDoPrestadorAsync(int psvCod)
    {
        return await _context.Mmus.AsNoTracking()
            .Where(m => m.MmuPsvCod == psvCod)
            .ToListAsync();
    }

    /// <summary>
    /// Builds unsaved Mmu objects from Apm rows with status "I", release "L", display "S" and form
    /// "M". Those that are among the provider's ten highest MmuTot codes come first.
    /// </summary>
    public async Task<List<Mmu>> ListarMaisUsadosInativosAsync(int psvCod)
    {
        var codigos = await _context.Apms
            .Where(a => a.ApmPsvCod == psvCod &&
                        a.ApmStatus == "I" &&
                        a.ApmStatusLib == "L" &&
                        a.ApmExibir == "S" &&
                        a.ApmForma == "M")
            .Select(a => new
            {
                a.ApmNum,
                a.ApmCod,
                a.ApmTipo,
            })
            .Distinct()
            .ToListAsync();

        // Blank codes are dropped and the rest trimmed so they match the trimmed dictionary keys
        // below.
        var codigosApm = codigos
            .Where(a => !string.IsNullOrWhiteSpace(a.ApmCod))
            .Select(a => new
            {
                a.ApmNum,
                ApmCod = a.ApmCod!.Trim(),
                a.ApmTipo,
            })
            .ToList();

        // Returning early skips all three catalogue queries.
        if (codigosApm.Count == 0)
            return new List<Mmu>();

        // Type "O" codes are looked up in Buls.
        var codigosMed = codigosApm
            .Where(c => c.ApmTipo == "O")
            .Select(c => c.ApmCod)
            .Distinct()
            .ToList();
        // Type "D" codes are looked up in MatEsps.
        var codigosMatEsp = codigosApm
            .Where(c => c.ApmTipo == "D")
            .Select(c => c.ApmCod)
            .Distinct()
            .ToList();
        // Types "E" and "P" share the Movi lookup.
        var codigosMovi = codigosApm
            .Where(c => c.ApmTipo is "E" or "P")
            .Select(c => c.ApmCod)
            .Distinct()
            .ToList();

        // Each empty code list skips its query. The dictionaries are keyed by trimmed code, and
        // ToDictionary throws if two rows trim to the same code.
        var bulMedicamentos = codigosMed.Count == 0 ? new Dictionary<string, Bul>() : (await _context
            .Buls
            .Where(b => codigosMed.Contains(b.BulCod))
            .ToListAsync())
            .Where(b => b.BulCod is not null)
            .ToDictionary(b => b.BulCod!.Trim(), b => b);

        var matEspMedicamentos = codigosMatEsp.Count == 0 ? new Dictionary<string, MatEsp>() : (await _context
            .MatEsps
            .Where(b => codigosMatEsp.Contains(b.MatCod))
            .ToListAsync())
            .Where(b => b.MatCod is not null)
            .ToDictionary(b => b.MatCod!.Trim(), b => b);

        var moviMedicamentos = codigosMovi.Count == 0 ? new Dictionary<string, Movi>() : (await _context
            .Movi
            .Where(b => codigosMovi.Contains(b.MoviCod))
            .ToListAsync())
            .Where(b => b.MoviCod is not null)
            .ToDictionary(b => b.MoviCod!.Trim(), b => b);

        // The name and generic name come from the catalogue matching the type, and type "D" never
        // has a generic name. Rows with no name, or whose upper-cased name contains "DILUENTE" or
        // "DILUÍDA", are dropped.
        var list = (from a in codigosApm
                   let bul = bulMedicamentos.GetValueOrDefault(a.ApmCod)
                   let matEsp = matEspMedicamentos.GetValueOrDefault(a.ApmCod)
                   let movi = moviMedicamentos.GetValueOrDefault(a.ApmCod)
                   let nome = a.ApmTipo == "O" ? bul?.BulNome : a.ApmTipo == "D" ? matEsp?.MatDescricao : movi?.MoviNom
                   let nomeGenerico = a.ApmTipo == "O" ? bul?.BulNomGen : a.ApmTipo == "D" ? null : movi?.MoviNomGen
                   where nome is not null && !nome.ToUpper().Contains("DILUENTE")
                       && !nome.ToUpper().Contains("DILUÍDA")
                   select (a.ApmNum, nome, nomeGenerico, psvCod, a.ApmTipo)).ToList();

        // Note que como já fizemos o distinct no início, pode haver casos onde "seja localizado mais de uma vez" pois tais elementos possuem alguma diferença (ex: nome ou número de apm). Para resolver isso, é feito um groupBy pelo código do mais usado no final do processamento
        var codigosMaisUsado = await _context.Mmus
            .Where(m => m.MmuPsvCod == psvCod)
            .OrderByDescending(m => m.MmuTot)
            .Take(10)
            .Select(m => m.MmuCod.Trim())
            .ToListAsync();

        // The first entry per ApmNum is kept. The trimmed generic part is appended with no space:
        // name "ABC" with generic "XYZ" gives "ABC(XYZ)", and without a generic it gives "ABC".
        // Sorting on the negated Contains puts top-ten codes first (false before true), then by
        // MmuCod.
        return list.GroupBy(m => m.ApmNum, m => new Mmu
        {
            MmuCod = m.nome.Trim() + $" {((!string.IsNullOrWhiteSpace(m.nomeGenerico)) ? $"({m.nomeGenerico})" : string.Empty)}".Trim(),
            MmuTip = m.ApmTipo,
            MmuPsvCod = m.psvCod,
        }).Select(g => g.First())
        .OrderBy(m => !codigosMaisUsado.Contains(m.MmuCod.Trim()))
        .ThenBy(m => m.MmuCod)
        .ToList();
    }

    /// <summary>
    /// Loads every row for the provider, then compares type and code trimmed in memory, so padded
    /// stored values still match. The result is tracked and can be passed to RemoverMaisUsado.
    /// </summary>
    public async Task<Mmu?> BuscarMaisUsadoAsync(int psvCod, string mmuTip, string mmuCod)
    {
        return (await _context.Mmus.Where(m => m.MmuPsvCod == psvCod).ToListAsync())
                      .FirstOrDefault(m => m.MmuTip.Trim() == mmuTip.Trim() &&
                                          m.MmuCod.Trim() == mmuCod.Trim());
    }

    public async Task AdicionarMaisUsadoAsync(Mmu mmu)
    {
        // Only stages the insert; the row is written when the context is saved.
        await _context.Mmus.AddAsync(mmu);
    }

    public void RemoverMaisUsado(Mmu mmu)
    {
        // Only marks the entity deleted; it must be tracked by this context, such as the one
        // BuscarMaisUsadoAsync returns.
        _context.Mmus.Remove(mmu);
    }
}
