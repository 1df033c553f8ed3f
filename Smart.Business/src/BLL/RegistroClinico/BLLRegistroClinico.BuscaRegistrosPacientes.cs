/*
 * Builds one list of a patient's records from three sources: clinical records (Rcl joined to Smk
 * and Psv), exam requests (Pex with their Exs items) and prescriptions (Apm with their Psc lines).
 * All three are narrowed by patient and an optional inclusive date range, and each source is read
 * only when TipoServReg is empty or holds its tag ("RCL", "PEX", "APM"). Entries are appended in
 * that source order and are not sorted afterwards. The date bounds run in the database, while the
 * prestador, especialidade, classificação and service-type filters run in memory on the
 * materialized joins. Rcl entries get linked budget and payment data through BLLOrp, Pex entries
 * get their exam items and free-quota counters, and Apm entries get text lines built by
 * MontarDescricaoPsc.
 */
#region Inclusão de Bibliotecas
using Smart.Business.BLL.Orcamento;
using Smart.Business.DTO.RegistroClinico;
using Smart.Business.DTO.ServicoMaterialKit;
using Smart.Database.Context;
using Smart.Database.Models;
using Smart.Database.Repository.RegistroClinico;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Smart.Business.BLL.PedidoExame;
using Smart.Business.DTO.PedidoExame;
using Smart.Business.UTIL;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;
using Smart.Business.DTO.Usuario;
using Smart.Business.DTO.HorariosDisponiveis;
using Smart.Business.DTO.PedidoExame.DTO;
using Smart.Business.DTO.Config;
using Smart.Business.DTO.Prescricao;

#endregion

namespace Smart.Business.BLL.RegistroClinico
{
    public partial class BLLRegistroClinico : BLL.BLL
    {
        /// <summary>
        /// Each filter list is reduced to its Codigo values, and an empty list means "no
        /// restriction" for that criterion. Only the date bounds and the Rcl code reach SQL. The
        /// other code filters are applied after ToListAsync, so a match must first survive the
        /// inner joins.
        /// </summary>
        public async Task<List<DTORegistrosPaciente>> ObterBuscaRegistrosPacientesAsync(DTORclFiltro dtoRclFiltro)
        {
            // Obtem os tipos de serviço da listagem
            List<string?> tipoServico = dtoRclFiltro.TipoServico.Select(x => x.Codigo).ToList();
            // Obtem os tipos de prestadores da listagem
            List<int> tipoPrestador = dtoRclFiltro.Prestador.Select(x => x.Codigo).ToList();
            // Obtem os tipos de classificação da listagem
            List<string?> tipoClassificacao = dtoRclFiltro.TipoClassificacao.Select(x => x.Codigo).ToList();
            // Obtem os tipos de especialidades da listagem
            List<string?> tipoEspecialidade = dtoRclFiltro.TipoEspecialidade.Select(x => x.Codigo).ToList();
            // The list is used as given. An empty list enables all three sections, and otherwise
            // only the sections whose tag appears in it run.
            List<string?> tipoServReg = dtoRclFiltro.TipoServReg;

            using SmartDbRclContext dbRclContext = _smartDbRclContext.CreateDbContext();
            // The Pex and Apm queries start from the patient alone, so the date bounds below can
            // be added before each section materializes them.
            IQueryable<Pex>? queryPex = dbRclContext.Pexs.AsNoTracking().Where(x => x.PexPac == dtoRclFiltro.rclPac);
            IQueryable<Apm>? queryApm = dbRclContext.Apms.AsNoTracking().Where(x => x.ApmPac == dtoRclFiltro.rclPac);

            List<DTORegistrosPaciente> lstDtoRegistrosPacientes = new List<DTORegistrosPaciente>();

            // Selecting service type "ATD" overwrites rclCod on the caller's filter object with
            // the CONSULT/SMK_ATEST setting ("???" when absent). The Rcl query is then limited to
            // that single code.
            if (tipoServico.Contains("ATD"))
            {
                dtoRclFiltro.rclCod = _ini.GetIni("CONSULT", "SMK_ATEST", "???");
            }

            // Records with code "RETLAUDO" are always excluded, whatever the other filters say.
            var query = dbRclContext.Rcls.Where(x => x.RclPac == dtoRclFiltro.rclPac && x.RclCod != "RETLAUDO");
            if (!dtoRclFiltro.rclCod.IsNullOrEmpty())
            {
                query = query.Where(x => x.RclCod == dtoRclFiltro.rclCod);
            }
            // Both bounds are inclusive and are added to all three queries at once. For example, a
            // start of 2020-01-01 00:00 keeps a record stamped exactly at that instant.
            if (dtoRclFiltro.rclDthrInicio != null)
            {
                query = query.Where(x => x.RclDthr >= dtoRclFiltro.rclDthrInicio.Value);
                queryPex = queryPex.Where(x => x.PexDthr >= dtoRclFiltro.rclDthrInicio.Value);
                queryApm = queryApm.Where(x => x.ApmDthr >= dtoRclFiltro.rclDthrInicio.Value);
            }
            if (dtoRclFiltro.rclDthrFim != null)
            {
                query = query.Where(x => x.RclDthr <= dtoRclFiltro.rclDthrFim.Value);
                queryPex = queryPex.Where(x => x.PexDthr <= dtoRclFiltro.rclDthrFim.Value);
                queryApm = queryApm.Where(x => x.ApmDthr <= dtoRclFiltro.rclDthrFim.Value);
            }

            if (tipoServReg.Count() == 0 || tipoServReg.Contains("RCL"))
            {
                // These are inner joins, so an Rcl whose RclCod has no Smk row, or whose RclMed
                // has no Psv row, never appears. The projection keeps just the Smk and Psv columns
                // needed by the filters and the labels below.
                var queryItens = await query
                    .Join(dbRclContext.Smks, rcl => rcl.RclCod, smk => smk.SmkCod,
                        (rcl, smk) => new { rcl, smk })
                    .Join(dbRclContext.Psvs, rclSmk => rclSmk.rcl.RclMed,
                        psv => psv.PsvCod,
                        (rclSmk, psv) => new
                        {
                            Rcl = rclSmk.rcl,
                            rclSmk.smk.SmkNome,
                            rclSmk.smk.SmkLd,
                            psv.PsvNome,
                            psv.PsvTrat,
                            rclSmk.rcl.RclObsAmostra,
                            rclSmk.smk.SmkIndSigiloso,
                            psv.PsvCod,
                            psv.PsvTipo,
                            rclSmk.smk.SmkCtf,
                            rclSmk.smk.SmkCod,
                        }).ToListAsync();

                // This is an in-memory filter on the joined provider code. For example, a
                // tipoPrestador of [12, 40] keeps only rows whose PsvCod is 12 or 40.
                if (tipoPrestador.Count > 0)
                {
                    queryItens = queryItens.FindAll(x => tipoPrestador.Contains(x.PsvCod));
                }

                if (tipoEspecialidade.Count > 0)
                {
                    // When a specialty filter is active, rows whose provider has no PsvTipo are
                    // dropped rather than kept.
                    queryItens = queryItens.FindAll(x => x.PsvTipo is not null && tipoEspecialidade.Contains(x.PsvTipo));
                }

                if (tipoClassificacao.Count > 0)
                {
                    queryItens = queryItens.FindAll(x => x.SmkCtf is not null && tipoClassificacao.Contains(x.SmkCtf));
                }

                if (tipoServico.Count > 0)
                {
                    // Service types are matched against RclTpcod. Rows with a null type are
                    // excluded whenever this filter is active.
                    queryItens = queryItens.FindAll(x => x.Rcl.RclTpcod is not null && tipoServico.Contains(x.Rcl.RclTpcod));
                }

                // The budget service and the descriptor context are obtained once and reused for
                // every Rcl row in the loop.
                BLLOrp bllOrp = _serviceProvider.GetRequiredService<BLLOrp>();
                SmartDbDescritorContext descContext = _smartDbDescritorContext.CreateDbContext();

                foreach (var item in queryItens)
                {
                    //Popular Obj DTORegistroPaciente
                    DTORegistrosPaciente dtoRegistrosPaciente = Mapper.Map<Rcl, DTORegistrosPaciente>(item.Rcl);
                    dtoRegistrosPaciente.RclDthr = dtoRegistrosPaciente.RclDthr;
                    dtoRegistrosPaciente.RclTipo = "RCL";
                    dtoRegistrosPaciente.SmkLd = item.SmkLd;
                    dtoRegistrosPaciente.RclSigiloso = item.SmkIndSigiloso;

                    // A null RclOsm makes this comparison false, so only records with a positive
                    // service-order number look up a budget. In that case the series is expected
                    // to be present. An OrpNum above zero marks a budget that was actually found.
                    if (item.Rcl.RclOsm > 0)
                    {
                        var orc = bllOrp.obterOrcamentoVinculadoPexRcl(item.Rcl.RclOsmSerie!.Value, item.Rcl.RclOsm.Value, item.Rcl.RclCod, item.Rcl.RclTpcod);
                        if(orc.OrpNum > 0)
                        {
                            dtoRegistrosPaciente.OrpNum = orc.OrpNum;
                            dtoRegistrosPaciente.OrpStatus = orc.OrpStatus;
                            dtoRegistrosPaciente.SincronizadoSigop = orc.SincronizadoSigop;
                                
                            dtoRegistrosPaciente.OrpNumExternoAlfa = orc.OrpNumExternoAlfa;
                            dtoRegistrosPaciente.OrpPgtCodStatus = orc.OrpPgtCodStatus;

                            // The payment-status lookup runs only for a non-empty code. It fills
                            // the status description and the flags telling whether the budget can
                            // be executed or cancelled.
                            if (dtoRegistrosPaciente.OrpPgtCodStatus != null && dtoRegistrosPaciente.OrpPgtCodStatus != "")
                            {
                                var sttPag = bllOrp.StatusPgtoOrc(dtoRegistrosPaciente.OrpPgtCodStatus);
                                dtoRegistrosPaciente.OrpPgtCodStatusDesc = sttPag.DscStatusExt;
                                dtoRegistrosPaciente.OrpPgtCodStatusExecuta = sttPag.Executavel;
                                dtoRegistrosPaciente.OrpPgtCodStatusCancela = sttPag.Cancela;
                            }
                        }
                    }

                    // For ATD searches, or when RclObsAmostra has text, the label comes from a Cab
                    // row in band "D" whose name equals RclObsAmostra. For example, RclObsAmostra
                    // "X" with a matching band-"D" row gives SmkRot "X". Without a match the label
                    // falls back to SmkNome. This lookup is a separate synchronous query for each
                    // row.
                    if (tipoServico.Contains("ATD") || !string.IsNullOrEmpty(item.RclObsAmostra)) // Caso seja atendimento medico usa CAB_NOME diferente de SMK_NOME
                    {
                        Cab? cabEmergencia = descContext.Cabs.Where(c =>
                            c.CabNome == item.RclObsAmostra
                            && c.CabBanda == "D").FirstOrDefault();

                        if (cabEmergencia != null)
                        {
                            dtoRegistrosPaciente.SmkRot = cabEmergencia.CabNome;
                        }
                        else
                        {
                            dtoRegistrosPaciente.SmkRot = item.SmkNome;
                        }
                    }
                    else
                    {
                        dtoRegistrosPaciente.SmkRot = item.SmkNome;
                    }

                    // The treatment and the name are joined by one space. A null PsvTrat becomes
                    // an empty string, which leaves a leading space.
                    dtoRegistrosPaciente.PsvNome = $"{item.PsvTrat} {item.PsvNome}";
                    dtoRegistrosPaciente.PacReg = item.Rcl.RclPac;

                    lstDtoRegistrosPacientes.Add(dtoRegistrosPaciente);
                }
            }

            if (tipoServReg.Count() == 0 || tipoServReg.Contains("PEX"))
            {
                if (dtoRclFiltro.rclDthrInicio != null)
                {
                    queryPex = queryPex.Where(x => x.PexDthr >= dtoRclFiltro.rclDthrInicio.Value);
                }
                if (dtoRclFiltro.rclDthrFim != null)
                {
                    queryPex = queryPex.Where(x => x.PexDthr <= dtoRclFiltro.rclDthrFim.Value);
                }
                
                // PsvCod is cast to int? so it matches the nullable PexMed. Requests with no
                // PexMed, or with no matching provider, are dropped by the inner join.
                // Classification and service-type filters do not apply to exam requests.
                var queryItens = await queryPex
                    .Join(dbRclContext.Psvs, pex => pex.PexMed,
                        psv => (int?)psv.PsvCod,
                        (pex, psv) => new { Pex = pex, psv.PsvNome, psv.PsvTrat, psv.PsvCod, psv.PsvTipo })
                    .ToListAsync();
                if (tipoPrestador.Count > 0)
                {
                    queryItens = queryItens.FindAll(x => tipoPrestador.Contains(x.PsvCod));
                }
                if (tipoEspecialidade.Count > 0)
                {
                    queryItens = queryItens.FindAll(x => x.PsvTipo is not null && tipoEspecialidade.Contains(x.PsvTipo));
                }

                foreach (var item in queryItens)
                {
                    List<DTOItemExame> lstDtoItemExame = new List<DTOItemExame>();
                    //Popular Obj DTORegistroPaciente
                    DTORegistrosPaciente dtoRegistrosPaciente = Mapper.Map<Pex, DTORegistrosPaciente>(item.Pex);
                    // Copying PexDthr into RclDthr gives every entry in the combined list a common
                    // date field. The cast throws if PexDthr is null.
                    dtoRegistrosPaciente.RclDthr = (DateTime)dtoRegistrosPaciente.PexDthr!;
                    dtoRegistrosPaciente.RclTipo = "PEX";
                    dtoRegistrosPaciente.SmkRot = "PEDIDO";
                    dtoRegistrosPaciente.PsvNome = $"{item.PsvTrat} {item.PsvNome}";
                    dtoRegistrosPaciente.PacReg = item.Pex.PexPac;
                    // A request is identified by its patient and its PexDthr timestamp. Its items
                    // are the Exs rows carrying that same pair, each joined to its Exm for the
                    // name and the kit code and type.
                    SmartDbRclContext exameContext = _smartDbRclContext.CreateDbContext();
                    var result = await exameContext.Exss.Join(exameContext.Exms, exs => exs.ExsExmCod, exm => exm.ExmCod,
                            (exs, exm) => new { exs, exm })
                        .Where(x => x.exs.ExsPexPac == item.Pex.PexPac && x.exs.ExsPexDthr == item.Pex.PexDthr).Select(x =>
                            new { Exs = x.exs, x.exm.ExmNome, x.exm.ExmSmkCod, x.exm.ExmSmkTipo }).ToListAsync();

                    foreach (var exame in result)
                    {
                        DTOItemExame dtoItemExame = Mapper.Map<Exs, DTOItemExame>(exame.Exs);
                        dtoItemExame.ExmNome = exame.ExmNome;
                        // There is one lookup per item. ExsRclVinculo is true when a PexRcl row
                        // links this request item (timestamp, patient, item id) to a clinical
                        // record.
                        var pedidoExameRcl = await dbRclContext.PexRcls.FirstOrDefaultAsync(x =>
                                x.PexRclPexDthr == exame.Exs.ExsPexDthr && x.PexRclPexPac == exame.Exs.ExsPexPac &&
                                x.PexExsItemId == exame.Exs.ExsItemId);
                        dtoItemExame.ExsRclVinculo = pedidoExameRcl is not null;
                        // Free-quota counters are computed only for items with ExsPedInt "S", as
                        // of the unit's current local time. They are copied only when the allowed
                        // quantity is above zero.
                        if(dtoItemExame.ExsPedInt == "S")
                        {
                            var kitFree = ObterContadorGratuidadeServico(exame.ExmSmkCod, exame.ExmSmkTipo, item.Pex.PexPac, _fusoHorario.ObterHoraUnidade());
                            if (kitFree.smkQtdFree != null && kitFree.smkQtdFree > 0)
                            {
                                dtoItemExame.SmkQtdFree = kitFree.smkQtdFree;
                                dtoItemExame.SmkQtdFreeUtilizada = kitFree.smkQtdFreeUtilizada;
                            }
                        }

                        lstDtoItemExame.Add(dtoItemExame);
                    }

                    dtoRegistrosPaciente.PexItem = lstDtoItemExame;

                    lstDtoRegistrosPacientes.Add(dtoRegistrosPaciente);
                }
            }
            
            if (tipoServReg.Count() == 0 || tipoServReg.Contains("APM"))
            {
                if (dtoRclFiltro.rclDthrInicio != null)
                {
                    queryApm = queryApm.Where(x => x.ApmDthr >= dtoRclFiltro.rclDthrInicio.Value);
                }
                if (dtoRclFiltro.rclDthrFim != null)
                {
                    queryApm = queryApm.Where(x => x.ApmDthr <= dtoRclFiltro.rclDthrFim.Value);
                }

                // Prescriptions join providers on ApmMed, so those without a matching provider are
                // dropped. Only the prestador and especialidade filters apply here.
                var queryItens = await queryApm
                    .Join(dbRclContext.Psvs, apm => apm.ApmMed, psv => psv.PsvCod,
                        (apm, psv) => new { Apm = apm, psv.PsvNome, psv.PsvTrat, psv.PsvCod, psv.PsvTipo })
                    .ToListAsync();

                if (tipoPrestador.Count > 0)
                {
                    queryItens = queryItens.FindAll(x => tipoPrestador.Contains(x.PsvCod));
                }
                if (tipoEspecialidade.Count > 0)
                {
                    queryItens = queryItens.FindAll(x => x.PsvTipo is not null && tipoEspecialidade.Contains(x.PsvTipo));
                }

                foreach (var item in queryItens)
                {
                    DTORegistrosPaciente rclResumo = Mapper.Map<Apm, DTORegistrosPaciente>(item.Apm);
                    // RclDthr is taken from ApmDthr, as with exam requests, and the cast throws if
                    // that value is null.
                    rclResumo.RclDthr = (DateTime)rclResumo.ApmDthr!;
                    rclResumo.RclTipo = "APM";
                    rclResumo.SmkRot = "RECEITA";
                    rclResumo.PsvNome = $"{item.PsvTrat} {item.PsvNome}";
                    rclResumo.PacReg = item.Apm.ApmPac;

                    // A positive integration code is copied to the entry and relabels it "RECEITA
                    // EXTERNA" instead of "RECEITA".
                    if (item.Apm.ApmCodIntegraNexodata > 0)
                    {
                        rclResumo.ApmCodIntegraNexodata = item.Apm.ApmCodIntegraNexodata;
                        rclResumo.SmkRot = "RECEITA EXTERNA";
                    }

                    // Prescription lines are matched by ApmNum from the mapped entry, plus patient
                    // and ApmHsp, and are ordered by PscTip. Each line becomes one text item
                    // through MontarDescricaoPsc.
                    var psc = await _smartDbRclContext.CreateDbContext().Pscs.Where(x =>
                        x.PscApm == rclResumo.ApmNum && x.PscPac == item.Apm.ApmPac && x.PscHsp == item.Apm.ApmHsp).OrderBy(x => x.PscTip)
                        .ToListAsync();
                    List<DTOPscResumo> lstPscResumo = new List<DTOPscResumo>();
                    foreach (var x in psc)
                    {
                        DTOPscResumo pscObj = new DTOPscResumo();
                        pscObj.PscTxt = MontarDescricaoPsc(x.PscTip, x.PscTxt);
                        lstPscResumo.Add(pscObj);
                    }
                    rclResumo.PscItem = lstPscResumo;

                    lstDtoRegistrosPacientes.Add(rclResumo);
                }
            }

            // The list holds the RCL entries first, then the PEX entries, then the APM entries. It
            // is empty when no section runs or nothing matches.
            return lstDtoRegistrosPacientes;
        }
    }
}
