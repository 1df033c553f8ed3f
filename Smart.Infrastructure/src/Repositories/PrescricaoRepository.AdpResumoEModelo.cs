/*
 * Reads lookup data through the EF Core context shared by the partial repository class. One query
 * builds a summary list of Adp rows, once with each row's own AdpCidCod and again for each other
 * code linked to it in AdpCids. The other query finds one Apm for a hospital and patient,
 * preferring the code stored on a Propxm row and otherwise searching Apms directly.
 */
using Microsoft.EntityFrameworkCore;
using Oracle.ManagedDataAccess.Client;
using Smart.Application.DTO.Prescricao;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using Smart.Util;
using System.Data;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public partial class PrescricaoRepository : IPrescricaoRepository
    {
        public async Task<List<DTOAdpResumo>> GetADPResumo()
        {
            // Both halves of the union use the same filter: status "A" or null, and rows of type E
            // or Q are kept only when a matching Esq row exists. Example: an Adp with AdpCidCod X
            // that is linked to X and Y yields a Tipo "1" row for X and a Tipo "2" row for Y,
            // because the link to X is excluded. Union also drops duplicate rows.
            return await _context.Adps.Where(adp => (adp.AdpStatus == "A" || adp.AdpStatus == null) && (!new[] { "E", "Q" }.Contains(adp.AdpTipo) || _context.Esqs.Any(e => e.EsqAdpTipo == adp.AdpTipo && e.EsqAdpCod == adp.AdpCod)))
                .Select(adp => new DTOAdpResumo()
                {
                    AdpTipo = adp.AdpTipo,
                    AdpCod = adp.AdpCod,   
                    AdpNome = adp.AdpNome,    
                    AdpCont = adp.AdpCont,    
                    AdpBusCod = adp.AdpBusCod,    
                    AdpCidCod = adp.AdpCidCod,    
                    AdpAbrev = adp.AdpAbrev,    
                    AdpNomeExtendido = adp.AdpNomeExtendido,  
                    AdpTipoPsc = adp.AdpTipoPsc,    
                    Tipo = "1",
                    AdpIdxN1 = adp.AdpIdxN1
                }).Union(_context.Adps.Join(_context.AdpCids, adp => new { Tipo = adp.AdpTipo, Cod = adp.AdpCod }, b => new { Tipo = b.AdpCAdpTipo, Cod = b.AdpCAdpCod }, (adp, b) => new { adp, b }).Where(ab => (ab.b.AdpCCidCod != ab.adp.AdpCidCod || ab.adp.AdpCidCod == null) && (ab.adp.AdpStatus == "A" || ab.adp.AdpStatus == null) && (!new[] { "E", "Q" }.Contains(ab.adp.AdpTipo) || _context.Esqs.Any(e => e.EsqAdpTipo == ab.adp.AdpTipo && e.EsqAdpCod == ab.adp.AdpCod))).Select(ab => new DTOAdpResumo()
                {
                    AdpTipo = ab.adp.AdpTipo,
                    AdpCod = ab.adp.AdpCod,   
                    AdpNome = ab.adp.AdpNome,    
                    AdpCont = ab.adp.AdpCont,    
                    AdpCidCod = ab.b.AdpCCidCod,    
                    AdpBusCod = ab.adp.AdpBusCod,    
                    AdpAbrev = ab.adp.AdpAbrev, 
                    AdpNomeExtendido = ab.adp.AdpNomeExtendido, 
                    AdpTipoPsc = ab.adp.AdpTipoPsc, 
                    Tipo = "2",
                    AdpIdxN1 = ab.adp.AdpIdxN1
                })).AsNoTracking().ToListAsync();
        }

        public async Task<Apm?> GetAPMAsync(int hspNum, int pacReg)
        {
            // FindAsync takes key values in the entity's key order, here pacReg before hspNum.
            var propxm = await _context.Propxms.FindAsync(pacReg, hspNum);

            // A Propxm row decides the key directly, and that lookup can still return null.
            // Without one, the first Apm with a protocol for this patient and hospital is
            // returned, or null if none match.
            return propxm != null ? await _context.Apms.FindAsync(propxm.PdtApmCod) : await _context.Apms.Where(apm => apm.ApmProtocolo != null && (apm.ApmPac == pacReg && apm.ApmHsp == hspNum)).OrderBy(apm => apm.ApmHsp).FirstOrDefaultAsync();
        }
    }
}
