/*
 * Lists companies matching a search text that hold a service contract in force for the requesting
 * sector's unit at the current moment. Matching companies are loaded once, de-duplicated and
 * sorted by trade name. The sector's unit and the unit's local hour are then resolved. One
 * contract query runs per company, and companies with a hit are kept in trade-name order.
 */
#pragma warning disable CS8629
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.IdentityModel.Tokens;
using Smart.Business.BLL.Recepcao;
using Smart.Business.DTO.Empresa;
using Smart.Business.Service;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Interface;
using Smart.Database.Models;
using Smart.Database.Service;
using System.Linq.Expressions;

namespace Smart.Business.BLL.Empresa;
public class BLLEmp : BLL
{
    private readonly IDbContextFactory<SmartDbEmpContext> _smartDbEmpContextFactory;
    private readonly BLLRecepcao _bllRecepcao;

    public BLLEmp(IDbContextFactory<SmartDbEmpContext> smartDbEmpContextFactory, BLLRecepcao bllRecepcao, RTF rtf, IServiceProvider serviceProvider, DatabaseSmart databaseSmart, SmartDbContextFactory dbFactory, InfoBancoService infoBancoService, IRequestContext iRequestContext, IMemoryCache memoryCache, SmartDbIniContext smartDbIniContext, SmartDbServiceContext smartDbServiceContext, SmartDbAudContext smartDbAudContext) : base(smartDbAudContext, smartDbServiceContext, smartDbIniContext, infoBancoService, databaseSmart, serviceProvider, dbFactory, rtf, iRequestContext, memoryCache)
    {
        _smartDbEmpContextFactory = smartDbEmpContextFactory;
        _bllRecepcao = bllRecepcao;
    }

    /// <summary>
    /// A null or empty busca keeps every company with a valid contract, and an empty setorSolic
    /// falls back to the caller's own sector from the claim.
    /// </summary>
    public List<DTOEmpresa> BuscarEmpresaTercerizadaComServico(string busca, string setorSolic)
    {
        using var smartDb = _smartDbEmpContextFactory.CreateDbContext();

        var empresas = from emp in smartDb.Emps.AsNoTracking()
                       join smk_emp_terc in smartDb.SmkEmpTercs.AsNoTracking()
                       on emp.EmpCod equals smk_emp_terc.SmkEtEmpCod into empTerc
                       select new
                       {
                           EmpCod = emp.EmpCod,
                           EmpNomeFantasia = emp.EmpNomeFantasia,
                           EmpRazSocExtendida = emp.EmpRazSocExtendida
                       };

        if (!string.IsNullOrEmpty(busca))
        {
            // Matching is case-insensitive on trade name or extended legal name after trimming, so
            // a search of "  acme " matches "ACME Ltda".
            empresas = empresas.Where(x => x.EmpNomeFantasia.ToUpper().Contains(busca.Trim().ToUpper())
                                            || x.EmpRazSocExtendida.ToUpper().Contains(busca.Trim().ToUpper()));
        }

        var empresasTercerizadas = new List<DTOEmpresa>();

        // The list is materialised here, so the loop below runs while the context is still open
        // and issues one query per company.
        var empDistinct = empresas.Distinct().OrderBy(x => x!.EmpNomeFantasia).ToList();

        if (setorSolic.IsNullOrEmpty())
            setorSolic = claim.Setor;

        var unidade = _bllRecepcao.BuscarUnidadeSetor(setorSolic);
        // Validity is checked against the unit's local hour with inclusive bounds, so a contract
        // whose end equals that instant still counts.
        var horaAtual = _fusoHorario.ObterHoraUnidade();

        foreach (var emp in empDistinct)
        {
            // If the unit's sector code is "05", "04" or "CT", the exclusions make this query
            // empty for every company and the result is an empty list. Only the existence of a row
            // matters, because the selected pair is never read.
            var ctrSS = (from ctr_ss_str in smartDb.CtrSsStrs.AsNoTracking()
                         join ctr_ss in smartDb.CtrSss.AsNoTracking()
                         on ctr_ss_str.CtrSsEmpCod equals ctr_ss.CtrSEmpCod
                         where ctr_ss_str.CtrSsStrCod == unidade!.StrCod
                             && ctr_ss_str.CtrSsEmpCod == emp.EmpCod
                             && ctr_ss_str.CtrSsStrCod != "05"
                             && ctr_ss_str.CtrSsStrCod != "04"
                             && ctr_ss_str.CtrSsStrCod != "CT"
                             && ctr_ss.CtrSDtVigIni <= horaAtual
                            && ctr_ss.CtrSDtVigFim >= horaAtual
                         select new
                         {
                             ctr_ss,
                             ctr_ss_str
                         }).FirstOrDefault();

            if (ctrSS != null)
            {
                var empTerc = new DTOEmpresa()
                {
                    EmpCod = emp.EmpCod,
                    EmpNomeFantasia = emp.EmpNomeFantasia,
                    EmpRazaoSocial = emp.EmpRazSocExtendida,
                };
                empresasTercerizadas.Add(empTerc);
            }
        }

        return empresasTercerizadas;
    }
}
