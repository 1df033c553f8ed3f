/*
 * Looks up agreement records (Cnv) and maps them into DTOConvenio objects. Each call creates its
 * own context from the injected factory and disposes it before returning, so calls share no state
 * beyond the constructor's dependencies. One method lists agreements filtered by an optional code
 * and name. The other resolves a sector to its company, following the sector's parent link when
 * the sector has no company of its own, and returns an agreement for that company.
 */
using Azure;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.IdentityModel.Tokens;
using Smart.Business.DTO.Convenio;
using Smart.Business.DTO.Estoque;
using Smart.Business.DTO.Funcionario;
using Smart.Business.DTO.Precificacao;
using Smart.Business.DTO.Stry;
using Smart.Business.DTO.System;
using Smart.Business.DTO.Variavel;
using Smart.Business.Extensao;
using Smart.Business.Service;
using Smart.Business.UTIL;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Interface;
using Smart.Database.Models;
using Smart.Database.Service;
using Smart.Database.SQLServer.Using;
using Smart.Database.Using;
using Syncfusion.DocIO.DLS;
using System.Data;
using System.Linq;

namespace Smart.Business.BLL.Convenio
{
    public class BLLConvenio : BLL
    {
        /// <summary>
        /// Factory for the agreement context; every method creates a context from it per call and
        /// disposes it at the end of the using block.
        /// </summary>
        private readonly IDbContextFactory<SmartDbConvenioContext> _convenioContextFactory;
        public BLLConvenio(
            IDbContextFactory<SmartDbConvenioContext> convenioContextFactory,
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
            : base(smartDbAudContext, smartDbServiceContext, smartDbIniContext, infoBancoService, databaseSmart, serviceProvider, dbFactory, rtf, iRequestContext, memoryCache)
        {
            _convenioContextFactory = convenioContextFactory;
        }

        public List<DTOConvenio> BuscarConvenio(DTOConvenio cnv)
        {
            using (var db = _convenioContextFactory.CreateDbContext())
            {
                // Rows with a null code are always excluded; the optional filters below add to
                // this query, and it only reaches the database at ToList.
                var consulta = db.Cnvs.Where(c => c.CnvCod != null);
                // A null or empty code skips this filter, so a DTO with both fields empty returns
                // every agreement that has a code.
                if (!string.IsNullOrEmpty(cnv.CnvCod))
                {
                    consulta = consulta.Where(c => c.CnvCod == cnv.CnvCod);
                }
                if (!string.IsNullOrEmpty(cnv.CnvNome))
                {
                    // Case-insensitive substring match against either the name or CnvRsoc; for
                    // example "abc" matches a row whose name is "Clinica ABC Ltda".
                    consulta = consulta.Where(c => c.CnvNome.ToLower().Contains(cnv.CnvNome.ToLower()) || c.CnvRsoc.ToLower().Contains(cnv.CnvNome.ToLower()));
                }
                consulta = consulta.OrderBy(c => c.CnvNome);
                // Results are only read and mapped, so change tracking is turned off.
                var convenios = consulta.AsNoTracking().ToList();
                var listaDTOConvenio = new List<DTOConvenio>();
                foreach (var convenio in convenios)
                {
                    listaDTOConvenio.Add(Mapper.Map<Database.Models.Cnv, DTOConvenio>(convenio));
                }
                return listaDTOConvenio;
            }
        }

        public DTOConvenio BuscarConvenioUnidade(string strCod)
        {
            using var db = _convenioContextFactory.CreateDbContext();
            // A missing unit code makes str null here, and that case is reported as not found.
            var str = db.Strs.Where(x => x.StrCod == strCod).FirstOrDefault();
            if (str == null)
            {
                throw new SmartWarningException("Setor informado não encontrado.");
            }
            int empCod;

            // There are three cases: a sector with neither a company nor a parent code is
            // rejected; a sector's own company takes precedence; otherwise the parent sector's
            // company is used.
            if (!str.StrEmpCod.HasValue && str.StrStrCod.IsNullOrEmpty())
            {
                throw new Exception("O Código do setor informado não possui vinculo com nenhuma empresa.");
            }
            else if (str.StrEmpCod.HasValue)
            {
                empCod = str.StrEmpCod.Value;
            }
            else
            {
                // Only one level of parent is followed, and the company is read from that parent
                // row.
                str = db.Strs.Where(x => x.StrCod == str.StrStrCod).FirstOrDefault();
                empCod = str.StrEmpCod.Value;
            }
            // FirstOrDefault runs with no ordering, so if several agreements share the company,
            // this code does not fix which one is returned.
            var cnv = db.Cnvs.Where(x => x.CnvEmpCod == empCod).FirstOrDefault();

            if (cnv == null)
            {
                throw new SmartWarningException("Convênio da empresa especificada não encontrado.");
            }
            return Mapper.Map<Cnv, DTOConvenio>(cnv);
        }
    }
}
