using Smart.Application.DTO.Emp;
using Smart.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smart.Application.Interfaces.Repositories
{
    /// <summary>
    /// Contract for outsourced companies and their service contracts.
    /// </summary>
    public interface IEmpRepository
    {
        Task<List<(int EmpCod, string EmpNomeAbrev, string EmpCGC)>> BuscarEmpresasTercerizadasAsync(string busca);
        /// <summary>
        /// horaAtual selects the contract in force at that moment; null means none applies for the
        /// company, unit and requesting sector.
        /// </summary>
        Task<(CtrSs Ctr, CtrSsStr Str)?> BuscarContratoVigenteAsync(int empCod, string unidadeStrCod, string setorSolic, DateTime horaAtual);
    }
}
