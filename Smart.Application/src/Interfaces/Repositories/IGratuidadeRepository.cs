/*
 * Declares two async reads. One counts entries for a smkCod/smkTipo pair and a pacReg within a
 * date window, and the other looks up the matching SscSmkFree row, which may be null.
 */
using System;
using System.Threading.Tasks;
using Smart.Domain;
using Smart.Domain.Entities;


namespace Smart.Application.Interfaces.Repositories
{
    public interface IGratuidadeRepository
    {
        Task<int> ContarGratuidadeServico(
            string smkCod, string smkTipo, int pacReg,
            DateTime dtInicio, DateTime dtFimConsulta);

        Task<SscSmkFree?> BuscarSmkFreeAsync(string smkCod, string smkTipo);
    }
}
