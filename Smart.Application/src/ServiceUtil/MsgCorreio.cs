/*
 * Creates one internal message per recipient login and commits them all at once at the end. Each
 * message gets its own "MSG" counter value and the unit's current time, and is sent from the
 * logged-in user.
 */
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using System;
using System.Threading.Tasks;

namespace Smart.Application.ServiceUtil
{
    public class MsgCorreio 
    {
        private readonly IRequestContext _irequestContext;
        private readonly FusoHorario  _fusoHorario;
        private readonly ContadorTabela _contadorTabela;
        private readonly IMsgCorreioRepository _msgCorreioRepository;
        private readonly IUnitOfWork _unitOfWork;

        public MsgCorreio(IRequestContext irequestContext, IMsgCorreioRepository msgCorreioRepository, IUnitOfWork unitOfWork, ContadorTabela contadorTabela, FusoHorario fusoHorario)
        {
            _contadorTabela = contadorTabela;
            _fusoHorario = fusoHorario;
            _irequestContext = irequestContext;
            _msgCorreioRepository = msgCorreioRepository;
            _unitOfWork = unitOfWork;
        }
        public async Task Enviar(string Assunto, string Texto, string[] Users, string[] TipoDestino, string TipoEspecial, string DadoEspecial)
        {
            // An empty Users array adds nothing but still reaches the commit.
            foreach (string usrLogin in Users)
            {
                // The recipient login is trimmed before it is compared with the sender, who is not
                // trimmed; a message to oneself gets status "L" and every other message gets "E".
                // Each message awaits its own counter and clock call.
                Msg correio = new Msg
                {
                    MsgId = await _contadorTabela.ObterContador("MSG", 0),
                    MsgDthr = await _fusoHorario.ObterHoraUnidade(),
                    MsgRemetente = _irequestContext.ClaimSmart.Usuario,
                    MsgDestinatario = usrLogin,
                    MsgTexto = Texto,
                    MsgStatus = usrLogin.Trim() == _irequestContext.ClaimSmart.Usuario ? "L" : "E",
                    MsgConfirmar = "S",
                    MsgEntregaAoGrupo = "S",
                    MsgTipoEspecial = TipoEspecial,
                    MsgDadosEspecial = DadoEspecial,
                    MsgAssunto = Assunto,

                };

                await _msgCorreioRepository.AddAsync(correio);

            }
            // Messages added in the loop are saved together here; if a call inside the loop
            // throws, this commit is not reached.
            await _unitOfWork.CommitAsync();
        }
    }
}
