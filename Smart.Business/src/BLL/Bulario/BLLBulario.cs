/*
 * Reads rows from four separate database contexts and maps them to summary DTOs through Mapper.
 * One more method returns a full Bul entity without mapping it. Each method gets a new context
 * from its IDbContextFactory and disposes it in a using block before returning, so the class keeps
 * no per-call state and its methods can be called in any order. Bul rows are filtered either by a
 * free-text term or by the diluent flag. Bmo, Bun, Bus and Bvi rows are limited to status "A", and
 * Bvi is read through the Bun context.
 */
using Dapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.IdentityModel.Tokens;
using Smart.Business.DTO.Cdg;
using Smart.Business.DTO.Usuario;
using Smart.Business.Service;
using Smart.Business.UTIL;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Interface;
using Smart.Database.Service;
using Syncfusion.EJ2.Base;
using static Smart.Database.Models.EnumUsrTipo;

namespace Smart.Business.BLL.Bulario
{
    public class BLLBulario : BLL
    {
        /// <summary>
        /// Factories are stored instead of live contexts, so each call creates its own context and
        /// no context is shared between calls.
        /// </summary>
        private readonly IDbContextFactory<SmartDbBulContext> _smartDbBulContext;
        private readonly IDbContextFactory<SmartDbBmoContext> _smartDbBmoContext;
        private readonly IDbContextFactory<SmartDbBunContext> _smartDbBunContext;
        private readonly IDbContextFactory<SmartDbBusContext> _smartDbBusContext;
        /// <summary>
        /// Only the four factories are kept here; every other dependency goes unchanged to the base
        /// BLL constructor.
        /// </summary>
        public BLLBulario(
            IDbContextFactory<SmartDbBulContext> bulContextFactory,
             IDbContextFactory<SmartDbBmoContext> bmoContextFactory,
             IDbContextFactory<SmartDbBunContext> bunContextFactory,
             IDbContextFactory<SmartDbBusContext> busContextFactory,


            RTF rtf, IServiceProvider serviceProvider, DatabaseSmart databaseSmart, SmartDbContextFactory dbFactory, InfoBancoService infoBancoService, IRequestContext iRequestContext, IMemoryCache memoryCache,
            SmartDbIniContext smartDbIniContext, SmartDbServiceContext smartDbServiceContext, SmartDbAudContext smartDbAudContext) : base(smartDbAudContext, smartDbServiceContext, smartDbIniContext, infoBancoService, databaseSmart, serviceProvider, dbFactory, rtf, iRequestContext, memoryCache)
        {
            _smartDbBulContext = bulContextFactory;
            _smartDbBmoContext = bmoContextFactory;
            _smartDbBunContext = bunContextFactory;
            _smartDbBusContext = busContextFactory;
        }

        public List<DTOBulResumo> obterListaBulario(string filtro)
        {


            using (SmartDbBulContext context = _smartDbBulContext.CreateDbContext())
            {

                var listaResultadoFinal = new List<DTOBulResumo>();
                // Rows with a null BulNome are excluded whether or not a filter is given.
                var query = context.Buls.Where(x => x.BulNome != null && x.BulNome != null);
                // A null or empty filter skips the text match, so every row that has a BulNome is
                // returned.
                if (filtro.IsNullOrEmpty() == false)
                {
                    // This is a substring match on either column; for example, filter "AMOX" keeps
                    // a row whose BulNome or BulMed contains "AMOX" anywhere.
                    query = query.Where((x => x.BulNome.Contains(filtro) || x.BulMed.Contains(filtro)));
                }
                // The query runs against the database only here, when ToList materializes it,
                // while the context is still open.
                foreach (var item in query.ToList())
                {
                    var dadosMapeado = new DTOBulResumo();
                    dadosMapeado = Mapper.Map<Database.Models.Bul, DTOBulResumo>(item);
                    listaResultadoFinal.Add(dadosMapeado);
                }

                return listaResultadoFinal;
            }

        }

        public List<DTOBulResumo> obterListaBularioDiluente()
        {


            using (SmartDbBulContext context = _smartDbBulContext.CreateDbContext())
            {

                var listaResultadoFinal = new List<DTOBulResumo>();
                // Diluents are selected by BulIndDiluente "S" and a null BulStatus, unlike the
                // Bmo, Bun, Bus and Bvi lists, which match status "A".
                var listaBul = context.Buls.Where(x => x.BulIndDiluente == "S" && x.BulStatus == null).ToList();
                foreach (var item in listaBul)
                {
                    var dadosMapeado = new DTOBulResumo();
                    dadosMapeado = Mapper.Map<Database.Models.Bul, DTOBulResumo>(item);
                    listaResultadoFinal.Add(dadosMapeado);
                }
                return listaResultadoFinal;
            }
        }

        public List<DTOBmoResumo> obterListaBmo()
        {
            using (SmartDbBmoContext context = _smartDbBmoContext.CreateDbContext())
            {

                var listaResultadoFinal = new List<DTOBmoResumo>();
                // Only rows with BmoStatus "A" are listed; any other value, including null, is
                // left out.
                var listaBul = context.Bmos.Where(x => x.BmoStatus == "A").ToList();
                foreach (var item in listaBul)
                {
                    var dadosMapeado = new DTOBmoResumo();
                    dadosMapeado = Mapper.Map<Database.Models.Bmo, DTOBmoResumo>(item);
                    listaResultadoFinal.Add(dadosMapeado);
                }
                return listaResultadoFinal;
            }

        }
        public List<DTOBunResumo> obterListaBun()
        {
            using (SmartDbBunContext context = _smartDbBunContext.CreateDbContext())
            {

                var listaResultadoFinal = new List<DTOBunResumo>();
                var listaBul = context.Buns.Where(x => x.BunStatus == "A").ToList();
                foreach (var item in listaBul)
                {
                    var dadosMapeado = new DTOBunResumo();
                    dadosMapeado = Mapper.Map<Database.Models.Bun, DTOBunResumo>(item);
                    listaResultadoFinal.Add(dadosMapeado);
                }
                return listaResultadoFinal;
            }

        }

        public List<DTOBusResumo> obterListaBularioUso()
        {
            using (SmartDbBusContext context = _smartDbBusContext.CreateDbContext())
            {

                var listaResultadoFinal = new List<DTOBusResumo>();
                var listaBul = context.Buss.Where(x => x.BusStatus == "A").ToList();
                foreach (var item in listaBul)
                {
                    var dadosMapeado = new DTOBusResumo();
                    dadosMapeado = Mapper.Map<Database.Models.Bus, DTOBusResumo>(item);
                    listaResultadoFinal.Add(dadosMapeado);
                }
                return listaResultadoFinal;
            }

        }

        public List<DTOBviResumo> obterListaBvi()
        {
            using (SmartDbBunContext context = _smartDbBunContext.CreateDbContext())
            {

                var listaResultadoFinal = new List<DTOBviResumo>();
                // Bvis is read from the Bun context, so this list and obterListaBun share the same
                // context factory.
                var listaBvi = context.Bvis.Where(x => x.BviStatus == "A").ToList();
                foreach (var item in listaBvi)
                {
                    var dadosMapeado = new DTOBviResumo();
                    dadosMapeado = Mapper.Map<Database.Models.Bvi, DTOBviResumo>(item);
                    listaResultadoFinal.Add(dadosMapeado);
                }
                return listaResultadoFinal;
            }

        }

        public Database.Models.Bul obterBularioCompleto(string bulMed)
        {
            using (SmartDbBulContext context = _smartDbBulContext.CreateDbContext())
            {
                // A null or empty code raises SmartWarningException before any query runs; the
                // context already created is still disposed by the using block.
                if (bulMed.IsNullOrEmpty() == true)
                {
                    throw new Extensao.SmartWarningException($"É necessário informar o código do medicamento.");
                }
                // Returns the first entity whose BulMed equals the code, unmapped, or null when no
                // row matches. No ordering is applied, so if codes are duplicated, this query does
                // not fix which row comes back.
                return context.Buls.Where(x => x.BulMed == bulMed).FirstOrDefault();
            }
        }
    }
}
