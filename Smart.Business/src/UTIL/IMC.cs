/*
 * Divides weight by height squared and rounds to two decimals, rejecting non-positive inputs with
 * ArgumentException.
 */
namespace Smart.Business.UTIL;

public static class IMC
{
    public static double CalcularIMC(double peso, double altura)
    {
        if (peso <= 0)
            throw new ArgumentException("O peso deve ser maior que zero.");

        if (altura <= 0)
            throw new ArgumentException("A altura deve ser maior que zero.");

        // Weight 70 and height 1.75 give 70 / 3.0625 = 22.857, rounded to 22.86.
        return Math.Round(peso / Math.Pow(altura, 2), 2);
    }
}
