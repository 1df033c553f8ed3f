/*
 * Combines height and weight through one of five power-law formulas chosen by a method code, and
 * rounds the result to two decimals. Negative inputs are clamped to zero, and an unknown code
 * throws ArgumentException.
 */
using System;
 
namespace Smart.Business.UTIL;

public static class SuperficieCorporea
{
    public static double CalcularBSA(double altura, double peso, string metodo = "DUBO")
    {
        if (altura < 0)
            altura = 0;

        if (peso < 0)
            peso = 0;

        double sc = 0;

        // The code is matched case-insensitively; a null metodo throws NullReferenceException.
        switch (metodo.ToUpper())
        {
            case "MOST":
                // Height 1.70 and weight 64 give sqrt(170 * 64 / 3600) = 1.738, rounded to 1.74.
                sc = Math.Sqrt((altura * 100) * peso / 3600);
                break;
            case "DUBO":
                sc = 0.20247 * Math.Pow(altura, 0.725) * Math.Pow(peso, 0.425);
                break;
            case "HAYC":
                sc = 0.024265 * Math.Pow((altura * 100), 0.3964) * Math.Pow(peso, 0.5378);
                break;
            case "GEHA":
                sc = 0.0235 * Math.Pow((altura * 100), 0.42246) * Math.Pow(peso, 0.51456);
                break;
            case "BOYD":
                sc = 0.0003207 * (Math.Pow((altura * 100), 0.3)) * (Math.Pow((peso * 1000), (0.7285 - 0.0188 * Math.Log10(peso * 1000))));
                break;
            default:
                throw new ArgumentException("Método desconhecido.");
        }

        return Math.Round(sc, 2); 
    }
}
