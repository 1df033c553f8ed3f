/*
 * Reads clinical records and lookup lists through database contexts that each method creates and
 * disposes itself, so no context state is shared between calls. Buscar joins records to their
 * service type rows and applies only the filters the caller has set. It then maps each row and
 * adds the SFDT text, the processed report value and the service type flags. The lookup methods
 * project code and name pairs. MontarDescricaoPsc builds a text label from a type letter and a
 * description.
 */
using Azure.Core;
using Microsoft.EntityFrameworkCore;
using Microsoft.IdentityModel.Tokens;
using Smart.Business.DTO.Converters;
using Smart.Business.DTO.OSM;
using Smart.Business.DTO.RCL;
using Smart.Business.Extensao;
using Smart.Business.UTIL;
using Smart.Business.Service;
using Smart.Business.Legacy;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Interface;
using Smart.Database.Models;
using Smart.Database.Service;
using Microsoft.Extensions.Caching.Memory;
using Smart.Business.DTO.RegistroClinico;
using Smart.Business;
using Microsoft.EntityFrameworkCore.Query;

namespace Smart.Business.BLL.RegistroClinico
{
    public partial class BLLRegistroClinico : BLL
    {
        /// <summary>
        /// Factories let each method open its own short-lived context and dispose it when done.
        /// </summary>
        private readonly IDbContextFactory<SmartDbRclContext> _smartDbRclContext;
        private readonly IDbContextFactory<SmartDbDescritorContext> _smartDbDescritorContext;
        private readonly IDbContextFactory<SmartDbSmkContext> _smartDbSmkContext;
        private readonly IDbContextFactory<SmartDbOdontoContext> _smartDbOdontoContext;

        /// <summary>
        /// The four factories are kept here, and every other dependency is passed on to the base
        /// constructor.
        /// </summary>
        public BLLRegistroClinico(
            IDbContextFactory<SmartDbRclContext> smartDbRclContext, 
            IDbContextFactory<SmartDbDescritorContext> smartDbDescritorContext, 
            IDbContextFactory<SmartDbSmkContext> smartDbSmkContext,
            IDbContextFactory<SmartDbOdontoContext> smartDbOdontoContext,
            RTF rtf, 
            IServiceProvider serviceProvider,
            DatabaseSmart databaseSmart, 
            SmartDbContextFactory dbFactory, 
            InfoBancoService infoBancoService, 
            IRequestContext iRequestContext,
            IMemoryCache memoryCache,
            SmartDbIniContext smartDbIniContext,
            SmartDbServiceContext smartDbServiceContext,
            SmartDbAudContext smartDbAudContext) 
           : base(
                 smartDbAudContext,
                 smartDbServiceContext,smartDbIniContext, infoBancoService, databaseSmart, serviceProvider,  dbFactory, rtf, iRequestContext, memoryCache)
        {

            _smartDbRclContext = smartDbRclContext;
            _smartDbDescritorContext = smartDbDescritorContext;
            _smartDbSmkContext = smartDbSmkContext;
            _smartDbOdontoContext = smartDbOdontoContext;
        }


        /// <summary>
        /// For example, ("M", "Dipirona") gives "Medicamento: Dipirona" and ("Z", " ") gives
        /// "Outro: Sem descrição". The lookup is case-sensitive, so "m" also falls back to "Outro".
        /// </summary>
        public string MontarDescricaoPsc(string tpRec, string pscTxt)
        {
            var mapaTipos = new Dictionary<string, string>
            {
                { "M", "Medicamento" },
                { "X", "Medicamento Extra" },
                { "A", "Atividade" },
                { "D", "Dieta" },
                { "P", "Procedimento" }
            };

            string descricaoTipo = "Outro";

            // The whitespace check runs first so a null tpRec never reaches ContainsKey, which
            // throws on a null key.
            if (!string.IsNullOrWhiteSpace(tpRec) && mapaTipos.ContainsKey(tpRec))
            {
                descricaoTipo = mapaTipos[tpRec];
            }

            string descricaoItem = string.IsNullOrWhiteSpace(pscTxt) ? "Sem descrição" : pscTxt;

            return $"{descricaoTipo}: {descricaoItem}";
        }

      



        public List<DTORegistroClinico> Buscar(DTORegistroClinico registro)
        {
            using var _contexto = _smartDbRclContext.CreateDbContext();
            IQueryable<Rcl> query = _contexto.Rcls;
            IQueryable<Smk> querySmk = _contexto.Smks;

            // A record is kept only if a Smk row matches both its code and its type, so records
            // with no service type row are dropped.
            var consulta = (from rcl in query
                            join smk in querySmk on rcl.RclCod equals smk.SmkCod
                            where rcl.RclTpcod == smk.SmkTipo
                            select new { rcl, smk });

            // Filtro dinâmico
            if (registro.RclPac == 0 && registro.RclTpcod == null && registro.RclCod == null && registro.RclDthr == DateTime.MinValue)
            {
                // The broad-search guard applies only when patient, type, code and date are all
                // unset. An OSM or SMM value is then needed, with or without a series.
                // Precisa de OSM ou SMM para não sobrecarregar a busca
                if (registro.RclOsm == null && registro.RclSmm == null)
                {
                    // Thrown before the deferred query has run, so no database work is done for a
                    // rejected filter.
                    throw new SmartWarningException("Informe um filtro");
                }
            }
            // Filters are combined with AND. Zero, null or DateTime.MinValue means a filter is not
            // set. For example, RclPac = 5 and RclOsm = 10 return only rows for patient 5 with OSM
            // 10.
            if (registro.RclPac > 0)
                consulta = consulta.Where(r => r.rcl.RclPac == registro.RclPac);
            if (registro.RclTpcod != null)
                consulta = consulta.Where(r => r.rcl.RclTpcod == registro.RclTpcod);
            if (registro.RclCod != null)
                consulta = consulta.Where(r => r.rcl.RclCod == registro.RclCod);
            if (registro.RclDthr != DateTime.MinValue)
                consulta = consulta.Where(r => r.rcl.RclDthr == registro.RclDthr);
            
            if (registro.RclOsmSerie > 0)
                consulta = consulta.Where(r => r.rcl.RclOsmSerie == registro.RclOsmSerie);
            
            if (registro.RclOsm != null)
                consulta = consulta.Where(r => r.rcl.RclOsm == registro.RclOsm);
            if (registro.RclSmm != null)
                consulta = consulta.Where(r => r.rcl.RclSmm == registro.RclSmm);

            // The composed query runs once here, and its rows are read without change tracking.
            var listarTudo = consulta.AsNoTracking().ToList();

            var lista = new List<DTORegistroClinico>();

            foreach (var item in listarTudo)
            {
                var rcl = Mapper.Map<Rcl, DTORegistroClinico>(item.rcl);

                // SFDT is filled only when the record has no RTF text but does have report RTF.
                if (rcl.RtfText.IsNullOrEmpty() && !rcl.RclLaudoRtf.IsNullOrEmpty())
                {
                    rcl.SfdtText =  _syncFusion.ConvertRtfToSfdt(rcl.RclLaudoRtf);
                }

                // This runs one extra query per result row, matched on the full patient, code,
                // type and date key. If no Rda row exists, the value is left at its default.
                rcl.RdaReportProcessado = _contexto.Rdas
                   .Where(r => r.RdaRclPac == rcl.RclPac && r.RdaRclCod == rcl.RclCod && r.RdaRclTpcod == rcl.RclTpcod && r.RdaRclDthr == rcl.RclDthr)
                   .Select(x => x.RdaReportProcessado)
                   .FirstOrDefault();

                // These values come from the joined Smk row and replace whatever the mapper set.
                rcl.SmkLd = item.smk.SmkLd;
                rcl.RclIndSigiloso = item.smk.SmkIndSigiloso;

                lista.Add(rcl);

            }

            return lista;
        }

        public async Task<List<DTOTipoServico>> ObterServico() 
        {
            var resultado = new List<DTOTipoServico>();
            using var _contexto = _smartDbRclContext.CreateDbContext();
            // Returns every service type with no filter or ordering.
            resultado = await _contexto.Smks.Select(smk => new DTOTipoServico
            {
                Codigo = smk.SmkCod,
                Nome = smk.SmkNome,
            })
            .ToListAsync();
            return resultado;
        }

        public async Task<List<DTOTipoClassificacao>> ObterClassificacao()
        {
            var resultado = new List<DTOTipoClassificacao>();
            using var _contexto = _smartDbRclContext.CreateDbContext();
          
            // Returns every classification with no filter or ordering.
            resultado = await _contexto.Ctfs.Select(ctf => new DTOTipoClassificacao
            {
                Codigo = ctf.CtfCod,
                Nome = ctf.CtfNome,  
            })
          
            .ToListAsync();

            return resultado;
        }

        public async Task<List<DTOTipoEspecialidade>> ObterEspecialidade() 
        {
            // The list comes from DTOTipoEspecialidade itself and does not touch the database,
            // even though the method is async.
            return DTOTipoEspecialidade.ObterTodos();
        }


    }
}
