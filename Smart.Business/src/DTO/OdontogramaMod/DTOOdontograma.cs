/*
 * Shapes for exchanging a whole odontogram. A container holds the patient, a layout code, the
 * header, the button configuration and the queue entry, plus flat lists of tooth rows and face
 * rows.
 */
using Smart.Business.Shared;

namespace Smart.Business.DTO.OdontogramaMod;

public class DTOOdontograma
{
    public FilaOdonto filaOdonto { get; set; }
    public int odontoPac { get; set; }
    public int padraoOdontograma { get; set; }
    /// <summary>
    /// Face rows are kept in a flat list separate from listOdontoDente, and each one is tied to its
    /// tooth only through odontoDenteCod.
    /// </summary>
    public List<OdontoDenteFaceDTO> listFaceOdontoDente { get; set; }
    public List<OdontoDenteDTO> listOdontoDente { get; set; }
    public InfoCabecalhoODonto cabecalhoOdontograma { get; set; }
    public ConfigPerfilBotao configPerfilBotao { get; set; }
}

public class OdontoDenteDTO
{
    public int denteSu { get; set; }
    public int odontoDenteCod { get; set; }
    public string obs { get; set; }
    public int SituacaoDenteCod { get; set; }
    /// <summary>
    /// Kept as a raw string here, unlike DTOOdontoDenteBusca.DenteDeciduo, which is a bool.
    /// </summary>
    public string denteDeciduo { get; set; }
    public bool ausente { get; set; }
    public int denteFdi { get; set; }
    public int dentePalmer { get; set; }
    public string DenteDescricao { get; set; }
    public bool isHistorico { get; set; }
}

public class OdontoDenteFaceDTO
{
    /// <summary>
    /// Matches the odontoDenteCod of the OdontoDenteDTO that this face belongs to.
    /// </summary>
    public int odontoDenteCod { get; set; }
    public int faceCod { get; set; }
    public int faceDenteCod { get; set; }
    public string nomeFace { get; set; }
    public int faceSituacaoCod { get; set; }
    public string faceSituacaoDescricao { get; set; }
    public string abreviaturaSituacao { get; set; }
    public string cor { get; set; }
    public int peso { get; set; }
    public string faceDenteCodSub { get; set; }
}
