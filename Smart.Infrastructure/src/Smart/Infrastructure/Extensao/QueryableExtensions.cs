/*
 * Returns a query's first element or null. It chooses server-side or in-memory evaluation from the
 * database type and Oracle version of a static InfoBancoService, which Configure must set before
 * GetFirst runs.
 */
using Microsoft.EntityFrameworkCore;

namespace Smart.Infrastructure.Extensao;

public static class QueryableExtensions
{
    private static InfoBancoService _infoBancoService;

    public static void Configure(InfoBancoService infoBancoService)
    {
        _infoBancoService = infoBancoService;
    }
    
    public static T GetFirst<T>(this IQueryable<T> query) where T : class
    {
        try
        {
            var pCTipoBanco = _infoBancoService._tipoBanco;
            var pCNumeroVersaoOracle = _infoBancoService._versaoOracle;
            
            // For Oracle, an empty version or one of at most 11 loads every row via ToList and
            // takes the first in memory. A version such as "19" uses the provider-translated
            // FirstOrDefault, and a non-numeric version makes int.Parse throw into the catch.
            if (("ORACLE").Equals(pCTipoBanco))
            {
                if (pCNumeroVersaoOracle == null || pCNumeroVersaoOracle == "")
                {
                    return query.ToList().FirstOrDefault();
                    
                }
                else if (int.Parse(pCNumeroVersaoOracle) <= 11)
                {
                    return query.ToList().FirstOrDefault();
                }
                else
                {
                    return query.FirstOrDefault();
                }
            }
            else
            {
                return query.FirstOrDefault();
            }

             
        }
        catch (Exception e)
        {
            throw new Exception("Tipo do parametro incorreto, necessário passar mesma classe que esta invocando. "+e.Message);
        }
        
    }
    
    
}
