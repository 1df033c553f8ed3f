/*
 * Searches service providers (Psv rows) with optional code and name filters, and toggles an exam
 * in the favorites of the provider linked to the logged-in user. Each method creates its own
 * context from an injected factory inside a using block, so no tracked entities or query state
 * carry over between calls.
 */
using Azure.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json;
using Smart.Business;
using Smart.Business.DTO.Atendimento;
using Smart.Business.DTO.Auditoria;
using Smart.Business.DTO.EsqueceuSenha;
using Smart.Business.DTO.Fila;
using Smart.Business.DTO.ImagensMinio;
using Smart.Business.DTO.Laudo;
using Smart.Business.DTO.NotificarDicom;
using Smart.Business.DTO.PedidoExame;
using Smart.Business.DTO.Prescricao;
using Smart.Business.DTO.Prestador;
using Smart.Business.DTO.Solicitante;
using Smart.Business.DTO.TipoAtendimento;
using Smart.Business.Service;
using Smart.Business.UTIL;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Entity;
using Smart.Database.Models;
using Smart.Database.Service;
using Syncfusion.DocIO.DLS;
using System.Collections.Concurrent;
using System.Data;
using System.Drawing.Imaging;
using Path = System.IO.Path;


namespace Smart.Business.BLL.PrestadorServico;
public class BLLPrestadorServico : BLL
{
    /// <summary>
    /// Two factories: the provider one serves the search, the exam-order one serves the favorites
    /// toggle.
    /// </summary>
    private readonly IDbContextFactory<SmartDbPrestadorContext> _smartDbPrestadorContext; private readonly IDbContextFactory<SmartDbPedidoExameContext> _smartDbPedidoExameContext;

    public BLLPrestadorServico(IDbContextFactory<SmartDbPrestadorContext> smartDbPrestadorContext, IDbContextFactory<SmartDbPedidoExameContext> smartDbPedidoExameContext, RTF rtf, IServiceProvider serviceProvider, DatabaseSmart databaseSmart, SmartDbContextFactory dbFactory, InfoBancoService infoBancoService, Smart.Database.Interface.IRequestContext iRequestContext, IMemoryCache memoryCache, SmartDbIniContext smartDbIniContext, SmartDbServiceContext smartDbServiceContext, SmartDbAudContext smartDbAudContext) : base(smartDbAudContext, smartDbServiceContext, smartDbIniContext, infoBancoService, databaseSmart, serviceProvider, dbFactory, rtf, iRequestContext, memoryCache)
    {
        _smartDbPrestadorContext = smartDbPrestadorContext;
        _smartDbPedidoExameContext = smartDbPedidoExameContext;
    }

    public List<DTOPrestador> BuscarPrestador(DTOPrestador filtro)
    {
        using (var context = _smartDbPrestadorContext.CreateDbContext())
        {
            // The base query drops rows with a null PsvCod; with no filter set it returns every
            // remaining row, unlimited.
            IQueryable<Psv> prestadoresQuery = context.Psvs.Where(p => p.PsvCod != null);

            // A code of zero or below skips the code filter.
            if(filtro.PsvCod>0)
            {
                prestadoresQuery = prestadoresQuery.Where(p => p.PsvCod == filtro.PsvCod);
            }

            if (!string.IsNullOrEmpty(filtro.PsvNome))
            {
                // Matches case-insensitively against either the name or PsvApel, so a filter of
                // "sil" matches a name of "SILVA".
                prestadoresQuery = prestadoresQuery.Where(p => p.PsvNome.ToLower().Contains(filtro.PsvNome.ToLower())
                || p.PsvApel.ToLower().Contains(filtro.PsvNome.ToLower()));
            }

            if(!string.IsNullOrEmpty(filtro.PsvNome) || filtro.PsvCod>0)
            {
                // The ten-row cap applies only when a filter is set. With no OrderBy, which ten
                // rows come back is left to the database.
                prestadoresQuery = prestadoresQuery.Take(10);
            }

            // AsNoTracking fits because the rows are only read and mapped to DTOs, never saved
            // back.
            var prestadores = prestadoresQuery.AsNoTracking().ToList();
            List<DTOPrestador> lstDtoPrestador = new List<DTOPrestador>();

            foreach (var item in prestadores)
            {
                lstDtoPrestador.Add(Smart.Business.UTIL.Mapper.Map<Psv, DTOPrestador>(item));
            }
            return lstDtoPrestador;
        }
    }

    public void SalvarExamesFavorito(DTOExames exame)
    {
        using (var dbContext = _smartDbPedidoExameContext.CreateDbContext())
        {
            // Finds an existing favorite for this exam whose provider code equals the UsrPsv of
            // the user with the current claim's login. If several rows match, only the first is
            // handled.
            var exfExam = (from exf in dbContext.Exfs
                      join usr in dbContext.Usrs on exf.ExfPsvCod equals usr.UsrPsv
                      where exf.ExfExmCod == exame.ExmCod && usr.UsrLogin == claim.Usuario
                      select exf).FirstOrDefault();

            // Acts as a toggle: an existing favorite is deleted, otherwise one is created, so two
            // calls restore the starting state.
            if (exfExam != null)
            {
                dbContext.Remove(exfExam);
                dbContext.SaveChanges();
            }
            else
            {
                var usuario = dbContext.Usrs.Where(u => u.UsrLogin == claim.Usuario).FirstOrDefault();
                Exf ExamesFav = new Exf();
                // GetValueOrDefault turns a null UsrPsv into 0, so the row is then stored with
                // provider code 0.
                ExamesFav.ExfPsvCod = usuario.UsrPsv.GetValueOrDefault();
                ExamesFav.ExfExmCod = exame.ExmCod;
                dbContext.Add(ExamesFav);
                dbContext.SaveChanges();
            }
        }
    }


    public async Task<List<DTOPrestadorListaPendencias>> BuscarPendenciasPrestador(int pacReg, int psvCod, string rclAss, string smkCod, string dataInicial, string dataFinal, string rclStatus)
    {
        var result = new List<DTOPrestadorListaPendencias>();
        return result;
    }
}
