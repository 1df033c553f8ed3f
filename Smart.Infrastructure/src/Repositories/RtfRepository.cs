/*
 * Read-only lookups over SmartDbContext that gather the patient, admission, agreement,
 * professional, exam order, sample and configuration data used to build an RTF clinical record.
 * Each method runs a single query, and entity queries use AsNoTracking, so returned objects are
 * detached and edits to them are not saved through this context. Single-row lookups take the first
 * match with FirstOrDefaultAsync and no ordering, so when several rows qualify the database
 * decides which one comes back. Some methods turn a missing value into an empty string while
 * others return null, so callers must handle both. The methods share only the injected context,
 * and as with any DbContext their calls should be awaited one at a time rather than run
 * concurrently.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.RegistroClinico;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories;

public class RtfRepository : IRtfRepository
{
    /// <summary>
    /// Injected and never disposed here; its lifetime belongs to whoever created this repository.
    /// </summary>
    private readonly SmartDbContext _context;

    public RtfRepository(SmartDbContext context)
    {
        _context = context;
    }

    /// <summary>
    /// Null when no patient has this record number.
    /// </summary>
    public async Task<Pac?> GetPac(int pacReg)
    {
        return await _context.Pacs.AsNoTracking().Where(p => p.PacReg == pacReg).FirstOrDefaultAsync();
    }
    
    /// <summary>
    /// Both bounds are inclusive, so an arrival stamped exactly at dthrFim still matches; of
    /// several arrivals in the window, an arbitrary one is returned.
    /// </summary>
    public async Task<Fle?> GetFle(int pacReg, DateTime dthrIni, DateTime dthrFim)
    {
        return await _context.Fles.AsNoTracking().Where(f => f.FlePacReg == pacReg
            && f.FleDthrChegada >= dthrIni && f.FleDthrChegada <= dthrFim).FirstOrDefaultAsync();
    }
    
    /// <summary>
    /// Same inclusive window as GetFle, applied to the AcpDtult timestamp.
    /// </summary>
    public async Task<Acp?> GetAcp(int pacReg, DateTime dthrIni, DateTime dthrFim)
    {
        return await _context.Acps.AsNoTracking().Where(a => a.AcpPacReg == pacReg
            && a.AcpDtult >= dthrIni && a.AcpDtult <= dthrFim).FirstOrDefaultAsync();
    }
    
    public async Task<Cnv?> GetCnv(string pacCnv)
    {
        return await _context.Cnvs.AsNoTracking().Where(c => c.CnvCod == pacCnv).FirstOrDefaultAsync();
    }
    
    /// <summary>
    /// Inner join from agreement to company on the company code, so an agreement whose code matches
    /// no company yields no row and the awaited result is null.
    /// </summary>
    public async Task<string> GetCnvEmp(string pacCnv)
    {
        return await _context.Cnvs.AsNoTracking()
            .Join(_context.Emps, cnv => cnv.CnvEmpCod, emp => emp.EmpCod,
                (cnv, emp) => new { cnv, emp })
            .Where(x => x.cnv.CnvCod == pacCnv)
            .Select(x => x.emp.EmpNomeFantasia)
            .FirstOrDefaultAsync();
    }
    
    /// <summary>
    /// Takes a decimal key because the profession code is compared directly with the decimal ProCod
    /// column.
    /// </summary>
    public async Task<Pro?> GetProfissao(decimal pacProCod)
    {
        return await _context.Pros.AsNoTracking()
            .Where(p => p.ProCod == pacProCod)
            .FirstOrDefaultAsync();
    }
    
    /// <summary>
    /// Joins the patient's diagnosis code to the Cid table; a patient without a code, or with a
    /// code absent from Cid, produces no row and null.
    /// </summary>
    public async Task<Cid?> GetCidP(int pacReg)
    {
        return await _context.Pacs.AsNoTracking()
            .Join(_context.Cids, pac => pac.PacDiagCid, cid => cid.CidCod,
                (pac, cid) => new { pac, cid })
            .Where(x => x.pac.PacReg == pacReg)
            .Select(x => x.cid)
            .FirstOrDefaultAsync();
    }
    
    /// <summary>
    /// Matches only admissions with status "A" and treatment flag "T"; GetHspNaoAberto below uses
    /// the opposite test on status alone.
    /// </summary>
    public async Task<Hsp?> GetHspInt(int pacReg)
    {
        return await _context.Hsps.AsNoTracking()
            .Where(h => h.HspPac == pacReg && h.HspStat == "A" && h.HspTratInt == "T")
            .FirstOrDefaultAsync();
    }
    
    public async Task<Hsp?> GetHspNaoAberto(int pacReg)
    {
        return await _context.Hsps.AsNoTracking()
            .Where(h => h.HspPac == pacReg && h.HspStat != "A")
            .FirstOrDefaultAsync();
    }
    
    /// <summary>
    /// Resolves a login to its professional through the user's UsrPsv link; null when the login is
    /// unknown or the user has no linked professional.
    /// </summary>
    public async Task<Psv?> GetPsvLogin(string usuario)
    {
        return await _context.Psvs.AsNoTracking()
            .Join(_context.Usrs, psv => psv.PsvCod, usr => usr.UsrPsv,
                (psv, usr) => new { psv, usr })
            .Where(x => x.usr.UsrLogin == usuario)
            .Select(x => x.psv)
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// The parameter is the professional's signature image code, looked up by ImgCod.
    /// </summary>
    public async Task<Img?> GetImg(decimal psvImgCodAssinat)
    {
        return await _context.Imgs.AsNoTracking()
            .Where(x => x.ImgCod == psvImgCodAssinat)
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// Both the descriptor and the attribute number must match.
    /// </summary>
    public async Task<Atr?> GetAtr(int descritor, int atributo)
    {
        return await _context.Atrs.AsNoTracking()
            .Where(a => a.AtrDsc == descritor && a.AtrNum == atributo)
            .FirstOrDefaultAsync();
    }

    public async Task<Psv?> GetPsv(int psvCod)
    {
        return await _context.Psvs.AsNoTracking()
            .Where(x => x.PsvCod == psvCod)
            .FirstOrDefaultAsync();    
    }

    /// <summary>
    /// The timestamp must match exactly, so a value that differs even slightly in its time part
    /// finds nothing.
    /// </summary>
    public async Task<Pex?> GetPex(int pexPac, DateTime pexDthr)
    {
        return await _context.Pexs.AsNoTracking()
            .Where(x => x.PexPac == pexPac && x.PexDthr == pexDthr)
            .FirstOrDefaultAsync();  
    }

    /// <summary>
    /// Returns every specialty linked to the professional together with its RQE code, and an empty
    /// list, not null, when there are none.
    /// </summary>
    public async Task<List<DtoRtfEspecialidade>> GetEspecialidade(int pexMed)
    {
        return await _context.Esps.AsNoTracking()
            .Join(_context.Esms, esp => esp.EspCod, esm => esm.EsmEsp,
                (esp, esm) => new { esp, esm })
            .Where(x => x.esm.EsmMed == pexMed)
            .Select(x => new DtoRtfEspecialidade()
            {
                EspNome = x.esp.EspNome,
                EsmCodRqe = x.esm.EsmCodRqe,
            }).ToListAsync();
    }
    
    /// <summary>
    /// Yields "" both when the code is unknown and when the stored name is null.
    /// </summary>
    public async Task<string> GetCid(string pexCid)
    {
        return await _context.Cids.AsNoTracking()
            .Where(x => x.CidCod == pexCid)
            .Select(x => x.CidNome)
            .FirstOrDefaultAsync() ?? "";
    }

    /// <summary>
    /// All three keys (patient, admission, number) must match.
    /// </summary>
    public async Task<Apm?> GetApm(int apmPac, int apmHsp, int apmNum)
    {
        return await _context.Apms.AsNoTracking()
            .Where(x => x.ApmPac == apmPac && x.ApmHsp == apmHsp && x.ApmNum == apmNum)
            .FirstOrDefaultAsync();
    }

    public async Task<Pdc?> GetPdc(int pacReg)
    {
        return await _context.Pdcs.AsNoTracking()
            .Where(x => x.PdcPacReg == pacReg)
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// Null or zero returns "" without touching the database; otherwise "" also covers an unknown
    /// city or a null name.
    /// </summary>
    public async Task<string?> GetCidadeNome(decimal? cdeCod)
    {
        if (!cdeCod.HasValue || cdeCod == 0)
        {
            return "";
        }
        
        return await _context.Cdes.AsNoTracking()
            .Where(x => x.CdeCod == cdeCod)
            .Select(x => x.CdeNome)
            .FirstOrDefaultAsync() ?? "";
    }

    /// <summary>
    /// Inner join on the patient's location code, so a patient without a matching location gives ""
    /// rather than null.
    /// </summary>
    public async Task<string?> GetLocacaoPac(int pacReg)
    {
        var lta = await _context.Pacs.AsNoTracking()
            .Join(_context.Lta,
                pac => pac.PacLtaCod,
                lta => lta.LtaCod,
                (pac, lta) => new { pac, lta })
            .Where(x => x.pac.PacReg == pacReg)
            .Select(x => x.lta)
            .FirstOrDefaultAsync();

        return lta != null ? lta.LtaDesc : "";
    }

    /// <summary>
    /// Keeps only billed, principal diagnoses that are not logically deleted, with a null deletion
    /// flag counted as not deleted; returns the CID code or an empty string.
    /// </summary>
    public async Task<string?> GetPdg(int pacReg, int hspNum)
    {
        var pdg = await _context.Pdgs.AsNoTracking()
            .Where(x => x.PdgPac == pacReg &&
                        x.PdgHsp == hspNum &&
                        x.PdgIndFat == "S" && x.PdgPrincipal == "S" && (x.PdgDelLogica == null || x.PdgDelLogica != "S"))
            .FirstOrDefaultAsync();
        
        return pdg != null ? pdg.PdgCid : string.Empty;
    }
    
    /// <summary>
    /// Reads the first configuration row with no filter or ordering, falling back to "".
    /// </summary>
    public async Task<string> GetCfgCidadeCarta()
    {
        return await _context.Cfgs.AsNoTracking()
            .Select(c => c.CfgCid)
            .FirstOrDefaultAsync() ?? "";
    }
    
    /// <summary>
    /// Same unfiltered first-row read as GetCfgCidadeCarta, for the company field.
    /// </summary>
    public async Task<string> GetCfgEmpresa()
    {
        return await _context.Cfgs.AsNoTracking()
            .Select(c => c.CfgEmp)
            .FirstOrDefaultAsync() ?? "";
    }

    /// <summary>
    /// A null or empty code returns "" before any query is built.
    /// </summary>
    public async Task<string> GetSetorNome(string strCod)
    {
        if (string.IsNullOrEmpty(strCod))
        {
            return "";
        }
        
        return await _context.Strs.AsNoTracking()
            .Where(s => s.StrCod == strCod)
            .Select(s => s.StrNome)
            .FirstOrDefaultAsync() ?? "";
    }

    /// <summary>
    /// Counts the order's samples that have neither a collection time nor a Pvrs time; for three
    /// samples with one collected, the result is 2.
    /// </summary>
    public async Task<int> ContarExamesPendentesOs(short osmSerie, int osmNum)
    {
        var count = await _context.Smms.CountAsync(s => s.SmmOsmSerie == osmSerie && s.SmmOsm == osmNum 
            && (s.SmmDthrColeta == null && s.SmmDthrPvrs == null));
        
        return count;
    }

    /// <summary>
    /// Non-positive series or number returns null without querying.
    /// </summary>
    public async Task<Osm?> GetOsm(short osmSerie, int osmNum)
    {
        if (osmSerie <= 0 || osmNum <= 0)
        {
            return null;
        }
        
        return await _context.Osms.AsNoTracking()
            .FirstOrDefaultAsync(o => o.OsmSerie == osmSerie && o.OsmNum == osmNum);
    }

    /// <summary>
    /// Any non-positive key short-circuits to null; otherwise the three-part key selects one
    /// sample.
    /// </summary>
    public async Task<Smm?> GetSmm(short osmSerie, int osmNum, int smmNum)
    {
        if (osmSerie <= 0 || osmNum <= 0 || smmNum <= 0)
        {
            return null;
        }
        
        return await _context.Smms.AsNoTracking()
            .FirstOrDefaultAsync(s => s.SmmOsmSerie == osmSerie && s.SmmOsm == osmNum && s.SmmNum == smmNum);
    }

    /// <summary>
    /// Returns the latest collection time among the order's samples, or null for non-positive keys.
    /// </summary>
    public async Task<DateTime?> GetMaxSmmDthrColeta(short osmSerie, int osmNum)
    {
        if(osmSerie <= 0 || osmNum <= 0) 
        {
            return null;
        }
        
        // The collection time is nullable, so MaxAsync returns null when no sample of the order
        // has one, instead of throwing on an empty sequence.
        return await _context.Smms.AsNoTracking()
            .Where(s => s.SmmOsmSerie == osmSerie && s.SmmOsm == osmNum && s.SmmDthrColeta != null)
            .MaxAsync(s => s.SmmDthrColeta);
    }

    /// <summary>
    /// Each release row is joined to its user by login, and all six keys must match; one entry is
    /// produced per matching release, and the list is empty when there are none.
    /// </summary>
    public async Task<List<DtoRtfUsuarioLibera>> GetUsuariosLibera(string rclCod, short? osmSerie, int? osmNum, int pacReg, string rclTpcod, DateTime rclDthr)
    {
        return await _context.RclLibs.AsNoTracking()
            .Join(_context.Usrs,
                lib => lib.RclLibUsr,
                usr => usr.UsrLogin,
                (lib, usr) => new { lib, usr })
            .Where(x => x.lib.RclLibRcl == rclCod 
                        && x.lib.RclLibOsmSerie == osmSerie 
                        && x.lib.RclLibOsm == osmNum 
                        && x.lib.RclLibPac == pacReg 
                        && x.lib.RclLibTpCod == rclTpcod 
                        && x.lib.RclLibDthr == rclDthr)
            .Select(x => new DtoRtfUsuarioLibera
            {
                UsrNome = x.usr.UsrNome,
                UsrReg = x.usr.UsrReg,
            })
            .ToListAsync();
    }

    /// <summary>
    /// Projects only the company and parent-sector codes of the sector; null when the sector code
    /// is unknown.
    /// </summary>
    public async Task<DtoRtfLogotipoSetor?> GetLogotipoSetor(string strCod)
    {
        return await _context.Strs.AsNoTracking().Where(s => s.StrCod == strCod)
            .Select(s => new DtoRtfLogotipoSetor()
            {
                StrEmpCod = s.StrEmpCod,
                StrStrCod = s.StrStrCod,
            })
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// Follows the company's image code to the image row and returns its bytes; null when the
    /// company is missing, has no matching image, or the image column is null.
    /// </summary>
    public async Task<byte[]?> GetImagemLogotipoEmpresa(int empCod)
    {
        return await _context.Emps.AsNoTracking()
            .Join(_context.Imgs.AsNoTracking(), e => e.EmpImgCod, img => img.ImgCod, (e, img) => new { e, img })
            .Where(x => x.e.EmpCod == empCod)
            .Select(x => x.img.ImgImagem)
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// Same sector projection as GetLogotipoSetor, returned as a DtoRtfSetorEmpresa.
    /// </summary>
    public async Task<DtoRtfSetorEmpresa?> GetSetorEmpresa(string strCod)
    {
        return await _context.Strs.AsNoTracking().Where(s => s.StrCod == strCod).Select(s => new DtoRtfSetorEmpresa()
        {
            StrEmpCod = s.StrEmpCod,
            StrStrCod = s.StrStrCod
        }).FirstOrDefaultAsync();
    }
}
