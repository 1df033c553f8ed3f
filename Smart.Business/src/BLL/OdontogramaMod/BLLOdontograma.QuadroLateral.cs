/*
 * Builds the side panel of a dental chart: three lists of plan icons for one chart, each list
 * holding a different arch grouping. BuscarDadosQuadroLateral runs one SQL query per grouping, in
 * the order 1, 0, 2. Each query reads tooth-level or whole-arch plans depending on tipoConsulta,
 * and all passes share one Dapper parameter set. Each returned row with a panel icon becomes an
 * entry whose procedures are fetched through BuscaProcedimentosQuadroLateral, using the same pass
 * number.
 */
using Dapper;
using Smart.Business.DTO.OdontogramaMod;
using Smart.Database.ContextModels;
using Smart.Database.Context;
using System.Text;
using Smart.Business.VO;
using Smart.Business.VO.Evolucao;
using Smart.Business.Utils;
using System.Text.Json;
using Newtonsoft.Json.Linq;
using Microsoft.EntityFrameworkCore;
using Smart.Database.Repositories;
using Smart.Business.DTO.ConvenioMod;
using Smart.Business.ConvenioMod;
using Smart.Database.Repositories.Interfaces;

namespace Smart.Business.BLL.OdontogramaMod
{
    public partial class BLLOdontograma : BLL
    {
        /// <summary>
        /// The pass number i defines the grouping. Pass 1 gives icons planned only on arch 1. Pass
        /// 0 gives icons planned on both arches, reported from the arch 1 side. Pass 2 gives icons
        /// planned only on arch 2. All three lists start empty, so a chart with no matching plans
        /// returns three empty lists, not nulls.
        /// </summary>
        public DTOQuadroLateralOdontograma BuscarDadosQuadroLateral(int odontoCod, string tipoConsulta, bool? deciduo = false)
        {
            // The context created here is disposed when the method returns; the queries themselves
            // run through _databaseSmart.
            using (_smartDbOdontoContext.CreateDbContext())
            {
                var response = new DTOQuadroLateralOdontograma() { C1 = new List<DTOQuadroLateralIcone>(), C2 = new List<DTOQuadroLateralIcone>(), C3 = new List<DTOQuadroLateralIcone>()};

                DynamicParameters parameters = new DynamicParameters();
                parameters.Add("@odontoCod", odontoCod);
                // Only an explicit false maps to "N". Both true and null compare unequal to false,
                // so both map to "S", and a null deciduo selects teeth flagged "S".
                parameters.Add("@deciduo", deciduo == false ? "N" : "S");

                // Each pass writes only its own list, so this order sets the sequence of queries
                // and procedure lookups, not which list an icon ends up in.
                var tipoArray = new [] { 1, 0, 2 };
                foreach (int i in tipoArray)
                {
                    // The query is rebuilt from scratch on every pass; only the arch filter
                    // appended below changes between passes.
                    var querySql = new StringBuilder("");
                    querySql.Append(@"
                select distinct
                    ogp.ogp_id,
                    ogp.ogp_img,
                    ogp.ogp_local_img
                from odonto_plano");

                    if (tipoConsulta == "Dentes")
                    {
                        querySql.Append(@"
                    inner join odonto on odonto_plano.odonto_cod = odonto.odonto_cod
                    inner join odonto_dente on odonto_plano.odonto_dente_cod = odonto_dente.odonto_dente_cod
                    inner join dente on odonto_dente.dente_cod = dente.dente_su and dente.dente_deciduo = @deciduo
                    inner join ogp on odonto_plano.ogp_cod = ogp.ogp_id
                    where odonto.odonto_cod = @odontoCod");

                        // Both-arch case: a plan on arch 1 is kept only if the same chart also has
                        // a plan on arch 2 with the same ogp_cod, so the row is reported once, from
                        // its arch 1 side.
                        if (i == 0)
                        {
                            querySql.Append(@"
                        and dente.dente_arcada = 1
                        and exists (
                            select 1 from odonto_plano as f_odonto_plano
                                inner join odonto as f_odonto on f_odonto_plano.odonto_cod = f_odonto.odonto_cod
                                inner join odonto_dente as f_odonto_dente on f_odonto_plano.odonto_dente_cod = f_odonto_dente.odonto_dente_cod
                                inner join dente as f_dente on f_odonto_dente.dente_cod = f_dente.dente_su
                            where f_odonto.odonto_cod = @odontoCod
                                and f_dente.dente_arcada = 2
                                and odonto_plano.ogp_cod = f_odonto_plano.ogp_cod
                        )");
                        }
                        else
                        {
                            // The arch of this pass is kept only when no plan with the same ogp_id
                            // sits on the other arch of this chart. This turns arches 1 and 2 into
                            // "only this arch" groupings that never overlap the both-arches pass.
                            querySql.Append(@"
                        and dente.dente_arcada = @tipo
                        and not exists (
                            select 1
                            from odonto_plano as f_odonto_plano
                            inner join ogp as f_ogp on f_odonto_plano.ogp_cod = f_ogp.ogp_id
                            inner join odonto_dente as f_odonto_dente on f_odonto_plano.odonto_dente_cod = f_odonto_dente.odonto_dente_cod
                            inner join dente as f_dente on f_odonto_dente.dente_cod = f_dente.dente_su
                            where f_ogp.ogp_id = ogp.ogp_id and f_dente.dente_arcada = @tipoAlternativo and f_odonto_plano.odonto_cod = @odontoCod
                        )");

                            // @tipo is this pass's arch and @tipoAlternativo is the other arch: i
                            // = 1 gives 1 and 2, i = 2 gives 2 and 1. The parameter set is shared
                            // across passes, so the i = 2 pass re-adds both names, and
                            // DynamicParameters keeps the newer values by name.
                            parameters.Add("@tipo", i);
                            parameters.Add("@tipoAlternativo", i == 1 ? 2 : 1);
                        }
                    }
                    else if (tipoConsulta == "Arcada")
                    {
                        // Whole-arch plans are reached through odonto_arcada and dente_arcada
                        // rather than individual teeth, so the @deciduo filter plays no part on
                        // this path.
                        querySql.Append(@"
                    inner join odonto on odonto_plano.odonto_cod = odonto.odonto_cod
                    inner join odonto_arcada on odonto_plano.odonto_arcada_cod = odonto_arcada.odonto_arcada_cod
                    inner join dente_arcada on odonto_arcada.arcada_cod = dente_arcada.arcada_cod
                    inner join ogp on odonto_plano.ogp_cod = ogp.ogp_id
                    where odonto.odonto_cod = @odontoCod");

                        // For whole-arch plans the both-arches match is made on the same ogp_cod,
                        // as in the tooth query.
                        if (i == 0)
                        {
                            querySql.Append(@"
                        and dente_arcada.arcada_cod = 1
                        and exists (
                            select 1
                            from odonto_plano as odonto_plano_2
                            inner join odonto as odonto_2 on odonto_plano_2.odonto_cod = odonto_2.odonto_cod
                            inner join odonto_arcada as odonto_arcada_2 on odonto_plano_2.odonto_arcada_cod = odonto_arcada_2.odonto_arcada_cod
                            inner join dente_arcada as dente_arcada_2 on odonto_arcada_2.arcada_cod = dente_arcada_2.arcada_cod
                            inner join ogp on odonto_plano_2.ogp_cod = ogp.ogp_id
                            where odonto_2.odonto_cod = @odontoCod
                            and dente_arcada_2.arcada_cod = 2
                            and odonto_plano_2.ogp_cod = odonto_plano.ogp_cod
                        )");
                        }
                        else
                        {
                            // This is the same split as in the tooth query. A plan on arch @tipo
                            // survives only when the chart has no plan with the same ogp_id on
                            // arch @tipoAlternativo.
                            querySql.Append(@"
                        and dente_arcada.arcada_cod = @tipo
                        and not exists (
                            select 1
                            from odonto_plano as f_odonto_plano
                            inner join odonto as f_odonto on f_odonto_plano.odonto_cod = f_odonto.odonto_cod
                            inner join odonto_arcada as f_odonto_arcada on f_odonto_plano.odonto_arcada_cod = f_odonto_arcada.odonto_arcada_cod
                            inner join dente_arcada as f_dente_arcada on f_odonto_arcada.arcada_cod = f_dente_arcada.arcada_cod
                            inner join ogp as f_ogp on f_odonto_plano.ogp_cod = f_ogp.ogp_id
                            where f_odonto.odonto_cod = @odontoCod
                                and f_dente_arcada.arcada_cod = @tipoAlternativo
                                and f_ogp.ogp_id = ogp.ogp_id
                        )");

                            parameters.Add("@tipo", i);
                            parameters.Add("@tipoAlternativo", i == 1 ? 2 : 1);
                        }
                    }

                    var queryString = querySql.ToString();

                    // select distinct returns only ogp columns, so many teeth or plans sharing one
                    // ogp collapse into one row. Each icon therefore appears at most once per
                    // pass.
                    var consultaOdontograma = _databaseSmart.QueryDynamic<dynamic>(queryString, parameters); 

                    foreach (var ogp in consultaOdontograma)
                    {

                        // Rows with a blank image, or whose trimmed ogp_local_img isn't "Q", are
                        // skipped, so a plan without a panel icon produces no entry.
                        if (!string.IsNullOrWhiteSpace(ogp.ogp_img) && ogp.ogp_local_img.Trim() == "Q")
                        {

                            DTOQuadroLateralIcone todosQuad = new DTOQuadroLateralIcone();
                            todosQuad.Icone = ogp.ogp_img.Trim();
                            // The boolean is true only for "Dentes". The pass number i is
                            // forwarded unchanged, which ties each icon's procedures to the pass
                            // that found it.
                            todosQuad.procedimentos = tipoConsulta == "Dentes"
                                                          ? this.BuscaProcedimentosQuadroLateral(odontoCod, ogp.ogp_id, i, true)
                                                          : this.BuscaProcedimentosQuadroLateral(odontoCod, ogp.ogp_id, i, false);

                         
                            // The list is chosen by pass number, not by row data: pass 1 fills C1,
                            // pass 0 fills C2 and pass 2 fills C3. Every value in tipoArray
                            // matches one of these branches.
                            if (i == 1) 
                            {
                                response.C1.Add(todosQuad);
                            }
                            else if(i==0) 
                            {
                                response.C2.Add(todosQuad);
                            }
                            else if(i==2) 
                            {
                                response.C3.Add(todosQuad);
                            }
                        }
                    }
                
                }
         

                // The same response object collects all three passes, so it is returned only after
                // the loop has run every query.
                return response;
            }
        }
    }
}
