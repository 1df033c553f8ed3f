/*
 * Writes error records in two ways. One uses a connection string, database type and version
 * supplied by the caller; the other uses the request's context and the connection string the
 * repository reported at construction. Both paths take an "ERR" counter, build the Err row in
 * ObterErro, hand it to AddErrManual and return the row's sequence number. Neither path commits
 * through IUnitOfWork.
 */
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using System;

namespace Smart.Application.ServiceUtil
{
    public class RegistrarErroDatabase
    {
        private readonly FusoHorario _fusoHorario;
        private readonly ContadorTabela _contadorTabela;
        private readonly IRegistrarErroDatabaseRepository _registrarErroDatabaseRepository;
        private readonly IUnitOfWork _unitOfWork;
        private readonly string _cs;
        public RegistrarErroDatabase(FusoHorario fusoHorario, ContadorTabela contadorTabela, IRegistrarErroDatabaseRepository registrarErroDatabaseRepository, IUnitOfWork unitOfWork)
        {
            _fusoHorario = fusoHorario;
            _contadorTabela = contadorTabela;
            _registrarErroDatabaseRepository = registrarErroDatabaseRepository;
            _unitOfWork = unitOfWork;
            // Read once per instance, so gravarErro always uses the connection string known when
            // the service was created.
            _cs = _registrarErroDatabaseRepository.GetConnectionString();
        }

        // para fora do contexto, que precisa saber a connection string
        public async System.Threading.Tasks.Task<int> RegistrarErro(string sistema, string versao, string usuario, string erro, string erroDetalhado, string connectionString, string tipoBanco, string versaoOracle)
        {
            // The counter is taken without a unit and from the given database, so this path does
            // not depend on the request context.
            int numeroContador = await _contadorTabela.ObterContadorSemUnidade("ERR", 0, connectionString, tipoBanco, versaoOracle);
            var err = await ObterErro(numeroContador, sistema, versao, usuario, erro, erroDetalhado);
            await _registrarErroDatabaseRepository.AddErrManual(err, connectionString);
            return numeroContador;
        }
        // no application isso registrar usando o contexto da requisição.
        public async System.Threading.Tasks.Task<int> RegistrarErro(string sistema, string versao, string usuario, string erro, string erroDetalhado)
        {
            int numeroContador = await _contadorTabela.ObterContador("ERR", 0);
            var err = await ObterErro(numeroContador, sistema, versao, usuario, erro, erroDetalhado);
            await gravarErro(err);
            return numeroContador;
        }
        /// <summary>
        /// ErrNumero is always 999, and ErrComputador is the name of the machine running this code,
        /// not of the user's computer.
        /// </summary>
        public async System.Threading.Tasks.Task<Err> ObterErro(int numeroContador, string sistema, string versao, string usuario, string erro, string erroDetalhado)
        {
            var err = new Err
            {
                ErrSeq = numeroContador,
                ErrNumero = 999,
                ErrMensagem = erro,
                ErrDthr = await _fusoHorario.ObterHoraUnidade(),
                ErrAplic = sistema,
                ErrUsrSmart = usuario,
                ErrComputador = System.Environment.MachineName,
                ErrVersao = versao,
                ErrMsgLonga = erroDetalhado
            };
            return err;
        }
        public async System.Threading.Tasks.Task gravarErro(Err erro)
        {
            await _registrarErroDatabaseRepository.AddErrManual(erro, _cs);
        }

    }
}
