/*
 * Declares the async contract for Fle rows, which are identified by arrival time, pacReg, sector
 * code and psvCod, along with lookups of related Agm, Osm, Hsp, Usr, Psv and Pac rows. Several
 * members take a dthrIni/dthrFim window, and the DefinirPeriodoFila overloads return such a window
 * for a sector. A caller can therefore compute the window first and pass it to the counting,
 * ordering and next-item members. Adds are declared in both plain-named and Async-named forms, but
 * all of them return Task and must be awaited.
 */
using Smart.Domain;
using Smart.Domain.Entities;
using Smart.Application.DTO.FilaDeEspera;
using Smart.Application.DTO.Prestador;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smart.Application.Interfaces.Repositories
{
    public interface IFilaEsperaRepository
    {
        /// <summary>
        /// AddMfl and AddMflAsync have identical signatures, and the same holds for AddFle and
        /// AddFleAsync.
        /// </summary>
        Task AddMfl(Mfl mfl);
        Task AddMflAsync(Mfl mfl);
        Task AddFle(Fle fle);
        Task AddFleAsync(Fle fle);
        Task<Fle?> ObterFilaExistenteDtChegPac(DateTime fleDthrChegada, int pacReg);
        /// <summary>
        /// Matches on the full four-part key, whereas ObterFilaExistenteDtChegPac uses only arrival
        /// time and pacReg.
        /// </summary>
        Task<Fle?> ObterFilaExistente(DateTime fleDthrChegada, int pacReg, string fleStrCod, int psvCod);
        Task<Fle?> ObterFilaAtivaPacientePsv(int pacReg, int psvCod);
        Task<Usr?> ObterUsuarioResponsavel(string usuario);
        Task<Psv?> ObterPrestador(int psvCod);
        Task<Pac?> ObterPaciente(int pacReg);

        /// <summary>Localiza a agenda do paciente.</summary>
        Task<Agm?> GetAgm(int flePacReg, int? fleAgmId);
        /// <summary>
        /// This overload takes an arrival DateTime instead of a nullable agenda id. Passing a null
        /// literal as the second argument resolves to the int? overload, because DateTime is a
        /// struct and cannot take null.
        /// </summary>
        Task<Agm?> GetAgm(int flePacReg, DateTime fleDthrChegada);
        Task<Osm?> GetOsm(short agmOsmSerie, int agmOsmNum);
        Task<Hsp?> GetHsp(int osmHspNum, int flePacReg);
        Task<Fle?> ObterFila(DateTime dthrChegada, int pacReg, string setor, int psvCod);
        Task<int> ObterQuantidadeFila(int psvCod, DateTime dthrIni, DateTime dthrFim);
        /// <summary>
        /// novaOrdem is decimal, matching the decimal? returned by GetFleMaxFleOrdem.
        /// </summary>
        Task<List<Fle>> GetListFleOrdenar(string fleStrCod, int flePsvCod, DateTime fleDthrChegada, DateTime dthrFim, Decimal novaOrdem);
        Task<decimal?> GetFleMaxFleOrdem(int flePsvCod, DateTime dthrIni, DateTime dthrFim);
        /// <summary>
        /// The return type is not nullable, unlike the Fle? lookups, so nullable analysis will not
        /// prompt callers to check for a missing row.
        /// </summary>
        Task<Fle> GetFleExistente(int flePacReg, int flePsvCod, DateTime fleDthrChegada);
        Task<bool> GetFleSenhaExistente(string fleStrCod, DateTime dthrIni, DateTime dthrFim, string fleBip);

        Task<List<DTOFilaDeEsperaListaPsv>> BuscaListaPsvAsync(string? busca);
        Task<List<DTOFilaDeEsperaListaFila>> BuscaFilaAsync(DTOFilaDeEsperaFiltroFila filtro);

        /// <summary>
        /// Receives the current item's arrival time and pacReg and returns a non-nullable tuple of
        /// pacReg and arrival time.
        /// </summary>
        Task<(int pacReg, DateTime dthrChegada)> ObterProximoAsync(string strCod, int psvCod, DateTime dthrIni, DateTime dthrFim, DateTime dthrChegadaAtual, int pacRegAtual);
        Task<ResultadoPrefixo?> ObterProximoPrefixoAsync(int psvCod, DateTime dthrIni, DateTime dthrFim);
        Task<ResultadoPrefixo?> ObterProximoPorPrefixoAsync(string strCod, int psvCod, DateTime dthrIni, DateTime dthrFim);
        Task<ResultadoFila?> ObterProximoPreferencialAsync(string strCod, int psvCod, DateTime dthrIni, DateTime dthrFim);
        /// <summary>
        /// One overload takes an existing window, and the other, further down, takes only strCod.
        /// </summary>
        Task<(DateTime dthrIni, DateTime dthrFim)> DefinirPeriodoFila(string strCod, DateTime dthrIni, DateTime dthrFim);
        Task<List<DTOLocalFilaDeEspera>> BuscaLocalFilaAsync(string? setorCod);
        Task<DTOLocalFilaDeEspera?> ObterLocalAtivoAsync(string locCod);
        Task<(DateTime dthrIni, DateTime dthrFim)> DefinirPeriodoFila(string strCod);

        /// <summary>Retorna o prestador e a descrição da fila do paciente para a data.</summary>
        Task<DTOPsvFilaNome?> GetPsvFilaNome(int pacReg, DateTime fleDthrChegada);

        /// <summary>Recupera informações básicas de uma fila.</summary>
        Task<DTOFlePacPsv?> GetFlePacPsv(DateTime fleDthrChegada, int pacReg, string fleStrCod, int psvCod);

        Task<Fle?> GetFleAnterior(string fleStrCod, int psvCod, DateTime dthrIni, DateTime dthrFim);
    }
}
