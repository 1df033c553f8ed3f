/*
 * Queues one message per recipient, each stamped with its own counter value from ContadorTabela,
 * the time from FusoHorario and the current user as sender. All of them are then committed with a
 * single SaveChanges.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Smart.Database.Context;
using Smart.Database.Models;

namespace Smart.Business.Service;

public class MsgCorreio
{
  public ClaimsSmart _claimsSmart;
    
    protected readonly SmartDbServiceContext _smartDbServiceContext;

    private FusoHorario _fusoHorario;

    private readonly IMemoryCache _memoryCache;

    public ContadorTabela _contadorTabela;
    

    public MsgCorreio(IMemoryCache memoryCache,
        SmartDbServiceContext smartDbServiceContext, ClaimsSmart claimsSmart, ContadorTabela contadorTabela)
    {
        _contadorTabela = contadorTabela;
        _claimsSmart = claimsSmart;
        _smartDbServiceContext = smartDbServiceContext;
        _memoryCache = memoryCache;
        _fusoHorario = new FusoHorario(_smartDbServiceContext, _memoryCache);
    }

    /// <summary>
    /// An empty Users array adds nothing but still calls SaveChanges.
    /// </summary>
    public void Enviar(String Assunto, String Texto, string[] Users, string[] TipoDestino, string TipoEspecial, string DadoEspecial)
    {
        foreach (string user in Users)
        {
            // The status is "L" when the trimmed recipient equals the sender login (compared
            // untrimmed), otherwise "E". Each iteration draws a new MsgId, so three recipients use
            // three counter values.
            Msg msg = new Msg
            {
                MsgId =   _contadorTabela.ObterContador("MSG",0),
                MsgDthr = _fusoHorario.ObterHoraUnidade(),
                MsgRemetente = _claimsSmart.Usuario,
                MsgDestinatario = user,
                MsgTexto = Texto,
                MsgStatus = (user.Trim() == this._claimsSmart.Usuario) ? "L" : "E",
                MsgConfirmar = "S",
                MsgEntregaAoGrupo = "S",
                MsgTipoEspecial = TipoEspecial,
                MsgDadosEspecial = DadoEspecial,
                MsgAssunto = Assunto
            };
            _smartDbServiceContext.Add(msg);
        }

        _smartDbServiceContext.SaveChanges();
    }

}
