/*
 * Loads a patient's clinical record header and builds the patient's timeline of entries for
 * display. LoadRegistroClinicoByPaciente maps one Rcl row into a DTORegistroClinico, or returns an
 * empty DTO when nothing is found. LoadListaRegistrosClinico fills one DTORegistrosPaciente list
 * in stages: filtered clinical records, then exam items from three tables joined to Pex, then exam
 * orders from CtxPexRcl, then event items from five tables joined to Apm. Exam items are regrouped
 * as a block before the orders are appended, and event items are regrouped last. A final pass
 * relabels one Conclusao entry as the next consultation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Smart.Business.BLL.Cadastros;
using Smart.Business.BLL.PedidoExame;
using Smart.Business.DTO.PedidoExame;
using Smart.Business.DTO.RCL;
using Smart.Business.DTO.RegistroClinico;
using Smart.Business.DTO.Sessao;
using Smart.Business.Enumeradores;
using Smart.Database.Context;
using Smart.Database.CTX;
using Smart.Database.Models;


namespace Smart.Business.BLL.RegistroClinico
{
    public partial class BLLRegistroClinico : BLL
    {
        #region Métodos públicos
        /// <summary>
        /// Returns a DTO built from the patient's Rcl row, or a new empty DTORegistroClinico when
        /// there is none, so this code path hands callers a non-null object.
        /// </summary>
        public async Task<DTORegistroClinico?> LoadRegistroClinicoByPaciente(int? cdPaciente, DTOUsuarioSessao usu)
        {
            // The lookup runs synchronously inside Task.Run, and the awaited task yields the
            // mapped DTO.
            var task = Task.Run(() =>
            {
                Rcl rRcl = null;
                // A null or non-positive cdPaciente fails this lifted comparison, so no query runs
                // and the empty DTO is returned. For example, cdPaciente = 0 and cdPaciente = null
                // both skip the lookup.
                if (cdPaciente > 0)
                {
                    rRcl = CTX.CtxRegistroClinico.GetRegistroClinicoByPaciente(cdPaciente);
                }
                if (rRcl != null)
                {
                    return new DTORegistroClinico
                    {
                        CdPaciente = rRcl.CdPaciente,
                        CdRcl = rRcl.Cd,
                        CdSituacao = rRcl.CdSituacao,
                        SgRcl = rRcl.Sigla,
                        CdUsuarioInclusao = rRcl.CdUsuarioInclusao,
                        CdOrigemAgendamento = rRcl.CdOrigemAgendamento,
                        CdTipoEndereco = rRcl.CdTipoEndereco
                    };
                }
                // Also returned when the lookup finds no row, leaving every field at its default.
                return new DTORegistroClinico();
            });
            return await task;
        }
        /// <summary>
        /// Builds the patient's combined list in stages that append to one list. cdRcl is only
        /// copied onto the exam items built from Pex rows. The list is never re-sorted as a whole,
        /// so block order is the display order.
        /// </summary>
        public async Task<List<DTORegistrosPaciente>> LoadListaRegistrosClinico(int cdRcl, int cdPaciente, DTOUsuarioSessao usu, DTORclFiltro dtoRclFiltro)
        {

            var response = new List<DTORegistrosPaciente>();
            // One context instance serves the Pex and Apm queries below, while the records and
            // exam orders are read through CTX instead.
            var context = SmartServiceProviderBLLFactory.Services.GetService<SmartDbRclContext>();
            // These four queries are deferred and no-tracking. Nothing runs until they are
            // composed into the joins and materialized by ToListAsync.
            var epiQuery = context.Set<Epi>().AsNoTracking();
            var procedimentoClinicoQuery = context.Set<Psc>().AsNoTracking();
            var problemaClinicoQuery = context.Set<Pcl>().AsNoTracking();
            var vitalQuery = context.Set<Pvt>().AsNoTracking();



            // A row passes when all four date checks hold, or when it has no start date, or when
            // the type filter is 0 or equals its type. Only rows of the given patient are considered.
            // A null or empty bound skips that check. Otherwise the text is parsed with Convert.ToDateTime and
            // compared by calendar date only.
            var task = await Task.Run(() => CTX.CtxRegistroClinico.Search3(s => s.CdPaciente == cdPaciente && (

            (string.IsNullOrEmpty(dtoRclFiltro.DtDe) ||
            !string.IsNullOrEmpty(dtoRclFiltro.DtDe) && dtoRclFiltro.DeRef && s.DataRegistroDe >= Convert.ToDateTime(dtoRclFiltro.DtDe).Date ||
            string.IsNullOrEmpty(dtoRclFiltro.DtDe) && dtoRclFiltro.DeRef || !dtoRclFiltro.DeRef && s.DataRegistroDe >= Convert.ToDateTime(dtoRclFiltro.DtDe).Date) &&

            (string.IsNullOrEmpty(dtoRclFiltro.DtAte) ||
            !string.IsNullOrEmpty(dtoRclFiltro.DtAte) && dtoRclFiltro.AteRef && s.DataRegistroDe <= Convert.ToDateTime(dtoRclFiltro.DtAte).Date ||
            string.IsNullOrEmpty(dtoRclFiltro.DtAte) && dtoRclFiltro.AteRef || !dtoRclFiltro.AteRef && s.DataRegistroDe <= Convert.ToDateTime(dtoRclFiltro.DtAte).Date) &&

            (string.IsNullOrEmpty(dtoRclFiltro.DtDe) ||
            !string.IsNullOrEmpty(dtoRclFiltro.DtDe) && dtoRclFiltro.DeRef && s.DataRegistroAte >= Convert.ToDateTime(dtoRclFiltro.DtDe).Date ||
            string.IsNullOrEmpty(dtoRclFiltro.DtDe) && dtoRclFiltro.DeRef || !dtoRclFiltro.DeRef && s.DataRegistroAte >= Convert.ToDateTime(dtoRclFiltro.DtDe).Date) &&

            (string.IsNullOrEmpty(dtoRclFiltro.DtAte) ||
            !string.IsNullOrEmpty(dtoRclFiltro.DtAte) && dtoRclFiltro.AteRef && s.DataRegistroAte <= Convert.ToDateTime(dtoRclFiltro.DtAte).Date ||
            string.IsNullOrEmpty(dtoRclFiltro.DtAte) && dtoRclFiltro.AteRef || !dtoRclFiltro.AteRef && s.DataRegistroAte <= Convert.ToDateTime(dtoRclFiltro.DtAte).Date) &&

            s.DataRegistroDe == null ||

            dtoRclFiltro.CdTipoRegistro == 0 ||
            dtoRclFiltro.CdTipoRegistro > 0 && s.CdTipoRegistro == dtoRclFiltro.CdTipoRegistro), o => o.OrderByDescending(x => x.DataRegistroDe), null,

            x => new
            {
                x.DataRegistroDe,
                x.DataRegistroAte,
                x.Descricao,
                x.Sigla,
                x.CdUsuarioInclusao,
                x.CdTipoRegistro,
                x.TpRegistro,
                x.Cd,
                x.CdSituacao,
                x.SgSituacao
            }));

            // Each record's DsTipoRegistro is one of four keys chosen by type and situation. An
            // EventoComHospitalizacao row that is Cancelado gets
            // importRegistroExclusaoReferenciado, and any other cancelled row gets
            // importRegistroExclusao. Rows that are not cancelled get the same keys without
            // Exclusao.
            foreach (var item in task)
            {

                // DsTitulo joins the dates. Both present gives "dd/MM/yyyy a dd/MM/yyyy", only the
                // end date gives "a dd/MM/yyyy" after Trim, and none gives "". The color is
                // warning, info or success by type, and empty for any other type. When the row has
                // no Sigla, the professional's sigla is looked up by the creating user.
                response.Add(new DTORegistrosPaciente
                {
                    DsTipoRegistro = (ETipoRegistroRcl)item.CdTipoRegistro == ETipoRegistroRcl.EventoComHospitalizacao ?
                                            item.CdSituacao == (int)ESituacao.Cancelado ? "importRegistroExclusaoReferenciado" : "importRegistroReferenciado" :
                                            item.CdSituacao == (int)ESituacao.Cancelado ? "importRegistroExclusao" : "importRegistro",
                    DsTitulo = ((item.DataRegistroDe.HasValue ? item.DataRegistroDe.Value.ToString("dd/MM/yyyy") : "") +
                              (item.DataRegistroAte.HasValue ? " a " + item.DataRegistroAte.Value.ToString("dd/MM/yyyy") : "")).Trim(),
                    DsTipoRegistroColor = (ETipoRegistroRcl)item.CdTipoRegistro == ETipoRegistroRcl.EventoComHospitalizacao ? "warning" :
                                          (ETipoRegistroRcl)item.CdTipoRegistro == ETipoRegistroRcl.Evento ? "info" :
                                          (int)ETipoRegistroRcl.Hospitalizacao == item.CdTipoRegistro || (int)ETipoRegistroRcl.Ambulatorial == item.CdTipoRegistro ? "success" : "",

                    CdRcl = item.Cd,
                    DsTipo = item.TpRegistro,
                    DataRegistroDe = item.DataRegistroDe,
                    DsMf = item.Descricao,
                    DsProfissional = item.Sigla ?? CTX.CtxCadastro.GetSiglaProf(item.CdUsuarioInclusao),
                    DsSituacao = item.SgSituacao,
                    CdSituacao = item.CdSituacao
                });
            }


            // Items de PEX
            var rclPexQuery = context.Set<Pex>().AsNoTracking().Where(s => s.CdPaciente == cdPaciente);
            // Three joins against the patient's Pex rows, matched on CdPex, are concatenated. Epi
            // rows are also joined to Pcl for the problem text, Psc rows supply the SUS code and
            // procedure name, and Pvt rows have no problem text. Each branch projects the same
            // anonymous shape, with explicit null fillers, because Concat needs identical element
            // types. The result is read newest DataRegistro first.
            List<dynamic?> epiList = await epiQuery.Join(rclPexQuery, epi => epi.Cd, rclPex => rclPex.CdPex,
                (epi, rclPex) => new { epi, rclPex }).Join(problemaClinicoQuery, t => t.epi.CdPcl, pcl => pcl.Cd, (t, pcl) => new
                {
                    t.epi.TpDiagnosticoEpi,
                    t.epi.Dsite,
                    t.rclPex.DataRegistro,
                    pcl.DsProblema,
                    t.rclPex.Sigla
                }).Concat(procedimentoClinicoQuery.Join(rclPexQuery, psc => psc.Cd, rclPex => rclPex.CdPex, (psc, rclPex) =>
                 new
                 {
                     TpDiagnosticoEpi = (string)null,
                     Dsite = psc.IdSciSus,
                     rclPex.DataRegistro,
                     DsProblema = psc.DsProcedimentoClinico,
                     rclPex.Sigla
                 }))
              .Concat(vitalQuery.Join(rclPexQuery, pvt => pvt.Cd, rclPex => rclPex.CdPex, (pvt, rclPex) => new
              {
                  TpDiagnosticoEpi = (string)null,
                  Dsite = pvt.Dspesquisa,
                  rclPex.DataRegistro,
                  DsProblema = default(string),
                  rclPex.Sigla
              })).OrderByDescending(o => o.DataRegistro).ToListAsync<dynamic>();

            // Every row becomes an exam entry tagged importRegistroExame with color secondary and
            // the caller's cdRcl, since the projection carries no record key of its own.
            foreach (dynamic data in epiList)
            {
                response.Add(new DTORegistrosPaciente
                {
                    CdRcl = cdRcl,
                    DsTipoRegistro = "importRegistroExame",
                    DsTipoRegistroColor = "secondary",
                    DsTipo = data.TpDiagnosticoEpi,
                    DsTitulo = data.Dsite,
                    DataRegistroDe = data.DataRegistro,
                    DsMf = data.DsProblema,
                    DsProfissional = data.Sigla
                });
            }
            // The exam entries are pulled out by their tag so they can be placed again as one
            // block.
            List<DTORegistrosPaciente> pexItems = response.Where(s => s.DsTipoRegistro == "importRegistroExame").ToList<DTORegistrosPaciente>();
            // Except and Union keep every other entry in its order and put the exam entries after
            // them, newest first. Both are set operations, so entries equal under the DTO's
            // equality appear once.
            response = response.Except(pexItems).Union(pexItems.OrderByDescending(o => o.DataRegistroDe)).ToList<DTORegistrosPaciente>();





            // The patient's exam orders come in ascending Cd order with an empty tag and color.
            // DsTitulo shows the order number only when CdSituacao is greater than
            // PedidoExameAndamento, and is empty otherwise. DsMf prefers DsEpi over DsMf, and the
            // professional falls back to a sigla lookup by the requesting user.
            var rPex = await CTX.CtxPexRcl.Search3(s => s.CdPaciente == cdPaciente, o => o.OrderBy(s => s.Cd), null,
                s => new DTORegistrosPaciente
                {
                    CdRcl = s.CdRcl,
                    DsTipoRegistro = "",
                    DsTipoRegistroColor = "",
                    DsTipo = s.DsTipoPedidoExame,
                    DsTitulo = s.CdSituacao > (int)ESituacao.PedidoExameAndamento ? s.NrPedidoExame.ToString() : "",
                    DataRegistroDe = s.DataPedidoExame,
                    DsMf = s.DsEpi ?? s.DsMf,
                    DsProfissional = s.SgProfSolicitou ?? CTX.CtxCadastro.GetSiglaProf(s.CdUsuarioSolicitou),
                    DsSituacao = s.DsSituacao,
                    CdSituacao = s.CdSituacao
                });

            // The orders are appended as returned, so they keep ascending Cd order within their
            // block, after the exam entries.
            foreach (DTORegistrosPaciente paciente in rPex)
            {
                response.Add(paciente);
            }


            // Items de APM
            var rclApmQuery = context.Set<Apm>().AsNoTracking().Where(s => s.CdPaciente == cdPaciente);

            // Five sources joined to the patient's Apm rows are concatenated into one shape. Ane
            // matches on CdAne and Otn on CdOtn, both only with CdResultadoEvento above 0. Odt,
            // Otr and Ort follow with no such filter. Otr and Ort map their own place columns onto
            // DsLocalProcedimento so all branches line up for Concat.
            List<dynamic> apmList = await context.Set<Ane>().AsNoTracking().Where(s => s.CdPaciente == cdPaciente && s.CdResultadoEvento > 0).Join(rclApmQuery, ane => ane.Cd, rclApm => rclApm.CdAne, (ane, rclApm) => new
            {
                ane.CdResultadoEvento,
                rclApm.DataRegistro,
                ane.DsAnestesia,
                ane.DsLocalProcedimento,
                rclApm.Sigla
            }).Concat(from otn in context.Set<Otn>().AsNoTracking().Where(s => s.CdPaciente == cdPaciente && s.CdResultadoEvento > 0)
                      join rclApm in rclApmQuery on otn.Cd equals rclApm.CdOtn
                      select new
                      {
                          otn.CdResultadoEvento,
                          rclApm.DataRegistro,
                          DsAnestesia = (string)null,
                          otn.DsLocalProcedimento,
                          rclApm.Sigla
                      }).Concat(from odt in context.Set<Database.Models.Odt>().AsNoTracking().Where(s => s.CdPaciente == cdPaciente)
                                join rclApm in rclApmQuery on odt.Cd equals rclApm.CdOdt
                                select new
                                {
                                    // The fixed code here, and those in the Otr and Ort branches,
                                    // is cast to ERegESAP below to build the entry's title.
                                    CdResultadoEvento = 5,
                                    rclApm.DataRegistro,
                                    DsAnestesia = (string)null,
                                    odt.DsLocalProcedimento,
                                    rclApm.Sigla
                                }).Concat(from otr in context.Set<Database.Models.Otr>().AsNoTracking().Where(s => s.CdPaciente == cdPaciente)
                                          join rclApm in rclApmQuery on otr.Cd equals rclApm.CdOtr
                                          select new
                                          {
                                              CdResultadoEvento = 6,
                                              rclApm.DataRegistro,
                                              DsAnestesia = (string)null,
                                              DsLocalProcedimento = otr.Onde,
                                              rclApm.Sigla
                                          })
                .Concat(from ort in context.Set<Ort>().AsNoTracking().Where(s => s.CdPaciente == cdPaciente)
                        join rclApm in rclApmQuery on ort.Cd equals rclApm.CdOrt
                        select new
                        {
                            CdResultadoEvento = 7,
                            rclApm.DataRegistro,
                            DsAnestesia = (string)null,
                            DsLocalProcedimento = ort.DsLocalRealizaProcedimento,
                            rclApm.Sigla
                        })
                .ToListAsync<dynamic>();
            // Each event row is tagged "13", which marks the block for regrouping. The title is
            // the ERegESAP member name with underscores replaced by spaces, so a member named A_B
            // gives "A B". A code with no matching member prints as its number. DsMf joins
            // anesthesia and place with a single space.
            foreach (dynamic data in apmList)
            {
                response.Add(new DTORegistrosPaciente
                {
                    DsTipoRegistro = "13",
                    DsTitulo = ((ERegESAP)data.CdResultadoEvento).ToString().Replace("_", " "),
                    DataRegistroDe = data.DataRegistro,
                    DsMf = data.DsAnestesia + " " + data.DsLocalProcedimento,
                    DsProfissional = data.Sigla
                });
            }
            var rclApmItems = response.Where(s => s.DsTipoRegistro == "13").ToList();
            // The tagged event entries are moved to the very end, newest first. Concat keeps all
            // of them, while Except still drops repeats from the remaining entries.
            response = response.Except(rclApmItems).Concat(rclApmItems.OrderByDescending(o => o.DataRegistroDe)).ToList<DTORegistrosPaciente>();


            // The first entry whose CdTipoRegistro casts to Conclusao, if any, is relabelled in
            // place with the next-consultation picture key and caption.
            DTORegistrosPaciente dtoRclProximaConsulta = null;
            // Any exception in this lookup is swallowed, so the list is still returned as built,
            // only without the relabel.
            try
            {
                dtoRclProximaConsulta = response.FirstOrDefault(s => (ETipoItemRcl)s.CdTipoRegistro == ETipoItemRcl.Conclusao);

                if (dtoRclProximaConsulta != null)
                {
                    dtoRclProximaConsulta.DsTipoRegistro = EPictureRCL.RclProximaConsulta.ToString();
                    dtoRclProximaConsulta.DsTipo = "Próxima Consulta";
                }
            }
            catch { }
            return response;
        }
        #endregion
    }
}
