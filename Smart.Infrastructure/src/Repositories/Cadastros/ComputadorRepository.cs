/*
 * Lists the network computers a user may use, joining hosts linked directly to the login with
 * hosts linked to any of the user's groups, and looks up a sector name by code. Both paths go
 * through Ativos, so a host whose active flag trims and upper-cases to "N" is left out, and a null
 * flag counts as active. Direct links are filtered in the database, while group links are loaded
 * and filtered in memory. Logins, group codes, hosts and sector codes are compared trimmed and
 * upper-cased.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.Usuario;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories.Cadastros;

public sealed class ComputadorRepository : IComputadorRepository
{
    // Valor de PcRedeAtivo que marca o computador como inativo.
    private const string Inativo = "N";

    private readonly SmartDbContext _context;

    public ComputadorRepository(SmartDbContext context) => _context = context;

    public async Task<List<DTOComputadorUsuario>> BuscarComputadoresPorUsuarioAsync(
        string login, IReadOnlyCollection<string> grpCods)
    {
        // direto do usuario + de grupos, sem repetir host
        var direto = await ConsultaPorUsuario(login)
            .Select(pc => new Computador(pc.PcRedeHost, pc.PcRedeDescricao))
            .ToListAsync();

        var porGrupo = await BuscarPorGruposAsync(grpCods);

        // Direct hosts come before group hosts in the Concat, so when a host appears in both,
        // First() keeps the direct description. The grouping key is trimmed but not upper-cased,
        // so "pc01" and "PC01" end up as two entries.
        return direto.Concat(porGrupo)
            .GroupBy(pc => pc.Host.Trim())
            .Select(g => new DTOComputadorUsuario
            {
                HostCod = g.Key,
                HostDescr = (g.First().Descricao ?? string.Empty).Trim()
            })
            .OrderBy(c => c.HostDescr)
            .ToList();
    }

    public async Task<bool> ComputadorDoUsuarioAsync(
        string login, IReadOnlyCollection<string> grpCods, string hostCod)
    {
        if (string.IsNullOrWhiteSpace(hostCod)) return false;
        var host = hostCod.Trim().ToUpper();

        // The direct check runs first as a database query, and groups are loaded only when it
        // finds no match.
        if (await ConsultaPorUsuario(login)
            .AnyAsync(pc => pc.PcRedeHost.Trim().ToUpper() == host))
            return true;

        var porGrupo = await BuscarPorGruposAsync(grpCods);
        return porGrupo.Any(pc => pc.Host.Trim().ToUpper() == host);
    }

    public async Task<string> BuscarNomeSetorAsync(string strCod)
    {
        if (string.IsNullOrWhiteSpace(strCod)) return string.Empty;
        var cod = strCod.Trim().ToUpper();

        var nome = await _context.Strs.AsNoTracking()
            .Where(s => s.StrCod.Trim().ToUpper() == cod)
            .Select(s => s.StrNome)
            .FirstOrDefaultAsync();

        // An unknown code yields an empty string rather than null.
        return (nome ?? string.Empty).Trim();
    }

    // Computadores ativos vinculados diretamente ao usuário, juntados por igualdade de host.
    private IQueryable<PcRede> ConsultaPorUsuario(string login)
    {
        // An empty query, not null, lets callers still compose it and call ToListAsync or AnyAsync
        // on it.
        if (string.IsNullOrWhiteSpace(login))
            return _context.PcRedes.AsNoTracking().Where(_ => false); // nada de vínculo sem usuário

        var loginUpper = login.Trim().ToUpper();
        // The join matches raw host values without trimming, unlike the trimmed comparisons used
        // for the login and the host code.
        return _context.PcRedeUsrs.AsNoTracking()
            .Join(Ativos(), pcu => pcu.PcRedeUsrHost, pc => pc.PcRedeHost, (pcu, pc) => new { pcu, pc })
            .Where(x => x.pcu.PcRedeUsrLogin.Trim().ToUpper() == loginUpper)
            .Select(x => x.pc);
    }

    // Computadores ativos dos grupos do usuario que tambem estao ativos em PcRede.
    private async Task<List<Computador>> BuscarPorGruposAsync(IReadOnlyCollection<string> grpCods)
    {
        var grupos = (grpCods ?? Array.Empty<string>())
            .Where(g => !string.IsNullOrWhiteSpace(g))
            .Select(g => g.Trim().ToUpper())
            .ToHashSet();

        if (grupos.Count == 0) return new List<Computador>();

        // This reads every group link to an active host, whatever the group, and the requested
        // groups are applied only after loading.
        var vinculos = await _context.PcRedeGrps.AsNoTracking()
            .Join(Ativos(), pcg => pcg.PcRedeGrpHost, pc => pc.PcRedeHost,
                (pcg, pc) => new { pcg.PcRedeGrpCod, pc.PcRedeHost, pc.PcRedeDescricao })
            .ToListAsync();

        return vinculos
            .Where(v => grupos.Contains(v.PcRedeGrpCod.Trim().ToUpper()))
            .Select(v => new Computador(v.PcRedeHost, v.PcRedeDescricao))
            .ToList();
    }

    private IQueryable<PcRede> Ativos() =>
        _context.PcRedes.AsNoTracking()
            .Where(pc => pc.PcRedeAtivo == null || pc.PcRedeAtivo.Trim().ToUpper() != Inativo);

    private sealed record Computador(string Host, string Descricao);
}
