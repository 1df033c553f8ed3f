/*
 * Saves and deletes treatment-plan entries of a dental chart (odontograma), each tied to one
 * chart, a location, a procedure and a service provider. GravarPlano validates the input and
 * checks the exam age and the provider's CPF against the patient's. It gives a new entry a
 * counter-based code, or updates the stored row with timestamps set by status, then rewrites the
 * tooth faces and reloads the entry through BuscarPlano. DeletarPlano removes the tooth faces
 * before the plan row. Each method opens its own context from the factory, and plan-row
 * SaveChanges calls sit between IniciaQuery and RealizaAuditoria.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Business.DTO;
using Smart.Business.DTO.Odonto;
using Smart.Business.DTO.OdontogramaMod;
using Smart.Business.DTO.RCL;
using Smart.Business.Extensao;
using Smart.Business.UTIL;
using Smart.Database.Context;
using Smart.Database.Models;
using Smart.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

namespace Smart.Business.BLL.OdontogramaMod
{
    public partial class BLLOdontograma : BLL
    {
        /// <summary>
        /// Returns the entry as reloaded by BuscarPlano, or null when ValidaPrestadorPlano returns
        /// false; missing required fields and failed checks are raised as SmartWarningException
        /// before anything is written.
        /// </summary>
        public DTOOdontoPlano GravarPlano(DTOOdontoPlano plano)
        {
            using (var context = _smartDbOdontoContext.CreateDbContext())
            {
                if (plano.OdontoCod == 0)
                {
                    throw new SmartWarningException("Informe um odontograma");
                }
                // At least one of the five location codes must be nonzero; for example, a plan for
                // a whole arch with OdontoArcadaCod 3 and the other four at 0 passes.
                if (plano.OdontoDenteCod == 0 && plano.OdontoRaizCod == 0 && plano.OdontoArcadaCod == 0 && plano.OdontoHemiarcoCod == 0 && plano.OdontoSextanteCod == 0)
                {
                    throw new SmartWarningException("Informe um local para o procedimento.");
                }

                if (plano.OgpCod == 0)
                {
                    throw new SmartWarningException("Informe um Grupo de procedimento.");
                }
                if (plano.SmkTipo == null)
                {
                    throw new SmartWarningException("Informe um tipo de procedimento.");
                }
                if (plano.SmkCod == null)
                {
                    throw new SmartWarningException("Informe um código de procedimento.");
                }
                if (plano.PsvCod == 0)
                {
                    throw new SmartWarningException("Informe um Prestador de serviço.");
                }

                // The chart supplies the patient register and OdontoHspNum (passed as 0 when null)
                // for the exam age check below.
                Smart.Database.Models.Odonto? odonto = context.Odontos.Where(x => x.OdontoCod == plano.OdontoCod).FirstOrDefault();
                int atdRegOD = odonto.OdontoPac;
                var smkCod = plano.SmkCod;
                var smkTipo = plano.SmkTipo;
                // VerificaIdadeExame returns a message, and any non-empty message blocks the save
                // with that text.
                string? erroExame = VerificaIdadeExame(atdRegOD, smkCod, smkTipo, odonto.OdontoHspNum ?? 0, "");
                if (!String.IsNullOrEmpty(erroExame))
                {
                    throw new SmartWarningException(erroExame);
                }

                if (ValidaPrestadorPlano(plano) == false)
                {
                    return null;
                }

                // External procedures are stored with status "E" whatever status was sent in.
                if (plano.ProcedimentoExterno == true)
                { plano.PlanoStatus = "E"; }

                // GravaOdontoVinculos may return a different DTO instance, and everything below
                // works on the returned one.
                plano = GravaOdontoVinculos(plano);

                var planoEnt = new OdontoPlano();
                if (plano.PlanoCod == 0)
                {
                    // The code is taken from the "ODP" counter before mapping, so the new entity
                    // already carries its key when added.
                    plano.PlanoCod = _contadorTabela.ObterContador("ODP", 0);
                    planoEnt = Mapper.Map<DTOOdontoPlano, OdontoPlano>(plano);
                    context.Add(planoEnt);
                }
                else
                {
                    var val = context.OdontoPlanos.Where(p => p.PlanoCod == plano.PlanoCod).FirstOrDefault();
                    if (val == null) throw new SmartErrorException("Plano não encontrado");

                    //regra caso o status seja alterado para agendado ou marcado, a data de início
                    //de execução e a data de execução devem ser zeradas
                    if (plano.PlanoStatus == "A" || plano.PlanoStatus == "D")
                    {
                        plano.PlanoDthrInicioExecucao = null;
                        plano.PlanoDthrExecucao = null;
                    }

                    //regra caso o status alterado para pendente em execução
                    if (plano.PlanoStatus != "A" && plano.PlanoStatus != "D")
                    {
                        // The start time is set only when empty, so an earlier start is kept; a
                        // status "E" update with no start gets the same unit time for start and
                        // execution.
                        if (plano.PlanoDthrInicioExecucao == null)
                            plano.PlanoDthrInicioExecucao = _fusoHorario.ObterHoraUnidade();
                    }

                    //regra caso o status alterado para executado
                    if (plano.PlanoStatus == "E")
                    {
                        plano.PlanoDthrExecucao = _fusoHorario.ObterHoraUnidade();
                    }

                    // Payment status is copied from the stored row so that SetValues, which copies
                    // same-named properties from the DTO onto the tracked entity, leaves it
                    // unchanged.
                    plano.StatusPagamento = val.StatusPagamento;
                    context.Entry(val).CurrentValues.SetValues(plano);
                    planoEnt = val;
                }
                // The audit bracket must wrap SaveChanges: IniciaQuery before, RealizaAuditoria
                // after.
                _auditoria.IniciaQuery();
                context.SaveChanges();
                _auditoria.RealizaAuditoria();

                // Faces apply only to tooth-level plans: all stored faces are deleted, then
                // recreated from DenteFaces; when DenteFaces is null the plan ends with no faces.
                if (plano.OdontoDenteCod > 0)
                {
                    var deleteFaces = (from p in context.OdontoPlanoDenteFaces
                                       where p.OdontoPlano == plano.PlanoCod
                                       select p).ToList();
                    if (deleteFaces.Count > 0)
                    {
                        context.RemoveRange(deleteFaces);
                        context.SaveChanges();
                    }
                    if (plano.DenteFaces != null)
                    {
                        AtualizaOdontoDenteFaces(plano, planoEnt);
                    }
                }
                // The boolean passed to BuscarPlano depends only on whether OdontoLocalTexto is
                // empty, and the first element of the returned list is the result.
                if (string.IsNullOrEmpty(plano.OdontoLocalTexto))
                {
                    return BuscarPlano(planoEnt.OdontoCod, planoEnt.PlanoCod, plano.OdontoDenteCod, plano.OdontoCod,
                    plano.OdontoRaizCod, plano.OdontoArcadaCod, plano.OdontoHemiarcoCod, plano.OdontoSextanteCod, true, plano.ProcedimentoExterno)[0];
                }
                else
                    return BuscarPlano(planoEnt.OdontoCod, planoEnt.PlanoCod, plano.OdontoDenteCod, plano.OdontoCod,
                    plano.OdontoRaizCod, plano.OdontoArcadaCod, plano.OdontoHemiarcoCod, plano.OdontoSextanteCod, false, plano.ProcedimentoExterno)[0];
            }
        }

        /// <summary>
        /// Throws when the provider, chart or patient is missing, or when both CPFs are present and
        /// equal after trimming; returns true in every other case.
        /// </summary>
        private bool ValidaPrestadorPlano(DTOOdontoPlano plano)
        {
            using (var context = this._smartDbOdontoContext.CreateDbContext())
            {
                Smart.Database.Models.Psv? prestador = context.Psvs.Where(p => p.PsvCod == plano.PsvCod).FirstOrDefault();
                if (prestador == null) { throw new SmartWarningException("Prestador de serviço não encontrado."); }
                Smart.Database.Models.Odonto? odonto = context.Odontos.Where(o => o.OdontoCod == plano.OdontoCod).FirstOrDefault();
                if (odonto == null) { throw new SmartWarningException("Registro do odontograma não encontrado."); }
                Pac? paciente = context.Pacs.Where(p => p.PacReg == odonto.OdontoPac).FirstOrDefault();
                if (paciente == null) { throw new SmartWarningException("Paciente não encontrado."); }

                // The comparison runs only when both CPFs are non-empty, so a missing CPF on
                // either side lets the plan through.
                if (!string.IsNullOrEmpty(prestador.PsvCpf) && !string.IsNullOrEmpty(paciente.PacNumcpf))
                {
                    if (prestador.PsvCpf.Trim() == paciente.PacNumcpf.Trim())
                    {
                        throw new SmartWarningException("Não é possível adicionar procedimentos para um paciente com o mesmo cadastro do prestador de serviço.\n[CPF igual]");
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Builds the clinical records linked to a plan; with no link rows it returns an empty
        /// list.
        /// </summary>
        private List<DTORegistroClinico>? BuscarRegistroClinicoPlano(DTOOdontoPlano plano)
        {
            using (var context = this._smartDbOdontoContext.CreateDbContext())
            {
                // The link rows are read without tracking, since they are only used as keys for
                // the lookup below.
                var registosPlano = context.OdontoPlanoRcls.AsNoTracking().Where(o => o.PlanoCod == plano.PlanoCod).ToList();
                List<DTORegistroClinico> dTORegistroClinicoLista = new List<DTORegistroClinico>();
                foreach (var item in registosPlano)
                {
                    // A record matches on date, patient, code and type, and is joined to the
                    // procedure with the same code and type, which supplies the confidentiality
                    // flag.
                    var rcl = (from registro in context.Rcls
                               join smk in context.Smks on registro.RclCod equals smk.SmkCod
                               where registro.RclDthr == item.RclDthr &&
                                     registro.RclPac == item.RclPac &&
                                     registro.RclCod == item.RclCod &&
                                     registro.RclTpcod == item.RclTpcod && registro.RclTpcod == smk.SmkTipo
                               select new
                               {
                                   registro = registro,
                                   smk = smk
                               }).FirstOrDefault();
                    var registroMedico = context.Psvs.Where(p => p.PsvCod == rcl.registro.RclMed).FirstOrDefault();
                    DTORegistroClinico dTORegistroClinico = Mapper.Map<Rcl, DTORegistroClinico>(rcl.registro);
                    // The provider name is trimmed before it goes into the DTO.
                    dTORegistroClinico.RclMedNome = registroMedico.PsvNome.Trim();
                    dTORegistroClinico.RclIndSigiloso = rcl.smk.SmkIndSigiloso;
                    dTORegistroClinicoLista.Add(dTORegistroClinico);
                }
                return dTORegistroClinicoLista;
            }
        }

        /// <summary>
        /// Only plans with status "A" or external procedures may be deleted; returns true once the
        /// plan is removed.
        /// </summary>
        public bool DeletarPlano(int planoCod)
        {
            using (var context = _smartDbOdontoContext.CreateDbContext())
            {
                if (planoCod == 0)
                {
                    throw new SmartWarningException("Informe um plano");
                }
                var plano = context.OdontoPlanos.Where(p => p.PlanoCod == planoCod).FirstOrDefault();

                if (plano == null) { throw new SmartErrorException("Plano não encontrado"); }

                // The nested conditions throw only when the status is not "A" and the procedure is
                // not external; for example, an executed "E" plan that is not external is refused.
                if (plano.PlanoStatus != "A")
                    if (plano.ProcedimentoExterno == false)
                        throw new SmartWarningException("Plano não pode ser excluído");

                // Tooth faces are deleted and saved first, outside the audit bracket, before the
                // plan row is removed.
                var deleteFaces = (from p in context.OdontoPlanoDenteFaces
                                   where p.OdontoPlano == plano.PlanoCod
                                   select p).ToList();
                if (deleteFaces.Count > 0)
                {
                    context.RemoveRange(deleteFaces);
                    context.SaveChanges();
                }

                // Only the removal of the plan row itself is audited.
                _auditoria.IniciaQuery();
                context.Remove(plano);
                context.SaveChanges();
                _auditoria.RealizaAuditoria();

                return true;
            }
        }
    }
}
