/*
 * Records an audit event for a user. It picks a timestamp no other event of that user holds, takes
 * an "EVT" counter and the unit's UTC offset, builds the Evt row and commits it.
 */
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using System;

namespace Smart.Application.ServiceUtil
{
    public class RegistraEventoService
    {
        private readonly IRegistraEventoRepository _eventoRepository;
        private readonly ContadorTabela _contadorTabela;
        private readonly FusoHorario _fusoHorario;
        private readonly IUnitOfWork _unitOfWork;
        public RegistraEventoService(IRegistraEventoRepository eventoRepository, ContadorTabela contadorTabela, FusoHorario fusoHorario, IUnitOfWork unitOfWork)
        {
            _eventoRepository = eventoRepository;
            _contadorTabela = contadorTabela;
            _fusoHorario = fusoHorario;
            _unitOfWork = unitOfWork;
        }

        public async System.Threading.Tasks.Task RegistraEventoAsync(string processo, string registro, string usuarioLogin, string criticidade, string regAfetado, int? pacReg)
        {
            DateTime dataHoraEvento = DateTime.Now;

            // Ajusta segundo caso já exista outro evento
            int tentativas = 0;
            // Each clash with an existing event of the same user moves the time one second later.
            // Example: with events at 10:00:00 and 10:00:01, a new 10:00:00 event lands at
            // 10:00:02. On the 101st clash the method returns and the event is not recorded.
            while (await _eventoRepository.ExisteEventoAsync(dataHoraEvento, usuarioLogin))
            {
                dataHoraEvento = dataHoraEvento.AddSeconds(1);
                if (++tentativas > 100) return; // segurança anti loop infinito
            }

            // Obtém contador geral ("EVT")
            int contadorEvt = await _contadorTabela.ObterContador("EVT", 0);

            // Obtém UTC e IndVerao a partir do fuso horário
            var utcStr = ConverterUtcDecimalParaString(await _fusoHorario.ObterUtc());
            // Only an offset of exactly "-03:00" is marked "N"; any other offset gives "S".
            var evtIndVerao = utcStr == "-03:00" ? "N" : "S";

            // Monta evento
            var evento = new Evt
            {
                EvtDthr = dataHoraEvento,
                EvtUsrLogin = usuarioLogin,
                EvtProcesso = Limitar(processo, 50),
                EvtRegistro = Limitar(registro, 255),
                EvtPacdelOrigem = pacReg,
                EvtRegAfetado = regAfetado,
                EvtCriticidade = criticidade,
                EvtUtc = utcStr,
                EvtIndVerao = evtIndVerao,
                EvtContador = contadorEvt
            };

            // Grava e confirma
            await _eventoRepository.InserirAsync(evento);
            await _unitOfWork.CommitAsync();
        }

        /// <summary>
        /// Cuts valor to at most tamanho characters. valor must not be null, since its Length is
        /// read.
        /// </summary>
        private static string Limitar(string valor, int tamanho)
        {
            if (valor.Length <= tamanho) return valor;
            return valor.Substring(0, tamanho);
        }
        /// <summary>
        /// The int cast drops the fractional part: 2 gives "+02:00" and -3.5 gives "-03:00". -0.5
        /// gives "-00:00", because the sign is taken before truncation.
        /// </summary>
        private static string ConverterUtcDecimalParaString(decimal utc)
        {
            var sinal = utc >= 0 ? "+" : "-";
            var horas = Math.Abs((int)utc);

            return $"{sinal}{horas:D2}:00";
        }
    }
}
