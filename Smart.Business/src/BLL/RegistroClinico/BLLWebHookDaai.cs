/*
 * Writes an incoming webhook body into the report field of the Rda row whose transcription id
 * matches, and saves it through the shared context.
 */
using Smart.Database.Context;
using Smart.Database.Models;

namespace Smart.Business.BLL.RegistroClinico
{
    public class BLLWebHookDaai
    {
        public SmartDbContextCacheLaudo _cacheLaudoContext;

        public BLLWebHookDaai(SmartDbContextCacheLaudo cacheLaudoContext)
        {
            _cacheLaudoContext = cacheLaudoContext;
        }

        public bool Rda(string id, string body)
        {
            // When several rows share the id, only the first loaded one is updated.
            Rda rda = _cacheLaudoContext.Rdas.Where(x => x.RdaTranscrId == id).ToList().FirstOrDefault();

            if (rda is null) 
            {
                // Nothing is written and false is returned when no row has this id.
                return false;
            }

            rda.RdaReport = body;
            _cacheLaudoContext.Rdas.Update(rda);
            _cacheLaudoContext.SaveChanges();

            return true;
        }
    }
}
