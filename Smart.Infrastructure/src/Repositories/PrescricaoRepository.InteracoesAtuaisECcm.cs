/*
 * Answers prescription questions for a patient in a hospital: whether a reference drug is active,
 * which drugs are in use, which interactions they have with it, dosage and material data, a paged
 * reuse history, GMR release checks, the oldest pending message time and the CCM project state.
 * Most queries go through the EF context. Raw SQL and the stored procedure run on separate
 * connections made by GetDbConnectionAsync or GetDbConnectionPPGCCM, each disposed by its caller.
 * The interaction path runs GetInteracoesImdAtuaisAsync, then GetMedicamentoReferenciaAtivoAsync,
 * GetMedicamentosEmUsoAsync and GetInteracoesImdAsync, which queries each pair through
 * GetInteracoesImdMedMedAsync and trims each result with GetInteracoesImd.
 */
using Dapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Smart.Application.DTO.Prescricao;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Domain.Enums;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;


namespace Smart.Infrastructure.Persistence.Repositories
{
    public partial class PrescricaoRepository : IPrescricaoRepository
    {
        #region Buscar interações medicamentosas atuais
        
        /// <summary>
        /// The in-use list is read from the same prescription tables that the activity check uses,
        /// so it can contain bulMed itself. Every entry, bulMed included, is paired with bulMed in
        /// the interaction lookup.
        /// </summary>
        public async Task<List<DTOInteracaoImd>> GetInteracoesImdAtuaisAsync(string bulMed, int pacReg, short hspNum)
        {
            // se o medicamento de referência não está ativo, retornar lista vazia e montar
            // lista para as interações com medicamentos em uso (ativos)
            if (!(await GetMedicamentoReferenciaAtivoAsync(bulMed, pacReg, hspNum)))
            {
                // An inactive reference drug returns at once, so neither the in-use query nor any
                // interaction query runs.
                return [];
            }

            var listaMedUso = await GetMedicamentosEmUsoAsync(pacReg, hspNum); // 3. Buscar os medicamentos de uso do paciente
            return await GetInteracoesImdAsync(bulMed, listaMedUso); // Buscar todas as interações
        }


        /// <summary>
        /// Up to four existence queries run in order, and the first hit ends the method. Only the
        /// direct prescription check requires Pendente or Aprovado. The three joins include the
        /// status in their key, so a child row matches only when its status equals its
        /// prescription's status, whatever that value is.
        /// </summary>
        private async Task<bool> GetMedicamentoReferenciaAtivoAsync(string bulMed, int pacReg, short hspNum)
        {
            // UNION dos diferentes possíveis tipos de pedidos

            var item0 = await _context.Pscs
                .Where(p => p.PscPac == pacReg && p.PscHsp == hspNum && p.PscMatPadronizado == bulMed &&
                    (p.PscStat == StatusRequisicao.Pendente || p.PscStat == StatusRequisicao.Aprovado))
                .AnyAsync();

            // Returning here skips the three join queries.
            if (item0) 
                return true;

            // A PAS row links to its prescription through PasNumOri, and its own material code is
            // the one compared with bulMed.
            var item1 = await _context.Pscs
                .Join(_context.Pas, p0 => new { stat = p0.PscStat, x1 = p0.PscPac, x2 = p0.PscHsp, x3 = p0.PscNum },
                                    p1 => new { stat = p1.PasStatus, x1 = p1.PasPac, x2 = p1.PasHsp, x3 = p1.PasNumOri },
                                    (p0, p1) => new { p0, p1 })
                .Where(x => x.p0.PscPac == pacReg && x.p0.PscHsp == hspNum && x.p1.PasMatPadronizado == bulMed)
                .AnyAsync();

            if (item1)
                return true;

            // An AGS row links to its prescription through AgsPsc. No situation code is filtered
            // here.
            var item2 = await _context.Pscs
                .Join(_context.Ags, p0 => new { stat = p0.PscStat, x1 = p0.PscPac, x2 = p0.PscHsp, x3 = p0.PscNum },
                                    p2 => new { stat = p2.AgsStatus, x1 = p2.AgsPac, x2 = p2.AgsHsp, x3 = p2.AgsPsc },
                                    (p0, p2) => new { p0, p2 })
                .Where(x => x.p0.PscPac == pacReg && x.p0.PscHsp == hspNum && x.p2.AgsMatPadronizado == bulMed)
                .AnyAsync();

            if (item2)
                return true;

            // An AXM row links to its prescription through AxmPsc.
            var item3 = await _context.Pscs
                .Join(_context.Axms, p0 => new { stat = p0.PscStat, x1 = p0.PscPac, x2 = p0.PscHsp, x3 = p0.PscNum },
                                     p3 => new { stat = p3.AxmStatus, x1 = p3.AxmPac, x2 = p3.AxmHsp, x3 = p3.AxmPsc },
                                     (p0, p3) => new { p0, p3 })
                .Where(x => x.p0.PscPac == pacReg && x.p0.PscHsp == hspNum && x.p3.AxmMatPadronizado == bulMed)
                .AnyAsync();
            
            // The last check alone decides the result once the earlier three found nothing.
            return item3;
        }


        // Retorna uma lista com todos os medicamentos de uso do paciente em um hospital
        public async Task<IEnumerable<string>> GetMedicamentosEmUsoAsync(int pacReg, short hspNum)
        {
            // PSC          - PRESCRIÇÕES
            // PAS          - PAINEL ANTIMICROBIANO (SERIAL)
            // AGS          - AVALIAÇÃO INFECTOLOGIA
            // AXM          - EXAMES MICROBIOLOGICOS

            var comando = @"

select psc.pscMatPadronizado as matCodigo
from psc
join pac on (psc.pscPac=pac.pacReg)
join hsp on (psc.pscHsp=hsp.hspNum and psc.pscMedCodOri = hsp.hspMed)
where psc.pscPac=:pacReg and psc.pscHsp=:hspNum and pscStatus in ('PE','AP')

union

select pas.pasMatPadronizado as matCodigo
from psc
join pas on (psc.pscPac=pas.pasPac and psc.pscHsp=pas.pasHsp and psc.pscNum=pas.pasNumOri)
join pac on (psc.pscPac=pac.pacReg)
join hsp on (psc.pscHsp=hsp.hspNum and psc.pscMedCodOri = hsp.hspMed)
where psc.pscPac=:pacReg and psc.pscHsp=:hspNum and pasStatus in ('PE','AP')

union

select ags.agsMatPadronizado as matCodigo
from psc
join ags on (psc.pscPac=ags.agsPac and psc.pscHsp=ags.agsHsp and psc.pscNum=ags.agsPsc)
join pac on (psc.pscPac=pac.pacReg)
join hsp on (psc.pscHsp=hsp.hspNum and psc.pscMedCodOri = hsp.hspMed)
where psc.pscPac=:pacReg and psc.pscHsp=:hspNum and agsStatus in ('PE','AP') and (agsSitCod not in (2,3) or agsSitCod is null )

union

select axm.axmMatPadronizado matCodigo
from psc
join axm on (psc.pscPac=axm.axmPac and psc.pscHsp=axm.axmHsp and psc.pscNum=axm.axmPsc)
join pac on (psc.pscPac=pac.pacReg)
join hsp on (psc.pscHsp=hsp.hspNum and psc.pscMedCodOri = hsp.hspMed)
where psc.pscPac=:pacReg and psc.pscHsp=:hspNum and axmStatus in ('PE','AP') and axmMatPadronizado is not null 
 
            ";

            // The four UNION branches return one material code per distinct value, with duplicates
            // across branches merged. Each branch requires a matching patient row and a hospital
            // row whose hspMed equals the prescription's pscMedCodOri. Each branch keeps only PE
            // or AP status. AGS rows with situation 2 or 3 are left out, but rows with a null
            // situation stay. AXM rows with a null material are left out.
            using var conn = await GetDbConnectionAsync();

            // Dapper buffers QueryAsync results by default, so the list is complete before the
            // using disposes the connection. The parameters bind by name to :pacReg and :hspNum.
            return await conn.QueryAsync<string>(comando, new { pacReg, hspNum });
        }


        /// <summary>
        /// One interaction query runs per drug in use. Entries are then grouped by severity in the
        /// order N, L, M, A, and inside a group they follow the order of outrosBulMed. Take two
        /// drugs B and C, both severity M, with codes X01 and Y02. B is added, C is added because
        /// Y02 is not in B, and B is removed. On C's own turn it is added again, so the result can
        /// hold one drug more than once.
        /// </summary>
        private async Task<List<DTOInteracaoImd>> GetInteracoesImdAsync(string bulMed, IEnumerable<string> outrosBulMed)
        {
            // Any severity outside these four letters is never copied to the result.
            string[] Severidades = ["N", "L", "M", "A"];

            List<DTOInteracaoImd> _listaAntesAnalise = [], listaRetorno = [];

            foreach (var outroBulMed in outrosBulMed)
            {
                // Each call is a separate database round trip.
                var lstInteracoes = await GetInteracoesImdMedMedAsync(bulMed, outroBulMed);

                // Pairs with no active interaction row produce no entry.
                if (lstInteracoes.Count > 0)
                {
                    // Only the first returned row is used: its severity and its one-element code
                    // array. The query has no ordering, so which row comes first depends on the
                    // database.
                    DTOInteracaoImd item = new()
                    {
                        Severidade = lstInteracoes[0].Severidade,
                        BulMedPrev = bulMed,
                        BulMedUso = outroBulMed,
                        Interacoes = [.. lstInteracoes[0].Interacoes]
                    };

                    // outrosBulMed comes from a UNION, so it holds each drug once and this list
                    // has at most one entry per drug.
                    _listaAntesAnalise.Add(item);
                }
            }


            foreach (var severidade in Severidades)
            {
                // ToList makes a copy, so removing items from it later leaves _listaAntesAnalise
                // unchanged.
                var mesmaSeveridade = _listaAntesAnalise.Where(w => w.Severidade == severidade).ToList();

                if (mesmaSeveridade.Count > 0)
                {
                    // outrosBulMed is enumerated again here and in the inner loop. That works
                    // because the Dapper sequence is a buffered list.
                    foreach (var bulMedUso in outrosBulMed)
                    {
                        // Drugs with no entry in this severity are skipped. So are drugs already
                        // removed after their own pass.
                        var _existente = mesmaSeveridade.Where(w => w.BulMedUso == bulMedUso).FirstOrDefault();

                        if (_existente == null)
                            continue;

                        // The entry is always added trimmed, whether or not any later comparison
                        // adds others.
                        listaRetorno.Add(GetInteracoesImd(_existente));

                        //Comparar caso a caso
                        foreach (var outroBulMedUso in outrosBulMed)
                        {
                            // Skipping the drug being processed keeps it from being compared with
                            // itself.
                            if (bulMedUso == outroBulMedUso)
                                continue;

                            // A drug processed earlier in this severity has been removed, so it is
                            // not found here.
                            var _novo = mesmaSeveridade.Where(w => w.BulMedUso == outroBulMedUso).FirstOrDefault();

                            // An entry with no codes has nothing the current entry could lack, so
                            // it is never added here.
                            if (_novo == null || _novo.Interacoes == null || _novo.Interacoes.Length == 0)
                            {
                                continue;
                            }

                            // The scan runs from the last code back. The loop stops at the first
                            // code of _novo that is missing from _existente, using exact string
                            // equality on the untrimmed codes.
                            for (int x0 = _novo.Interacoes.Length - 1; x0 >= 0; x0--)
                            {
                                if (!_existente.Interacoes.Contains(_novo.Interacoes[x0]))
                                {
                                    // _novo is added once per pair, thanks to the break, even when
                                    // several of its codes are missing.
                                    listaRetorno.Add(GetInteracoesImd(_novo));
                                    break;
                                }
                            }
                            
                        }

                        // Removing the processed entry from mesmaSeveridade means it is no longer found as
                        // _novo when later drugs of the same severity are compared.
                        mesmaSeveridade.Remove(_existente);
                    }
                }
            }

            return listaRetorno;
        }


        /// <summary>
        /// Builds a new entry with the same drugs and severity. With fewer than three codes the
        /// codes are kept at full length. With three or more, each is cut to its first three
        /// characters, duplicates are dropped and at most three remain. For example, ABCD1, ABCX,
        /// XYZ and QRS9 become ABC, ABC, XYZ and QRS, then ABC, XYZ and QRS.
        /// </summary>
        private static DTOInteracaoImd GetInteracoesImd(DTOInteracaoImd item)
        {
            DTOInteracaoImd _item = new()
            {
                BulMedPrev = item.BulMedPrev,
                BulMedUso = item.BulMedUso,
                Severidade = item.Severidade,
            };

            // se a quantidade de interações for menor que 3, pegar elas até 3
            if (item.Interacoes.Length < 3)
            {
                // The new entry refers to the same array as the input, not to a copy.
                _item.Interacoes = item.Interacoes;
                return _item;
            }

            // faz a lógica para pegar as 3 mais prioritárias no algoritmo
            string[] interacoesFiltradas = 
            [
                ..item.Interacoes  
                    .Select(
                        s => 
                        s.Length > 3 
                        ? s.AsSpan(0, 3).ToString() 
                        : s
                    )
                    .Distinct()        
            ];

            // Distinct runs before Take. Codes that share a three-character prefix therefore count
            // once toward the limit of three.
            _item.Interacoes = [.. interacoesFiltradas.Take(3)];

            return _item;
        }


        /// <summary>
        /// Builds entries exactly as GetInteracoesImdAsync does, then compares them in the other
        /// direction. An entry still left in the same severity is added when the current entry has
        /// a code that it lacks. Each entry is visited once, in list order, and is removed at the
        /// end of its own pass. So later passes compare only against entries not yet visited.
        /// </summary>
        private async Task<List<DTOInteracaoImd>> GetInteracoesImdMedAsync(string bulMed, IEnumerable<string> outrosBulMed)
        {
            // Entries whose severity is not one of these letters are dropped, as in
            // GetInteracoesImdAsync.
            string[] Severidades = ["N", "L", "M", "A"];

            var _listaAntesAnalise = new List<DTOInteracaoImd>();
            var listaRetorno = new List<DTOInteracaoImd>();

            foreach (var outroBulMed in outrosBulMed)
            {
                // This is one query per drug, taking only the first row's severity and code, as in
                // the sibling method.
                var lstInteracoes = await GetInteracoesImdMedMedAsync(bulMed, outroBulMed);

                if (lstInteracoes.Count > 0)
                {
                    var item = new DTOInteracaoImd()
                    {
                        Severidade = lstInteracoes[0].Severidade,
                        BulMedPrev = bulMed,
                        BulMedUso = outroBulMed,
                        Interacoes = lstInteracoes[0].Interacoes.ToArray()
                    };

                    _listaAntesAnalise.Add(item);
                }

            }


            foreach (var severidade in Severidades)
            {
                // This group is a separate list, so removals do not touch _listaAntesAnalise.
                var mesmaSeveridade = _listaAntesAnalise.Where(w => w.Severidade == severidade).ToList();

                if (mesmaSeveridade.Count > 0)
                {
                    // Iterates over a copy because mesmaSeveridade shrinks inside the loop. Entries
                    // already removed are still visited from the copy.
                    foreach (var item in mesmaSeveridade.ToList())
                    {
                        // The current entry is always added before any comparison.
                        listaRetorno.Add(GetInteracoesImdMed(item));

                        // The backward index loop reads the group by position, and the group is
                        // not changed until the Remove after the loop.
                        for (var ix = mesmaSeveridade.Count - 1; ix >= 0; ix--)
                        {
                            // Skipping entries with the same BulMedUso excludes the current entry
                            // itself.
                            if (mesmaSeveridade[ix].BulMedUso == item.BulMedUso)
                                continue;

                            foreach (var interacao in item.Interacoes)
                            {
                                // The other entry is added once if the current entry holds any
                                // code it lacks. The break prevents a second add for the same
                                // pair.
                                if (!mesmaSeveridade[ix].Interacoes.Contains(interacao))
                                {
                                    listaRetorno.Add(GetInteracoesImdMed(mesmaSeveridade[ix]));
                                    break;
                                }
                            }
                        }

                        // Removing the entry after its pass stops later passes from comparing
                        // against it.
                        mesmaSeveridade.Remove(item);
                    }

                }
            }

            return listaRetorno;
        }


        /// <summary>
        /// Unlike GetInteracoesImd, this returns the input instance itself when there are fewer
        /// than three codes. Callers therefore share that object with the source list.
        /// </summary>
        private static DTOInteracaoImd GetInteracoesImdMed(DTOInteracaoImd item)
        {
            // se a quantidade de interações for menor que 3
            if (item.Interacoes.Length < 3)
                return item;

            // From here on a new entry is built, so the input object is left unchanged.
            DTOInteracaoImd _item = new()
            {
                BulMedPrev = item.BulMedPrev,
                BulMedUso = item.BulMedUso,
                Severidade = item.Severidade,
            };

            // faz a lógica para pegar as 3 mais prioritárias no algoritmo
            string[] interacoesFiltradas = [.. item.Interacoes];

            for (int ix = 0; ix < interacoesFiltradas.Length; ix++)
            {
                // Codes of three characters or fewer stay as they are. Longer ones are replaced by
                // their first three characters.
                if (interacoesFiltradas[ix].Length > 3)
                    interacoesFiltradas[ix] = interacoesFiltradas[ix][..3];
            }

            // Duplicates are removed after truncation and before the limit of three. So ABC1 and
            // ABC2 count as the single code ABC.
            _item.Interacoes = [.. interacoesFiltradas
                .Distinct()
                .Take(3)];

            return _item;
        }


        #region ASYNC

        /// <summary>
        /// Returns one DTO per matching interaction row, each with a single code taken from InmIni.
        /// A row matches when the reference drug is bulMed, the interacting drug is bulMedRef and
        /// the situation is A. Its type must also differ from ORIUNDA, or its InmIni must start
        /// with SCO or CTO. The pair is directional, so rows stored with the two drugs swapped do
        /// not match. No OrderBy is applied.
        /// </summary>
        private async Task<List<DTOInteracaoImd>> GetInteracoesImdMedMedAsync(string bulMed, string bulMedRef)
        {
            string[] _siglas = ["SCO", "CTO"];

            return await _context.Inmis
                .Where(w => w.InmDvdBviCod == bulMed && w.InmDvdrBviCod == bulMedRef && w.InmSitCod == "A" &&
                (
                    w.InmTipCod != "ORIUNDA" || _siglas
                        .Any(a => w.InmIni.StartsWith(a))
                ))
                .Select(s => new DTOInteracaoImd()
                {
                    Severidade = s.InmSevImd,
                    BulMedPrev = s.InmDvdBviCod,
                    BulMedUso = s.InmDvdrBviCod,
                    Interacoes = new[] { s.InmIni }
                })
                .AsNoTracking()
                .ToListAsync();
        }

        #endregion

        #endregion


        #region Buscar informações de posologia

        /// <summary>
        /// Returns one tuple per DVD row whose DvdBulMed equals pscCod. A row with no dosage limits
        /// reads as zero, so a limit of zero and a missing limit look the same to callers. The
        /// continuation turns the anonymous rows into named tuples. If the query fails, reading
        /// t.Result inside the continuation rethrows the error wrapped in an AggregateException.
        /// </summary>
        public async Task<IEnumerable<(string DvdBunCod, string DvdBviCod, decimal DoseMinima, decimal DoseMaxima, decimal FatorConv)>> GetInformacoesPosologiaAsync(string pscCod)
        {

            return await _context.Dvds
                        .Where(d => d.DvdBulMed == pscCod)
                        .Select(d => new
                        {
                            d.DvdBunCod,
                            d.DvdBviCod,
                            DoseMinima = d.DvdDoseMinima ?? 0m, // tratar NULL como 0
                            DoseMaxima = d.DvdDoseMaxima ?? 0m, // tratar NULL como 0
                            d.DvdMatFatorConv
                        })
                        .AsNoTracking()
                        .ToListAsync()
                        .ContinueWith(t => t.Result
                            .Select(x => (x.DvdBunCod, x.DvdBviCod, x.DoseMinima, x.DoseMaxima, x.DvdMatFatorConv)));

        }

        #endregion


        #region Buscar dados de materiais padronizados
        /// <summary>
        /// The tuple elements PscApres, PscViaL and PscViaEnt are filled from the DVD columns
        /// DvdPscApres, DvdViaL and DvdViaEnt. An unknown bulMed gives an empty sequence. As above,
        /// the continuation maps the rows to tuples and surfaces a query failure as an
        /// AggregateException.
        /// </summary>
        public async Task<IEnumerable<(string DvdBunCod, string DvdBviCod, string PscApres, string PscViaL, string PscViaEnt, string DvdDosLib)>> GetMaterialPadronizadoAsync(string bulMed)
        {

            // Only active rows ("A") are returned. The via description is the DvdViaL column.
            return await _context.Dvds
                .Where(w => w.DvdBulMed == bulMed && w.DvdSitCod == "A")
                .Select(s => new
                {
                    s.DvdBunCod,
                    s.DvdBviCod,
                    s.DvdPscApres,
                    s.DvdViaL,
                    s.DvdViaEnt,
                    s.DvdDosLib
                })
                .AsNoTracking()
                .ToListAsync()
                .ContinueWith(t => t.Result
                    .Select(x => (x.DvdBunCod, x.DvdBviCod, x.DvdPscApres, x.DvdViaL, x.DvdViaEnt, x.DvdDosLib)));
        }
        #endregion


        #region Preencher dados de prescrições antigas (re-uso)
        /// <summary>
        /// Filters the APM by number only. Its patient and hospital drive the join, and the
        /// method's apmPac and apmHsp must also equal the prescription's. A prescription counts
        /// when it has a requester name, is flagged as done by the pharmacy, is Aprovado and was
        /// entered at or after the APM's time. Each prescription is paired with its ORD through
        /// organ, number and item, and the ORD's description list becomes the history text.
        /// </summary>
        public async Task<DTOHistoricoPrescricaoPaginado> ListarReUsoPrescricaoPaginadoAsync(int apmNum, int apmPac, short apmHsp, int pagina, int tamPagina)
        {
            var qry = _context.Apms
               .Where(x => x.ApmNum == apmNum)
               .AsNoTracking()
               .Join(_context.Pscs,
                     apm => new { a1 = apm.ApmPac, a2 = apm.ApmHsp },
                     psc => new { a1 = psc.PscPac, a2 = psc.PscHsp },
                     (apm, psc) => new { apm, psc })
               .Where(x => ((x.psc.PscSoliNom != null && x.psc.IsPrescrFeitaFarmacia))
                           && x.psc.PscStat == StatusRequisicao.Aprovado
                           && x.psc.PscDataInt >= x.apm.ApmDthr
                           && x.psc.PscPac == apmPac && x.psc.PscHsp == apmHsp)
               .Join(_context.Ords.AsNoTracking(),
                     x => new { a1 = x.psc.PscOridOrg, a2 = x.psc.PscOridNum, a3 = x.psc.PscOridIte },
                     ord => new { a1 = ord.OrdOrgCod, a2 = ord.OrdNum, a3 = ord.OrdIte },
                     (x, ord) => new { x, ord });

            // The total is a separate COUNT over the same filtered join, taken before paging, so
            // it covers every page.
            var total = await qry.CountAsync();

            // pagina is one-based: with pagina 3 and tamPagina 20, Skip(40) and Take(20) return
            // rows 41 to 60 in PscNum order.
            var paginaItens = await qry
              .OrderBy(x => x.x.psc.PscNum)
              .Skip((pagina - 1) * tamPagina)
              .Take(tamPagina)
              .Select(x => new DTOHistoricoPrescricao { ItHist = x.ord.OrdFaprDescLista })
              .ToListAsync();

            // The response echoes the requested page and size alongside the total, and callers
            // derive the page count from these.
            return new DTOHistoricoPrescricaoPaginado
            {
                Itens = paginaItens,
                Pagina = pagina,
                TamanhoPagina = tamPagina,
                Total = total
            };
        }
        #endregion


        #region CST - RetornaTodosEventosItemPrescrito

        /// <summary>
        /// Reads the use and route of the prescription with number numPai for the patient and
        /// hospital. When no row exists both elements come back null, even though the tuple is
        /// typed as non-nullable strings.
        /// </summary>
        public async Task<(string PscUso, string PscVia)> GetUsoViaPrescricaoAsync(int pacReg, int hspNum, short numPai)
        {
            var usoVia = await _context.Pscs
                .Where(x => x.PscPac == pacReg && x.PscHsp == hspNum && x.PscNum == numPai)
                .Select(x => new
                {
                    x.PscUso,
                    x.PscVia
                })
                .AsNoTracking()
                .FirstOrDefaultAsync();

            // The null-forgiving operator only silences the compiler warning, so null still
            // reaches the caller.
            return (usoVia?.PscUso!, usoVia?.PscVia!);
        }


        /// <summary>
        /// Any missing argument returns an empty list without querying. Otherwise it lists the
        /// approved prescriptions of the APM's patient and hospital entered at or after the APM's
        /// time, in PscNum order. The DTO's PscUso comes from PscUsoNaoPadronizado and PscTip comes
        /// from PscDvdCp.
        /// </summary>
        public async Task<List<DTOPscResumo>> BuscarPrescricoesResumoPorApmAsync(int? apmNum, int? apmPac, int? apmHsp)
        {
            if (apmNum == null || apmPac == null || apmHsp == null)
                return [];

            return await _context.Apms
                .Where(p => p.ApmNum == apmNum && p.ApmPac == apmPac && p.ApmHsp == apmHsp)
                .Join(_context.Pscs,
                    a => new { Pac = a.ApmPac, Hsp = a.ApmHsp },
                    p => new { Pac = p.PscPac, Hsp = p.PscHsp },
                    (a, p) => new { a, p })
                .Where(x => x.p.PscStat == StatusRequisicao.Aprovado && x.p.PscDataInt >= x.a.ApmDthr)
                .OrderBy(x => x.p.PscNum)
                .Select(x => new DTOPscResumo
                {
                    PscCod = x.p.PscCodPsc,
                    PscDescr = x.p.PscDesc,
                    PscFormaFarmaceutica = x.p.PscApres,
                    PscQtd = x.p.PscQtd,
                    PscUnid = x.p.PscUnid,
                    PscUso = x.p.PscUsoNaoPadronizado,
                    PscTip = x.p.PscDvdCp
                })
                .ToListAsync();
        }
        #endregion


        #region MensagemBloqueio
        /// <summary>
        /// Calls the stored procedure once per pat, each on a new connection, and stops at the
        /// first pat that is GMR or needs an expert professional but has no release. An empty pats
        /// sequence returns true without any call. The flags count as yes only when they read S or
        /// SIM after trimming and upper-casing.
        /// </summary>
        public async Task<bool> TodosSaoGmrAsync(int? paciente, short hospital, short? apm, string tipo, IEnumerable<string> pats)
        {
            foreach (var pat in pats)
            {
                // A stored-procedure call with the parameters bound by name, which Oracle and SQL
                // Server both take, as VerificaPermissaoMedicamento and ContadorTabelaRepository
                // call theirs.
                const string sql = "SP_LaudoGmrOuExpMed";

                // Parameters are bound by name. BULMED gets the four-letter text NULL, not a
                // database null.
                var parameters = new DynamicParameters();
                parameters.Add("PACREG", paciente);
                parameters.Add("HSPNUM", hospital);
                parameters.Add("APMNUM", apm);
                parameters.Add("TIPO", tipo);
                parameters.Add("TPCERT_PAT", pat);
                parameters.Add("BULMED", "NULL");
                // These three outputs are fixed-length, three-character strings. A value of S
                // comes back padded with spaces, which is why the values are trimmed before
                // comparison.
                parameters.Add("EHGMR", dbType: DbType.AnsiStringFixedLength, direction: ParameterDirection.Output, size: 3);
                parameters.Add("PROFEXPMED", dbType: DbType.AnsiStringFixedLength, direction: ParameterDirection.Output, size: 3);
                parameters.Add("TEMLIBERACAO", dbType: DbType.AnsiStringFixedLength, direction: ParameterDirection.Output, size: 3);

                // The connection is declared inside the loop, so each is disposed when its
                // iteration ends, including when the method returns early.
                using var conn = await GetDbConnectionAsync();

                var result = await conn.ExecuteAsync(sql, parameters, commandType: CommandType.StoredProcedure);

                // A null output stays null through the ?. chain and fails every comparison, so it
                // is treated as not yes.
                var ehgmr = parameters.Get<string>("EHGMR")?.Trim().ToUpper();
                var profExpMed = parameters.Get<string>("PROFEXPMED")?.Trim().ToUpper();
                var temLiberacao = parameters.Get<string>("TEMLIBERACAO")?.Trim().ToUpper();

                // Se não for GMR nem profExpMed -> ok, segue
                if ((ehgmr != "S" && ehgmr != "SIM") && (profExpMed != "S" && profExpMed != "SIM"))
                {
                    // A pat with neither flag needs no release and does not affect the result.
                    continue;
                }

                // Se for GMR/Exp e não tiver liberação -> retorna false
                if (ehgmr == "S" || ehgmr == "SIM" || profExpMed == "S" || profExpMed == "SIM")
                {
                    // Here at least one flag is yes, so a missing or negative release makes the
                    // whole answer false.
                    if (temLiberacao != "S" && temLiberacao != "SIM")
                    {
                        return false;
                    }
                }
            }

            // Se chegou aqui, nenhum pat GMR/Exp ficou sem liberação
            return true;
        }
        #endregion


        #region DataMinimaAsync
        /// <summary>
        /// Finds the earliest timestamp kept as text in msgcodmsc among the tsvmmer rows for
        /// criterion MS092 and sequence 4. Rows whose text matches a release time already recorded
        /// in tsvmmc092 are excluded, using the same day-first format. The SQL reformats the
        /// minimum as year-first text so that it can be parsed exactly here.
        /// </summary>
        public async Task<DateTime> DataMinimaAsync()
        {
            const string SQL = /* lang=sql */ @"
            select to_char(min(to_date(msgcodmsc,'DD/MM/YYYY HH24:MI:SS')),'YYYY-MM-DD HH24:MI:SS') from tsvmmer msg 
            where msgmedcodcri = 'MS092' and msgcodseq = '4'
            and msgcodmsc not in (select to_char(msc092.msc092dthr_liberado,'dd/mm/yyyy hh24:mi:ss') from tsvmmc092 msc092)";

            using var conn = await GetDbConnectionAsync();

            // MIN over no rows yields a single null, so an empty match shows up as null or DBNull
            // here rather than as an exception.
            var result = await conn.ExecuteScalarAsync(SQL);

            if (result == null || result == DBNull.Value)
            {
                throw new Exception("Não existe data mínima informada na tabela TSVMMER.");
            }

            // The .NET pattern mirrors the SQL format YYYY-MM-DD HH24:MI:SS. Parsing uses the
            // invariant culture, so server locale does not matter. The result has an unspecified
            // DateTimeKind.
            if (DateTime.TryParseExact(result.ToString(), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var dataMinima))
            {
                return dataMinima;
            }

            // Text in any other shape throws rather than returning a default date.
            throw new Exception("Data Mínima inválida!");
        }

        #endregion


        #region CCM

        /// <summary>
        /// Runs synchronous queries against the PPG_CCM schema, all restricted to a fixed one-year
        /// DATA range except the last. The first tuple element is the constant NAO on every return.
        /// The message is empty, the text set for psvCodigo 234, or the pending-signature warning.
        /// Each ExecuteScalar&lt;int&gt; returns the first column of the first row, a responsible
        /// or report code rather than a count, and a query with no row gives 0.
        /// </summary>
        public (string temProjetoCC, string msgErro) GetProjetoCCM(int paciente, int hospital, int psvCodigo)
        {
            const string VAR_TEM_PROJETO = "NAO";
            string VAR_MSG_ERRO = "";

            string strSql = @"SELECT PPG_CCM_PACIENTE_PROGRAMADO.PSVCOD_RESPONSAVEL AS PPG_CCM_PSVCOD FROM PPG_CCM.PPG_CCM_PACIENTE_PROGRAMADO 
LEFT JOIN PPG_CCM.PPG_CCM_RELATORIO_USO_MEDICAMENTOS on (
                                                       PPG_CCM_PACIENTE_PROGRAMADO.HSPNUM = PPG_CCM_RELATORIO_USO_MEDICAMENTOS.HSPNUM
                                                   AND PPG_CCM_PACIENTE_PROGRAMADO.PACREG_REFERENCIA = PPG_CCM_RELATORIO_USO_MEDICAMENTOS.PACREG_REFERENCIA
                                                   AND PPG_CCM_PACIENTE_PROGRAMADO.DATA = PPG_CCM_RELATORIO_USO_MEDICAMENTOS.DATA
                                                   )
     WHERE PPG_CCM_PACIENTE_PROGRAMADO.PACREG_REFERENCIA = :paciente 
     AND PPG_CCM_PACIENTE_PROGRAMADO.HSPNUM = :hospital 
     AND PPG_CCM_PACIENTE_PROGRAMADO.DATA 
     BETWEEN TO_DATE('01-jan-19','DD-MM-YY') 
     AND TO_DATE('31-dec-19', 'DD-MM-YY') 
     AND PPG_CCM_RELATORIO_USO_MEDICAMENTOS.PSVCOD IS NULL 
";
            // The connection is created closed. Dapper opens it for each call, and the using
            // disposes it on every return path.
            using var conn = GetDbConnectionPPGCCM();
            var parareader = conn.ExecuteScalar<int>(strSql, new { paciente, hospital });

            // A programmed-patient row in the range with no linked report and a positive
            // responsible code is needed before any further check runs.
            if (parareader > 0)
            {
                // SE FOR ENFERMEIRA OBRIGA RESPONSAVEL CCM
                if (psvCodigo == 234)
                {
                    // Setting the message does not end the method. It is returned by the later
                    // exits, except the pending warning, which replaces it.
                    VAR_MSG_ERRO = "Projeto CCM necessita de assinatura de médico";
                }

                //Dispobilizado Projeto para assinatura
                strSql = @"   
SELECT PPG_CCM_PACIENTE_PROGRAMADO.PSVCOD_RESPONSAVEL AS PPG_CCM_PSVCOD FROM PPG_CCM.PPG_CCM_PACIENTE_PROGRAMADO 
LEFT JOIN PPG_CCM.PPG_CCM_RELATORIO_USO_MEDICAMENTOS on (
                                                       PPG_CCM_PACIENTE_PROGRAMADO.HSPNUM = PPG_CCM_RELATORIO_USO_MEDICAMENTOS.HSPNUM
                                                   AND PPG_CCM_PACIENTE_PROGRAMADO.PACREG_REFERENCIA = PPG_CCM_RELATORIO_USO_MEDICAMENTOS.PACREG_REFERENCIA
                                                   AND PPG_CCM_PACIENTE_PROGRAMADO.DATA = PPG_CCM_RELATORIO_USO_MEDICAMENTOS.DATA
                                                   )
     WHERE PPG_CCM_PACIENTE_PROGRAMADO.PACREG_REFERENCIA = :paciente 
     AND PPG_CCM_PACIENTE_PROGRAMADO.HSPNUM = :hospital 
     AND PPG_CCM_PACIENTE_PROGRAMADO.DATA 
     BETWEEN TO_DATE('01-jan-19','DD-MM-YY') 
     AND TO_DATE('31-dec-19', 'DD-MM-YY') 
     AND PPG_CCM_RELATORIO_USO_MEDICAMENTOS.PSVCOD IS NULL 
                   ";

                var parareader2 = conn.ExecuteScalar<int>(strSql, new { paciente, hospital });

                // A positive responsible code on a programmed row without a report ends the method
                // here.
                if (parareader2 > 0)
                {
                    return (VAR_TEM_PROJETO, VAR_MSG_ERRO);
                }

                //Projeto Aprovado Médico
                strSql = @"   
SELECT PPG_CCM_PACIENTE_PROGRAMADO.PSVCOD_RESPONSAVEL AS PPG_CCM_PSVCOD FROM PPG_CCM.PPG_CCM_PACIENTE_PROGRAMADO 
JOIN PPG_CCM.PPG_CCM_RELATORIO_USO_MEDICAMENTOS on (
                                                       PPG_CCM_PACIENTE_PROGRAMADO.HSPNUM = PPG_CCM_RELATORIO_USO_MEDICAMENTOS.HSPNUM
                                                   AND PPG_CCM_PACIENTE_PROGRAMADO.PACREG_REFERENCIA = PPG_CCM_RELATORIO_USO_MEDICAMENTOS.PACREG_REFERENCIA
                                                   AND PPG_CCM_PACIENTE_PROGRAMADO.DATA = PPG_CCM_RELATORIO_USO_MEDICAMENTOS.DATA
                                                   )
     WHERE PPG_CCM_PACIENTE_PROGRAMADO.PACREG_REFERENCIA = :paciente 
     AND PPG_CCM_PACIENTE_PROGRAMADO.HSPNUM = :hospital 
     AND PPG_CCM_PACIENTE_PROGRAMADO.DATA 
     BETWEEN TO_DATE('01-jan-19','DD-MM-YY') 
     AND TO_DATE('31-dec-19', 'DD-MM-YY') 
     AND PPG_CCM_RELATORIO_USO_MEDICAMENTOS.PSVCOD IS NOT NULL 
                    ";

                var parareader3 = conn.ExecuteScalar<int>(strSql, new { paciente, hospital });

                // A programmed row in the range that has a signed report ends the method here.
                if (parareader3 > 0)
                {
                    return (VAR_TEM_PROJETO, VAR_MSG_ERRO);
                }

                //Ultimo Relatorio não foi assinado pelo médico
                strSql = @" 
SELECT PPG_CCM_RELATORIO_USO_MEDICAMENTOS.PSVCOD FROM PPG_CCM.PPG_CCM_PACIENTE_PROGRAMADO 
JOIN PPG_CCM.PPG_CCM_RELATORIO_USO_MEDICAMENTOS on ( 
                                                       PPG_CCM_PACIENTE_PROGRAMADO.HSPNUM = PPG_CCM_RELATORIO_USO_MEDICAMENTOS.HSPNUM 
                                                   AND PPG_CCM_PACIENTE_PROGRAMADO.PACREG_REFERENCIA = PPG_CCM_RELATORIO_USO_MEDICAMENTOS.PACREG_REFERENCIA 
                                                   AND PPG_CCM_PACIENTE_PROGRAMADO.DATA = PPG_CCM_RELATORIO_USO_MEDICAMENTOS.DATA 
                                                   ) 
     WHERE PPG_CCM_PACIENTE_PROGRAMADO.PACREG_REFERENCIA = :paciente 
     AND PPG_CCM_PACIENTE_PROGRAMADO.HSPNUM = :hospital 
     AND PPG_CCM_PACIENTE_PROGRAMADO.DATA 
     BETWEEN TO_DATE('01-jan-19','DD-MM-YY') 
     AND TO_DATE('31-dec-19', 'DD-MM-YY') 
     AND PPG_CCM_RELATORIO_USO_MEDICAMENTOS.PSVCOD IS NULL
                    ";

                // Lists report rows in the range whose PSVCOD is null. The reader stays open while
                // the next query runs on the same connection.
                var parareader4 = conn.ExecuteReader(strSql, new { paciente, hospital });

                // Both branches inside return, so at most the first row is read.
                while (parareader4.Read())
                {
                    strSql = @"
SELECT PPG_CCM_PACIENTE_PROGRAMADO.PSVCOD_RESPONSAVEL AS PPG_CCM_PSVCOD FROM PPG_CCM.PPG_CCM_PACIENTE_PROGRAMADO 
JOIN PPG_CCM.PPG_CCM_RELATORIO_USO_MEDICAMENTOS on (
                                                       PPG_CCM_PACIENTE_PROGRAMADO.HSPNUM = PPG_CCM_RELATORIO_USO_MEDICAMENTOS.HSPNUM
                                                   AND PPG_CCM_PACIENTE_PROGRAMADO.PACREG_REFERENCIA = PPG_CCM_RELATORIO_USO_MEDICAMENTOS.PACREG_REFERENCIA
                                                   AND PPG_CCM_PACIENTE_PROGRAMADO.DATA = PPG_CCM_RELATORIO_USO_MEDICAMENTOS.DATA
                                                   )
     WHERE PPG_CCM_PACIENTE_PROGRAMADO.PACREG_REFERENCIA = :paciente 
     AND PPG_CCM_PACIENTE_PROGRAMADO.HSPNUM = :hospital 
     AND PPG_CCM_RELATORIO_USO_MEDICAMENTOS.PSVCOD = :psvCod
                    ";
                    // The report code is passed as text, and this query has no date range, so a
                    // report with this code on any date counts.
                    var parareader5 = conn.ExecuteScalar<int>(strSql, new { paciente, hospital, psvCod = parareader4["PSVCOD"].ToString() });

                    if (parareader5 > 0)
                    {
                        // A matching programmed row returns whatever message is already set.
                        return (VAR_TEM_PROJETO, VAR_MSG_ERRO);
                    }
                    else
                    {
                        //Projeto Pendente de aceite Médico
                        //Mostra a Mensagem de Aviso

                        return (VAR_TEM_PROJETO, "Existe projeto pendente de assinatura Médico!!!"); //GERA MENSAGEM DE AVISO                                           
                    }

                }
                // Close is reached only when the reader had no rows, since a row always causes a
                // return first.
                parareader4.Close();
            }

            // Also reached when the first query gave 0, so the message is still empty unless
            // psvCodigo matched earlier.
            return (VAR_TEM_PROJETO, VAR_MSG_ERRO);
        }

        #endregion


        #region - IsPsvPha - FARMACEUTICO
        /// <summary>
        /// Returns true only when the professional's council is exactly CRF, compared in .NET with
        /// case sensitivity. An unknown psvCod gives null and so false.
        /// </summary>
        public async Task<bool> IsPsvPha(int psvCod)
        {
            string? conselho = await _context.Psvs
                .Where(w => w.PsvCod == psvCod)
                .Select(s => s.PsvORegion)
                .FirstOrDefaultAsync();

            return conselho == "CRF";
        }
        #endregion


        #region Conexões
        /// <summary>
        /// A new connection of the context's provider to the context's database, opened here. The
        /// caller disposes it; the context's own connection is left alone.
        /// </summary>
        private async Task<DbConnection> GetDbConnectionAsync()
        {
            // The caller owns the returned connection and must dispose it. Opening here lets
            // Dapper calls run on an already open connection.
            var conexao = GetDbConnectionPPGCCM();
            await conexao.OpenAsync();
            return conexao;
        }

        /// <summary>
        /// The PPG_CCM tables are named with their schema on the same server, so this is a new,
        /// still closed connection to the context's database.
        /// </summary>
        private DbConnection GetDbConnectionPPGCCM()
        {
            // The context's own connection is read only to choose the provider. It is neither
            // opened nor handed out.
            var atual = _context.Database.GetDbConnection();
            var connectionString = _context.Database.GetConnectionString();
            // SQLite connections come from the project's own helper. Any other provider is created
            // through its registered DbProviderFactory.
            var conexao = atual is Microsoft.Data.Sqlite.SqliteConnection
                ? Smart.Sqlite.SqliteFuncoes.NovaConexao(connectionString)
                : DbProviderFactories.GetFactory(atual)!.CreateConnection()!;
            // The connection string is assigned after creation in both branches, so both point at
            // the context's database.
            conexao.ConnectionString = connectionString;
            return conexao;
        }
        #endregion

    }
}
