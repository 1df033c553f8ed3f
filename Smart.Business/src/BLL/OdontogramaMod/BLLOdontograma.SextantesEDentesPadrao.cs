/*
 * Reads odontogram reference data: the sextants linked to an odontogram, the default tooth list
 * with face names, the permanent tooth recorded for a deciduous one, and a count of plan entries
 * for one dental element. Each method creates its own context from _smartDbOdontoContext and
 * disposes it before returning. No state is shared between calls, so the methods can be called in
 * any order.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Business.BLL.PessoasMod;
using Smart.Business.Constants;
using Smart.Business.DTO.OdontogramaMod;
using Smart.Business.DTO.PessoasMod;
using Smart.Business.DTO.PlanoTratamentoMod;
using Smart.Business.Helpers;
using Smart.Business.Utils;
using Smart.Database.Context;
using Smart.Database.Models;
using System.Text.Json;
using static Smart.Business.BLL.BLLAgenda;

namespace Smart.Business.BLL.OdontogramaMod;

public partial class BLLOdontograma : BLL
{
    public List<DTOOdontoSextante> buscarSextantes(int odontoCod)
    {

        using (SmartDbOdontoContext context = _smartDbOdontoContext.CreateDbContext())
        {
            // Inner join, so an OdontoSextante row whose SextanteCod has no matching DenteSextante
            // is dropped; AsNoTracking skips change tracking since the rows only feed DTOs.
            return (from odontoSextante in context.OdontoSextantes
                    join sextante in context.DenteSextantes on odontoSextante.SextanteCod equals sextante.DenteSextanteCod
                    where odontoSextante.OdontoCod == odontoCod
                    select new DTOOdontoSextante
                    {
                        OdontoSextanteCod = odontoSextante.OdontoSextanteCod,
                        sextanteCod = sextante.DenteSextanteCod,
                        sextanteNome = sextante.DenteSextanteNome,
                        odontoSextanteSituacao = odontoSextante.SextanteSituacao
                    }).AsNoTracking().ToList();

        }
    }

    public async Task<List<DTOOdontoDenteBusca>> BuscarDentesPadrao()
    {

        using SmartDbOdontoContext _contexto = _smartDbOdontoContext.CreateDbContext();
        // Both tables are loaded whole, and faces become a code-to-name lookup so each tooth
        // resolves its six face names in memory rather than by a query per tooth.
        var dentes = await _contexto.Dentes.ToListAsync();
        var faces = await _contexto.Faces.ToDictionaryAsync(f => f.FaceCod, f => f.FaceNome);

        return dentes.Select(dente => new DTOOdontoDenteBusca
        {
            DenteSu = dente.DenteSu,
            DenteFdi = dente.DenteFdi,
            DentePalmer = dente.DentePalmer,
            DenteDeciduo = dente.DenteDeciduo  == "S"? true: false,
            Ausente = false,
            situacaoL = "",
            situacaoR = "",
            situacaoT = "",
            situacaoB = "",
            situacaoC = "",
            situacaoF = "",
            nomeFaceL = faces.GetValueOrDefault(dente.DenteFaceLeft),
            nomeFaceR = faces.GetValueOrDefault(dente.DenteFaceRight),
            nomeFaceT = faces.GetValueOrDefault(dente.DenteFaceTop),
            nomeFaceB = faces.GetValueOrDefault(dente.DenteFaceLow),
            nomeFaceC = faces.GetValueOrDefault(dente.DenteFaceCenter),
            nomeFaceF = faces.GetValueOrDefault(dente.DenteFaceFundo),
            denteRelativo = BuscarDenteEquivalente(dente.DenteFdi),
            procedimentos = null,
            dentePermanente = null
        }).ToList();
    }

    DTOOdontoDenteBusca? BuscarDentePermanente(int odontoCod, DTOOdontoDenteBusca dente)
    {
        int denteRelacionado;

        using (SmartDbOdontoContext _contexto = _smartDbOdontoContext.CreateDbContext())
        {
            denteRelacionado = 0;

            // Deciduous FDI codes 51–65 and 71–85 map to the code 40 lower, e.g. 54 becomes 14 and
            // 83 becomes 43; any other code returns null.
            if ((dente.DenteFdi >= 51 && dente.DenteFdi <= 65) || (dente.DenteFdi >= 71 && dente.DenteFdi <= 85))
            {
                denteRelacionado = dente.DenteFdi - 40;
                var detenteRelacionadoDente = _contexto.Dentes.Where(d => d.DenteFdi == denteRelacionado).FirstOrDefault();
                // Only a non-absent OdontoDente in this odontogram counts, matched on the related
                // tooth's DenteSu.
                var odontoDentePerm = _contexto.OdontoDentes.Where(o => o.OdontogramaCod == odontoCod && o.DenteCod == detenteRelacionadoDente.DenteSu && o.Ausente == false).FirstOrDefault();

                if (odontoDentePerm != null)
                {
                    // The full tooth DTO is the first result buscarDentes returns for this
                    // odontogram and tooth code.
                    return buscarDentes(odontoCod, odontoDentePerm.DenteCod).FirstOrDefault();
                }
            }

            return null;
        }
    }

    private int BuscaQtProcedimentos(int odontoDenteCod, int odontoRaizCod, int odontoArcadaCod, int odontoHemiarcoCod)
    {
        using (SmartDbOdontoContext _contexto = _smartDbOdontoContext.CreateDbContext())
        {
            // Keys are checked in fixed priority (tooth, root, arch, hemiarch) and the first
            // positive one decides, e.g. (0, 7, 3, 0) counts plans for root 7 only.
            if (odontoDenteCod > 0)
            {
                return _contexto.OdontoPlanos.Where(p => p.OdontoDenteCod == odontoDenteCod).Count();
            }
            else if (odontoRaizCod > 0)
            {
                return _contexto.OdontoPlanos.Where(p => p.OdontoRaizCod == odontoRaizCod).Count();
            }
            else if (odontoArcadaCod > 0)
            {
                return _contexto.OdontoPlanos.Where(p => p.OdontoArcadaCod == odontoArcadaCod).Count();
            }
            else if (odontoHemiarcoCod > 0)
            {
                return _contexto.OdontoPlanos.Where(p => p.OdontoHemiarcoCod == odontoHemiarcoCod).Count();
            }
            else
            {
                // When no key is positive, no query runs and the count is zero.
                return 0;
            }
        }
    }

}
