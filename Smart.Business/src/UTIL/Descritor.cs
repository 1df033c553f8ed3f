namespace Smart.Business.UTIL;
using Smart.Business.DTO.Descritor;    

using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;

public static class Descritor
{
    public static List<DTOAtributosDescritor> SplitAtr(string tipo, string rclTxt, bool preencheValor)
    {
        if (string.IsNullOrWhiteSpace(rclTxt))
            throw new Exception("Valor não pode ser nulo. SplitAtr");

        var atributos = new List<DTOAtributosDescritor>();


        //CICA 03 - descritor número + atributo número	@25#3CDef: 25 descritor, #3 atributo, C indica alfanumérico ou F para Financeiro, Def valor atributo
        //COCO 15 - atributo número + descritor-atributo @#1@30NABC - #1 atributo 1, @30 - descritor 30, N indica númerico, A atibuto 0ABC valor atributo			

        var pattern = "";
        if (tipo == "03")
            pattern = @"@(\d+)#(\d+)([A-Z&%])([^@]+)";       // 03	@(desc)#(atributo)(tipo)(valor)
        else if (tipo == "15")
            pattern = @"@#(\d+)@(\d+)([A-Z&%])([^@]+)";      // 15	@#(atributo)@(desc)(tipo)(valor)

        var matches = System.Text.RegularExpressions.Regex.Matches(rclTxt, pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        foreach (System.Text.RegularExpressions.Match match in matches)
        {
            var dto = new DTOAtributosDescritor
            {
                dsc_cod = int.Parse(match.Groups[1].Value),
                atr_num = int.Parse(match.Groups[2].Value),
                atr_tipo = match.Groups[3].Value
            };

            if (preencheValor)
                dto.valor = match.Groups[4].Value;

            atributos.Add(dto);
        }
        return atributos;
    }

    public static (int, int) GetDescAtr(string input)
    {
        if (string.IsNullOrWhiteSpace(input))
            return (0, 0);

        var parts = input.Split(['@', '#', 'Q'], StringSplitOptions.RemoveEmptyEntries);
        var desc = parts.Length > 0 ? parts[0] : string.Empty;        
        var atr = parts.Length > 1 ? parts[1].Substring(0, Math.Min(2, parts[1].Length)) : string.Empty; // Pegar apenas os dois primeiros dígitos de atr
        
        return (int.Parse(desc), string.IsNullOrEmpty(atr) ? 0 : int.Parse(atr));
    }

}
