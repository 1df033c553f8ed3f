/*
 * Plain EncLabExt record with no behaviour. Its required strings are initialised with null!, so
 * they hold null until assigned despite their non-nullable type, and its nullable members may stay
 * null.
 */
using System;

namespace Smart.Domain.Entities;

public partial class EncLabExt
{
    public int EncLeId { get; set; }

    public string EncLeSolStrCod { get; set; } = null!;

    public string? EncLeAtdStrCod { get; set; }

    public DateTime EncLeDthr { get; set; }

    public int EncLeEmpCod { get; set; }

    public string EncLePrioridade { get; set; } = null!;

    public string EncLeStatus { get; set; } = null!;

    public string? EncLeDescricao { get; set; }

    public int EncLePsvCod { get; set; }

    public int? EncLabExtOrp { get; set; }
}
