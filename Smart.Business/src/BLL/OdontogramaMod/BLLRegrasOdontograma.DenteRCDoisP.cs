/*
 * Checks whether a planned dental procedure clashes with a joint restriction on the same tooth,
 * and returns a blocking message in Portuguese if it does or an empty string if it does not. The
 * two lists passed in are restriction rows already tied to the procedure; for each one, the method
 * loads the rows on the other side of the same joint group, using RtcConjuId, and reads the
 * group's mode through RestConjunto. For every code in that other side, it asks the database
 * whether a plan for the same odonto and tooth with that SmkCod started or was executed between
 * midnight and now. Mode "M" also requires the plan's PsvCod to equal the odonto's PsvCod, while
 * mode "D" does not. The first match stops all further checks.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;
using Smart.Business.DTO.OdontogramaMod;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Smart.Business.BLL.OdontogramaMod;

public partial class BLLRegrasOdontograma : BLL
{
    /// <summary>
    /// Returns string.Empty when no conflict is found, so callers can treat any non-empty result as
    /// the reason to refuse the procedure. The Smk1 entries are checked against stored
    /// RestricaoSmk2 rows and the Smk2 entries against RestricaoSmk1 rows, so a conflict is found
    /// whichever side of the group the current procedure sits on.
    /// </summary>
    public string DenteRCDoisP(DTOOdontoPlano plano, List<RestricaoSmk1> Smk1, List<RestricaoSmk2> Smk2)
    {
        // A fresh context is created from the factory and disposed when the method returns,
        // including on every early return below.
        using var _context = _smartDbOdontoContext.CreateDbContext();

        //Processa a restrição conjunta em Outros Procedimentos       
        DateTime DataAgora = _fusoHorario.ObterHoraUnidade();
        // Adding a zero TimeSpan leaves the value at midnight of the unit's current day. For
        // example, if ObterHoraUnidade gives 14:30, the window runs from 00:00 to 14:30 on that
        // same day.
        DateTime DthrHjIni = DataAgora.Date.Add(TimeSpan.Parse("00:00:00"));
        // The window ends at the current moment rather than at the end of the day. A plan whose
        // start or execution time is later today, after now, is therefore not counted.
        DateTime DthrHjFim = DataAgora;
        // Reads the PsvCod of the odonto the plan belongs to. The "M" checks compare against it.
        int psv = _context.Odontos.Where(s => s.OdontoCod == plano.OdontoCod).FirstOrDefault().OdontoPsvCod; 

        // An empty Smk1 skips this whole half, and only the Smk2 checks below can then produce a
        // message.
        if(Smk1.Count >0)
        {
            foreach(var item in Smk1)
            {
                // Each query here goes to the database once for each Smk1 entry. It finds the
                // codes on the opposite side of the same joint group.
                List<RestricaoSmk2> RestConjuntaSmk = _context.RestricaoSmk2s.Where(RestricaoSmk2 => RestricaoSmk2.RtcConjuId == item.RtcConjuId).ToList();
                // A group with no opposite-side rows has nothing to conflict with, so the entry is
                // skipped without calling RestConjunto.
                if(RestConjuntaSmk.Count > 0)
                {
                    // The mode is read once per group, not once per row, and decides which of the
                    // branches below runs. Any value other than "M" or "D" matches neither branch,
                    // so that group never blocks.
                    string SMDOdonto = RestConjunto(item.RtcConjuId);
                
                    // Each entry holds one code in RtcConjuSmk. A plan matches when its
                    // SmkCod is that code, it is on the same tooth and the same odonto, and it
                    // falls inside today's window.
                    foreach(var x in RestConjuntaSmk)
                    {

                        // Mode "M" adds the h.OdontoPlano.PsvCod == psv condition to both queries,
                        // which limits matches to plans under the same PsvCod as the odonto. Every
                        // other condition is identical to the "D" branch.
                        if(SMDOdonto == "M")
                        {
                            //Verifica se a restrição ocorre para quem esta em Orçamento
                            if (_context.OdontoPlanos.Join(_context.Odontos,OdontoPlano => OdontoPlano.OdontoCod, Odonto => Odonto.OdontoCod, (OdontoPlano, Odonto) => new {OdontoPlano, Odonto})
                                                    .Where(h => h.OdontoPlano.OdontoDenteCod == plano.OdontoDenteCod && 
                                                                x.RtcConjuSmk == h.OdontoPlano.SmkCod && 
                                                                h.OdontoPlano.PlanoDthrInicioExecucao >= DthrHjIni && 
                                                                h.OdontoPlano.PlanoDthrInicioExecucao <= DthrHjFim && 
                                                                h.OdontoPlano.PsvCod == psv &&
                                                                h.Odonto.OdontoCod == plano.OdontoCod)
                                                    .Select(h => h.OdontoPlano).Count() > 0)
                            {
                                // The first query tests PlanoDthrInicioExecucao, which is the
                                // start of execution, against today's window. Reaching this line
                                // ends the method at once, and no later row, group or Smk2 entry
                                // is examined.
                                return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                            }

                            //Verifica se a restrição ocorre para quem esta em Executado                            
                            if (_context.OdontoPlanos.Join(_context.Odontos,OdontoPlano => OdontoPlano.OdontoCod, Odonto => Odonto.OdontoCod, (OdontoPlano, Odonto) => new {OdontoPlano, Odonto})
                                                    .Where(h => h.OdontoPlano.OdontoDenteCod == plano.OdontoDenteCod && 
                                                                x.RtcConjuSmk == h.OdontoPlano.SmkCod && 
                                                                h.OdontoPlano.PlanoDthrExecucao >= DthrHjIni && 
                                                                h.OdontoPlano.PlanoDthrExecucao <= DthrHjFim && 
                                                                h.OdontoPlano.PsvCod == psv &&
                                                                h.Odonto.OdontoCod == plano.OdontoCod)
                                                    .Select(h => h.OdontoPlano).Count() > 0)
                            {  
                                // The second query uses the same filters but tests
                                // PlanoDthrExecucao instead. A plan counts if either of its two
                                // timestamps falls in the window, so each row can cost up to two
                                // database round trips.
                                return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                            }
                        }
                        else if(SMDOdonto == "D")
                        {
                            //Verifica se a restrição ocorre para quem esta em Orçamento
                            if (_context.OdontoPlanos.Join(_context.Odontos,OdontoPlano => OdontoPlano.OdontoCod, Odonto => Odonto.OdontoCod, (OdontoPlano, Odonto) => new {OdontoPlano, Odonto})
                                                    .Where(h => h.OdontoPlano.OdontoDenteCod == plano.OdontoDenteCod && 
                                                                x.RtcConjuSmk == h.OdontoPlano.SmkCod && 
                                                                h.OdontoPlano.PlanoDthrInicioExecucao >= DthrHjIni && 
                                                                h.OdontoPlano.PlanoDthrInicioExecucao <= DthrHjFim &&
                                                                h.Odonto.OdontoCod == plano.OdontoCod)
                                                    .Select(h => h.OdontoPlano).Count() > 0)
                            {
                                // In mode "D", a matching plan under any PsvCod blocks the
                                // procedure, provided it is for the same odonto and tooth and its
                                // start of execution falls today.
                                return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                            }
                            
                            //Verifica se a restrição ocorre para quem esta em Executado                            
                            if (_context.OdontoPlanos.Join(_context.Odontos,OdontoPlano => OdontoPlano.OdontoCod, Odonto => Odonto.OdontoCod, (OdontoPlano, Odonto) => new {OdontoPlano, Odonto})
                                                    .Where(h => h.OdontoPlano.OdontoDenteCod == plano.OdontoDenteCod && 
                                                                x.RtcConjuSmk == h.OdontoPlano.SmkCod && 
                                                                h.OdontoPlano.PlanoDthrExecucao >= DthrHjIni && 
                                                                h.OdontoPlano.PlanoDthrExecucao <= DthrHjFim &&
                                                                h.Odonto.OdontoCod == plano.OdontoCod)
                                                    .Select(h => h.OdontoPlano).Count() > 0)
                            {  
                                // This is the "D" counterpart that uses the execution timestamp
                                // instead, again without the PsvCod filter.
                                return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                            }
                        }
                    }
                }
            }
        }
        
        // The second half mirrors the first with the tables swapped. It runs only if no conflict
        // was found for the Smk1 entries.
        if(Smk2.Count > 0)
        {
            // Each Smk2 entry belongs to a joint group identified by RtcConjuId, the same key used
            // to look up the group's mode.
            foreach (var item in Smk2)
            {
                // Here the opposite side is RestricaoSmk1, so both halves read RtcConjuSmk from
                // whichever row type is loaded. The same field is compared with SmkCod in both
                // halves.
                List<RestricaoSmk1> RestConjuntaSmk = _context.RestricaoSmk1s.Where(RestricaoSmk1 => RestricaoSmk1.RtcConjuId == item.RtcConjuId).ToList();
                // As in the first half, a group with no opposite-side rows is skipped.
                if(RestConjuntaSmk.Count > 0)
                {
                    // The mode is looked up per group, so two entries of the same group trigger
                    // two RestConjunto calls.
                    string SMDOdonto = RestConjunto(item.RtcConjuId);

                    // Rows are tested in list order. Which row triggers the message affects
                    // nothing else, because every path returns the same text.
                    foreach(var x in RestConjuntaSmk)
                    {
                        // The "M" queries below keep the PsvCod filter and the same-day window,
                        // exactly as in the first half.
                        if(SMDOdonto == "M")
                        {
                            //Verifica se a restrição ocorre para quem esta em Orçamento
                            if (_context.OdontoPlanos.Join(_context.Odontos,OdontoPlano => OdontoPlano.OdontoCod, Odonto => Odonto.OdontoCod, (OdontoPlano, Odonto) => new {OdontoPlano, Odonto})
                                                    .Where(h => h.OdontoPlano.OdontoDenteCod == plano.OdontoDenteCod && 
                                                                x.RtcConjuSmk == h.OdontoPlano.SmkCod && 
                                                                h.OdontoPlano.PlanoDthrInicioExecucao >= DthrHjIni && 
                                                                h.OdontoPlano.PlanoDthrInicioExecucao <= DthrHjFim && 
                                                                h.OdontoPlano.PsvCod == psv &&
                                                                h.Odonto.OdontoCod == plano.OdontoCod)
                                                    .Select(h => h.OdontoPlano).Count() > 0)
                            {
                                // This is the same early return as in the first half, based on the
                                // start-of-execution timestamp.
                                return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                            }

                            //Verifica se a restrição ocorre para quem esta em Executado                            
                            if (_context.OdontoPlanos.Join(_context.Odontos,OdontoPlano => OdontoPlano.OdontoCod, Odonto => Odonto.OdontoCod, (OdontoPlano, Odonto) => new {OdontoPlano, Odonto})
                                                    .Where(h => h.OdontoPlano.OdontoDenteCod == plano.OdontoDenteCod && 
                                                                x.RtcConjuSmk == h.OdontoPlano.SmkCod && 
                                                                h.OdontoPlano.PlanoDthrExecucao >= DthrHjIni && 
                                                                h.OdontoPlano.PlanoDthrExecucao <= DthrHjFim && 
                                                                h.OdontoPlano.PsvCod == psv &&
                                                                h.Odonto.OdontoCod == plano.OdontoCod)
                                                    .Select(h => h.OdontoPlano).Count() > 0)
                            {  
                                // This is the same early return, based on the execution timestamp.
                                return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                            }
                        }
                        else if(SMDOdonto == "D")
                        {

                            //Verifica se a restrição ocorre para quem esta em Orçamento
                            if (_context.OdontoPlanos.Join(_context.Odontos,OdontoPlano => OdontoPlano.OdontoCod, Odonto => Odonto.OdontoCod, (OdontoPlano, Odonto) => new {OdontoPlano, Odonto})
                                                    .Where(h => h.OdontoPlano.OdontoDenteCod == plano.OdontoDenteCod && 
                                                                x.RtcConjuSmk == h.OdontoPlano.SmkCod && 
                                                                h.OdontoPlano.PlanoDthrInicioExecucao >= DthrHjIni && 
                                                                h.OdontoPlano.PlanoDthrInicioExecucao <= DthrHjFim &&
                                                                h.Odonto.OdontoCod == plano.OdontoCod)
                                                    .Select(h => h.OdontoPlano).Count() > 0)
                            {
                                // The "D" branch drops the PsvCod condition here as well, so the
                                // rules for the two halves stay the same.
                                return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                            }
                            
                            //Verifica se a restrição ocorre para quem esta em Executado                            
                            if (_context.OdontoPlanos.Join(_context.Odontos,OdontoPlano => OdontoPlano.OdontoCod, Odonto => Odonto.OdontoCod, (OdontoPlano, Odonto) => new {OdontoPlano, Odonto})
                                                    .Where(h => h.OdontoPlano.OdontoDenteCod == plano.OdontoDenteCod && 
                                                                x.RtcConjuSmk == h.OdontoPlano.SmkCod && 
                                                                h.OdontoPlano.PlanoDthrExecucao >= DthrHjIni && 
                                                                h.OdontoPlano.PlanoDthrExecucao <= DthrHjFim &&                                         
                                                                h.Odonto.OdontoCod == plano.OdontoCod)
                                                    .Select(h => h.OdontoPlano).Count() > 0)
                            {  
                                // This is the last possible conflict check. It uses the execution
                                // timestamp and has no PsvCod filter.
                                return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                            }
                        }
                    }
                }    
            }      
        }
        // The method reaches this line only when neither list produced a conflict. That includes
        // the case where both lists are empty, and the case where every group's mode is something
        // other than "M" or "D".
        return string.Empty;
    }

}
