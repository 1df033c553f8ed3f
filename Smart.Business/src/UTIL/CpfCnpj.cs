/*
 * Checks Brazilian CPF (11 digits) and CNPJ (14 digits) numbers. ValidarCpfCnpj strips every
 * non-digit, picks the routine by type (CGC is treated as CNPJ), and that routine recomputes both
 * check digits with weighted sums modulo 11 in CalcularDigito. It then compares them with the last
 * two digits. LimparCPF only strips non-digits.
 */
namespace Smart.Business.UTIL;

using System.Linq;
using System.Text.RegularExpressions;

public static class CpfCnpj
{
    public static bool ValidarCpfCnpj(string tipo, string documento)
    {
        if (string.IsNullOrWhiteSpace(documento))
            return false;

        documento = new string(documento.Where(char.IsDigit).ToArray());
        // A null tipo stays null and falls to the default arm, so the result is false instead of
        // an exception.
        tipo = tipo?.ToUpper().Trim();

        return tipo switch
        {
            "CPF" => ValidarCpf(documento),
            "CNPJ" or "CGC" => ValidarCnpj(documento),
            _ => false
        };
    }

    private static bool ValidarCpf(string cpf)
    {
        // Repeated-digit numbers pass the checksum: for "11111111111" the sums are 54 and 65, both
        // remainder 10, giving digits 1 and 1.
        if (cpf.Length != 11 || cpf.Distinct().Count() == 1)
            return false;

        var mult1 = new int[] { 10, 9, 8, 7, 6, 5, 4, 3, 2 };
        var mult2 = new int[] { 11, 10, 9, 8, 7, 6, 5, 4, 3, 2 };
        var temp = cpf[..9];

        var dig1 = CalcularDigito(temp, mult1);
        var dig2 = CalcularDigito(temp + dig1, mult2);

        // The length is already fixed, so EndsWith compares exactly the two check positions.
        return cpf.EndsWith($"{dig1}{dig2}");
    }

    private static bool ValidarCnpj(string cnpj)
    {
        if (cnpj.Length != 14 || cnpj.Distinct().Count() == 1)
            return false;

        var mult1 = new int[] { 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 };
        var mult2 = new int[] { 6, 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 };
        var temp = cnpj[..12];

        var dig1 = CalcularDigito(temp, mult1);
        var dig2 = CalcularDigito(temp + dig1, mult2);

        return cnpj.EndsWith($"{dig1}{dig2}");
    }

    private static int CalcularDigito(string documento, int[] multiplicadores)
    {
        var totalSoma = documento.Select((t, i) => (t - '0') * multiplicadores[i]).Sum();
        var m1 = totalSoma % 11;
        // A remainder of 0 or 1 gives digit 0; otherwise the digit is 11 minus the remainder, e.g.
        // remainder 3 gives 8.
        return m1 < 2 ? 0 : 11 - m1;
    }

    public static string LimparCPF(string cpf)
    {
        return Regex.Replace(cpf, @"\D", ""); // Remove todos os caracteres não numéricos
    }
}
