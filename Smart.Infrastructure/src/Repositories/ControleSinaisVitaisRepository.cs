/*
 * Reads vital-sign data through the injected SmartDbContext with EF Core. It returns filtered
 * records with the registering user's name, a merged newest-first timeline from five tables, the
 * active dynamic tabs and their fields (via raw SQL), attribute types, qualifiers and the position
 * list. Each method builds and runs its own query, and the context is the only shared state. Calls
 * on one instance must not overlap, because a DbContext does not support concurrent operations.
 * The tab filter (SmkFichaClinica "R", SmkTipo "S", SmkLd "15", SmkStatus "A") appears both in the
 * RCL part of the history and in the tab lookup.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.ControleSinaisVitais;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.ControleSinaisVitais;
using Smart.Infrastructure.Persistence.Context;
using System.Linq;

namespace Smart.Infrastructure.Persistence.Repositories;

public class ControleSinaisVitaisRepository : IControleSinaisVitaisRepository
{
    /// <summary>
    /// The repository receives this context and neither creates nor disposes it.
    /// </summary>
    private readonly SmartDbContext _context;

    public ControleSinaisVitaisRepository(SmartDbContext context)
    {
        _context = context;
    }

    public async Task<List<DTOControleSinaisVitais>> BuscarSinaisVitais(DTOControleSinaisVitais dtoCtl)
    {
        // Records whose CtlDelLogica is "S" are treated as logically deleted and are never
        // returned.
        var query = _context.Ctls.AsQueryable().Where(x => x.CtlDelLogica != "S");

        // A negative Paciente disables this filter, while zero is a real value. For example, -1
        // returns every patient, but 0 returns only rows with CtlPac 0.
        if (dtoCtl.Paciente >= 0)
            query = query.Where(x => x.CtlPac == dtoCtl.Paciente);

        // Internacao follows the same rule: any negative value means all admissions.
        if (dtoCtl.Internacao >= 0)
            query = query.Where(x => x.CtlHsp == dtoCtl.Internacao);

        // GroupJoin followed by SelectMany over DefaultIfEmpty forms a left outer join on the
        // login. A record whose login matches no user is kept with NomeUsuario null. A login
        // matching two users yields the record twice.
        var sinaisVitaisLista = await query
            .GroupJoin(
                _context.Usrs,
                ctl => ctl.CtlUsrLogin,
                usr => usr.UsrLogin,
                (ctl, usrJoin) => new { ctl, usrJoin }
            )
            .SelectMany(
                x => x.usrJoin.DefaultIfEmpty(),
                (x, usr) => new
                {
                    Ctl = x.ctl,
                    NomeUsuario = usr.UsrNome
                }
            )
            .ToListAsync();

        var lista = sinaisVitaisLista.Select(x =>
        {
            // Mapping happens in memory after ToListAsync, so ToDto does not need to be
            // translatable to SQL.
            var dto = CtlDTOControleSinaisVitais.ToDto(x.Ctl);
            // The null-conditional Trim leaves the name null when no user matched, instead of
            // throwing.
            dto.NomeUsuarioResponsavelRegistro = x.NomeUsuario?.Trim();
            return dto;
        }).ToList();

        return lista;
    }

    /// <summary>
    /// An a_nHspNum of 0 means every admission for the CTL, BHD, PIT and RCL parts. PES never
    /// filters by admission. For example, (123, 5) limits the first four sources to admission 5 but
    /// still includes every PES row for patient 123.
    /// </summary>
    public async Task<List<DTOControleSinaisVitaisHistorico>> BuscarHistoricoSinaisVitais(int a_nPacReg, int a_nHspNum)
    {
        // Only this source excludes logically deleted rows; the other four have no such filter.
        var queryCtl = _context.Ctls
            .Where(ctl => ctl.CtlPac == a_nPacReg &&
                         (ctl.CtlHsp == a_nHspNum || a_nHspNum == 0) &&
                         ctl.CtlDelLogica != "S")
            .Select(ctl => new DTOControleSinaisVitaisHistorico
            {
                DataHora = ctl.CtlDthr,
                Paciente = ctl.CtlPac,
                Internacao = ctl.CtlHsp,
                Origem = "CTL"
            });

        var queryBhd = _context.Bhds
            .Where(bhd => bhd.BhdPac == a_nPacReg &&
                         (bhd.BhdHsp == a_nHspNum || a_nHspNum == 0))
            .Select(bhd => new DTOControleSinaisVitaisHistorico
            {
                DataHora = bhd.BhdDthr,
                Paciente = bhd.BhdPac,
                Internacao = bhd.BhdHsp,
                Origem = "BHD"
            });

        var queryPit = _context.Pits
            .Where(pit => pit.PitPacReg == a_nPacReg &&
                         (pit.PitHspNum == a_nHspNum || a_nHspNum == 0))
            .Select(pit => new DTOControleSinaisVitaisHistorico
            {
                DataHora = pit.PitDthr,
                Paciente = pit.PitPacReg,
                Internacao = pit.PitHspNum,
                Origem = "PIT"
            });

        // RCL rows are joined to the configuration on the (type, code) pair and kept only when it
        // is an active vital-signs tab. A row with no matching configuration is dropped.
        var queryRcl = _context.Rcls
            .Join(_context.Smks,
                rcl => new { tipo = rcl.RclTpcod, cod = rcl.RclCod },
                smk => new { tipo = smk.SmkTipo, cod = smk.SmkCod },
                (rcl, smk) => new { rcl, smk })
            .Where(x => x.rcl.RclPac == a_nPacReg &&
                       (x.rcl.RclHsp == a_nHspNum || a_nHspNum == 0) &&
                       x.smk.SmkFichaClinica == "R" &&
                       x.smk.SmkTipo == "S" &&
                       x.smk.SmkLd == "15" &&
                       x.smk.SmkStatus == "A")
            .Select(x => new DTOControleSinaisVitaisHistorico
            {
                DataHora = x.rcl.RclDthr,
                Paciente = x.rcl.RclPac,
                Internacao = x.rcl.RclHsp != null ? (short)x.rcl.RclHsp : (short)0,
                Origem = "RCL"
            });

        var queryPes = _context.HPes
            .Where(h_pes => h_pes.HPesPacReg == a_nPacReg)
            .Select(h_pes => new DTOControleSinaisVitaisHistorico
            {
                DataHora = h_pes.HPesDthr,
                Paciente = h_pes.HPesPacReg,
                Internacao = null,
                Origem = "PES"
            });

        // Union, unlike Concat, removes duplicates. Two entries with the same DataHora, Paciente,
        // Internacao and Origem collapse into one. The descending sort then applies to the
        // combined set.
        var resultado = await queryCtl
            .Union(queryBhd)
            .Union(queryPit)
            .Union(queryRcl)
            .Union(queryPes)
            .OrderByDescending(x => x.DataHora)
            .AsNoTracking()
            .ToListAsync();

        return resultado;
    }

    /// <summary>
    /// Busca abas de controle de sinais vitais dinâmicas
    /// </summary>
    /// <returns>Lista com abas de controle de sinais vitais dinâmicas</returns>
    public async Task<List<DtoSmkControleSinais>> BuscarAbasControleSinaisDinamicasAsync()
    {
        // Returns only active vital-signs tabs. SmkRot breaks ties between tabs with the same
        // SmkOrdem.
        return await _context.Smks
                    .Where(s => s.SmkFichaClinica == "R"
                            && s.SmkTipo == "S"
                            && s.SmkLd == "15"
                            && s.SmkStatus == "A")
                    .OrderBy(s => s.SmkOrdem)
                    .ThenBy(s => s.SmkRot)
                    .Select(s => new DtoSmkControleSinais
                    {
                        SmkTipo = s.SmkTipo,
                        SmkCod = s.SmkCod,
                        SmkRot = s.SmkRot,
                        SmkOrdem = s.SmkOrdem
                    })
                    .ToListAsync();
    }

    /// <summary>
    /// Busca campos da aba de controle de sinais vitais dinâmicos
    /// </summary>
    /// <param name="smkCod">Código do Smk</param>
    /// <returns>Lista com campos de controle de sinais vitais dinâmicas</returns>
    public async Task<List<DtoAtrDicDscControleSinaisVitais>> AtrDicDscControleSinaisVitaisAsync(string smkCod)
    {
        // The {0} placeholder makes FromSqlRaw send smkCod as a DbParameter rather than splicing
        // it into the text. ISNULL gives every column a default (0 or empty string), so the mapped
        // DTO never receives nulls from these fields. ATR_NUM is cast to int after the rows are
        // fetched, and the fields keep the ATR_NUM order from SQL.
        return (await _context.iLinks.FromSqlRaw(
            @"SELECT 
                ISNULL(DSC.DSC_COD, 0) DSC_COD,
                ISNULL(DSC.DSC_NOM, '') DSC_NOM,
                ISNULL(ATR.ATR_NUM, 0) ATR_NUM,
                ISNULL(ATR.ATR_DESC, '') ATR_DESC,
                ISNULL(FMT.FMT_TIPO, '') FMT_TIPO,
                ISNULL(FMT.FMT_DESC, '') FMT_DESC
              FROM CNF_SMK SMK
              INNER JOIN DSC_ATR_DIC CADSC ON SMK_TFC = CADSC.ATR_DICTPFICHA
                                         AND SMK_COD = CADSC.ATR_DICFCT
                                         AND SMK_VRS = CADSC.ATR_DICFVS
              INNER JOIN DSC_DIC DSC ON DSC.DSC_TFC = CADSC.ATR_DICTPFICHA
                                    AND DSC.DSC_COD = CADSC.ATR_DICFCTDOM
              INNER JOIN ATR_DIC ATR ON DSC.DSC_TFC = ATR.ATR_DICT
                                    AND DSC.DSC_COD = ATR.ATR_DSC
              INNER JOIN FMT_DIC FMT ON ATR.ATR_FMT = FMT.FMT_COD
              WHERE SMK.SMK_COD = {0}
              ORDER BY ATR_NUM",
            smkCod)
        .ToListAsync())
        .Select(x => new DtoAtrDicDscControleSinaisVitais
        {
            CodDsc = x.DSC_COD,
            Nome = x.DSC_NOM,
            CodAtr = (int)x.ATR_NUM,
            Descricao = x.ATR_DESC,
            TipoFormato = x.FMT_TIPO,
            DescFormato = x.FMT_DESC
        })
        .ToList();
    }

    /// <summary>
    /// No ordering is applied, so if several rows match, which one is returned is not defined. When
    /// no attribute matches, or its AtrTipo is null, the result is an empty string rather than
    /// null.
    /// </summary>
    public async Task<string> BuscarTipoAtributoAsync(int dscCod, int atrNum)
    {
        return await _context.Atrs
                .Where(x => x.AtrDsc == dscCod && x.AtrNum == atrNum)
                .Select(x => x.AtrTipo)
                .FirstOrDefaultAsync() ?? string.Empty;
    }

    /// <summary>
    /// Qualifiers are joined to their attribute on the composite (description, attribute number)
    /// key, so the attribute's AtrRot, AtrComb, AtrQlfOrdem and AtrQlfSeparador repeat on every
    /// row. A null QlfDel counts as not deleted. Rows sort by QlfSeq, then QlfRot.
    /// </summary>
    public async Task<List<DTOControleSinaisVitaisQualificador>> BuscarDTOControleSinaisVitaisQualificador(int dscCod, int atrNum)
    {
        return await _context.Qlfs
            .Join(_context.Atrs,
                qlf => new { dsc = qlf.QlfDsc, atr = qlf.QlfAtr },
                atr => new { dsc = atr.AtrDsc, atr = atr.AtrNum },
                (qlf, atr) => new { qlf, atr })
            .Where(x => x.qlf.QlfDsc == dscCod &&
                       x.qlf.QlfAtr == atrNum &&
                       (x.qlf.QlfDel == null || x.qlf.QlfDel != "S"))
            .OrderBy(x => x.qlf.QlfSeq)
            .ThenBy(x => x.qlf.QlfRot)
            .Select(x => new DTOControleSinaisVitaisQualificador
            {
                QlfDsc = x.qlf.QlfDsc,
                QlfAtr = x.qlf.QlfAtr,
                QlfSeq = x.qlf.QlfSeq,
                QlfRot = x.qlf.QlfRot,
                QlfSaudedCod = x.qlf.QlfSaudedCod,
                AtrRot = x.atr.AtrRot,
                AtrComb = x.atr.AtrComb,
                AtrQlfOrdem = x.atr.AtrQlfOrdem,
                AtrQlfSeparador = x.atr.AtrQlfSeparador,
                QlfTxt = x.qlf.QlfTxt
            })
            .AsNoTracking()
            .ToListAsync();
    }

    public async Task<List<DTOPosAltRes>> ListarPosicaoAlturaAsync()
    {
        // Returns every position row, with no filter, sorted by display name and read without
        // change tracking.
        return await _context.CadPosAltRes
            .OrderBy(x => x.CadPosAltResNmExi)
            .Select(x => new DTOPosAltRes
            {
                Cod = x.CadPosAltResCod,
                NomeExibicao = x.CadPosAltResNmExi
            })
            .AsNoTracking()
            .ToListAsync();
    }
}
