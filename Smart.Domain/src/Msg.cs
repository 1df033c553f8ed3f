/*
 * Holds an int id, a required timestamp and four required strings, then eleven optional fields,
 * with no behaviour.
 */
namespace Smart.Domain.Entities;

public class Msg
{
    public int MsgId { get; set; }

    public DateTime MsgDthr { get; set; }

    public string MsgRemetente { get; set; } = null!;

    public string MsgDestinatario { get; set; } = null!;

    public string MsgAssunto { get; set; } = null!;

    public string MsgTexto { get; set; } = null!;

    public string? MsgStatus { get; set; }

    public string? MsgConfirmar { get; set; }

    public string? MsgEntregaAoGrupo { get; set; }

    public string? MsgTipoEspecial { get; set; }

    public string? MsgDadosEspecial { get; set; }

    public int? MsgRlsCod { get; set; }

    public DateTime? MsgDthrAgenda { get; set; }

    public string? MsgPrioridade { get; set; }

    /// <summary>
    /// The same int type as MsgId but nullable, so it can hold another record's MsgId value, or
    /// null when there is none.
    /// </summary>
    public int? MsgMsgIdReply { get; set; }

    public int? MsgFdlId { get; set; }

    public string? MsgListaDestino { get; set; }
}
