/*
 * Computes body mass index as weight divided by height squared, rounded to two decimals; for
 * example, 70 and 1.75 give 22.86, and a non-positive input throws ArgumentException.
 */
using System;


namespace Smart.Util
{
    public static class IMC
    {
        public static double CalcularIMC(double peso, double altura)
        {
            if (peso <= 0) throw new ArgumentException("O peso deve ser maior que zero.");
            if (altura <= 0) throw new ArgumentException("A altura deve ser maior que zero.");

            // IMC = Peso / (Altura * Altura)
            double imc = peso / Math.Pow(altura, 2);
            return Math.Round(imc, 2); // Arredonda para 2 casas decimais
        }
    }
}
