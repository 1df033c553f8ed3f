using System;
using System.Globalization;

namespace Smart.Util;

public static class ValorEmMilesimos
{
	// Fator que representa milésimos de unidade real em formato decimal.
	private const decimal Fator = 1000m;

	// Converte valor real (ex: 1) para equivalente em milésimos (ex: 1000)
	public static string APartirDeUnidadeReal(string valor)
	{
		// Input that can't be parsed comes back unchanged instead of throwing.
		if (!TentarConverter(valor, out var decimalValor))
			return valor;

		return Formatar(decimalValor * Fator);
	}

	// Converte valor em milésimos (ex: 1000) para o valor correspondente (ex: 1)
	public static string ParaUnidadeReal(string valor)
	{
		if (!TentarConverter(valor, out var decimalValor))
			return valor;

		return Formatar(decimalValor / Fator);
	}

	// Versão para double (caso você precise além de string)
	public static double ParaUnidadeReal(double valor)
	{
		// Unlike the string overload, there is no parsing or formatting here, so 1500 simply gives
		// 1.5.
		return valor / 1000;
	}

	/// <summary>
	/// A comma becomes a dot, so "1,5" parses as 1.5. Anything containing E, such as "1E3", is
	/// rejected.
	/// </summary>
	private static bool TentarConverter(string valor, out decimal numero)
	{
		numero = 0;

		if (string.IsNullOrWhiteSpace(valor))
			return false;

		// remove espaços e substitui vírgula por ponto
		var limpo = valor.Trim().Replace(",", ".");

		// evita valores científicos
		if (limpo.Contains('E', StringComparison.OrdinalIgnoreCase))
			return false;

		// tenta converter com cultura invariável
		return decimal.TryParse(limpo, NumberStyles.Any, CultureInfo.InvariantCulture, out numero);
	}

	/// <summary>
	/// Trailing zeros are dropped, so 1500 / 1000 gives "1.5" and not "1.500".
	/// </summary>
	private static string Formatar(decimal numero)
	{
		// Formata com até 6 casas decimais e ponto como separador
		return numero.ToString("0.######", CultureInfo.InvariantCulture);
	}
}
