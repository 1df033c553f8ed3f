/*
 * Builds a new destination object and copies public instance property values from the source whose
 * names match case-insensitively, converting between differing types. Destination properties with
 * no writable match keep their default. A property is skipped when its conversion fails with a
 * cast or format error.
 */
namespace Smart.Business.UTIL;
using System;
using System.Reflection;

public static class Mapper
{
    public static TDestination Map<TSource, TDestination>(TSource source)
        where TDestination : new()
    {
        if (source == null)
            throw new ArgumentNullException(nameof(source));

        TDestination destination = new();

        // Properties come from the declared TSource, so members found only on a derived runtime
        // type are not copied.
        PropertyInfo[] sourceProperties = typeof(TSource).GetProperties(BindingFlags.Public | BindingFlags.Instance);
        PropertyInfo[] destinationProperties = typeof(TDestination).GetProperties(BindingFlags.Public | BindingFlags.Instance);

        foreach (var sourceProperty in sourceProperties)
        {
            // When destination names differ only in case, the first match in the returned array is
            // used.
            var destinationProperty = Array.Find(destinationProperties,
                p => string.Equals(p.Name, sourceProperty.Name, StringComparison.OrdinalIgnoreCase));

            if (destinationProperty != null && destinationProperty.CanWrite)
            {
                object value = sourceProperty.GetValue(source);

                // Handle type differences
                if (destinationProperty.PropertyType != sourceProperty.PropertyType)
                {
                    // A T source is copied to a T? destination as a T value, which SetValue
                    // accepts. A T? source going to T turns null into default(T), e.g. 0 for int.
                    if (Nullable.GetUnderlyingType(destinationProperty.PropertyType) == sourceProperty.PropertyType)
                    {
                        // Source is not nullable → destination is nullable
                        value = value == null ? null : Convert.ChangeType(value, sourceProperty.PropertyType);
                    }
                    else if (Nullable.GetUnderlyingType(sourceProperty.PropertyType) == destinationProperty.PropertyType)
                    {
                        // Source is nullable → destination is not nullable
                        value ??= Activator.CreateInstance(destinationProperty.PropertyType); 
                    }
                    else
                    {
                        // Attempt to convert to the correct type
                        try
                        {
                            // A string "42" becomes int 42. A string "abc" throws FormatException
                            // and the property is skipped. A null source going to a value type
                            // raises InvalidCastException and is skipped too. An OverflowException
                            // is not caught.
                            value = Convert.ChangeType(value, destinationProperty.PropertyType);
                        }
                        catch (Exception ex) when (ex is InvalidCastException or FormatException)
                        {
                            // Moves on to the next source property and leaves this destination
                            // property unchanged.
                            continue; // Skip property if conversion is not possible
                        }
                    }
                }

                destinationProperty.SetValue(destination, value);
            }
        }

        return destination;
    }
}
