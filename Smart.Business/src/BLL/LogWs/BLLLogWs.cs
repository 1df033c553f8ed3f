/*
 * Records one outbound web-service call in the log database. LogarRequisicao stores the request
 * body and the response body as two Nwa rows. It then writes an Lwl row linking both Nwa ids with
 * the URL, user, time, table, key and a success or failure status. Each insert is saved on its
 * own, and any exception is rethrown as SmartErrorException.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Smart.Api.Constante;
using Smart.Business.DTO.Requisicao;
using Smart.Business.Extensao;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Interface;
using Smart.Database.Models;
using Smart.Database.Service;

namespace Smart.Business.BLL.LogWs
{
    public class BLLLogWs : BLL
    {
        //inicializamos o contexto
        private readonly IDbContextFactory<SmartDbLogWsContext> _smartDbLogWsContext;


        public BLLLogWs(
            IDbContextFactory<SmartDbLogWsContext> smartDbLogWsContext,
            Service.RTF rtf,
            IServiceProvider serviceProvider,
            IDbContextFactory<SmartDbServiceContext> dbServiceContext,
            Service.RTF rt,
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
            _smartDbLogWsContext = smartDbLogWsContext;


        }




        internal void LogarRequisicao(DTORequisicao requisicao, HttpResponseMessage response, string titulo, string tabela, string chave)
        {
            try
            {
                using (SmartDbLogWsContext smartDbLogWsContext = _smartDbLogWsContext.CreateDbContext())
                {
                    Nwa nwaEnvio = new Nwa();

                    // Ids come from the NWA table counter before the row is added, so the id is
                    // known in time for the Lwl row to reference it.
                    nwaEnvio.NwaId = _contadorTabela.ObterContador("NWA");
                    nwaEnvio.NwaDescricao = "SMART - Envio";
                    nwaEnvio.NwaXml = requisicao.body;

                    smartDbLogWsContext.Add(nwaEnvio);
                    // Saved before the response row, so the sent body stays stored even if reading
                    // or saving the response fails afterwards; each SaveChanges commits
                    // separately.
                    smartDbLogWsContext.SaveChanges();

                    Nwa nwaRetorno = new Database.Models.Nwa();

                    nwaRetorno.NwaId = _contadorTabela.ObterContador("NWA");
                    nwaRetorno.NwaDescricao = "SMART - Retorno";
                    // The response content is read synchronously by blocking on ReadAsStringAsync.
                    nwaRetorno.NwaXml = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();

                    smartDbLogWsContext.Add(nwaRetorno);
                    smartDbLogWsContext.SaveChanges();

                    var lwl = new Lwl();

                    lwl.LwlId = _contadorTabela.ObterContador("lwl");
                    // The time comes from the unit's time zone through _fusoHorario, and the user
                    // login is stored upper-cased.
                    lwl.LwlDthr = _fusoHorario.ObterHoraUnidade();
                    lwl.LwlUsrLogin = claim.Usuario.ToUpper();
                    lwl.LwlUrl = requisicao.url;
                    lwl.LwlMethod = titulo;
                    lwl.LwlNwaIdEnvio = nwaEnvio.NwaId;
                    lwl.LwlNwaIdRetorno = nwaRetorno.NwaId;
                    lwl.LwlB2bPadrao = "FENVALOR";
                    lwl.LwlVersao = Informacoes.Sistema + " " + Informacoes.Versao;
                    lwl.LwlTabela = tabela;
                    lwl.LwlChave = chave;

                    // Status depends only on the HTTP status code: non-success gives FALHA and F,
                    // success gives ODONTOGRAMA and S; the response body is not inspected.
                    if (!response.IsSuccessStatusCode)
                    {
                        lwl.LwlMsg = "FALHA";
                        lwl.LwlStatus = "F";
                    }
                    else
                    {
                        lwl.LwlMsg = "ODONTOGRAMA";
                        lwl.LwlStatus = "S";
                    }
                    lwl.LwlNumOrigem = "";

                    smartDbLogWsContext.Add(lwl);
                    smartDbLogWsContext.SaveChanges();
                }
            }
            catch (Exception e)
            {
                // Only the message is carried over; the caught exception's type and stack trace
                // are not attached.
                throw new SmartErrorException(e.Message);
            }
        }
    }
}
