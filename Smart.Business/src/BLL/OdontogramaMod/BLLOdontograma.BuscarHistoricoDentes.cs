/*
 * Builds a tooth-by-tooth history for an odontogram from the same patient's most recent other
 * odontogram, not from the requested one. It loads the requested record only to find the patient.
 * It then picks that patient's other odontogram with the latest OdontoDthr and keeps the newest
 * row per tooth from it. Each row is joined with its tooth definition, the face status rows for
 * six face positions and the face names. The result is a list of DTOOdontoDenteBusca, which is
 * empty when the patient has no other odontogram.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Smart.Business.DTO.OdontogramaMod;
using Smart.Business.Extensao;
using Smart.Business.Shared;
using Smart.Database.Models;
using Smart.Utilidades;

namespace Smart.Business.BLL.OdontogramaMod
{
    public partial class BLLOdontograma : BLL
    {
        /// <summary>
        /// Returns a List&lt;DTOOdontoDenteBusca&gt; typed as object, and throws
        /// SmartErrorException when no odontogram has odontoCod. The "last" odontogram is chosen
        /// only by OdontoDthr among the patient's others, so it can be newer than the requested
        /// one: with the requested code 10 and others 7 and 12, the one with the latest OdontoDthr
        /// wins whichever way it dates against 10. The inner group keeps one row per DenteCod, the
        /// one with the highest DthrReg. Its ToList makes the joins and the select run as LINQ to
        /// Objects, which is what allows the select to call BuscarDenteEquivalente and
        /// buscaDentePermanenteRelativo.
        /// </summary>
        public object BuscarHistoricoDentes(int odontoCod)
        {
            // The context is disposed when the method returns, so the final ToList must run before
            // then. Returning the query unmaterialized would leave it bound to a disposed context.
            using var ctx = _smartDbOdontoContext.CreateDbContext();

            // Busca o odontograma referente ao cód informado.
            var odontograma = ctx.Odontos.FirstOrDefault(o => o.OdontoCod == odontoCod) ?? throw new SmartErrorException("Odontograma não encontrado");

            // Busca o odontograma mais recente, diferente do atual, do paciente do odontograma acima.
            var ultimoOdontograma = ctx.Odontos.Where(o => o.OdontoPac == odontograma.OdontoPac && o.OdontoCod != odontograma.OdontoCod).OrderByDescending(o => o.OdontoDthr).FirstOrDefault();

            // Busca no banco e cria um Dicionário de Faces id e nome.
            var facesDict = ctx.Faces.ToDictionaryAsync(f => f.FaceCod, f => f.FaceNome).GetAwaiter().GetResult();

            // Se não houver outros odontogramas do paciente, retorna lista vazia.
            if (ultimoOdontograma is null)
            {
                // Reached when the patient has only the requested odontogram. The face name
                // dictionary has already been loaded by this point.
                return new List<DTOOdontoDenteBusca>();
            }

            // Busca os dentes do último odontograma com as faces e situações.
            return (

                from
                    odontoDentes
                        in
                            (from x in ctx.OdontoDentes
                             where x.OdontogramaCod == ultimoOdontograma.OdontoCod
                             group x by x.DenteCod into g
                             select g.OrderByDescending(x => x.DthrReg).FirstOrDefault()).ToList()
                    join dentes
                        in ctx.Dentes
                        on odontoDentes.DenteCod equals dentes.DenteSu
                    join faceLeft in ctx.OdontoDenteFaces on new { a = dentes.DenteFaceLeft, b = odontoDentes.OdontoDenteCod } equals new { a = faceLeft.FaceCod, b = faceLeft.OdontoDenteCod } into faceLeftJoin
                    from faceLeft in faceLeftJoin.DefaultIfEmpty()
                    join faceRigth in ctx.OdontoDenteFaces on new { a = dentes.DenteFaceRight, b = odontoDentes.OdontoDenteCod } equals new { a = faceRigth.FaceCod, b = faceRigth.OdontoDenteCod } into faceRigthJoin
                    from faceRigth in faceRigthJoin.DefaultIfEmpty()
                    join faceTop in ctx.OdontoDenteFaces on new { a = dentes.DenteFaceTop, b = odontoDentes.OdontoDenteCod } equals new { a = faceTop.FaceCod, b = faceTop.OdontoDenteCod } into faceTopJoin
                    from faceTop in faceTopJoin.DefaultIfEmpty()
                    join faceLow in ctx.OdontoDenteFaces on new { a = dentes.DenteFaceLow, b = odontoDentes.OdontoDenteCod } equals new { a = faceLow.FaceCod, b = faceLow.OdontoDenteCod } into faceLowJoin
                    from faceLow in faceLowJoin.DefaultIfEmpty()
                    join faceCenter in ctx.OdontoDenteFaces on new { a = dentes.DenteFaceCenter, b = odontoDentes.OdontoDenteCod } equals new { a = faceCenter.FaceCod, b = faceCenter.OdontoDenteCod } into faceCenterJoin
                    from faceCenter in faceCenterJoin.DefaultIfEmpty()
                    join faceFundo in ctx.OdontoDenteFaces on new { a = dentes.DenteFaceFundo, b = odontoDentes.OdontoDenteCod } equals new { a = faceFundo.FaceCod, b = faceFundo.OdontoDenteCod } into faceFundoJoin
                    from faceFundo in faceFundoJoin.DefaultIfEmpty()
                    select new DTOOdontoDenteBusca
                    {
                        // DenteDeciduo is true only for the exact value "S". A face position with
                        // no matching OdontoDenteFaces row gets an empty situation string. A face
                        // code missing from the Faces table gives a null name. If two face rows
                        // share a face code and OdontoDenteCod, the tooth appears once for each.
                        DenteSu = dentes.DenteSu,
                        DenteFdi = dentes.DenteFdi,
                        DentePalmer = dentes.DentePalmer,
                        DenteDeciduo = dentes.DenteDeciduo == "S",
                        OdontoDenteSituacaoDenteCod = odontoDentes.SituacaoDenteCod,
                        Ausente = odontoDentes.Ausente,
                        OdontoDenteObs = odontoDentes.Obs,
                        situacaoL = faceLeft != null ? faceLeft.FaceSituacaoCod : "",
                        situacaoR = faceRigth != null ? faceRigth.FaceSituacaoCod : "",
                        situacaoT = faceTop != null ? faceTop.FaceSituacaoCod : "",
                        situacaoB = faceLow != null ? faceLow.FaceSituacaoCod : "",
                        situacaoC = faceCenter != null ? faceCenter.FaceSituacaoCod : "",
                        situacaoF = faceFundo != null ? faceFundo.FaceSituacaoCod : "",
                        nomeFaceL = facesDict.GetValueOrDefault(dentes.DenteFaceLeft),
                        nomeFaceR = facesDict.GetValueOrDefault(dentes.DenteFaceRight),
                        nomeFaceT = facesDict.GetValueOrDefault(dentes.DenteFaceTop),
                        nomeFaceB = facesDict.GetValueOrDefault(dentes.DenteFaceLow),
                        nomeFaceC = facesDict.GetValueOrDefault(dentes.DenteFaceCenter),
                        nomeFaceF = facesDict.GetValueOrDefault(dentes.DenteFaceFundo),
                        denteRelativo = BuscarDenteEquivalente(dentes.DenteFdi),
                        dentePermanente = buscaDentePermanenteRelativo(ultimoOdontograma.OdontoCod, dentes.DenteFdi),
                    }).ToList();
        }
    }
}
