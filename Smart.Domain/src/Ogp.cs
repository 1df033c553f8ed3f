/*
 * Holds an Ogp record that OdontoPlano rows reference through OgpCodNavigation and that lists them
 * in OdontoPlanos, which starts empty. OgpId, OgpDescr and OgpStatus are required, while both
 * image strings are optional.
 */
using System.Collections.Generic;

namespace Smart.Domain.Entities;

public partial class Ogp
{
    public int OgpId { get; set; }

    public string OgpDescr { get; set; } = null!;

    public string OgpStatus { get; set; } = null!;

    public string? OgpImg { get; set; }

    public string? OgpLocalImg { get; set; }

    public virtual ICollection<OdontoPlano> OdontoPlanos { get; set; } = new List<OdontoPlano>();
    /// <summary>
    /// These members have no initializers. The strings start null despite lacking ?, and the two
    /// DateTime? stamps and ConvenioCod start null too.
    /// </summary>
    public string OdontoGrupoProcedimentoCod { get; set; }
    public int? ConvenioCod { get; set; }
    public string NomeConvenio { get; set; }
    public string OdontoGrupoProcedimentoDescricao { get; set; }
    public string OdontoGrupoProcedimentoStatus { get; set; }
    public DateTime? OdontoGrupoProcedimentoDthrLan { get; set; }
    public DateTime? OdontoGrupoProcedimentoDthrAlt { get; set; }
    public string OdontoGrupoProcedimentoOperadorLan { get; set; }
    public string OdontoGrupoProcedimentoOperadorAlt { get; set; }
}
