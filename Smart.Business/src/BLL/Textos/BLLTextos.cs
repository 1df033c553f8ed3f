/*
 * Looks up text templates stored as Cab rows and prepares one for display. BuscarTextos narrows
 * the Cabs set by whichever of banda, tipo, nome and code are filled in, maps each row to
 * DTOTexto, and blanks the RTF body unless asked to keep it. ObterTexto reuses that search with
 * the body kept, fills the first match's RTF with generic, patient and provider data through _rtf,
 * and then converts it with _syncFusion.
 */
using Smart.Business.Service;
using Smart.Business.UTIL;
using Smart.Database.Context;
using Smart.Database.Interface;
using Smart.Database.Service;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Smart.Business.DTO.Textos;
using Smart.Business.BLL.Textos;

namespace Smart.Business.BLL.Textos
{
    public class BLLTextos : BLL
    {

        /// <summary>
        /// A factory rather than a context, so each search opens its own context and the using
        /// block disposes it when the query ends.
        /// </summary>
        private readonly IDbContextFactory<SmartDbDescritorContext> _smartDbDescritorContext;

        public BLLTextos(IDbContextFactory<SmartDbDescritorContext> smartDbDescritorContext, RTF rtf, IServiceProvider serviceProvider, Database.DatabaseSmart databaseSmart, SmartDbContextFactory dbFactory, InfoBancoService infoBancoService, IRequestContext iRequestContext, IMemoryCache memoryCache, SmartDbIniContext smartDbIniContext, SmartDbServiceContext smartDbServiceContext, SmartDbAudContext smartDbAudContext) : base(smartDbAudContext, smartDbServiceContext, smartDbIniContext, infoBancoService, databaseSmart, serviceProvider, dbFactory, rtf, iRequestContext, memoryCache)
        {

            _smartDbDescritorContext = smartDbDescritorContext;
        }

        public List<DTOTexto> BuscarTextos(DTOTexto texto, bool trazerRtf = false)
        {
            using (var _smartDb = _smartDbDescritorContext.CreateDbContext())
            {

                // The always-true filter only turns the set into a query the optional filters can
                // extend; the added Where calls are ANDed, so CabBanda "A" with CabTipo "B"
                // returns rows matching both, while empty or null fields add no condition.
                var textos = _smartDb.Cabs.Where(c => true);


                if (!string.IsNullOrEmpty(texto.CabBanda))
                {
                    textos = textos.Where(c => c.CabBanda == texto.CabBanda);
                }
                if (!string.IsNullOrEmpty(texto.CabTipo))
                {
                    textos = textos.Where(c => c.CabTipo == texto.CabTipo);
                }
                if (!string.IsNullOrEmpty(texto.CabNome))
                {
                    textos = textos.Where(c => c.CabNome == texto.CabNome);
                }
                if (!string.IsNullOrEmpty(texto.CabStrCod))
                {
                    textos = textos.Where(c => c.CabStrCod == texto.CabStrCod);
                }

                // Sorting by CabNome happens in memory, after ToList has run the query.
                var textosList = textos.AsNoTracking().ToList().OrderBy(c => c.CabNome);

                List<DTOTexto> listTextosDTO = new List<DTOTexto>();
                foreach (var obj in textosList)
                {
                    var objDTO = Mapper.Map<Smart.Database.Models.Cab, DTOTexto>(obj);

                    if (!trazerRtf)
                    {
                        objDTO.CabTexto = "";
                    }

                    listTextosDTO.Add(objDTO);
                }

                return listTextosDTO;

            }
        }

        public DTOTexto ObterTexto(int pacReg, DTOTexto texto)
        {

            // The search runs with trazerRtf true so the RTF body survives; indexing [0] throws on
            // an empty result, and when several rows match only the first by CabNome is used.
            texto = this.BuscarTextos(texto, true)[0];

            // The order matters: each fill step takes the RTF produced by the one before, and the
            // SFDT conversion runs only after all data is merged.
            texto.CabTexto = this._rtf.CarregaDadosGenericosNoRtf(texto.CabTexto);
            texto.CabTexto = this._rtf.CarregaDadosPacienteNoRtf(texto.CabTexto, pacReg);
            texto.CabTexto = this._rtf.CarregaDadosPrestadorNoRtf(texto.CabTexto, this.claim.Usuario);
            texto.CabTexto = this._syncFusion.ConvertRtfToSfdt(texto.CabTexto);

            return texto;
        }
    }
}
