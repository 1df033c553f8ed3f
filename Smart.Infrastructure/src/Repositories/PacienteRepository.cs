/*
 * Reads patient records and related lookup data through EF Core with AsNoTracking, returning
 * entities or tuples. Search combines optional CPF, name and register filters. The photo lookup
 * can switch to a second database context built from a Caxs row. The remaining methods resolve a
 * patient's current sector, admission location, religion text and chart numbers. All queries go
 * through the injected SmartDbContext; InfoBancoService only supplies _tipoBanco for that
 * secondary connection.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.Paciente;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories;

public class PacienteRepository : IPacienteRepository
{
    private readonly SmartDbContext _context;
    private readonly InfoBancoService _infoBancoService;

    public PacienteRepository(SmartDbContext context, InfoBancoService infoBancoService)
    {
        _context = context;
        _infoBancoService = infoBancoService;
    }

    public async Task<List<(Pac Paciente, ClsPac Classificacao, string? ProfissaoNome, string? ConvenioNome)>> BuscaAsync(
        DTOPacienteFiltro paciente)
    {
        var query = _context.Pacs.AsNoTracking()
            .AsQueryable();

        if (!string.IsNullOrWhiteSpace(paciente.PacNumcpf))
        {
            // Keeps only digits, so "123.456.789-00" becomes "12345678900". If nothing remains
            // (e.g. "---"), the CPF filter is skipped instead of matching no rows.
            var cpf = new string(paciente.PacNumcpf.Where(char.IsDigit).ToArray());
            if (!string.IsNullOrEmpty(cpf))
                query = query.Where(p => p.PacNumcpf == cpf);
        }

        if (!string.IsNullOrWhiteSpace(paciente.PacNome))
        {
            // Lowercasing both the term and the column makes the substring match case-insensitive
            // whatever the database collation.
            var nome = paciente.PacNome.Trim().ToLower();
            query = query.Where(p => p.PacNome.ToLower().Contains(nome));
        }

        if (paciente.PacReg.HasValue)
        {
            query = query.Where(p => p.PacReg == paciente.PacReg.Value);
        }

        // Filters combine with AND; with none set, every patient is returned. Each lookup in the
        // projection yields null when no matching code exists: classification, profession name and
        // convenio name.
        var resultado = await query
            .Select(p => new
            {
                Paciente = p,
                Classificacao = _context.ClsPacs.FirstOrDefault(c => c.ClsPPacReg == p.PacReg),
                ProfissaoNome = _context.Pros.Where(pr => pr.ProCod == p.PacProCod).Select(pr => pr.ProNome).FirstOrDefault(),
                ConvenioNome = _context.Cnvs.Where(c => c.CnvCod == p.PacCnvCod).Select(c => c.CnvNome).FirstOrDefault()
            })
            .ToListAsync();

        // Expression trees cannot contain tuple literals, so the anonymous type is materialized
        // first and reshaped in memory.
        return resultado
            .Select(item => (item.Paciente, item.Classificacao, item.ProfissaoNome, item.ConvenioNome))
            .ToList();
    }

    public async Task<(Img Imagem, Pac Paciente)?> BuscaImagemAsync(int registro)
    {
        // This is an inner join, so a patient whose PacImgCodFoto matches no Imgs row makes the
        // whole result null. It does not produce a patient with a null image.
        var queryResult = await _context.Pacs.AsNoTracking()
            .Where(pac => pac.PacReg == registro)
            .Join(
                _context.Imgs.AsNoTracking(),
                pac => pac.PacImgCodFoto,
                imagemDb => imagemDb.ImgCod,
                (pac, imagemDb) => new { Imagem = imagemDb, Paciente = pac }
            )
            .FirstOrDefaultAsync();

        if (queryResult == null)
            return null;

        var img = queryResult.Imagem;

        // A positive ImgCaxId sends the image fetch to the database described by that Caxs row. If
        // the row is missing, the image from the main context is kept.
        if (img.ImgCaxId > 0)
        {
            var caxController = await _context.Caxs.AsNoTracking()
                .FirstOrDefaultAsync(c => c.CaxId == img.ImgCaxId);

            if (caxController != null)
            {
                var connectionString = new ConexaoBanco(caxController, _infoBancoService._tipoBanco);
                // The secondary context is disposed as soon as this method returns.
                using var caxContext = new SmartDbCaxContext(connectionString);
                // If the secondary database has no row with this code, img becomes null while the
                // patient is still returned.
                img = await caxContext.Imgs.AsNoTracking().FirstOrDefaultAsync(i =>
                    i.ImgCod == queryResult.Paciente.PacImgCodFoto);
            }
        }

        return (img, queryResult.Paciente);
    }

    public async Task<string> BuscarReligiao(int pdcReligiao)
    {
        // An unknown religion code yields an empty string rather than null.
        return await _context.PdcRs.AsNoTracking().Where(p => p.PdcRCod == pdcReligiao).Select(p => p.PdcRDescr)
            .FirstOrDefaultAsync() ?? "";
    }

    public async Task<string?> BuscaSetorAtualAsync(int registro)
    {
        // Hsps rows carry their own status and Osms rows are fixed at "A". Sorting is by
        // descending string order, so a row with status "I" outranks any "A" row; ties go to the
        // newest date. With no rows in either source, the result is null.
        var queryResult = await _context.Hsps.AsNoTracking()
            .Where(hsp => hsp.HspPac == registro)
            .Join(
                _context.Strs.AsNoTracking(),
                hsp => hsp.HspStrCod,
                str => str.StrCod,
                (hsp, str) => new { SetorNome = str.StrNome, Data = hsp.HspDthre, Status = hsp.HspStat }
            )
            .Concat(
                _context.Osms.AsNoTracking()
                    .Where(osm => osm.OsmPac == registro)
                    .Join(
                        _context.Strs.AsNoTracking(),
                        osm => osm.OsmStr,
                        str => str.StrCod,
                        (osm, str) => new { SetorNome = str.StrNome, Data = osm.OsmDthr, Status = "A" }
                    )
            )
            .OrderByDescending(x => x.Status)
            .ThenByDescending(x => x.Data)
            .FirstOrDefaultAsync();

        return queryResult?.SetorNome;
    }

    public async Task<(Loc Local, Str Setor)?> GetLocacaoPaciente(int pacReg, short hspNum)
    {
        // Sector joins location on LocStr. Location register then joins the single admission
        // identified by pacReg and hspNum; the first match wins, or null if none.
        var queryResult = await _context.Strs.AsNoTracking()
            .Join(
                _context.Locs.AsNoTracking(),
                str => str.StrCod,
                loc => loc.LocStr,
                (str, loc) => new { Local = loc, Setor = str, Loc = loc.LocReg }
            )
            .Join(
                _context.Hsps.AsNoTracking()
                    .Where(hsp => hsp.HspPac == pacReg && hsp.HspNum == hspNum),
                combined => combined.Loc,
                hsp => hsp.HspLoc,
                (combined, hsp) => new { combined.Local, combined.Setor }
            )
            .FirstOrDefaultAsync();

        if (queryResult == null)
            return null;

        return (queryResult.Local, queryResult.Setor);
    }

    public async Task<int> GetPacienteProntuario(int pacReg)
    {
        // A missing patient, or one with no chart value, yields 0.
        int? pront = await _context.Pacs.AsNoTracking().Where(p => p.PacReg == pacReg).Select(p => p.PacPront)
            .FirstOrDefaultAsync();

        return pront ?? 0;
    }

    public async Task<int> GetPacienteProntuarioPorSetor(int pacReg, string setor)
    {
        // Rows marked "I" are excluded and a null flag counts as active. No match returns 0.
        return await _context.Npp.AsNoTracking()
            .Where(n => n.NppPacReg == pacReg && n.NppStrCod == setor && (n.NppInativo == null || n.NppInativo != "I"))
            .Select(n => n.NppPront)
            .FirstOrDefaultAsync();
    }
}
