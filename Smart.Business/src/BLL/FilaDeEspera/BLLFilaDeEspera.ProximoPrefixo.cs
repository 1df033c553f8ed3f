/*
 * Chooses the next ticket prefix to call for a PSV by weighted rotation. Each PsvTotem row holds a
 * quota (PsvTQdt) and a counter (PsvTCnt). Only prefixes with status "A" entries arriving inside
 * the given window are candidates. Counters and the last-called marker live on those rows and are
 * reset when the latest change date is not today or when every quota is used up. All reads and
 * writes share one transaction from a fresh context.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Context;
using Smart.Database.Entities.FilaDeEspera;
using Smart.Database.Entities.FilaDeEspera.ResultSet;
using Smart.Database.HistoricoProcessamento;
using Smart.Database.Mappers;
using Smart.Database.Models;
using Smart.Database.Resources.DataTable.MSSQL;
using Smart.Database.Ultilities;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Smart.Business.BLL.FilaDeEspera
{
    public partial class BLLFilaDeEspera : BLL
    {
        /// <summary>Busca um prefixo de forma sequencial não priorizando prefixos que já foram chamados.</summary>
        /// <param name="psvCod">Código do PSV.</param>
        /// <param name="dthrIni">Data/Hora Inicial.</param>
        /// <param name="dthrFim">Data/Hora Final.</param>
        /// <returns>Retorna o prefixo e o código do PSV, ou null se não houver prefixos com senhas em espera.</returns>
        public async Task<ResultadoPrefixo> GetNextPrefix(int psvCod, DateTime dthrIni, DateTime dthrFim)
        {
            using SmartDbFilaDeEsperaContext _smartDbContext = await _smartDbFilaDeEsperaContext.CreateDbContextAsync();
            // The transaction is committed only when a candidate exists; otherwise it is disposed
            // uncommitted.
            await using var transaction = await _smartDbContext.Database.BeginTransactionAsync();

            // Candidates are this PSV's rows whose prefix has at least one "A" entry arriving
            // between dthrIni and dthrFim inclusive. They are ordered by PsvTOrdem, so index 0 has
            // the lowest order.
            var qtdPrioridade = await (from psv in _smartDbContext.PsvTotems
                                       where psv.PsvTPsvCod == psvCod
                                       && (from fle in _smartDbContext.Fles
                                           where fle.FlePsvCod == psv.PsvTPsvCod && fle.FleDthrChegada >= dthrIni && fle.FleDthrChegada <= dthrFim && fle.FlePsvTPrefixo == psv.PsvTPrefixo && fle.FleStatus == "A"
                                           select fle.FlePsvTPrefixo).Contains(psv.PsvTPrefixo)
                                       orderby psv.PsvTOrdem
                                       select psv).ToListAsync();
            if (qtdPrioridade.Count > 0)
            {
                DateTime? max = await (from psv in _smartDbContext.PsvTotems where psv.PsvTPsvCod == psvCod select (DateTime?)psv.PsvTDthrAlteracao).MaxAsync();
                // Daily reset: if no row has a change date, or the latest one is not today, every
                // row of the PSV gets a zero counter, PsvTIndProx "N", marker "X" and the unit's
                // time from _fusoHorario.
                if (max == null || max.Value.Date != DateTime.Today)
                {
                    foreach (PsvTotem itemAux in await (from t in _smartDbContext.PsvTotems where t.PsvTPsvCod == psvCod select t).ToListAsync())
                    {
                        itemAux.PsvTCnt = 0;
                        itemAux.PsvTIndProx = "N";
                        itemAux.PsvTUltChamado = "X";
                        itemAux.PsvTDthrAlteracao = _fusoHorario.ObterHoraUnidade();
                        await _smartDbContext.SaveChangesAsync();
                    }
                }
                // Reloaded after the reset so the selection below sees the zeroed counters.
                qtdPrioridade = await (from psv in _smartDbContext.PsvTotems
                                       where psv.PsvTPsvCod == psvCod
                                       && (from fle in _smartDbContext.Fles
                                           where fle.FlePsvCod == psv.PsvTPsvCod && fle.FleDthrChegada >= dthrIni && fle.FleDthrChegada <= dthrFim && fle.FlePsvTPrefixo == psv.PsvTPrefixo && fle.FleStatus == "A"
                                           select fle.FlePsvTPrefixo).Contains(psv.PsvTPrefixo)
                                       orderby psv.PsvTOrdem
                                       select psv).ToListAsync();
                // The last-called marker is read from the lowest-order candidate.
                string? ultimo = qtdPrioridade[0].PsvTUltChamado;

                // First preference is a prefix partway through its quota (0 < Cnt < Qdt) that was
                // not the last one called, so a started batch continues.
                int idx = qtdPrioridade.FindIndex(p => p.PsvTQdt > p.PsvTCnt && p.PsvTCnt > 0 && p.PsvTPrefixo != ultimo);

                // A match at index 0 is treated like no match and also goes through the fallback
                // search.
                if (idx <= 0)
                {
                    idx = qtdPrioridade.FindIndex(p => (p.PsvTQdt > p.PsvTCnt && p.PsvTPrefixo != ultimo));

                    // If a candidate has used up its quota, the pick moves to the first later
                    // candidate by PsvTOrdem that still has quota. For example, with orders 1
                    // (used up), 2 and 3 open, order 2 is chosen.
                    var itemAux = qtdPrioridade.FindIndex(p => p.PsvTQdt <= p.PsvTCnt);
                    if (itemAux != -1)
                    {
                        var nOrdem = qtdPrioridade[itemAux].PsvTOrdem;
                        itemAux = qtdPrioridade.FindIndex(p => p.PsvTQdt > p.PsvTCnt && p.PsvTOrdem > nOrdem);

                        if (itemAux != -1)
                            idx = itemAux;
                    }
                    else
                    {
                        // Otherwise the pick resumes after the last-called prefix's PsvTOrdem,
                        // looked up among all rows of the PSV. A marker that matches no row leaves
                        // idx unchanged.
                        var nTeste = await (from t in _smartDbContext.PsvTotems where t.PsvTPsvCod == psvCod && t.PsvTPrefixo == ultimo select t).FirstOrDefaultAsync();
                        if (nTeste != null && nTeste.PsvTOrdem > 0)
                        {
                            itemAux = qtdPrioridade.FindIndex(p => p.PsvTOrdem > nTeste.PsvTOrdem);
                            if (itemAux != -1)
                                idx = itemAux;
                        }
                    }
                }

                if (idx != -1)
                {
                    PsvTotem itemPrior = qtdPrioridade[idx];
                    // The counter never exceeds the quota.
                    if (itemPrior.PsvTCnt < itemPrior.PsvTQdt)
                        itemPrior.PsvTCnt++;

                    // When the quota fills, this prefix is stored as last called on the PSV's
                    // first row as the query returns it, with no ordering applied.
                    if (itemPrior.PsvTCnt == itemPrior.PsvTQdt)
                    {
                        PsvTotem? newItem = await (from p in _smartDbContext.PsvTotems where p.PsvTPsvCod == psvCod select p).FirstOrDefaultAsync();
                        if (newItem != null)
                        {
                            newItem.PsvTUltChamado = itemPrior.PsvTPrefixo;
                            await _smartDbContext.SaveChangesAsync();
                        }
                    }
                }

                // Sums cover all rows of the PSV, not just candidates. Quotas 2 and 1 with
                // counters 2 and 1 give 3 == 3, which ends the cycle.
                int? nSoFlex = await (from p in _smartDbContext.PsvTotems where p.PsvTPsvCod == psvCod select p.PsvTCnt).SumAsync();
                int? nTotFlex = await (from p in _smartDbContext.PsvTotems where p.PsvTPsvCod == psvCod select p.PsvTQdt).SumAsync();

                if (nSoFlex == nTotFlex)
                {
                    foreach (PsvTotem newItem in await (from p in _smartDbContext.PsvTotems where p.PsvTPsvCod == psvCod select p).ToListAsync())
                    {
                        newItem.PsvTCnt = 0;
                        newItem.PsvTUltChamado = qtdPrioridade.FirstOrDefault()?.PsvTPrefixo;
                        await _smartDbContext.SaveChangesAsync();
                    }
                }

                await transaction.CommitAsync();

                // When no candidate was picked, the lowest-order candidate's prefix is returned
                // instead.
                return new ResultadoPrefixo()
                {
                    Prefixo = (idx != -1 ? qtdPrioridade[idx] : qtdPrioridade.FirstOrDefault())?.PsvTPrefixo,
                    PsvTotem = qtdPrioridade.FirstOrDefault()?.PsvTPsvCod ?? 0
                };
            }

            // No prefix has waiting entries in the window.
            return null;
        }
    }
}
