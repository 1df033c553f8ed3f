/*
 * Computes whole years since a birth date relative to today's local date. It also returns that age
 * as title-cased words built from Texto.NumeroPorExtenso.
 */
namespace Smart.Business.UTIL;

using System;
using System.Globalization;

public static class Idade
{
    public static int CalcularIdade(DateTime dataNascimento)
    {
        var hoje = DateTime.Today;
        var idade = hoje.Year - dataNascimento.Year;

        // If this year's birthday has not yet come, the year difference is one too many. Shifting
        // today back by that many years then lands before the birth date, so one is subtracted.
        if (dataNascimento.Date > hoje.AddYears(-idade))
            idade--;

        return idade;
    }

    public static string IdadePorExtenso(DateTime dataNascimento)
    {
        var idade = CalcularIdade(dataNascimento);
        // Age 1 is special-cased to the singular form. Every other value, including 0, gets "
        // anos" appended.
        var idadePorExtenso = idade == 1 ? "um ano" : Texto.NumeroPorExtenso(idade) + " anos";

        return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(idadePorExtenso);
    }
}
