/*
 * Record pairing CotUmoSigla and CotCnvCod with two dates and a required decimal CotValor.
 */
using System;

namespace Smart.Domain.Entities;

public class Cot
{
    public string CotUmoSigla { get; set; } = null!;

    public string CotCnvCod { get; set; } = null!;

    public DateTime CotDtInic { get; set; }

    public DateTime CotDtFinal { get; set; }

    public decimal CotValor { get; set; }
}
