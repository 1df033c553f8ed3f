/*
 * Reads tooth records from the odontology database, filtered by whether they are deciduous, and
 * returns them mapped to DTOs. The constructor forwards most dependencies to the base class and
 * keeps only the odontology context factory, which each query uses to open and dispose its own
 * context.
 */
using Smart.Business.DTO.DTOAuxiliar;
using Smart.Business.DTO.OdontogramaMod;
using Microsoft.EntityFrameworkCore;
using Smart.Business.Service;
using Smart.Business.UTIL;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Interface;
using Smart.Database.Models;
using Smart.Database.Service;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Smart.Business.BLL.OdontogramaMod
{
    public class BLLDente : BLL
    {
        /// <summary>
        /// Holds a factory rather than a context, so no context is shared between calls.
        /// </summary>
        private readonly IDbContextFactory<SmartDbOdontoContext> _smartDbOdontoContext;
        public BLLDente(
            IDbContextFactory<SmartDbOdontoContext> odontoContextFactory,
            RTF rtf,
            IServiceProvider serviceProvider,
            DatabaseSmart databaseSmart,
            SmartDbContextFactory dbFactory,
            InfoBancoService infoBancoService,
            IRequestContext iRequestContext,
            Microsoft.Extensions.Caching.Memory.IMemoryCache memoryCache,
            SmartDbIniContext smartDbIniContext,
            SmartDbServiceContext smartDbServiceContext,
            SmartDbAudContext smartDbAudContext) : base(
                smartDbAudContext,
                smartDbServiceContext,
                smartDbIniContext,
                infoBancoService,
                databaseSmart,
                serviceProvider,
                dbFactory,
                rtf,
                iRequestContext,
                memoryCache)
        {
            _smartDbOdontoContext = odontoContextFactory;
        }

        /// <summary>
        /// True selects rows whose DenteDeciduo is "S" and false selects "N", so rows with any
        /// other value are never returned. Returns an empty list when nothing matches.
        /// </summary>
        public List<DTODente> BuscarDentes(bool deciduo)
        {
            using (SmartDbOdontoContext context = _smartDbOdontoContext.CreateDbContext())
            {
                List<DTODente> listaDentesRetorno = new List<DTODente>();

                // Entities are only read and mapped, so change tracking is skipped. ToList runs
                // the query while the context is still open.
                foreach (var dente in context.Dentes.AsNoTracking().Where(x => x.DenteDeciduo == (deciduo ? "S" : "N")).ToList())
                {
                    listaDentesRetorno.Add(UTIL.Mapper.Map<Dente, DTODente>(dente));
                }

                return listaDentesRetorno;
            }
        }
    }
}
