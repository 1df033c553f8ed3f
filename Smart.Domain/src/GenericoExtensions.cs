using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace Smart.Domain.Entities;

public static class GenericoExtensions
{
    /// <summary>
    /// Descrição do atributo Display do valor; sem atributo, o nome do valor.
    /// </summary>
    public static string ObterDisplayDescription(this Enum valor)
    {
        var display = valor.GetType().GetField(valor.ToString())?.GetCustomAttribute<DisplayAttribute>();
        return display?.GetDescription() ?? valor.ToString();
    }
}
