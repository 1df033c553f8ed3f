/*
 * Looks up Cid records through a context factory and returns at most ten, ordered by name and
 * mapped to DTOCid. Busca builds one query from up to three optional text filters that must all
 * match, while BuscaCidFavorito picks the Cid rows linked by Cdf records to one psvCod. Both
 * methods load the rows untracked, trim the name and code, and then map them.
 */
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.Extensions.Caching.Memory;
using System.Collections.Generic;
using System.Data;
using Microsoft.EntityFrameworkCore;
using System;
using Smart.Business.UTIL;
using Smart.Business.Service;
using Smart.Business.DTO.Cids;
using Smart.Business.DTO.Associados;
using Smart.Business.DTO.Cides;
using Smart.Business.VIEWMODELS;
using Smart.Business.VIEWMODELS.Cid;
using Smart.Business.DTO.Cids.AprovadoresFatorModerador;
using Smart.Business.VIEWMODELS.Bnf;
using Smart.Business.VIEWMODELS.Bnf.Autorizador;
using Smart.Business.DTO.Cids.Excluidos;
using Smart.Business.DTO.Cids.ExcluidosUnificacao;
using System.Net.Mail;
using Smart.Business.Storage;
using System.Linq;

using Smart.Database.Context;
using Dapper;
using Smart.Database.Models;
using Smart.Database.DataManipulations;
using Smart.Business.BLL.Temps;
using Smart.Database;
using Smart.Database.Service;
using Smart.Database.Interface;


namespace Smart.Business.BLL.Cids
{
    public class BLLCid : BLL
	{
        /// <summary>
        /// Each method makes its own context from this factory and disposes it when the method
        /// returns, so no context lives between calls.
        /// </summary>
        readonly IDbContextFactory<SmartDbCidContext> _smartDbCidContext;

        public BLLCid(
            IDbContextFactory<SmartDbCidContext> cidContextFactory, 
            RTF rtf, 
            IServiceProvider serviceProvider,
            DatabaseSmart databaseSmart, 
            SmartDbContextFactory dbFactory,
            InfoBancoService infoBancoService,
            IRequestContext iRequestContext,
            IMemoryCache memoryCache,
            SmartDbIniContext smartDbIniContext,
            SmartDbServiceContext smartDbServiceContext,
            SmartDbAudContext smartDbAudContext
            ) : base(smartDbAudContext, smartDbServiceContext, smartDbIniContext, infoBancoService, databaseSmart, serviceProvider, dbFactory, rtf, iRequestContext, memoryCache)
        {
            _smartDbCidContext = cidContextFactory;
        }

        public List<DTOCid> Busca(string cidCod, string cidNome, string busca)
        {
            using var smartDbCidContext = _smartDbCidContext.CreateDbContext();

            // With all three filters empty the result is null, not an empty list, so callers must
            // check for null.
            if (string.IsNullOrEmpty(cidCod) && string.IsNullOrEmpty(cidNome) && string.IsNullOrEmpty(busca))
                return null;

            var cid = smartDbCidContext.Cids.Where(x => x.CidCod != null);

            if (!string.IsNullOrEmpty(cidCod))
                cid = cid.Where(x => x.CidCod.ToUpper().Contains(cidCod.Trim().ToUpper().Replace("-", "").Replace(".", "")));

            if (!string.IsNullOrEmpty(cidNome))
                cid = cid.Where(x => x.CidNome.ToUpper().Contains(cidNome.Trim().ToUpper()));

            if (!string.IsNullOrEmpty(busca))
                cid = cid.Where(x => x.CidNome.ToUpper().Contains(busca.Trim().ToUpper()) || x.CidCod.ToUpper().Contains(busca.Trim().ToUpper()));

            // The filters above combine with AND, and ordering before Take keeps the ten results
            // stable by name.
            cid = cid.OrderBy(x => x.CidNome).Take(10);

            var lstCids = cid.AsNoTracking().ToList();
            var lst = new List<DTOCid>();

            // Trimming changes untracked entities, so none of these edits reach the database.
            foreach (var c in lstCids)
            {
                c.CidNome = c.CidNome.Trim();
                c.CidCod = c.CidCod.Trim();
                lst.Add(Mapper.Map<Cid, DTOCid>(c));
            }

            return lst;
        }

        public List<DTOCid> BuscaCidFavorito(int psvCod)
        {
            using var smartDbCidContext = _smartDbCidContext.CreateDbContext();

            var cid = from cidDb in smartDbCidContext.Cids
                      join cdf in smartDbCidContext.Cdfs on cidDb.CidCod equals cdf.CdfCidCod
                      where cidDb.CidTip == cdf.CdfCidTip && (cidDb.CidDelLogica == null || cidDb.CidDelLogica != "S") && cdf.CdfPsvCod == psvCod
                      select cidDb;

            cid = cid.OrderBy(x => x.CidNome).Take(10);

            var lstCids = cid.AsNoTracking().ToList();
            var lst = new List<DTOCid>();

            foreach (var c in lstCids)
            {
                c.CidNome = c.CidNome.Trim();
                c.CidCod = c.CidCod.Trim();
                lst.Add(Mapper.Map<Cid, DTOCid>(c));
            }

            return lst;
        }
    }
}
