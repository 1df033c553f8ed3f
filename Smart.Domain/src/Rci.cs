/*
 * Holds one Rci row as settable properties, plus a link from Rci to Rci. The nullable pair
 * RciRciSerie and RciRciNum has the same short and int types as RciSerie and RciNum. RciNavigation
 * and InverseRciNavigation expose the one referenced row and the rows that refer back. No member
 * validates or computes anything, so every time range and code is stored as given.
 */
using System;
using System.Collections.Generic;

namespace Smart.Domain.Entities;

public class Rci
{
    public short RciSerie { get; set; }

    public int RciNum { get; set; }

    public int RciPacReg { get; set; }

    public string RciCnvCod { get; set; } = null!;

    public short? RciHspNum { get; set; }

    public string RciSmkTipo { get; set; } = null!;

    public string RciSmkCod { get; set; } = null!;

    public string? RciLocCod { get; set; }

    public int RciPsvCod { get; set; }

    public string? RciTipoAnest { get; set; }

    public short? RciOsmSerie { get; set; }

    public int? RciOsmNum { get; set; }

    public short? RciRciSerie { get; set; }

    public int? RciRciNum { get; set; }

    public string? RciViaAcesso { get; set; }

    /// <summary>
    /// Opens the pair closed by RciDthrFim. Both are nullable, and nothing here checks that the end
    /// follows the start; the same holds for the preparo and incisao pairs.
    /// </summary>
    public DateTime? RciDthrIni { get; set; }

    public DateTime? RciDthrFim { get; set; }

    public decimal? RciPorte { get; set; }

    public string? RciIndUrg { get; set; }

    public DateTime? RciCcihDtIniIncisao { get; set; }

    public DateTime? RciCcihDtFimFecha { get; set; }

    public string? RciCcihAsa { get; set; }

    public string? RciCcihGrauContam { get; set; }

    public string? RciCcihTrauma { get; set; }

    public string? RciCcihProtese { get; set; }

    public string? RciCcihAntibProf { get; set; }

    public string? RciCcihBulMed { get; set; }

    public string? RciCcihCircEc { get; set; }

    /// <summary>
    /// Kept as its own int rather than derived from a DateTime pair, so it can differ from the span
    /// between RciCcihDtIniIncisao and RciCcihDtFimFecha.
    /// </summary>
    public int? RciCcihCircDuracao { get; set; }

    public string? RciCcihSitCod { get; set; }

    public string? RciObs { get; set; }

    public string? RciCcihIndInfectada { get; set; }

    public string? RciCcihBulMed2 { get; set; }

    public string? RciCcihBulMed3 { get; set; }

    public string? RciCcihAntibProf2 { get; set; }

    public string? RciCcihAntibProf3 { get; set; }

    public string? RciTissTecnica { get; set; }

    public string? RciCcihNyha { get; set; }

    public int? RciPsvSolic { get; set; }

    public string? RciLateralidade { get; set; }

    public string? RciIndRelatAlta { get; set; }

    public DateTime? RciTempoPreparoIni { get; set; }

    public DateTime? RciTempoPreparoFim { get; set; }

    public string? RciPartograma { get; set; }

    public string? RciUtc { get; set; }

    public string? RciIndVerao { get; set; }

    public int? RciPacVersao { get; set; }

    public virtual Rci? RciNavigation { get; set; }

    /// <summary>
    /// Starts as an empty List, so a new Rci can be enumerated without a null check. It is virtual,
    /// as is RciNavigation, so a derived type can override either.
    /// </summary>
    public virtual ICollection<Rci> InverseRciNavigation { get; set; } = new List<Rci>();
}
