/*
 * Evaluates a named formula over an array of numbers and returns the result as a double. The name
 * is matched without regard to case or surrounding spaces, and each case reads its inputs from
 * args by position. Every case first checks how many arguments there are and guards against zero
 * divisors (some cases reject any zero argument). When a check fails or the name is unknown, the
 * method returns 0 instead of throwing, so callers cannot tell a failed check from a real zero
 * result.
 */
using System;

namespace Smart.Util
{

    public static class FormulasPreCadastradas
    {
        public static double CalcularFormula(string formula, double[] args)
        {
            double resultado = 0;
            int quantidadeArgumentos = args.Length;

            // A null formula or null args throws NullReferenceException before any case runs.
            // Otherwise " soma " and "SOMA" both select the same case.
            switch (formula.Trim().ToUpper())
            {
                case "SOMA":
                    // With no arguments the sum stays 0.
                    for (int i = 0; i < quantidadeArgumentos; i++)
                    {
                        resultado += args[i];
                    }
                    break;

                case "SUBTR":
                    if (quantidadeArgumentos >= 2)
                    {
                        resultado = args[0] - args[1];
                    }
                    break;

                case "MULT":
                    // The product starts at 1, so an empty args array gives 1 rather than the 0
                    // the other cases fall back to.
                    resultado = 1;
                    for (int i = 0; i < quantidadeArgumentos; i++)
                    {
                        resultado *= args[i];
                    }
                    break;

                case "DIV":
                    // A zero divisor leaves the result at 0 instead of producing infinity or NaN.
                    if (quantidadeArgumentos >= 2 && args[1] != 0)
                    {
                        resultado = args[0] / args[1];
                    }
                    break;

                case "VOL_VE":
                    // Volume Esfera: x^3 * (7 / (2.4 + x)) / 100
                    if (quantidadeArgumentos == 1 && args[0] != 0)
                    {
                        resultado = Math.Pow(args[0], 3) * (7.0 / (2.4 + args[0])) / 100.0;
                    }
                    break;

                case "DD_FE":
                    // Degeneração de FE: (x - y) / x * 100
                    if (quantidadeArgumentos == 2 && args[0] != 0 && args[1] != 0)
                    {
                        resultado = ((args[0] - args[1]) / args[0]) * 100.0;
                    }
                    break;

                case "MASSA_VE":
                    // Massa Volumétrica Esfera: (1.04 * ((x + y + z)^3 - x^3) + 13.6) / 1000
                    if (quantidadeArgumentos == 3 && args[0] != 0 && args[1] != 0 && args[2] != 0)
                    {
                        resultado = (1.04 * ((Math.Pow(args[0] + args[1] + args[2], 3) - Math.Pow(args[0], 3))) + 13.6) / 1000.0;
                    }
                    break;

                case "VOL_UT_OV":
                    // Volume de utilização osso vivo
                    if (quantidadeArgumentos == 3 && args[0] != 0 && args[1] != 0 && args[2] != 0)
                    {
                        resultado = (args[0] * args[1] * args[2]) * 0.52;
                    }
                    break;

                case "SUP_CORP":
                    // Fórmula de Boyd para superfície corporal
                    if (quantidadeArgumentos >= 2)
                    {
                        resultado = (Math.Pow(args[0] * 100, 0.725) * Math.Pow(args[1], 0.425) * 0.0001) * 71.84;
                    }
                    break;

                case "CLEA":
                    // Clearance: (x / y) * z / 1440
                    if (quantidadeArgumentos >= 3 && args[1] != 0)
                    {
                        resultado = (args[0] / args[1]) * args[2] / 1440.0;
                    }
                    break;

                case "EXP":
                    // x^y
                    if (quantidadeArgumentos >= 2)
                    {
                        resultado = Math.Pow(args[0], args[1]);
                    }
                    break;

                case "CLFF":
                    // CL: (x / y) * 100
                    if (quantidadeArgumentos >= 2 && args[1] != 0)
                    {
                        resultado = (args[0] / args[1]) * 100.0;
                    }
                    break;

                case "IER":
                    // Índice Ejeção Ventricular: (2 * x) / y
                    if (quantidadeArgumentos >= 2 && args[1] != 0)
                    {
                        resultado = (2 * args[0]) / args[1];
                    }
                    break;

                case "PFUO":
                    // Potencial de fluxo de urina: ((x + y) / 2) * 3.1416
                    if (quantidadeArgumentos >= 2)
                    {
                        resultado = ((args[0] + args[1]) / 2.0) * 3.1416;
                    }
                    break;

                case "DIVTRI":
                    // Divisão tripla: x / y / z
                    if (quantidadeArgumentos == 3 && args[1] != 0 && args[2] != 0)
                    {
                        resultado = args[0] / args[1] / args[2];
                    }
                    break;

                case "VGM_HGM":
                    // Volume de gordura (%) / HGM: (x * 10) / y
                    if (quantidadeArgumentos >= 2 && args[1] != 0)
                    {
                        resultado = (args[0] * 10) / args[1];
                    }
                    break;

                case "CHGM":
                    // RCQ: x * 100 / y
                    if (quantidadeArgumentos >= 2 && args[1] != 0)
                    {
                        resultado = (args[0] * 100) / args[1];
                    }
                    break;

                // An unrecognised name falls through here and returns the initial 0.
                default:
                    // Fórmula desconhecida
                    break;
            }

            return resultado;
        }
    }
}
