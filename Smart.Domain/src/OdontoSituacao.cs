/*
 * Holds a SituacaoCod with required SituacaoNome and SituacaoTipo strings. OdontoDentes and
 * OdontoRaizs start as empty lists, and OdontoRaiz points back through SituacaoCodNavigation.
 */
using System.Collections.Generic;

namespace Smart.Domain.Entities;

public partial class OdontoSituacao
{
    public int SituacaoCod { get; set; }

    public string SituacaoNome { get; set; } = null!;

    public string SituacaoTipo { get; set; } = null!;

    public bool? Ausente { get; set; }

    public virtual ICollection<OdontoDente> OdontoDentes { get; set; } = new List<OdontoDente>();

    public virtual ICollection<OdontoRaiz> OdontoRaizs { get; set; } = new List<OdontoRaiz>();
}
