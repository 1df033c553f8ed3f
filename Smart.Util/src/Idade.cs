using System;
using System.Globalization;

namespace Smart.Util
{
    public static class Idade
    {
        public static int CalcularIdade(DateTime dataNascimento)
        {
            // The age is measured against the local date. A future birth date yields a negative
            // age.
            var hoje = DateTime.Today;
            var idade = hoje.Year - dataNascimento.Year;

            //verifica se o aniversário ainda não ocorreu este ano;
            //se a data de nascimento de hoje for maior do que a diferença de anos entre as datas, a idade (anos) deverá ser decrementada em 1.
            //ex: hoje: 2024/01/01 dataNascimento: 1990/12/31, a diferença entre os anos é 34, portanto será decrementado em uma unidade, ficando 33 anos;
            if (dataNascimento.Date > hoje.AddYears(-idade))
                idade--;

            return idade;
        }


        public static string IdadePorExtenso(DateTime dataNascimento)
        {
            var idade = CalcularIdade(dataNascimento);
            // Only 1 takes the singular. Every other value, including 0, takes "anos".
            string idadeExtenso = idade == 1 ? "um ano" : Texto.NumeroPorExtenso(idade) + " anos";

            // ToTitleCase follows the current culture and capitalizes every word, so "um ano"
            // becomes "Um Ano".
            return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(idadeExtenso);
        }


        public static string IdadePorExtensoComNumero(DateTime dataNascimento)
        {
            var idade = CalcularIdade(dataNascimento);
            string idadeFormatada = idade == 1 ? "1 ano" : $"{idade} anos";
            
            return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(idadeFormatada);
        }
    }
}
