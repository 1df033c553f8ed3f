/*
 * Reads company and contract data with EF Core, with no change tracking. One method lists the
 * companies that have a row in the outsourced-company table. It can filter them by a
 * case-insensitive text match on either name, then removes duplicates, orders them by trade name
 * and returns tuples. The other method finds a contract for a company whose validity window covers
 * a given time. It pairs that contract with a structure row that matches the unit, the requesting
 * sector or the code "999".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class EmpRepository : IEmpRepository
    {
        private readonly SmartDbContext _context;
        private readonly IUnitOfWork _unitOfWork;
        private readonly IRequestContext _requestContext;

        public EmpRepository(SmartDbContext context, IUnitOfWork unitOfWork, IRequestContext requestContext)
        {
            _context = context;
            _unitOfWork = unitOfWork;
            _requestContext = requestContext;
        }

        public async Task<List<(int EmpCod, string EmpNome, string EmpRazSocExtendidaEmp)>> BuscarEmpresasTercerizadasAsync(string? busca)
        {
            var query = from emp in _context.Emps.AsNoTracking()
                        join smk_emp_terc in _context.SmkEmpTercs.AsNoTracking()
                        on emp.EmpCod equals smk_emp_terc.SmkEtEmpCod
                        select new
                        {
                            emp.EmpCod,
                            emp.EmpNomeFantasia,
                            emp.EmpRazSocExtendida
                        };

            // A null or empty busca skips the filter and returns every joined company.
            // Whitespace-only text trims to "", and Contains("") matches every row.
            if (!string.IsNullOrEmpty(busca))
            {
                query = query.Where(x => x.EmpNomeFantasia.ToUpper().Contains(busca.Trim().ToUpper()) || x.EmpRazSocExtendida.ToUpper().Contains(busca.Trim().ToUpper()));
            }

            // The join yields one row per matching SmkEmpTercs entry, so Distinct collapses a
            // company listed several times.
            var filtrado = await query.Distinct().OrderBy(x => x.EmpNomeFantasia).ToListAsync();

            return filtrado.Select(x => (x.EmpCod, x.EmpNomeFantasia, x.EmpRazSocExtendida)).ToList();
        }

        public async Task<(CtrSs ctr_ss, CtrSsStr ctr_ss_str)?> BuscarContratoVigenteAsync(int empCod, string unidadeStrCod, string setorSolic, DateTime horaAtual)
        {
            var resultado = await (from ctr_ss_str in _context.CtrSsStrs.AsNoTracking()
                                   join ctr_ss in _context.CtrSss.AsNoTracking()
                                   on ctr_ss_str.CtrSsEmpCod equals ctr_ss.CtrSEmpCod
                                   where
                                      (ctr_ss_str.CtrSsStrCod == unidadeStrCod || ctr_ss_str.CtrSsStrCod == setorSolic || ctr_ss_str.CtrSsStrCod == "999")
                                      && ctr_ss.CtrSEmpCod == empCod
                                      && ctr_ss.CtrSDtVigIni <= horaAtual
                                      && ctr_ss.CtrSDtVigFim >= horaAtual
                                   select new
                                   {
                                       ctr_ss,
                                       ctr_ss_str
                                   }).AsNoTracking().FirstOrDefaultAsync();

            // Null tells the caller that no contract is in force at horaAtual.
            if (resultado == null) return null;

            return (resultado.ctr_ss, resultado.ctr_ss_str);
        }
    }
}
