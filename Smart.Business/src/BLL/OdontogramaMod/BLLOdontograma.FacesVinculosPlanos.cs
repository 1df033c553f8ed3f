/*
 * Records which faces of a tooth a treatment plan covers and sets each chosen face's situation
 * code from the plan status. It also fills in one missing anatomical link on a plan (tooth, root,
 * arch, hemi-arch or sextant) and checks plans against their stored payment orders. Each method
 * opens its own context from _smartDbOdontoContext and disposes it at the end.
 * AtualizaOdontoDenteFaces saves the plan-face row first and then runs the same lookup,
 * create-if-missing and mark steps for each flagged face. GravaOdontoVinculos changes at most one
 * link per call, and VerificaPlanos stops at the first mismatch it finds.
 */
using System;
using Smart.Business.DTO.OdontogramaMod;
using Smart.Database.Models;
using Smart.Business.Extensao;
using Smart.Database.Context;
using System.Linq;
using Smart.Business.UTIL;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;

namespace Smart.Business.BLL.OdontogramaMod
{
    public partial class BLLOdontograma : BLL
    {
        /// <summary>
        /// For each face flag set on plan.DenteFaces, the matching OdontoDenteFace ends up with
        /// situation "R" when PlanoStatus is "E" and "C" otherwise. The six face blocks differ only
        /// in which flag they test and which Busca method they call.
        /// </summary>
        private void AtualizaOdontoDenteFaces(DTOOdontoPlano plano, OdontoPlano _planoContexto)
        {

            using (var contexto = _smartDbOdontoContext.CreateDbContext())
            {

                // The plan's face selection is mapped from the DTO into a new entity row.
                OdontoPlanoDenteFace _odontoPlanoDenteFace = Mapper.Map<DTOOdontoPlanoDenteFace, OdontoPlanoDenteFace>(plano.DenteFaces);

                // The key comes from _contadorTabela under the "OPF" counter, not from the
                // database.
                _odontoPlanoDenteFace.PlanoDenteFaceCod = _contadorTabela.ObterContador("OPF", 0);


                // The new row is linked to the plan through its PlanoCod.
                _odontoPlanoDenteFace.OdontoPlano = plano.PlanoCod;
                contexto.Add(_odontoPlanoDenteFace);
                // This row is saved before any face is handled, so it stays stored even if a later
                // face step throws.
                contexto.SaveChanges();

                // Comparing with true also skips the block when the flag is null.
                if (_odontoPlanoDenteFace.FaceLeft == true)
                {
                    // When no face row is found, GravaFacesDente is called for each tooth row
                    // whose OdontoDenteCod matches the plan. The lookup is then repeated below.
                    if (BuscaFaceLeft(plano, contexto) == null)
                    {
                        List<OdontoDente> dentes = contexto.OdontoDentes.Where(x => x.OdontoDenteCod == plano.OdontoDenteCod).ToList();
                        var odonto = contexto.Odontos.Where(x => x.OdontoCod == plano.OdontoCod).Select(x => new { x.OdontoPac }).FirstOrDefault();
                        foreach (OdontoDente dente in dentes)
                        {
                            GravaFacesDente(dente, null, true);
                        }
                    }
                    OdontoDenteFace faceLeft = BuscaFaceLeft(plano, contexto);

                    // The face is loaded again by its key through contexto, so the situation
                    // change below is tracked by this context's SaveChanges.
                    OdontoDenteFace odontoDenteFaceLeft = contexto.OdontoDenteFaces.Where(f => f.OdontoDenteFaceCod == faceLeft.OdontoDenteFaceCod).FirstOrDefault();
                    // Example: PlanoStatus "E" gives "R". Any other status, including null or "e",
                    // gives "C".
                    if (plano.PlanoStatus == "E")
                    {
                        odontoDenteFaceLeft.FaceSituacaoCod = "R";
                    }
                    else
                    {
                        odontoDenteFaceLeft.FaceSituacaoCod = "C";
                    }
                    // Each face is saved on its own, so faces handled earlier stay changed if a
                    // later face fails.
                    contexto.SaveChanges();
                }
                // This block follows the same steps as the left face, using BuscaFaceRight.
                if (_odontoPlanoDenteFace.FaceRight == true)
                {
                    if (BuscaFaceRight(plano, contexto) == null)
                    {

                        List<OdontoDente> dentes = contexto.OdontoDentes.Where(x => x.OdontoDenteCod == plano.OdontoDenteCod).ToList();
                        var odonto = contexto.Odontos.Where(x => x.OdontoCod == plano.OdontoCod).Select(x => new { x.OdontoPac }).FirstOrDefault();
                        foreach (OdontoDente dente in dentes)
                        {
                            GravaFacesDente(dente, null, true);
                        }
                    }
                    OdontoDenteFace faceRight = BuscaFaceRight(plano, contexto);

                    OdontoDenteFace odontoDenteFaceRight = contexto.OdontoDenteFaces.Where(f => f.OdontoDenteFaceCod == faceRight.OdontoDenteFaceCod).FirstOrDefault();
                    if (plano.PlanoStatus == "E")
                    {
                        odontoDenteFaceRight.FaceSituacaoCod = "R";
                    }
                    else
                    {
                        odontoDenteFaceRight.FaceSituacaoCod = "C";
                    }
                    contexto.SaveChanges();
                }
                // This block follows the same steps, using BuscaFaceTop.
                if (_odontoPlanoDenteFace.FaceTop == true)
                {
                    if (BuscaFaceTop(plano, contexto) == null)
                    {

                        List<OdontoDente> dentes = contexto.OdontoDentes.Where(x => x.OdontoDenteCod == plano.OdontoDenteCod).ToList();
                        var odonto = contexto.Odontos.Where(x => x.OdontoCod == plano.OdontoCod).Select(x => new { x.OdontoPac }).FirstOrDefault();
                        foreach (OdontoDente dente in dentes)
                        {
                            GravaFacesDente(dente, null, true);
                        }
                    }
                    OdontoDenteFace faceTop = BuscaFaceTop(plano, contexto);

                    OdontoDenteFace odontoDenteFaceTop = contexto.OdontoDenteFaces.Where(f => f.OdontoDenteFaceCod == faceTop.OdontoDenteFaceCod).FirstOrDefault();
                    if (plano.PlanoStatus == "E")
                    {
                        odontoDenteFaceTop.FaceSituacaoCod = "R";
                    }
                    else
                    {
                        odontoDenteFaceTop.FaceSituacaoCod = "C";
                    }
                    contexto.SaveChanges();
                }
                // This block follows the same steps, using BuscaFaceLow.
                if (_odontoPlanoDenteFace.FaceLow == true)
                {
                    if (BuscaFaceLow(plano, contexto) == null)
                    {

                        List<OdontoDente> dentes = contexto.OdontoDentes.Where(x => x.OdontoDenteCod == plano.OdontoDenteCod).ToList();
                        var odonto = contexto.Odontos.Where(x => x.OdontoCod == plano.OdontoCod).Select(x => new { x.OdontoPac }).FirstOrDefault();
                        foreach (OdontoDente dente in dentes)
                        {
                            GravaFacesDente(dente, null, true);
                        }
                    }
                    OdontoDenteFace faceLow = BuscaFaceLow(plano, contexto);

                    OdontoDenteFace odontoDenteFaceLow = contexto.OdontoDenteFaces.Where(f => f.OdontoDenteFaceCod == faceLow.OdontoDenteFaceCod).FirstOrDefault();
                    if (plano.PlanoStatus == "E")
                    {
                        odontoDenteFaceLow.FaceSituacaoCod = "R";
                    }
                    else
                    {
                        odontoDenteFaceLow.FaceSituacaoCod = "C";
                    }
                    contexto.SaveChanges();
                }
                // This block follows the same steps, using BuscaFaceCenter.
                if (_odontoPlanoDenteFace.FaceCenter == true)
                {
                    if (BuscaFaceCenter(plano, contexto) == null)
                    {
                        List<OdontoDente> dentes = contexto.OdontoDentes.Where(x => x.OdontoDenteCod == plano.OdontoDenteCod).ToList();
                        var odonto = contexto.Odontos.Where(x => x.OdontoCod == plano.OdontoCod).Select(x => new { x.OdontoPac }).FirstOrDefault();
                        foreach (OdontoDente dente in dentes)
                        {
                            GravaFacesDente(dente, null, true);
                        }
                    }
                    OdontoDenteFace faceCenter = BuscaFaceCenter(plano, contexto);

                    OdontoDenteFace odontoDenteFaceCenter = contexto.OdontoDenteFaces.Where(f => f.OdontoDenteFaceCod == faceCenter.OdontoDenteFaceCod).FirstOrDefault();
                    if (plano.PlanoStatus == "E")
                    {
                        odontoDenteFaceCenter.FaceSituacaoCod = "R";
                    }
                    else
                    {
                        odontoDenteFaceCenter.FaceSituacaoCod = "C";
                    }
                    contexto.SaveChanges();
                }
                // This block follows the same steps, using BuscaFaceFundo.
                if (_odontoPlanoDenteFace.FaceFundo == true)
                {

                    if (BuscaFaceFundo(plano, contexto) == null)
                    {
                        List<OdontoDente> dentes = contexto.OdontoDentes.Where(x => x.OdontoDenteCod == plano.OdontoDenteCod).ToList();
                        var odonto = contexto.Odontos.Where(x => x.OdontoCod == plano.OdontoCod).Select(x => new { x.OdontoPac }).FirstOrDefault();
                        foreach (OdontoDente dente in dentes)
                        {
                            GravaFacesDente(dente, null, true);
                        }
                    }
                    OdontoDenteFace faceFundo = BuscaFaceFundo(plano, contexto);



                    OdontoDenteFace odontoDenteFaceFundo = contexto.OdontoDenteFaces.Where(f => f.OdontoDenteFaceCod == faceFundo.OdontoDenteFaceCod).FirstOrDefault();
                    if (plano.PlanoStatus == "E")
                    {
                        odontoDenteFaceFundo.FaceSituacaoCod = "R";
                    }
                    else
                    {
                        odontoDenteFaceFundo.FaceSituacaoCod = "C";
                    }
                    contexto.SaveChanges();
                }
                // Every branch has already saved, so this call only stores changes still tracked
                // by contexto.
                contexto.SaveChanges();
            }

        }

        /// <summary>
        /// Fills in at most one missing link key on the plan and returns the same instance with
        /// that key set. The else-if chain is checked in order: tooth, root, arch, hemi-arch,
        /// sextant. Example: OdontoDenteCod 0, DenteFdi 11 and OdontoRaizCod 0 runs only the tooth
        /// branch, so OdontoRaizCod stays 0 after this call.
        /// </summary>
        private DTOOdontoPlano GravaOdontoVinculos(DTOOdontoPlano plano)
        {
            using (var contexto = _smartDbOdontoContext.CreateDbContext())
            {
                // The null check runs after the context is created. The using block still disposes
                // the context when this throws.
                if (plano == null)
                {
                    throw new SmartErrorException("Parâmetro plano inválido");
                }
                if (plano.OdontoDenteCod == 0 && plano.DenteFdi > 0)
                {

                    // The patient code is read from the odontogram. If no odontogram matches,
                    // FirstOrDefault on the int list gives 0, and that 0 is passed on.
                    int pac = contexto.Odontos.Where(x => x.OdontoCod == plano.OdontoCod)
                      .Select(x => x.OdontoPac)
                      .ToList().FirstOrDefault();

                    // The (int) casts mean DenteFdi and the other codes below are nullable. The ">
                    // 0" tests are false for null, so null skips the branch.
                    OdontoDente dente = GravaDentesOdontograma(pac, plano.OdontoCod, (int)plano.DenteFdi);

                    if (dente != null)
                    {
                        plano.OdontoDenteCod = dente.OdontoDenteCod;
                        // A tooth that comes back marked absent is loaded again through this
                        // context and marked present, so a planned tooth is not shown as missing.
                        if (dente.Ausente == true)
                        {
                            dente = contexto.OdontoDentes.Where(d => d.OdontoDenteCod == dente.OdontoDenteCod).FirstOrDefault();
                            dente.Ausente = false;
                            contexto.SaveChanges();
                        }
                    }
                }
                else if (plano.OdontoRaizCod == 0 && plano.DenteFdi > 0)
                {
                    OdontoRaiz raiz = GravaRaizOdontograma(plano.OdontoCod, (int)plano.DenteFdi);
                    if (raiz != null)
                    {
                        plano.OdontoRaizCod = raiz.OdontoRaizCod;
                    }
                }
                else if (plano.OdontoArcadaCod == 0 && plano.ArcadaCod > 0)
                {
                    OdontoArcada arcada = GravarArcadasOdontograma(plano.OdontoCod, (int)plano.ArcadaCod);
                    if (arcada != null)
                    {
                        plano.OdontoArcadaCod = arcada.OdontoArcadaCod;
                    }
                }
                else if (plano.OdontoHemiarcoCod == 0 && plano.HemiarcoCod > 0)
                {
                    OdontoHemiarco hemi = GravarHemiarcoOdontograma(plano.OdontoCod, (int)plano.HemiarcoCod);
                    if (hemi != null)
                    {
                        plano.OdontoHemiarcoCod = hemi.OdontoHemiarcoCod;
                    }
                }
                else if ((plano.OdontoSextanteCod == 0 || plano.OdontoSextanteCod == null)
                    && plano.SextanteCod > 0)
                {
                    OdontoSextante sextante = GravarSextanteOdontograma(plano.OdontoCod, (int)plano.SextanteCod);
                    if (sextante != null)
                    {
                        plano.OdontoSextanteCod = sextante.OdontoSextanteCod;
                    }
                }
                // The input object itself is returned after being changed, so callers holding the
                // original reference see the new key.
                return plano;
            }


        }

        /// <summary>
        /// Returns true when any plan with a positive OrpNum has a payment status or order status
        /// that differs from the stored Orp row. Plans with OrpNum 0 or less are skipped. An empty
        /// array returns false.
        /// </summary>
        public bool VerificaPlanos(DTOOdontoPlano[] planos)
        {
            using (var contexto = _smartDbOdontoContext.CreateDbContext())
            {

                foreach (DTOOdontoPlano plano in planos)
                {
                    if (plano.OrpNum > 0)
                    {
                        // One query is made per plan that has an order number, inside the loop.
                        Orp orp = contexto.Orps.Where(x => x.OrpNum == plano.OrpNum).FirstOrDefault();

                        // Both payment statuses are trimmed, so trailing padding such as "P "
                        // against "P" does not count as a change. Two nulls compare equal, while
                        // null against an empty string counts as a change.
                        if (orp.OrpPgtCodStatus?.Trim() != plano.OrpPgtCodStatus?.Trim() || orp.OrpStatus != plano.OrpStatus)
                        {
                            return true;
                        }
                    }
                }


                // This is reached only when no checked plan differed.
                return false;
            }
        }
    }
}
