/*
 * Declares two async lookups: a company search by free-text busca that returns named tuples, and a
 * contract lookup by company, unit, requesting sector and time that returns a nullable
 * CtrSs/CtrSsStr pair.
 */
using Smart.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smart.Application.Interfaces.Repositories
{
    public interface IEmpRepository
    {
        Task<List<(int EmpCod, string EmpNome, string EmpRazSocExtendidaEmp)>> BuscarEmpresasTercerizadasAsync(string busca);
        Task<(CtrSs ctr_ss, CtrSsStr ctr_ss_str)?> BuscarContratoVigenteAsync(int empCod, string unidadeStrCod, string setorSolic, DateTime horaAtual);
    }
}
