/*
 * Reads and writes the image records that serve as TISS documents attached to a service order,
 * using the shared SmartDbContext or, for one write, a separate auxiliary database. Both document
 * queries start from MontarQueryDocumentos, which applies the service-order link and
 * personal-visibility filter, and end in ProjetarDocumentos, which shapes each row for display.
 * Reads run without tracking except BuscarImgPorCodAsync. Adds and updates on the shared context
 * only queue changes and nothing here saves them, while AdicionarImgEmCaxAsync saves at once in
 * its own context.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.DocumentoTiss;
using Smart.Application.Extensao;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories;

public partial class DocumentoTissRepository : IDocumentoTissRepository
{
    /// <summary>
    /// Shared context where adds and updates are queued but never saved by this class.
    /// </summary>
    private readonly SmartDbContext _context;
    /// <summary>
    /// Supplies the database type needed to open a connection to an auxiliary (CAX) database.
    /// </summary>
    private readonly InfoBancoService _infoBancoService;

    public DocumentoTissRepository(SmartDbContext context, InfoBancoService infoBancoService)
    {
        _context = context;
        _infoBancoService = infoBancoService;
    }

    #region Consultas

    public async Task<Osm?> BuscarOsPorChaveAsync(short osmSerie, int osmNum)
    {
        return await _context.Osms
            .AsNoTracking()
            .FirstOrDefaultAsync(o => o.OsmSerie == osmSerie && o.OsmNum == osmNum);
    }

    public async Task<string?> BuscarNomeConvenioAsync(string cnvCod)
    {
        return await _context.Cnvs
            .AsNoTracking()
            .Where(c => c.CnvCod == cnvCod)
            .Select(c => c.CnvNome)
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// Rows marked "S" as logically deleted are ignored. The status list becomes a SQL IN filter,
    /// so an empty list always gives false.
    /// </summary>
    public async Task<bool> ExisteRclComStatusAsync(short osmSerie, int osmNum, IEnumerable<string> status)
    {
        return await _context.Rcls
            .AsNoTracking()
            .AnyAsync(r => r.RclOsmSerie == osmSerie
                && r.RclOsm == osmNum
                && r.RclDelLogica != "S"
                && status.Contains(r.RclEsts));
    }

    /// <summary>
    /// With incluirExcluidos false, rows with ImgDelLogica "S" are dropped; otherwise they come
    /// back with Excluido set to true.
    /// </summary>
    public async Task<List<DTODocumentoTiss>> BuscarPorOsAsync(short osmSerie, int osmNum, bool incluirExcluidos, string login)
    {
        var query = MontarQueryDocumentos(osmSerie, osmNum, login);

        if (!incluirExcluidos)
            query = query.Where(img => img.ImgDelLogica != "S");

        return await ProjetarDocumentos(query).ToListAsync();
    }

    /// <summary>
    /// No deleted filter is applied, so a logically deleted document is still found. Returns null
    /// when the code is not linked to this order or is another user's personal document.
    /// </summary>
    public async Task<DTODocumentoTiss?> BuscarPorCodAsync(short osmSerie, int osmNum, decimal imgCod, string login)
    {
        return await ProjetarDocumentos(
                MontarQueryDocumentos(osmSerie, osmNum, login)
                    .Where(img => img.ImgCod == imgCod))
            .FirstOrDefaultAsync();
    }

    public async Task<List<Tdp>> BuscarTiposDocumentoTissAsync()
    {
        // Only types whose TISS code is non-blank after trimming are kept, so whitespace-only
        // codes are excluded.
        return await _context.Tdps
            .AsNoTracking()
            .Where(t => t.TdpDelLogica != "S" && t.TdpCodTiss != null && t.TdpCodTiss.Trim().Length > 0)
            .OrderBy(t => t.TdpDescr)
            .ToListAsync();
    }

    public async Task<List<DTOProcedimentoOs>> BuscarProcedimentosOsAsync(short osmSerie, int osmNum)
    {
        // The join matches on the type and code pair. Distinct makes a procedure requested several
        // times on the order appear once.
        return await _context.Smms
            .AsNoTracking()
            .Join(
                _context.Smks.AsNoTracking(),
                smm => new { Tipo = smm.SmmTpcod, Cod = smm.SmmCod },
                smk => new { Tipo = smk.SmkTipo, Cod = smk.SmkCod },
                (smm, smk) => new { smm, smk })
            .Where(x => x.smm.SmmOsmSerie == osmSerie && x.smm.SmmOsm == osmNum)
            .Select(x => new DTOProcedimentoOs
            {
                SmkTipo = x.smk.SmkTipo,
                SmkCod = x.smk.SmkCod,
                SmkDescr = x.smk.SmkRot
            })
            .Distinct()
            .OrderBy(x => x.SmkDescr)
            .ToListAsync();
    }

    /// <summary>
    /// This query is tracked, so changes to the returned entity are picked up when the shared
    /// context saves.
    /// </summary>
    public async Task<Img?> BuscarImgPorCodAsync(decimal imgCod)
    {
        return await _context.Imgs.FirstOrDefaultAsync(i => i.ImgCod == imgCod);
    }

    public async Task<bool> ExisteVinculoComOsAsync(short osmSerie, int osmNum, decimal imgCod)
    {
        return await _context.ImgOsms
            .AsNoTracking()
            .AnyAsync(v => v.ImgOsmOsmSerie == osmSerie
                && v.ImgOsmOsmNum == osmNum
                && v.ImgOsmImgCod == imgCod);
    }

    #endregion

    #region Gravacoes

    /// <summary>
    /// Only queues the insert; the row is written when the shared context is saved.
    /// </summary>
    public async Task AdicionarImgAsync(Img img)
    {
        await _context.Imgs.AddAsync(img);
    }

    /// <summary>
    /// Writes to a separate database and saves immediately, outside the shared context's pending
    /// changes. Throws SmartErrorException when no CAX row has this id.
    /// </summary>
    public async Task AdicionarImgEmCaxAsync(Img img, int caxId)
    {
        var cax = await _context.Caxs
            .AsNoTracking()
            .FirstOrDefaultAsync(c => c.CaxId == caxId);

        if (cax == null)
            throw new SmartErrorException("Banco auxiliar (CAX) não encontrado.");

        var conexaoBanco = new ConexaoBanco(cax, _infoBancoService._tipoBanco);
        // The auxiliary context is disposed when the method returns, so it stops tracking img.
        using var contextoCax = new SmartDbCaxContext(conexaoBanco);

        await contextoCax.Imgs.AddAsync(img);
        await contextoCax.SaveChangesAsync();
    }

    public async Task AdicionarImgOsmAsync(ImgOsm imgOsm)
    {
        await _context.ImgOsms.AddAsync(imgOsm);
    }

    /// <summary>
    /// Update marks the whole entity as modified; nothing is saved here.
    /// </summary>
    public Task AtualizarImgAsync(Img img)
    {
        _context.Imgs.Update(img);
        return Task.CompletedTask;
    }

    #endregion

    #region Auxiliares

    private IQueryable<Img> MontarQueryDocumentos(
        short osmSerie,
        int osmNum,
        string login)
    {
        // A personal document (ImgIndPessoal "S") is visible only when ImgUsrLoginReg equals the
        // given login; non-personal ones are visible to everyone.
        var query =
            from img in _context.Imgs.AsNoTracking()
            join vinculo in _context.ImgOsms.AsNoTracking() on img.ImgCod equals vinculo.ImgOsmImgCod
            where vinculo.ImgOsmOsmSerie == osmSerie
                && vinculo.ImgOsmOsmNum == osmNum
                && (img.ImgIndPessoal != "S" || img.ImgUsrLoginReg == login)
            select img;

        return query;
    }

        /// <summary>
    /// Documento como a tela o lista: descrição do tipo pela TDP, do procedimento pela SMK;
    /// transmitido quando já tem protocolo.
    /// </summary>
    private IQueryable<DTODocumentoTiss> ProjetarDocumentos(IQueryable<Img> query)
    {
        // The descriptions come from correlated subqueries and are null when no TDP or SMK row
        // matches. Transmitido is true for any non-null protocol, including an empty one.
        return query.Select(img => new DTODocumentoTiss
        {
            ImgCod = img.ImgCod,
            ImgNome = img.ImgNome,
            ImgDthrReg = img.ImgDthrReg,
            ImgObs = img.ImgObs,
            ImgTipoDoc = img.ImgTipoDoc,
            ImgTipoDocDescr = _context.Tdps.Where(t => t.TdpCod == img.ImgTipoDoc).Select(t => t.TdpDescr).FirstOrDefault(),
            ImgSmkTipo = img.ImgSmkTipo,
            ImgSmkCod = img.ImgSmkCod,
            ImgSmkDescr = _context.Smks.Where(s => s.SmkTipo == img.ImgSmkTipo && s.SmkCod == img.ImgSmkCod).Select(s => s.SmkRot).FirstOrDefault(),
            ImgStatusDoc = img.ImgStatusDoc,
            ImgProtocoloDoc = img.ImgProtocoloDoc,
            Excluido = img.ImgDelLogica == "S",
            Transmitido = img.ImgProtocoloDoc != null
        });
    }

    #endregion
}
