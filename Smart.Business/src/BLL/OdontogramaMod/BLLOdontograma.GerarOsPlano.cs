/*
 * Turns a dental plan into a new service order. GerarOsPlano reads OdontoPac, OdontoPsvCod and
 * OdontoHspNum from the plan's odontogram and OrpCnvCod from its budget record, then passes the
 * assembled order to BLLOs.Gravar and returns its result. If either lookup finds nothing, a
 * warning exception is thrown before anything is saved.
 */
using System;
using System.Data;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;
using Dapper;
using HtmlAgilityPack;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Syncfusion.EJ2.DocumentEditor;
using Syncfusion.HtmlConverter;
using Syncfusion.Pdf;
using Smart.Business.BLL.OrdemDeServico;
using Smart.Business.BLL.Sistema;
using Smart.Business.DTO.ArquivoMod;
using Smart.Business.DTO.Consulta;
using Smart.Business.DTO.ContaPagarMod;
using Smart.Business.DTO.ContaPagarMod.integr.agendorthomod;
using Smart.Business.DTO.Financeiro;
using Smart.Business.DTO.JsonFormatado;
using Smart.Business.DTO.Modelo;
using Smart.Business.DTO.OdontogramaMod;
using Smart.Business.DTO.OrdemDeServico;
using Smart.Business.DTO.PceMod;
using Smart.Business.DTO.Plano;
using Smart.Business.DTO.RelOdontograma;
using Smart.Business.DTO.SPTO_Factory;
using Smart.Business.DTO.SPTO_Procedures;
using Smart.Business.Enumeradores;
using Smart.Business.Extensao;
using Smart.Business.Funcoes;
using Smart.Database.Context;
using Smart.Database.Models;
using static Microsoft.EntityFrameworkCore.DbLoggerCategory;

namespace Smart.Business.BLL.OdontogramaMod;

public partial class BLLOdontograma : BLL
    {
        /// <summary>
        /// Requires plano.OdontoCod and plano.OrpNum to match existing rows. The returned order is
        /// whatever Gravar produces.
        /// </summary>
        public async Task<DTONovaOs> GerarOsPlano(DTOOdontoPlano plano)
        {
            // Each context comes from its own factory and is disposed asynchronously when the
            // method exits, so the two queries do not share a context.
            await using var _context = _smartDbOdontoContext.CreateDbContext();
            await using var _contextOrp = _smartDbOrpContext.CreateDbContext();


            // BLLOs is resolved per call from the service provider rather than injected.
            var BLLos = this._serviceProvider.GetRequiredService<BLLOs>();

            //Busca o odontograma do plano
            var odontoInfo = await _context.Odontos.Where(o => o.OdontoCod == plano.OdontoCod)
                .Select(o => new
                {
                    o.OdontoPac,
                    o.OdontoPsvCod,
                    o.OdontoHspNum
                }).FirstOrDefaultAsync();

            // The odontogram is checked first, so a plan missing both records reports only this
            // message.
            if (odontoInfo == null)
                throw new SmartWarningException("Odontograma não encontrado");


            //busca o orçamento do odonto
            var orp = await _contextOrp.Orps
                .Where(o => o.OrpNum == plano.OrpNum)
                .Select(o => new
                {
                    o.OrpCnvCod
                }).FirstOrDefaultAsync();

            // An odontogram without a matching budget row cannot become an order, because the
            // order's OsmCnv comes from OrpCnvCod.
            if(orp == null)
                throw new SmartWarningException("Plano de trabalho não orçado");
            
            // OsmHspNum falls back to 0 when OdontoHspNum is null. OsmDthr uses the unit's local
            // time from _fusoHorario.
            var novaOs = new DTONovaOs
            {
                OsmPac = odontoInfo.OdontoPac,
                OsmDthr = _fusoHorario.ObterHoraUnidade(),
                OsmMreq = odontoInfo.OdontoPsvCod,
                OsmStr = plano.OdontoSetor,
                OsmAtend = "TAM",
                OsmHspNum = odontoInfo.OdontoHspNum ?? 0,
                OsmCnv = orp.OrpCnvCod
            };
            // This changes only the caller's plano object. SmmNum is not copied into novaOs.
            plano.SmmNum = null;

            var retorno = await BLLos.Gravar(novaOs);

            return retorno;
        }
    }
