/*
 * Repository queries that assemble clinical-record views: the Psv linked to a login, the clinical
 * records (Rcls) tied to one request item with lookup names and display strings added, and the
 * patient of a request. GetRegistroClinicoAsync matches records by the item's ExsCleRef. It copies
 * the item's result and reference fields into every row and formats vital signs as text for
 * display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.PedidoExame;
using Smart.Application.DTO.RCL;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.Repositories
{
	public partial class RegistroClinicoRepository : IRegistroClinicoRepository
	{
        /// <summary>
        /// Same login-to-Psv lookup as the one in the exam-request repository. Returns null when no
        /// user or Psv matches.
        /// </summary>
        public async Task<Psv?> GetPsvByUsuarioAsync(string usrLogin)
        {
            return await (from u in _context.Usrs
                          join p in _context.Psvs on u.UsrPsv equals p.PsvCod
                          where u.UsrLogin == usrLogin
                          select p)
                          .AsNoTracking()
                          .FirstOrDefaultAsync();
        }

        public async Task<List<DTORegistroClinico>> GetRegistroClinicoAsync(DTOItemExame itemPedido)
        {
            // Inner joins with the clinic, professional, room and Mst tables, so a record missing
            // any of these links is not returned. The item's Exs fields are constant for a call,
            // so every row carries the same values, with TisDesc taken from ExsUnMed.
            var rcl = await (from r in _context.Rcls
                             join c in _context.Clis on r.RclCli equals c.CliCod
                             join p in _context.Psvs on r.RclMed equals p.PsvCod
                             join s in _context.Salas on r.RclSals equals s.SalCod
                             join m in _context.Msts on r.RclMst equals m.MstCod
                             where r.RclCad == itemPedido.Exs.ExsCleRef
                             select new
                             {
                                 Rcl = r,
                                 CliNome = c.CliNome,
                                 MedNome = p.PsvNome,
                                 SalDesc = s.SalDesc,
                                 DescMst = m.DescMst,
                                 TisDesc = itemPedido.Exs.ExsUnMed,
                                 ExsModRes = itemPedido.Exs.ExsModRes,
                                 ExsTexPad = itemPedido.Exs.ExsTexPad,
                                 ExsQt = itemPedido.Exs.ExsQt,
                                 ExsRefTx = itemPedido.Exs.ExsRefTx,
                                 ExsRefIni = itemPedido.Exs.ExsRefIni,
                                 ExsRefFim = itemPedido.Exs.ExsRefFim
                             })
                             .ToListAsync();
            // Mapping runs in memory over the materialised rows. Vital signs become text only when
            // present: RclHumd 45 gives "45%", RclTemp 37 gives "37°C", and a null pressure unit
            // leaves a trailing space after the pressure value. RclLocais runs a separate
            // synchronous query for each row, filtered by the item's ExsCleRef, so every row gets
            // the same list.
            return rcl.Select(x => new DTORegistroClinico
            {
                Rcl = x.Rcl,

                CliNome = x.CliNome,

                MedNome = x.MedNome,

                SalDesc = x.SalDesc,

                // mantém a regra: se vier null/empty, mostra "Medicina Geral"
                DescMst = string.IsNullOrWhiteSpace(x.DescMst) ? "Medicina Geral" : x.DescMst,

                TisDesc = x.TisDesc,

                ExsModRes = x.ExsModRes,

                ExsTexPad = x.ExsTexPad,

                ExsQt = x.ExsQt,

                ExsRefTx = x.ExsRefTx,

                ExsRefIni = x.ExsRefIni,

                ExsRefFim = x.ExsRefFim,

                Humidade = x.Rcl.RclHumd != null ? x.Rcl.RclHumd + "%" : null,
                Temperatura = x.Rcl.RclTemp != null ? x.Rcl.RclTemp + "°C" : null,
                Pressao = x.Rcl.RclPres != null
                ? x.Rcl.RclPres + " " + (x.Rcl.RclPrecUn ?? "")
                : null,
                RclLocais = _context.RclLocais
                .Where(x => x.RclLcCad == itemPedido.Exs.ExsCleRef)
                .ToList()


            }).ToList();
        }

        public async Task<Pac?> GetPacByPedidoAsync(Pex pedido)
        {
            // Returns the untracked patient whose PacReg equals the request's PexPac, or null when
            // no patient matches.
            return await (from p in _context.Pacs
                             where p.PacReg == pedido.PexPac
                             select p)
                             .AsNoTracking()
                             .FirstOrDefaultAsync();
        }
    }
}
