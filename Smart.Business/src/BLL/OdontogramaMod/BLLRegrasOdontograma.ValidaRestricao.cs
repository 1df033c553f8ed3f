/*
 * Decides whether a planned procedure breaks a registered restriction, and supplies the
 * restriction queries for the Sextante and Local cases. ValidaRestricao picks one location kind
 * from the plano by trying the Dente, Arcada, Hemiarco, Sextante and Local codes in that order.
 * For that kind it runs three stages in sequence: direct restrictions, set (conjunto)
 * restrictions, and restrictions that link two procedures. The first stage that yields a non-empty
 * message ends the whole check and marks the result as restricted. Each query method opens its own
 * context from the factory, and the using declaration disposes it when the method returns.
 */
using Dapper;
using Microsoft.EntityFrameworkCore;
using Smart.Business.DTO.OdontogramaMod;
using Smart.Database.Context;
using Smart.Database.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Smart.Business.BLL.OdontogramaMod
{
    public partial class BLLRegrasOdontograma : BLL
    {
        #region OUTROS PROCEDIMENTOS

        /// <summary>
        /// Valida Restrições de outros procedimentos 
        /// </summary>
        /// <param name="plano">Plano com o codigo do procedimento</param>
        /// <returns>List<RestricaoSmk1>,List<RestricaoSmk2></returns>
        public (List<RestricaoSmk1>, List<RestricaoSmk2>) SCDoisProcedimentos(DTOOdontoPlano plano)
        {
            using SmartDbOdontoContext New_SmartDbOdontoContext = _smartDbOdontoContext.CreateDbContext();
            // Each RestricaoSmk1 is paired with every RtcConjuPrt that shares its RtcConjuId, so
            // one restriction appears once per matching part. Only pairs for the plano's SmkCod
            // survive, and only where RtcConjuSextante is not 7 and RtcConjuAtivo is exactly "S".
            // ToList runs the query now, while the context is still open.
            var lista1 = New_SmartDbOdontoContext.RestricaoSmk1s
                .Join(New_SmartDbOdontoContext.RtcConjuPrts,
                    RestricaoSmk1 => RestricaoSmk1.RtcConjuId,
                    RtcConjuPrt => RtcConjuPrt.RtcConjuId,
                    (RestricaoSmk1, RtcConjuPrt) => new { RestricaoSmk1, RtcConjuPrt })
                .Where(h => h.RestricaoSmk1.RtcConjuSmk == plano.SmkCod && h.RtcConjuPrt.RtcConjuSextante != 7 && h.RtcConjuPrt.RtcConjuAtivo == "S")
                .Select(h => h.RestricaoSmk1)
                .ToList();
            // Same join and filters as lista1, applied to RestricaoSmk2s; the two lists are
            // queried independently, so either one can be empty.
            var lista2 = New_SmartDbOdontoContext.RestricaoSmk2s
                .Join(New_SmartDbOdontoContext.RtcConjuPrts,
                    RestricaoSmk2 => RestricaoSmk2.RtcConjuId,
                    RtcConjuPrt => RtcConjuPrt.RtcConjuId,
                    (RestricaoSmk2, RtcConjuPrt) => new { RestricaoSmk2, RtcConjuPrt })
                .Where(h => h.RestricaoSmk2.RtcConjuSmk == plano.SmkCod && h.RtcConjuPrt.RtcConjuSextante != 7 && h.RtcConjuPrt.RtcConjuAtivo == "S")
                .Select(h => h.RestricaoSmk2)
                .ToList();
            // Returned as Item1 and Item2; ValidaRestricao only passes them on when at least one
            // list has rows.
            return (lista1, lista2);
        }
        #endregion
        #region LOCAL

        /// <summary>
        /// Valida Restrições de outros procedimentos 
        /// </summary>
        /// <param name="plano">Plano com o codigo do procedimento</param>
        /// <returns>List<RestricaoSmk1>,List<RestricaoSmk2></returns>
        public (List<RestricaoSmk1>, List<RestricaoSmk2>) LCDoisProcedimentos(DTOOdontoPlano plano)
        {
            using SmartDbOdontoContext New_SmartDbOdontoContext = _smartDbOdontoContext.CreateDbContext();
            // Differs from SCDoisProcedimentos only in the part filter: instead of excluding
            // RtcConjuSextante 7, it keeps parts whose RtcConjuLocal is greater than 0, so a zero
            // or negative RtcConjuLocal drops the pair.
            var lista1 = New_SmartDbOdontoContext.RestricaoSmk1s
                .Join(New_SmartDbOdontoContext.RtcConjuPrts,
                    RestricaoSmk1 => RestricaoSmk1.RtcConjuId,
                    RtcConjuPrt => RtcConjuPrt.RtcConjuId,
                    (RestricaoSmk1, RtcConjuPrt) => new { RestricaoSmk1, RtcConjuPrt })
                .Where(h => h.RestricaoSmk1.RtcConjuSmk == plano.SmkCod && h.RtcConjuPrt.RtcConjuLocal > 0 && h.RtcConjuPrt.RtcConjuAtivo == "S")
                .Select(h => h.RestricaoSmk1)
                .ToList();
            // Same join and filters as lista1 in this method, applied to RestricaoSmk2s.
            var lista2 = New_SmartDbOdontoContext.RestricaoSmk2s
                .Join(New_SmartDbOdontoContext.RtcConjuPrts,
                    RestricaoSmk2 => RestricaoSmk2.RtcConjuId,
                    RtcConjuPrt => RtcConjuPrt.RtcConjuId,
                    (RestricaoSmk2, RtcConjuPrt) => new { RestricaoSmk2, RtcConjuPrt })
                .Where(h => h.RestricaoSmk2.RtcConjuSmk == plano.SmkCod && h.RtcConjuPrt.RtcConjuLocal > 0 && h.RtcConjuPrt.RtcConjuAtivo == "S")
                .Select(h => h.RestricaoSmk2)
                .ToList();
            // Both lists are fully loaded before the context is disposed at the end of the method.
            return (lista1, lista2);
        }
        #endregion
        /// <summary>
        /// Profissional da restrição
        /// </summary>
        /// <param name="RtcCod"></param>
        /// <returns></returns>

        public string RestConjunto(int RtcCod)
        {
            using SmartDbOdontoContext New_SmartDbOdontoContext = _smartDbOdontoContext.CreateDbContext();
            // Uses the first RtcConjuPrt with this id in whatever order the database returns rows.
            // If there is no such row, or its RtcConjuProfissional is null, the result is an empty
            // string rather than null.
            return New_SmartDbOdontoContext.RtcConjuPrts.Where(o => o.RtcConjuId == RtcCod).FirstOrDefault()?.RtcConjuProfissional ?? string.Empty;
        }

        /// <summary>
        /// Valida Restrições e tipos de procedimentos 
        /// </summary>
        /// <returns>DTO Restrição.</returns>
        public DTORestricao ValidaRestricao(DTOOdontoPlano plano)
        {
            // Restriction stays at its default until some check yields a message. Each check
            // overwrites RestrictionMessage, so if nothing fires it ends holding the last null or
            // empty result. Only Restriction together with a non-empty message signals a hit.
            DTORestricao dtoRestricao = new();

            // Only one branch runs: the first positive code in the order Dente, Arcada, Hemiarco,
            // Sextante, Local decides it. For example, a plano with OdontoDenteCod 12 and
            // OdontoArcadaCod 3 is checked only as Dente. If every code is zero or negative, no
            // check runs and the empty result is returned.
            if (plano.OdontoDenteCod > 0)
            {
                // First stage: direct restrictions found for this plano.
                List<RtcLan> DenteRestrictions = BuscaDenteRestricao(plano);
                if (DenteRestrictions.Count > 0)
                {
                    // The whole list goes in with each element, so DenteRestricao can weigh the
                    // current restriction against the others. The loop stops at the first
                    // non-empty message.
                    foreach (RtcLan Restriction in DenteRestrictions)
                    {
                        // A null or empty return means this restriction did not apply, and the
                        // loop moves on.
                        dtoRestricao.RestrictionMessage = DenteRestricao(plano, DenteRestrictions, Restriction);
                        if (!string.IsNullOrEmpty(dtoRestricao.RestrictionMessage))
                        {
                            // Restriction is set only together with a non-empty message, and the
                            // early return skips all later stages.
                            dtoRestricao.Restriction = true;
                            return dtoRestricao;
                        }
                    }
                }
                // Second stage, reached only when no direct restriction produced a message.
                var Conjunto = DenteConjunto(plano);
                // Whether the loop runs is decided by Nomes having items, yet the loop walks Prt.
                // If Nomes is empty, no entry of Prt is checked.
                if (Conjunto.Nomes.Count() > 0)
                {
                    foreach (var conjunto in Conjunto.Prt)
                    {
                        // ValidaRestConjuD dispatches on each entry's profissional code. Codes
                        // other than "M" and "D" yield an empty string, which counts as no
                        // restriction.
                        dtoRestricao.RestrictionMessage = ValidaRestConjuD(conjunto, plano);
                        if (!string.IsNullOrEmpty(dtoRestricao.RestrictionMessage))
                        {
                            dtoRestricao.Restriction = true;
                            return dtoRestricao;
                        }
                    }
                }
                // Third stage, reached only when the first two stages produced no message.
                var Doisp = DCDoisProcedimentos(plano);
                // DenteRCDoisP is skipped when both lists are empty, because there is nothing to
                // evaluate.
                if (Doisp.Item1.Count > 0 || Doisp.Item2.Count > 0)
                {
                    dtoRestricao.RestrictionMessage = DenteRCDoisP(plano, Doisp.Item1, Doisp.Item2);
                    if (!string.IsNullOrEmpty(dtoRestricao.RestrictionMessage))
                    {
                        dtoRestricao.Restriction = true;
                        return dtoRestricao;
                    }
                }
            }
            else if (plano.OdontoArcadaCod > 0)
            {
                // Same three-stage sequence as the Dente branch, using the Arcada lookups,
                // ValidaRestConjuA and ArcadaRCDoisP.
                List<RtcLan> ArcadaRestrictions = BuscaArcadaRestricao(plano);
                if (ArcadaRestrictions.Count > 0)
                {
                    foreach (RtcLan Restriction in ArcadaRestrictions)
                    {
                        dtoRestricao.RestrictionMessage = ArcadaRestricao(plano, ArcadaRestrictions, Restriction);
                        if (!string.IsNullOrEmpty(dtoRestricao.RestrictionMessage))
                        {
                            dtoRestricao.Restriction = true;
                            return dtoRestricao;
                        }
                    }
                }
                var Conjunto = ArcadaConjunto(plano);
                if (Conjunto.Nomes.Count() > 0)
                {
                    foreach (var conjunto in Conjunto.Prt)
                    {
                        dtoRestricao.RestrictionMessage = ValidaRestConjuA(conjunto, plano);
                        if (!string.IsNullOrEmpty(dtoRestricao.RestrictionMessage))
                        {
                            dtoRestricao.Restriction = true;
                            return dtoRestricao;
                        }
                    }
                }
                // ACDoisProcedimentos supplies the two restriction lists for the Arcada case.
                var Doisp = ACDoisProcedimentos(plano);
                if (Doisp.Item1.Count > 0 || Doisp.Item2.Count > 0)
                {
                    dtoRestricao.RestrictionMessage = ArcadaRCDoisP(plano, Doisp.Item1, Doisp.Item2);
                    if (!string.IsNullOrEmpty(dtoRestricao.RestrictionMessage))
                    {
                        dtoRestricao.Restriction = true;
                        return dtoRestricao;
                    }
                }
            }
            else if (plano.OdontoHemiarcoCod > 0)
            {
                // Same three-stage sequence, using the Hemiarco lookups, ValidaRestConjuH and
                // HemiarcoRCDoisP.
                List<RtcLan> HemiarcoRestrictions = BuscaHemiarcoRestricao(plano);
                if (HemiarcoRestrictions.Count > 0)
                {
                    foreach (RtcLan Restriction in HemiarcoRestrictions)
                    {
                        dtoRestricao.RestrictionMessage = HemiarcoRestricao(plano, HemiarcoRestrictions, Restriction);
                        if (!string.IsNullOrEmpty(dtoRestricao.RestrictionMessage))
                        {
                            dtoRestricao.Restriction = true;
                            return dtoRestricao;
                        }
                    }
                }
                var Conjunto = HemiarcoConjunto(plano);
                if (Conjunto.Nomes.Count() > 0)
                {
                    foreach (var conjunto in Conjunto.Prt)
                    {
                        dtoRestricao.RestrictionMessage = ValidaRestConjuH(conjunto, plano);
                        if (!string.IsNullOrEmpty(dtoRestricao.RestrictionMessage))
                        {
                            dtoRestricao.Restriction = true;
                            return dtoRestricao;
                        }
                    }
                }
                // HCDoisProcedimentos supplies the two restriction lists for the Hemiarco case.
                var Doisp = HCDoisProcedimentos(plano);
                if (Doisp.Item1.Count > 0 || Doisp.Item2.Count > 0)
                {
                    dtoRestricao.RestrictionMessage = HemiarcoRCDoisP(plano, Doisp.Item1, Doisp.Item2);
                    if (!string.IsNullOrEmpty(dtoRestricao.RestrictionMessage))
                    {
                        dtoRestricao.Restriction = true;
                        return dtoRestricao;
                    }
                }
            }
            else if (plano.OdontoSextanteCod > 0)
            {
                // Same three-stage sequence, using the Sextante lookups and ValidaRestConjuS.
                List<RtcLan> SextanteRestrictions = BuscaSextanteRestricao(plano);
                if (SextanteRestrictions.Count > 0)
                {
                    foreach (RtcLan Restrictions in SextanteRestrictions)
                    {
                        dtoRestricao.RestrictionMessage = SextanteRestricao(plano, SextanteRestrictions, Restrictions);
                        if (!string.IsNullOrEmpty(dtoRestricao.RestrictionMessage))
                        {
                            dtoRestricao.Restriction = true;
                            return dtoRestricao;
                        }
                    }
                }
                var Conjunto = SextanteConjunto(plano);
                if (Conjunto.Nomes.Count() > 0)
                {
                    foreach (var conjunto in Conjunto.Prt)
                    {
                        dtoRestricao.RestrictionMessage = ValidaRestConjuS(conjunto, plano);
                        if (!string.IsNullOrEmpty(dtoRestricao.RestrictionMessage))
                        {
                            dtoRestricao.Restriction = true;
                            return dtoRestricao;
                        }
                    }
                }
                // Uses SCDoisProcedimentos above, so only active set parts whose RtcConjuSextante
                // is not 7 contribute rows.
                var Doisp = SCDoisProcedimentos(plano);
                if (Doisp.Item1.Count > 0 || Doisp.Item2.Count > 0)
                {
                    dtoRestricao.RestrictionMessage = SextanteRCDoisP(plano, Doisp.Item1, Doisp.Item2);
                    if (!string.IsNullOrEmpty(dtoRestricao.RestrictionMessage))
                    {
                        dtoRestricao.Restriction = true;
                        return dtoRestricao;
                    }
                }

            }
            else if (plano.OdontoLocalCod > 0)
            {
                // Last branch, used only when every earlier code is zero or negative and
                // OdontoLocalCod is positive.
                List<RtcLan> LocalRestrictions = BuscaLocalRestricao(plano);
                if (LocalRestrictions.Count > 0)
                {
                    foreach (RtcLan Restrictions in LocalRestrictions)
                    {
                        dtoRestricao.RestrictionMessage = LocalRestricao(plano, LocalRestrictions, Restrictions);
                        if (!string.IsNullOrEmpty(dtoRestricao.RestrictionMessage))
                        {
                            dtoRestricao.Restriction = true;
                            return dtoRestricao;
                        }
                    }
                }
                var Conjunto = LocalConjunto(plano);
                if (Conjunto.Nomes.Count() > 0)
                {
                    foreach (var conjunto in Conjunto.Prt)
                    {
                        dtoRestricao.RestrictionMessage = ValidaRestConjuLocal(conjunto, plano);
                        if (!string.IsNullOrEmpty(dtoRestricao.RestrictionMessage))
                        {
                            dtoRestricao.Restriction = true;
                            return dtoRestricao;
                        }
                    }
                }
                // Uses LCDoisProcedimentos above, so only active set parts with RtcConjuLocal
                // above 0 contribute rows.
                var Doisp = LCDoisProcedimentos(plano);
                if (Doisp.Item1.Count > 0 || Doisp.Item2.Count > 0)
                {
                    dtoRestricao.RestrictionMessage = LocalRCDoisP(plano, Doisp.Item1, Doisp.Item2);
                    if (!string.IsNullOrEmpty(dtoRestricao.RestrictionMessage))
                    {
                        dtoRestricao.Restriction = true;
                        return dtoRestricao;
                    }
                }
            }



            // Reached when no branch ran, or when every check in the chosen branch returned null
            // or empty.
            return dtoRestricao;
        }

        /// <summary>
        /// Valida tipo de profissional e tipo de procedimento para conjuntos
        /// </summary>
        /// <param name="Conju"></param>
        /// <param name="plano"></param>
        /// <returns></returns>
        public string ValidaRestConjuD(RtcConju Conju, DTOOdontoPlano plano) => Conju.RtcConjuProfissional switch
        {
            "M" => ResConjuDM(Conju, plano),
            "D" => ResConjuDD(Conju, plano),
            _ => string.Empty,
        };

    }
}
