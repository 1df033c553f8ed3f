/*
 * Methods of the odontogram business class that each open their own database context and do one
 * job. They set which of two teeth in a deciduous/permanent pair is marked absent and clear the
 * odontogram's deciduous flag when no absent deciduous tooth remains. They also send a clinical
 * record to Sigop and stamp its send time, toggle a provider's favourite procedure, check whether
 * a clinical record has an odontogram plan, and turn a budget's status into a display status plus
 * an executable flag.
 */
using System;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;
using Smart.Business.BLL.VelvibexConnect;
using Smart.Business.DTO.OdontogramaMod;
using Smart.Business.DTO.RegistroClinico;
using Smart.Business.DTO.ServicoMaterialKit;
using Smart.Business.Extensao;
using Smart.Business.UTIL;
using Smart.Database.Context;
using Smart.Database.Models;
using Microsoft.EntityFrameworkCore;

namespace Smart.Business.BLL.OdontogramaMod
{
    public partial class BLLOdontograma : BLL
    {
        /// <summary>
        /// Loads the odontogram by odontoCod and throws a warning if it is missing. The row held in
        /// deciduo is matched on dentePermanenteSu and the one in permanente on denteDeciduoSu.
        /// Absent rows are created first. Then the Ausente flags are flipped so only one tooth of
        /// the pair stays present. The incoming DTO is returned unchanged.
        /// </summary>
        public DTOOdontoDenteDeciduoPermanente GravarDeciduoPermanente(DTOOdontoDenteDeciduoPermanente dente)
        {
            using (SmartDbOdontoContext ctx = _smartDbOdontoContext.CreateDbContext())
            {
                Odonto odontograma = ctx.Odontos.Where(o => o.OdontoCod == dente.odontoCod).FirstOrDefault();
                if(odontograma == null)
                {
                    throw new SmartWarningException("Odontograma não encontrado");
                }
                OdontoDente deciduo = ctx.OdontoDentes.Where(o => o.OdontogramaCod == odontograma.OdontoCod
                 && o.DenteCod == dente.dentePermanenteSu).FirstOrDefault();
                OdontoDente permanente = ctx.OdontoDentes.Where(o => o.OdontogramaCod == odontograma.OdontoCod &&
                                                                     o.DenteCod == dente.denteDeciduoSu).FirstOrDefault();
                Dente dentePermanente;
                Dente denteDeciduo;

                if (deciduo == null)
                {
                    // The tooth's FDI number is looked up from its code because
                    // GravaDentesOdontograma is called with the FDI number.
                    dentePermanente = ctx.Dentes.Where(d => d.DenteSu == dente.dentePermanenteSu).FirstOrDefault();
                    deciduo = GravaDentesOdontograma(odontograma.OdontoPac, odontograma.OdontoCod, dentePermanente.DenteFdi);
                    // The value returned by GravaDentesOdontograma is replaced by a fresh query on
                    // ctx, so the row edited below is one loaded by this context and is written by
                    // SaveChanges.
                    deciduo = ctx.OdontoDentes.Where(o => o.OdontogramaCod == odontograma.OdontoCod &&
                                                     o.DenteCod == dente.dentePermanenteSu).FirstOrDefault();
                }

                if (permanente == null)
                {
                    denteDeciduo = ctx.Dentes.Where(d => d.DenteSu == dente.denteDeciduoSu).FirstOrDefault();
                    permanente = GravaDentesOdontograma(odontograma.OdontoPac, odontograma.OdontoCod, denteDeciduo.DenteFdi);
                    permanente = ctx.OdontoDentes.Where(o => o.OdontogramaCod == odontograma.OdontoCod &&
                                                                     o.DenteCod == dente.denteDeciduoSu).FirstOrDefault();
                }

                // If both flags are true, the deciduoAtivo block runs second and wins: permanente
                // ends present and deciduo absent. If neither is true, no flag changes.
                if (dente.permanenteAtivo)
                {
                    deciduo.Ausente = false;
                    permanente.Ausente = true;
                }

                if (dente.deciduoAtivo)
                {
                    permanente.Ausente = false;
                    deciduo.Ausente = true;
                }

                // Saved before the count below so the query sees the new Ausente values.
                ctx.SaveChanges();

                // Selects this odontogram's rows whose tooth is deciduous (DenteDeciduo "S") and
                // marked absent.
                var deciduoMinority = ctx.OdontoDentes.Join(ctx.Dentes,
                                                     odontodente => odontodente.DenteCod,
                                                     dentes => dentes.DenteSu,
                                                     (odontodente, dentes) => new { odontodente, dentes }).Where(
                                                        x => x.odontodente.OdontogramaCod == odontograma.OdontoCod &&
                                                        x.dentes.DenteDeciduo == "S"
                                                        && x.odontodente.Ausente == true)
                                                        .Select(x => x.odontodente);

                var quantidade = deciduoMinority.ToList().Count();

                // The flag is only ever cleared here, never set. For example, if the last absent
                // deciduous tooth was just made present, the count is 0 and Deciduo becomes false.
                if (quantidade == 0)
                {
                    odontograma.Deciduo = false;
                    ctx.SaveChanges();
                }

                return dente;
            }
        }


        /// <summary>
        /// Runs only when the WEB/PXCODONTO setting is "S"; otherwise it throws a warning.
        /// </summary>
        public DTORclPkRequest SincronizarPlanoSigop(DTORclPkRequest rclPlano)
        {
            using (SmartDbOdontoContext ctx = _smartDbOdontoContext.CreateDbContext())
            {
                if (_ini.GetIni("WEB", "PXCODONTO", "") == "S")
                {

                    // The record is identified by all four key parts: patient, code, type code and
                    // date-time.
                    Rcl consulta = ctx.Rcls.Where(x => x.RclPac == rclPlano.rclPac &&
                                                     x.RclCod == rclPlano.rclCod &&
                                                     x.RclTpcod == rclPlano.rclTpCod &&
                                                     x.RclDthr == rclPlano.rclDthr).FirstOrDefault();
                    if (consulta == null)
                    {
                        throw new SmartErrorException("Registro clínico não encontrado");
                    }

                    // The send happens before the timestamp is set. If sending throws,
                    // RclDthrPconnect is not saved.
                    _serviceProvider.GetRequiredService<BLLVelvibexConnect>().EnviaOdontologiaSigop(consulta);

                    // Stores the send time in the unit's local time, taken from the time-zone
                    // helper.
                    consulta.RclDthrPconnect = _fusoHorario.ObterHoraUnidade();
                    ctx.Update(consulta);
                    ctx.SaveChanges();
                    return rclPlano;
                }

                else
                {
                    throw new SmartWarningException("Não configurado para envio ao sigop");
                }
            }
        }

        /// <summary>
        /// Toggles a favourite for the provider linked to the logged-in user. The user's UsrPsv is
        /// joined to Psv to find that provider. An existing favourite with the same provider,
        /// SmkCod and SmkTipo is deleted and null is returned. Otherwise a new one is added and
        /// returned as a DTO, so the caller can tell from null that the favourite was removed.
        /// </summary>
        public DTOSmkPsvFav GravarProcedimentoFavoritos(DTOSmkPsvFav smk)
        {
            using (SmartDbOdontoContext ctx = _smartDbOdontoContext.CreateDbContext())
            {
                var prestador = (from usr in ctx.Usrs
                          join psv in ctx.Psvs
                          on usr.UsrPsv equals psv.PsvCod
                          where usr.UsrLogin == claim.Usuario
                          select psv).FirstOrDefault();

                var procedimentoFavorito = ctx.SmkPsvFavs.Where(s => s.PsvCod == prestador.PsvCod &&
                                                                s.SmkCod == smk.SmkCod &&
                                                                s.SmkTipo == smk.SmkTipo).FirstOrDefault();

                if(procedimentoFavorito != null)
                {
                    ctx.Remove(procedimentoFavorito);
                    ctx.SaveChanges();
                    return null;
                }

                else
                {
                    SmkPsvFav novoFav = new SmkPsvFav();
                    novoFav.PsvCod = prestador.PsvCod;
                    novoFav.SmkCod = smk.SmkCod;
                    novoFav.SmkTipo = smk.SmkTipo;
                    ctx.Add(novoFav);
                    ctx.SaveChanges();
                    return Mapper.Map<SmkPsvFav, DTOSmkPsvFav>(novoFav);
                }
            }
        }

        /// <summary>
        /// Returns true when an odontogram plan row exists for this patient and record. smkCod is
        /// compared with RclCod and smkTipo with RclTpcod.
        /// </summary>
        public bool VerificaRclOdontoPlano(int pacReg, string smkCod, string smkTipo, DateTime rclDthr)
        {
            using (SmartDbOdontoContext ctx = _smartDbOdontoContext.CreateDbContext())
            {
                OdontoPlanoRcl odontoPlano = ctx.OdontoPlanoRcls.Where(x => x.RclPac == pacReg &&
                                                     x.RclCod == smkCod &&
                                                     x.RclTpcod == smkTipo &&
                                                     x.RclDthr == rclDthr).FirstOrDefault();
                if (odontoPlano != null)
                {
                    return true;
                }
                return false;

            }
        }


        /// <summary>
        /// Returns a display status, an executable flag and the raw OrpStatus. When PXCODONTO is
        /// not "S", it reaches the last return and yields (OrpStatus, "", OrpStatus).
        /// </summary>
        private (string statusSigopOrc, string executavel, string statusOrigemDestino) BuscarStatusPagamento(int orpNum)
        {
            using (SmartDbOdontoContext ctx = _smartDbOdontoContext.CreateDbContext())
            {
                Orp orcamento = ctx.Orps.Where(o => o.OrpNum == orpNum).FirstOrDefault();
                if ((_ini.GetIni("WEB", "PXCODONTO", "")) == "S")
                {
                    // PXCONORC defaults to "N", so the Sigop payment-status table is used only
                    // when it is explicitly "S".
                    if((_ini.GetIni("WEB", "PXCONORC", "N")) == "S")
                    {
                        switch(orcamento.OrpStatus)
                        {
                            case "A":
                                return ("Aberto", "N", orcamento.OrpStatus);
                            case "N":
                                return ("Não aprovado", "N", orcamento.OrpStatus);
                            case "P":
                                // IsNullOrEmpty is true for null or "". Only a "P" budget that
                                // already has a payment status code breaks out to the lookup
                                // below.
                                if(orcamento.OrpPgtCodStatus.IsNullOrEmpty())
                                {
                                    return ("Liberado integração", "", orcamento.OrpStatus);
                                }
                                break;
                            default:
                                return (orcamento.OrpStatus, "", orcamento.OrpStatus);
                        }

                        // Looks up the payment status code in the budget context's status table to
                        // get its external description and executable flag.
                        var dscSigop = _smartDbOrpContext.CreateDbContext().StatusPgtOrcs.Where(x => x.CodStatus == orcamento.OrpPgtCodStatus).FirstOrDefault();
                        if (dscSigop == null)
                        {
                            // With no matching row, the code itself is shown. For example, status
                            // "P" with code 12 gives ("Status Sigop: 12", "N", "P").
                            return ("Status Sigop: " + orcamento.OrpPgtCodStatus, "N", orcamento.OrpStatus);

                        }
                        return (dscSigop.DscStatusExt, dscSigop.Executavel, orcamento.OrpStatus);


                    }

                    else
                    {

                        // Without PXCONORC, short codes are returned. An open budget not yet
                        // synced to Sigop (null or "N") gives "L", and a synced open budget gives
                        // "G".
                        if ((orcamento.SincronizadoSigop == null || orcamento.SincronizadoSigop == "N"))
                        {
                            if (orcamento.OrpStatus == "A")
                            {
                                return ("L", "", orcamento.OrpStatus);

                            }
                        }


                        if (orcamento.OrpStatus == "A")
                        {
                            return ("G", "", orcamento.OrpStatus);
                        }

                        if (orcamento.OrpStatus == "N")
                        {
                            return ("N", "", orcamento.OrpStatus);
                        }

                        if (orcamento.OrpStatus == "P")
                        {
                            return ("P", "", orcamento.OrpStatus);
                        }

                    }

                }

                // Also reached for statuses other than A, N and P in the branch without PXCONORC.
                return (orcamento.OrpStatus , "", orcamento.OrpStatus);


            }
        }

    }
}
