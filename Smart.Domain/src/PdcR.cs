/*
 * Holds one int and five strings with nullable analysis disabled, so any string may be null
 * without warnings.
 */
#nullable disable

namespace Smart.Domain.Entities;

public class PdcR
{
    public int PdcRCod { get; set; }

    public string PdcRRot { get; set; }

    public string PdcRDescr { get; set; }

    public string PdcRDelLogica { get; set; }

    public string PdcRObs { get; set; }

    public string PdcRCodExterno { get; set; }
}
