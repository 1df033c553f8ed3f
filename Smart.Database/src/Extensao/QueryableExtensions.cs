/*
 * Returns a query's first element, loading all rows into memory for Oracle with an empty or
 * missing version or version 11 or lower, and letting the database pick the first row otherwise.
 */
using Microsoft.EntityFrameworkCore;

namespace Smart.Database.Extensao;

public static class QueryableExtensions
{
    /// <summary>
    /// dbContext is dynamic, so it must expose _tipoBanco and _versaoOracle like
    /// SmartDbAgendaContext does; a missing member fails at run time and the catch rewraps it.
    /// </summary>
    public static T? GetFirst<T>(this IQueryable<T> query, dynamic dbContext) where T : class
    {
        try
        {
            string? banco = dbContext._tipoBanco;
            string? versao = dbContext._versaoOracle;


            //Caso seja oracle e que versão seja nula ou 11
            if ("ORACLE".Equals(banco))
            {
                if (versao == null || versao == "")
                {
                    return query.ToList().FirstOrDefault();
                }
                else
                {
                    // For example "11" gives 11, so every row is fetched before taking the first;
                    // "19" runs FirstOrDefault in SQL; non-numeric text throws.
                    if (int.Parse(versao) <= 11)
                    {
                        return query.ToList().FirstOrDefault();
                    }
                    else
                    {
                        return query.FirstOrDefault();
                    }
                }
            }
            else
            {
                return query.FirstOrDefault();
            }
        }
        catch (Exception ex)
        {
            throw new Exception("Tipo do parametro incorreto, necessário passar mesma classe que esta invocando. "+ex.Message);
        }
       
    }
}
