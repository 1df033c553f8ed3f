using System;

namespace Smart.Util;

public static class SuperficieCorporea
{
	/// <summary>
	/// Calcula a Superfície Corporal (BSA) utilizando a altura, peso e vários métodos.
	/// </summary>
	/// <param name="altura">Altura em metros (ex: 1.70)</param>
	/// <param name="peso">Peso em quilogramas (ex: 70.5)</param>
	/// <param name="metodo">Método de cálculo ("MOST", "DUBO", "HAYC", "GEHA", "BOYD")</param>
	/// <returns>Superfície corporal calculada em m²</returns>
	public static double CalcularBSA(double altura, double peso, string metodo = "DUBO")
	{
		if (altura < 0)
		{
			altura = 0;
		}

		if (peso < 0)
		{
			peso = 0;
		}

		double result = 0;
		switch (metodo.ToUpper())
		{
			case "MOST":
				// 1. Método MOST
				// Altura em metros -> convertemos para cm
				result = Math.Sqrt((altura * 100) * peso / 3600);
				break;
			case "DUBO":
				// 2. Fórmula Du Bois
				result = 0.20247 * Math.Pow(altura, 0.725) * Math.Pow(peso, 0.425);
				break;
			case "HAYC":
				// 3. Haycock (geral)
				result = 0.024265 * Math.Pow(altura * 100, 0.3964) * Math.Pow(peso, 0.5378);
				break;
			case "GEHA":
				// 4.  Gehan e George
				result = 0.0235 * Math.Pow(altura * 100, 0.42246) * Math.Pow(peso, 0.51456);
				break;
			case "BOYD":
				// 5.  Boyd
				result = 0.0003207 * Math.Pow(altura * 100, 0.3) * Math.Pow(peso * 1000, 0.7285 - 0.0188 * Math.Log10(peso * 1000));
				break;
			default:
				throw new ArgumentException("Método desconhecido.");
		}

		return Math.Round(result, 2);
	}
}
