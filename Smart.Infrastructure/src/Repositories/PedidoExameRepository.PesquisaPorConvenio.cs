/*
 * Looks up exams for a search code in three passes of falling strictness and returns the first
 * pass that yields rows. The passes are a price-table match, then any table, then the exam's own
 * code. Two single-record queries read an exam by its numeric code and a positive queue value for
 * an exam and requester.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using Dapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Data.SqlClient;
using Oracle.ManagedDataAccess.Client;
using Smart.Application.DTO.PedidoExame;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Interfaces.Services;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public partial class PedidoExameRepository : IPedidoExameRepository
    {

        public async Task<List<DTOExames>> ObterTedPedidosPesquisa(string codConv, string cnvTab, string cnvBase)
        {

            // A null, empty or whitespace code gives an empty list without touching the database;
            // later passes compare against the trimmed value.
            if (String.IsNullOrWhiteSpace(codConv)) return new List<DTOExames>();
            codConv = codConv.Trim();

            // The exam is joined to Pres on both type and code, and the row must be for this code
            // under either the given table or the base table.
            var found = await ExecutarBuscaPorCodigoAsync(ExamesAtivos()
            .Join(_context.Pres,
               exm => new { Tipo = exm.ExmSmkTipo, Cod = exm.ExmSmkCod },
               pre => new { Tipo = pre.PreSmkTipo, Cod = pre.PreSmkCod },
               (exm, pre) => new { exm, pre })
            .Where(x => x.pre.PreCcv == codConv && (x.pre.PreTabCod == cnvTab || x.pre.PreTabCod == cnvBase))
            .Select(x => x.exm), codConv);


            if (found.Count > 0)
                return found;

            // If the table-restricted pass finds nothing, the table filter is dropped and any Pres
            // row for the code counts.
            var resultados2 = await ExecutarBuscaPorCodigoAsync(ExamesAtivos()
            .Join(_context.Pres,
                  exm => new { Tipo = exm.ExmSmkTipo, Cod = exm.ExmSmkCod },
                  pre => new { Tipo = pre.PreSmkTipo, Cod = pre.PreSmkCod },
                  (exm, pre) => new { exm, pre })
            .Where(x => x.pre.PreCcv == codConv)
            .Select(x => x.exm), codConv);

            if (resultados2.Count > 0)
                return resultados2;

            // As a last resort, the code is matched directly against the exam's own code, with no
            // Pres join.
            return await ExecutarBuscaPorCodigoAsync(ExamesAtivos()
            .Where(x => x.ExmSmkCod == codConv), codConv)
       ;


        }
        public async Task<Exm?> ObterPorCodigoAsync(decimal exmCod)
        {
            // The entity is read untracked, so changes to it are not saved by this context; the
            // result is null when no exam has the code.
            return await _context.Exms
                .AsNoTracking()
                .Where(x => x.ExmCod == exmCod)
                .FirstOrDefaultAsync();
        }
        public async Task<int?> ObterUltimoPsvFilaPorExmCod(decimal exmCod, string strSolic)
        {
            // Only positive queue values count; with no ordering, which match is returned is up to
            // the database, and null means none.
            return await _context.ExmStrs
            .Where(e => e.ExmEExmCod == exmCod
                 && e.ExmEStrSolic == strSolic
                 && e.ExmEPsvFila > 0
            )
            .Select(e => e.ExmEPsvFila)
             .FirstOrDefaultAsync()
             ;

        }
    }
}
