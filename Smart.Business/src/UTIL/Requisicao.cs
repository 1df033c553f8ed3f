namespace Smart.Business.UTIL;

using System;
using System.Collections;
using System.Reflection;

public static class Requisicao
{
    /// <summary>
    /// Trims public string properties in place, recursing into nested objects and collection items,
    /// and returns the same instance.
    /// </summary>
    public static T RemoverEspacosRequisicao<T>(this T obj) where T : class
    {
        if (obj == null)
            return null;

        Type type = obj.GetType();

        // Obter todas as propriedades da classe
        PropertyInfo[] properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);

        foreach (PropertyInfo prop in properties)
        {
            // Each string property needs a setter, because SetValue on a read-only property
            // throws.
            if (prop.PropertyType == typeof(string))
            {
                // Obter valor atual da propriedade
                string valorAtual = prop.GetValue(obj) as string;

                if (valorAtual != null)
                {
                    // Definir o valor sem espaços no início e no final
                    prop.SetValue(obj, valorAtual.Trim());
                }
            }
            else if (prop.PropertyType.IsClass && !prop.PropertyType.IsPrimitive && prop.PropertyType != typeof(string))
            {
                // Se a propriedade é um objeto ou lista, chama recursivamente
                object valorAtual = prop.GetValue(obj);
                if (valorAtual != null)
                {
                    // Strings held directly in a collection are not trimmed, since only class
                    // items other than string are visited.
                    if (valorAtual is IEnumerable enumerable && !(valorAtual is string))
                    {
                        // Se for uma lista ou coleção, percorre os itens
                        foreach (var item in enumerable)
                        {
                            if (item != null && item.GetType().IsClass && item.GetType() != typeof(string))
                            {
                                // The graph must be acyclic. No visited set is kept, so a
                                // reference cycle recurses until the stack overflows.
                                RemoverEspacosRequisicao(item);
                            }
                        }
                    }
                    else
                    {
                        // Se for um objeto complexo, chama recursivamente
                        RemoverEspacosRequisicao(valorAtual);
                    }
                }
            }
        }
        return obj;
    }
}
