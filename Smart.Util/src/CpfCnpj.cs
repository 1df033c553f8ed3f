using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Smart.Util
{

    /// <summary>
    /// Digit check for CPF and CNPJ/CGC numbers. tipo is matched case-insensitively; a null or
    /// unknown tipo, or a blank documento, gives false.
    /// </summary>
    public static class CpfCnpj
    {
        public static bool ValidarCpfCnpj(string tipo, string documento)
        {
            if (string.IsNullOrWhiteSpace(documento))
                return false;

            //remove caracteres não numéricos
            documento = new string(documento.Where(char.IsDigit).ToArray());


            //tipo pode ser: CPF, CNPJ ou CGC
            tipo = tipo?.ToUpper().Trim();
            return tipo switch
            {
                "CPF" => ValidarCpf(documento),
                "CNPJ" or "CGC" => ValidarCnpj(documento),
                _ => false,
            };
        }



        //método privado e exclusivo para validar e cpf
        private static bool ValidarCpf(string cpf)
        {
            //verifica se o cpf tem 11 dígitos (suficiente para CPF)
            if (cpf.Length != 11 || cpf.Distinct().Count() == 1)
                return false;

            // Rejecting all-equal digits above is needed because 11111111111 passes this checksum.
            int[] multiplicadores1 = [ 10, 9, 8, 7, 6, 5, 4, 3, 2 ];
            int[] multiplicadores2 = [ 11, 10, 9, 8, 7, 6, 5, 4, 3, 2 ];

            string tempCPF = cpf[..9];
            int primeiroDigito = CalcularDigito(tempCPF, multiplicadores1);
            // The second digit covers the nine base digits plus the first digit, so it needs ten
            // weights and must run after the first.
            int segundoDigito = CalcularDigito(tempCPF + primeiroDigito, multiplicadores2);

            return cpf.EndsWith($"{primeiroDigito}{segundoDigito}");
        }


        //método privado e exclusivo para validar e cnpj
        private static bool ValidarCnpj(string cnpj)
        {
            //verifica se o cnpj/ cgc tem 14 dígitos (suficiente para CNPJ e CGC)
            if (cnpj.Length != 14 || cnpj.Distinct().Count() == 1)
                return false;

            int[] multiplicadores1 = [ 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 ];
            int[] multiplicadores2 = [ 6, 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 ];

            string tempCNPJ = cnpj[..12];
            int primeiroDigito = CalcularDigito(tempCNPJ, multiplicadores1);
            int segundoDigito = CalcularDigito(tempCNPJ + primeiroDigito, multiplicadores2);

            return cnpj.EndsWith($"{primeiroDigito}{segundoDigito}");
        }



        //método auxiliar para calcular os dígitos de verificação do cpf e do cnpj/ cgc
        private static int CalcularDigito(string documento, int[] multiplicadores)
        {
            // multiplicadores must be at least as long as documento; both callers pass equal
            // lengths.
            int soma = documento.Select((t, i) => (t - '0') * multiplicadores[i]).Sum();
            int resto = soma % 11;
            // A remainder of 0 or 1 gives digit 0, otherwise 11 minus it; a sum of 237 leaves 6,
            // so the digit is 5.
            return resto >= 2 ? 11 - resto : 0;
        }


        //método auxiliar para limpar o cpf de caracteres especiais
        public static string LimparCPF(string cpf)
        {
            // Unlike ValidarCpfCnpj there is no null check here, so Regex.Replace throws on null.
            return Regex.Replace(cpf, @"\D", "");
        }

    }
}
