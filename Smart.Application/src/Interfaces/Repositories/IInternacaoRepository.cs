/*
 * Declares async reads and updates over Hsp rows for a patient, either joined with Psv and Cnv in
 * tuple lists or fetched singly. It also covers one Fle lookup and update and two string lookups
 * keyed by patient and hsp number.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Smart.Domain;
using Smart.Domain.Entities;


namespace Smart.Application.Interfaces.Repositories
{
    public interface IInternacaoRepository
    {
        /// <summary>
        /// hspNum is nullable, and condAtiva is a required bool filter flag.
        /// </summary>
        Task<List<(Hsp hsp, Psv psv)>> BuscarHspComPsvAsync(int pacReg, int? hspNum, bool condAtiva);
        Task<Hsp?> BuscarHspPorChaveAsync(int hspNum, int hspPac);
        Task<Fle?> BuscarFleParaEncerrarAsync(int hspPac, DateTime dtOntem, DateTime? hspDthra);
        Task AtualizarHspAsync(Hsp hsp);
        Task AtualizarFleAsync(Fle fle);
        /// <summary>
        /// inicioDia and fimDia are optional and default to null.
        /// </summary>
        Task<List<(Hsp Hsp, Psv Psv, Cnv Cnv)>> BuscarHspComPsvECnvAsync(
            int pacReg, DateTime? inicioDia = null, DateTime? fimDia = null);
        Task<string?> BuscarMaxGihNumeroAsync(int pacReg, short hspNum);
        Task<string?> BuscarEsquemaAdpAsync(int hspPac, short hspNum);
    }
}
