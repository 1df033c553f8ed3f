/*
 * Loads the roots, arches and hemiarches recorded for one odontogram by joining the odontogram's
 * rows to their catalogue table on a shared code and filtering by odontoCod. Each method opens its
 * own context from the factory and disposes it when it returns. Each result row is then filled in
 * one at a time with BuscaQtProcedimentos and BuscarPlano. The row's own key goes in the argument
 * slot that matches its kind, with zero in the other key slots, so a list of n rows makes 2n
 * further calls.
 */
using Smart.Database.Context;
using Smart.Business.BLL.OdontogramaMod;
using Microsoft.EntityFrameworkCore;
using Dapper;
using System.Data.Common;
using Smart.Business.DTO.OdontogramaMod;
using Microsoft.IdentityModel.Tokens;
using Smart.Database.Migrations;
using Smart.Database.Models;
using static System.Net.Mime.MediaTypeNames;
using Smart.Business.DTO.ProntuarioOdontologicoMod;
using Smart.Business.Others.APIs;
using System.Linq.Expressions;
using System.Text.Json;

namespace Smart.Business.BLL.OdontogramaMod
{
    public partial class BLLOdontograma : BLL
    {
        /// <summary>
        /// Returns one DTO per root of odontogram odontoCod. With raizSu null every root is
        /// returned; otherwise only rows whose tooth DenteSu equals raizSu, which by the join is
        /// the root's DenteRaizCod.
        /// </summary>
        public List<DTOOdontoRaizBusca> buscarRaizes(int odontoCod, int? raizSu)
        {
            using (SmartDbOdontoContext context = _smartDbOdontoContext.CreateDbContext())
            {
                var query = context.OdontoRaizs.Join(
                        context.Dentes,
                        odontoRaiz => odontoRaiz.DenteRaizCod,
                        dente => dente.DenteSu,
                        (odontoRaiz, dente) => new
                        {
                            odontoRaiz,
                            dente
                        })
                        .Where(h => h.odontoRaiz.OdontoCod == odontoCod && (raizSu == null || h.dente.DenteSu == raizSu));

                // This query stays deferred and nothing runs until the foreach below. The loop
                // must stay inside the using block, because enumerating after the context is
                // disposed fails.
                var query2 = query.Select(h => new
                {
                    h.dente.DenteSu,
                    h.dente.DenteFdi,
                    h.odontoRaiz.OdontoRaizCod,
                    h.odontoRaiz.SituacaoCod,
                    h.odontoRaiz.Obs
                });

                List<DTOOdontoRaizBusca> lista = new List<DTOOdontoRaizBusca>();
                foreach (var resp in query2)
                {
                    var dto = new DTOOdontoRaizBusca();
                    dto.OdontoRaizCod = resp.OdontoRaizCod;
                    // This is filled from the tooth's DenteSu, which equals the root's
                    // DenteRaizCod by the join condition.
                    dto.DenteRaizCod = resp.DenteSu;
                    dto.DenteFdi = resp.DenteFdi;
                    dto.SituacaoCod = resp.SituacaoCod;
                    dto.Obs = resp.Obs;
                    // The root key goes in the second slot here, while the arch and hemiarch
                    // methods put theirs in the third and fourth.
                    dto.qtProcedimentos = BuscaQtProcedimentos(0, dto.OdontoRaizCod, 0, 0);
                    // odontoCod is passed in the fourth slot and the root key in the fifth.
                    dto.procedimentos = this.BuscarPlano(0, 0, 0, odontoCod, dto.OdontoRaizCod, 0, 0, 0, null, null);
                    lista.Add(dto);
                }

                return lista;

            }
        }


        /// <summary>
        /// Returns one DTO per arch row of the odontogram, named from the DenteArcada catalogue
        /// through the ArcadaCod join.
        /// </summary>
        public List<DTOOdontoArcada> buscarArcadas(int odontoCod)
        {

            using (SmartDbOdontoContext context = _smartDbOdontoContext.CreateDbContext())
            {
                // ToList runs the query at once and AsNoTracking skips change tracking. The loop
                // below therefore works on plain DTOs, and the same list instance is returned with
                // its extra fields filled in place.
                var query = context.OdontoArcadas.Join(
                        context.DenteArcada,
                        odontoArcada => odontoArcada.ArcadaCod,
                        arcada => arcada.ArcadaCod,
                        (odontoArcada, arcada) => new
                        {
                            odontoArcada,
                            arcada
                        })
                        .Where(h => h.odontoArcada.OdontoCod == odontoCod).Select(x => new DTOOdontoArcada
                        {
                            OdontoArcadaCod = x.odontoArcada.OdontoArcadaCod,
                            arcadaCod = x.arcada.ArcadaCod,
                            arcadaNome = x.arcada.ArcadaNome,
                            odontoArcadaSituacao = x.odontoArcada.ArcadaSituacao,
                        }).AsNoTracking().ToList();

                foreach (var q in query)
                {
                    q.qtProcedimentos = this.BuscaQtProcedimentos(0, 0, q.OdontoArcadaCod, 0);
                    // odontoCod is passed along with the arch key, which sits in the sixth slot.
                    q.procedimentos = this.BuscarPlano(0, 0, 0, odontoCod, 0, q.OdontoArcadaCod, 0, 0, null, null);
                }


                return query;

            }


        }

        /// <summary>
        /// Same shape as buscarArcadas but joined on HemiarcoCod. An odontogram with no hemiarch
        /// rows gives an empty list and no further calls.
        /// </summary>
        public List<DTOOdontoHemiarco> buscarHemiarcos(int odontoCod)
        {
            using (SmartDbOdontoContext context = _smartDbOdontoContext.CreateDbContext())
            {
                var query = context.OdontoHemiarcos.Join(
                        context.DenteHemiarcos,
                        odontoHemiarco => odontoHemiarco.HemiarcoCod,
                        hemiarco => hemiarco.HemiarcoCod,
                        (odontoHemiarco, hemiarco) => new
                        {
                            odontoHemiarco,
                            hemiarco
                        })
                        .Where(h => h.odontoHemiarco.OdontoCod == odontoCod).Select(x => new DTOOdontoHemiarco
                        {
                            OdontoHemiarcoCod = x.odontoHemiarco.OdontoHemiarcoCod,
                            hemiarcoCod = x.hemiarco.HemiarcoCod,
                            hemiarcoNome = x.hemiarco.HemiarcoNome,
                            odontoHemiarcoSituacao = x.odontoHemiarco.HemiarcoSituacao,
                        }).AsNoTracking().ToList();

                // The hemiarch key goes in the fourth slot of the count call and the seventh slot
                // of BuscarPlano.
                foreach (var q in query)
                {
                    q.qtProcedimentos = this.BuscaQtProcedimentos(0, 0, 0, q.OdontoHemiarcoCod);
                    q.procedimentos = this.BuscarPlano(0, 0, 0, odontoCod, 0, 0, q.OdontoHemiarcoCod, 0, null, null);
                }


                return query;

            }
        }


    }


}
