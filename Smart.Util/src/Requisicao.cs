/*
 * Extension method that trims every writable public string property of an object in place and
 * returns the same instance. It recurses into nested class-typed properties and into the
 * class-typed elements of any enumerable property, so a whole request graph is trimmed in one
 * call. Null input returns null.
 */
using System;
using System.Collections;
using System.Reflection;

namespace Smart.Util
{
    public static class Requisicao
    {

        public static T RemoverEspacosRequisicao<T>(this T obj) where T : class
        {
            if (obj == null)
                return default!;

            // Get-only string properties are left untouched, and null strings stay null.
            var props = obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);

            foreach (var prop in props)
            {
                if (prop.PropertyType == typeof(string))
                {
                    var value = prop.GetValue(obj) as string;
                    if (value != null && prop.CanWrite)
                        prop.SetValue(obj, value.Trim());
                }
                else if (prop.PropertyType.IsClass && !prop.PropertyType.IsPrimitive && prop.PropertyType != typeof(string))
                {
                    var nestedValue = prop.GetValue(obj);
                    if (nestedValue != null)
                    {
                        // Arrays and lists are walked element by element. String elements cannot
                        // be changed in place and are skipped, as are value-type elements such as
                        // dictionary entries.
                        if (nestedValue is IEnumerable enumerable && !(nestedValue is string))
                        {
                            foreach (var item in enumerable)
                            {
                                if (item != null && item.GetType().IsClass && item.GetType() != typeof(string))
                                    item.RemoverEspacosRequisicao();
                            }
                        }
                        else
                        {
                            nestedValue.RemoverEspacosRequisicao();
                        }
                    }
                }
            }

            return obj;
        }
    }
}
