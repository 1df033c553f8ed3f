/*
 * Sends one internal message per recipient: each message gets its own MSG number and the unit's
 * current time, and all rows are saved together in one SaveChanges at the end. ContadorTabela
 * commits the numbers in their own transactions, so they are used up even when the final save
 * fails.
 */
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Models;
using System.Threading;

namespace Smart.Business.UTIL;

public static class MsgCorreio
{
    private static readonly AsyncLocal<Unidade?> _unidade = new();
    private static readonly AsyncLocal<ClaimsSmart?> _claimsSmart = new();
    public static void SetUnidade(Unidade unidade, ClaimsSmart claim)
    {
        _unidade.Value = unidade;
        _claimsSmart.Value = claim;
    }


    public static void Enviar(string Assunto, string Texto, string[] Users, string [] TipoDestino,
                              string TipoEspecial, string DadoEspecial)
    {
        var contexto = new SmartDbPedidoExameContext(_unidade.Value);
        var claimsSmart = _claimsSmart.Value;

        ContadorTabela.ObterContador("MSG", 0);

        foreach (var user in Users)
        {
            var dados = new Msg
            {
                MsgId = ContadorTabela.ObterContador("MSG", 0),
                MsgDthr =  FusoHorario.ObterHoraUnidade(),
                MsgRemetente =  claimsSmart.Usuario,
                MsgDestinatario = user,
                MsgTexto =  Texto,
                MsgStatus = user.Trim() == claimsSmart.Usuario ? "L" : "E",
                MsgConfirmar = "S",
                MsgEntregaAoGrupo = "S",
                MsgTipoEspecial =  TipoEspecial,
                MsgDadosEspecial =  DadoEspecial,
                MsgAssunto =  Assunto
            };

            contexto.Add(dados);
        }
        

        contexto.SaveChanges();
    }
}
