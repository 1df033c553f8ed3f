/*
 * Evaluates a named arithmetic formula over an argument array, matching the name after trimming
 * and upper-casing. A case leaves the result at 0 when its argument-count or non-zero guard fails,
 * and an unknown name also returns 0. Callers therefore cannot tell a rejected call from a genuine
 * zero result.
 */
namespace Smart.Business.UTIL;

using System;

public static class FormulasPreCadastradas
{
    public static double CalcularFormula(string formula, double[] args)
    {
        double resultado = 0;

        int numargs = args.Length;

        // A null formula throws NullReferenceException here, before any case is tried.
        switch (formula.Trim().ToUpper())
        {
            case "SOMA":
                // SOMA over [1, 2, 3] gives 6; over an empty array it gives 0.
                for (int cont = 0; cont < numargs; cont++)
                    resultado += args[cont];
                break;

            case "SUBTR":
                if (numargs >= 2)
                    resultado = args[0] - args[1];
                break;

            case "MULT":
                // Starting at 1 makes an empty array return 1 here, unlike SOMA; [2, 3, 4] gives
                // 24.
                resultado = 1;
                for (int cont = 0; cont < numargs; cont++)
                    resultado *= args[cont];
                break;

            case "DIV":
                // [7, 2] gives 3.5; [7, 0] is rejected by the guard and returns 0.
                if (numargs >= 2 && args[1] != 0)
                    resultado = args[0] / args[1];
                break;

            case "VOL_VE":
                // Some cases require an exact count (==) and others a minimum (>=) that ignores
                // extra arguments, so VOL_VE with two arguments returns 0.
                if (numargs == 1 && args[0] != 0)
                    resultado = Math.Pow(args[0], 3) * (7 / (2.4 + args[0])) / 100;
                break;

            case "DD_FE":
                // [50, 40] gives (10 / 50) * 100 = 20.
                if (numargs == 2 && args[0] != 0 && args[1] != 0)
                    resultado = ((args[0] - args[1]) / args[0]) * 100;
                break;

            case "MASSA_VE":
                if (numargs == 3 && args[0] != 0 && args[1] != 0 && args[2] != 0)
                    resultado = ((1.04 * (Math.Pow(args[0] + args[1] + args[2], 3) - Math.Pow(args[0], 3)) + 13.6) / 1000);
                break;

            case "VOL_UT_OV":
                if (numargs == 3 && args[0] != 0 && args[1] != 0 && args[2] != 0)
                    resultado = (args[0] * args[1] * args[2] * 0.52);
                break;

            case "SUP_CORP":
                if (numargs >= 2)
                    resultado = ((Math.Pow((args[0] * 100), 0.725)) * (Math.Pow(args[1], 0.425)) * 0.0001 * 71.84);
                break;

            case "CLEA":
                // [100, 50, 720] gives (2 * 720) / 1440 = 1.
                if (numargs >= 3 && args[1] != 0)
                    resultado = ((args[0] / args[1]) * args[2]) / 1440;
                break;

            case "EXP":
                // [2, 10] gives 1024.
                if (numargs >= 2)
                    resultado = Math.Pow(args[0], args[1]);
                break;

            case "CLFF":
                if (numargs >= 2 && args[1] != 0)
                    resultado = ((args[0] / args[1]) * 100);
                break;

            case "IER":
                if (numargs >= 2 && args[1] != 0)
                    resultado = ((2 * args[0]) / args[1]);
                break;

            case "PFUO":
                if (numargs >= 2)
                    resultado = (args[0] + args[1]) / 2 * 3.1416;
                break;

            case "DIVTRI":
                // [12, 2, 3] gives (12 / 2) / 3 = 2.
                if (numargs == 3 && args[1] != 0 && args[2] != 0)
                    resultado = (args[0] / args[1]) / args[2];
                break;

            case "VGM_HGM":
                if (numargs >= 2 && args[1] != 0)
                    resultado = (args[0] * 10) / args[1];
                break;

            case "CHGM":
                if (numargs >= 2 && args[1] != 0)
                    resultado = (args[0] * 100) / args[1];
                break;

            default:
                // Fórmula não reconhecida, retorna 0
                break;
        }

        return resultado;
    }
}
