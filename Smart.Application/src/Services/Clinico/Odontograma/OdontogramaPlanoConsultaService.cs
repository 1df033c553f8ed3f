/*
 * Reads an odontogram's plan entries and fills in display data for them, using only repository
 * reads. BuscarPlanoResumidoAsync copies the record date, lock and professional fields from a
 * clinical record found by the entry's OSM series, OSM number and SMM number. BuscarPlanoAsync
 * works on entries that have a tooth. For each one it swaps in the tooth code from an FDI lookup,
 * builds a location label and a list of face initials from the entry's first face row, and chooses
 * an icon by status. It then attaches the linked clinical records to every entry. Both methods
 * change the DTOs in place and return the same list.
 */
using System.Linq;
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.DTO.RCL;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.OdontoPlanoDenteFace;
using Smart.Application.Mapper.RegistroClinico;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Clinico.Odontograma;

public sealed class OdontogramaPlanoConsultaService(IOdontogramaRepository repository)
{
    private readonly IOdontogramaRepository _repository = repository;

    /// <summary>
    /// Passes straight through to the repository with no extra processing.
    /// </summary>
    public async Task<DTOSituacaoDenteFaces> BuscarSituacaoDenteAsync(
        int odontogramaCod,
        int denteCod)
    {
        return await _repository.BuscarSituacaoDenteAsync(odontogramaCod, denteCod);
    }

    public async Task<List<DTOOdontoPlano>> BuscarPlanoResumidoAsync(
        int? odontogramaCod,
        int? planoCod,
        int? odontoDenteCod,
        int? odontoCod,
        int? odontoRaizCod,
        int? odontoArcadaCod,
        int? odontoHemiarcoCod,
        int? odontoSextanteCod,
        bool? outros,
        bool? procedimentoExterno)
    {
        // The list returned here is the one the method returns, after the loop below changes its
        // items in place.
        var registrosPlano = await _repository.BuscarPlanoResumidoAsync(
            odontogramaCod,
            planoCod,
            odontoDenteCod,
            odontoCod,
            odontoRaizCod,
            odontoArcadaCod,
            odontoHemiarcoCod,
            odontoSextanteCod,
            outros,
            procedimentoExterno);

        foreach (DTOOdontoPlano plano in registrosPlano)
        {
            // All three key parts must be present; otherwise the entry keeps the record fields the
            // repository gave it.
            if (plano.OsmSerie.HasValue &&
                plano.OsmNum.HasValue &&
                plano.SmmNum.HasValue)
            {
                // Makes one repository call for each entry that qualifies, so the cost grows with
                // the number of entries.
                Rcl? rcl = await _repository.BuscarRclPorOsmAsync(
                    plano.OsmSerie,
                    plano.OsmNum,
                    plano.SmmNum);

                if (rcl is not null)
                {
                    plano.RclDthr = rcl.RclDthr;
                    plano.RclBloqueio = rcl.RclBloqueio;
                    plano.RclMed = rcl.RclMed;
                }
            }
        }

        return registrosPlano;
    }

    public async Task<List<DTOOdontoPlano>> BuscarPlanoAsync(
        int? odontogramaCod,
        int? planoCod,
        int? odontoDenteCod,
        int? odontoRaizCod,
        int? odontoArcadaCod,
        int? odontoHemiarcoCod,
        int? odontoSextanteCod,
        bool? outros,
        bool? procedimentoExterno)
    {
        List<DTOOdontoPlano> planos = await _repository.BuscarPlanoAsync(
            odontogramaCod,
            planoCod,
            odontoDenteCod,
            odontoRaizCod,
            odontoArcadaCod,
            odontoHemiarcoCod,
            odontoSextanteCod,
            outros,
            procedimentoExterno);

        foreach (DTOOdontoPlano plano in planos)
        {
            // A null DenteCod fails this test, so entries without a tooth skip the face, location
            // and icon steps but still get clinical records at the end.
            if (plano.DenteCod > 0)
            {
                OdontoDente? dente = await _repository.BuscarOdontoDentePorCodComTrackingAsync(
                    plano.OdontoCod,
                    plano.DenteCod!.Value);

                if (dente is not null)
                {
                    // The OdontoDente's tooth code is used as the FDI key to find the Dente, which
                    // holds the face code for each position.
                    Dente? denteBuscar = await _repository.BuscarDentePorFdiAsync(dente.DenteCod);

                    if (denteBuscar is not null)
                    {
                        // Replaces the entry's tooth code with the Dente's code; the face lookups
                        // below read the face positions from this same Dente.
                        plano.DenteCod = denteBuscar.DenteCod;
                        List<OdontoPlanoDenteFace>? odontoPlanoDenteFaces =
                            await _repository.BuscarOdontoPlanoDenteFacesPorPlanoAsync(plano.PlanoCod);

                        // Only the first face row of the plan is used to build the label and the
                        // initials.
                        if (odontoPlanoDenteFaces != null && odontoPlanoDenteFaces.Count > 0)
                        {
                            var dto = OdontoPlanoDenteFaceDTOOdontoPlanoDenteFace.ToDto(odontoPlanoDenteFaces[0]);
                            plano.Local = await FormataNomeLocalDenteAsync(dto, denteBuscar);
                            plano.facesProcedimento = await BuscaCaracterFacesAsync(dto, denteBuscar);
                        }
                    }
                }

                // Icons are chosen only here, inside the tooth branch; an entry needs OgpCod > 0
                // and a procedure whose image location, once trimmed, is "D" or "P".
                if (plano.OgpCod > 0)
                {
                    Ogp? ogp = await _repository.BuscarOgpPorCodAsync(plano.OgpCod);

                    if (ogp != null && ogp.OgpImg != null &&
                        (ogp.OgpLocalImg?.Trim() == "D" || ogp.OgpLocalImg?.Trim() == "P"))
                    {
                        if (plano.PlanoStatus == "E")
                        {
                            plano.iconeProcedimento = ogp.OgpImg.Trim();
                        }
                        else
                        {
                            // Any entry whose status is not "E" gets the red variant, for example
                            // "x.png" becomes "x_red.png".
                            plano.iconeProcedimento = ogp.OgpImg.Replace(".png", "_red.png").Trim();
                        }
                    }
                }

            }

            // Runs for every entry, whether or not it has a tooth.
            plano.registrosClinicos = await BuscarRegistroClinicoPlanoAsync(plano);
        }

        return planos;
    }

    /// <summary>
    /// Builds a comma-separated list of the first letters of the flagged face names, in the order
    /// left, right, top, low, center, fundo. For example, if left and top are flagged and their
    /// names begin with "M" and "O", the result is "M,O".
    /// </summary>
    private async Task<string> BuscaCaracterFacesAsync(
        DTOOdontoPlanoDenteFace face,
        Dente dente)
    {
        List<Face> faces = await _repository.BuscarFacesAsync();
        string result = "";

        AdicionaFace(face.FaceLeft, dente.DenteFaceLeft);
        AdicionaFace(face.FaceRight, dente.DenteFaceRight);
        AdicionaFace(face.FaceTop, dente.DenteFaceTop);
        AdicionaFace(face.FaceLow, dente.DenteFaceLow);
        AdicionaFace(face.FaceCenter, dente.DenteFaceCenter);
        AdicionaFace(face.FaceFundo, dente.DenteFaceFundo);

        return result;

        // A local function that appends to the captured result string, looking names up in the
        // face list loaded once above.
        void AdicionaFace(bool flag, int faceCod)
        {
            if (!flag) return;

            Face? faceEntity = faces.FirstOrDefault(x => x.FaceCod == faceCod);

            // A face code with no matching Face is skipped without adding a comma.
            if (faceEntity is null) return;

            string nomeFace = faceEntity.FaceNome[..1];

            if (result.Length > 0)
                result += ",";

            result += nomeFace;
        }
    }

    /// <summary>
    /// Builds a label from the first two letters of each flagged face name, each followed by a
    /// space, in the same position order as BuscaCaracterFacesAsync. For example, two faces give
    /// "Face(s) Me Oc " with a trailing space. The result is empty when no face matches.
    /// </summary>
    private async Task<string> FormataNomeLocalDenteAsync(
        DTOOdontoPlanoDenteFace face,
        Dente dente)
    {
        List<Face> faces = await _repository.BuscarFacesAsync();

        string local = "";

        if (face.FaceLeft)
        {
            string? nome = faces.Where(f => f.FaceCod == dente.DenteFaceLeft)
                                .FirstOrDefault()?.FaceNome;
            local += string.IsNullOrEmpty(nome) ? "" : nome[..2] + " ";
        }

        if (face.FaceRight)
        {
            string? nome = faces.Where(f => f.FaceCod == dente.DenteFaceRight)
                                .FirstOrDefault()?.FaceNome;
            local += string.IsNullOrEmpty(nome) ? "" : nome[..2] + " ";
        }

        if (face.FaceTop)
        {
            string? nome = faces.Where(f => f.FaceCod == dente.DenteFaceTop)
                                .FirstOrDefault()?.FaceNome;
            local += string.IsNullOrEmpty(nome) ? "" : nome[..2] + " ";
        }

        if (face.FaceLow)
        {
            string? nome = faces.Where(f => f.FaceCod == dente.DenteFaceLow)
                                .FirstOrDefault()?.FaceNome;
            local += string.IsNullOrEmpty(nome) ? "" : nome[..2] + " ";
        }

        if (face.FaceCenter)
        {
            string? nome = faces.Where(f => f.FaceCod == dente.DenteFaceCenter)
                                .FirstOrDefault()?.FaceNome;
            local += string.IsNullOrEmpty(nome) ? "" : nome[..2] + " ";
        }

        if (face.FaceFundo)
        {
            string? nome = faces.Where(f => f.FaceCod == dente.DenteFaceFundo)
                                .FirstOrDefault()?.FaceNome;
            local += string.IsNullOrEmpty(nome) ? "" : nome[..2] + " ";
        }

        return local != "" ? "Face(s) " + local : "";
    }

    /// <summary>
    /// Turns each link between the plan and a clinical record into a record DTO. Links whose record
    /// or its Smk row cannot be found are skipped.
    /// </summary>
    private async Task<List<DTORegistroClinico>> BuscarRegistroClinicoPlanoAsync(DTOOdontoPlano plano)
    {
        List<OdontoPlanoRcl> odontoPlanoRcls =
            await _repository.BuscarOdontoPlanoRclsPorPlanoAsync(plano.PlanoCod);

        var registros = new List<DTORegistroClinico>();

        foreach (OdontoPlanoRcl odontoPlanoRcl in odontoPlanoRcls)
        {
            var registro = await _repository.BuscarRclComSmkPorChaveAsync(
                odontoPlanoRcl.RclPac,
                odontoPlanoRcl.RclTpcod,
                odontoPlanoRcl.RclCod,
                odontoPlanoRcl.RclDthr);

            if (registro == null || registro.Value.Rcl == null || registro.Value.Smk == null)
                continue;

            var rcl = registro.Value.Rcl;
            var smk = registro.Value.Smk;

            // The professional's name is filled in only when a Psv exists for the record's RclMed;
            // otherwise RclMedNome keeps whatever the mapper set.
            Psv? psv = await _repository.BuscarPsvPorCodAsync(rcl.RclMed);

            DTORegistroClinico registroClinico = RclDTORegistroClinico.ToDto(rcl);

            if (psv != null)
            {
                registroClinico.RclMedNome = psv.PsvNome.Trim();
            }

            // The confidentiality flag comes from the Smk row, not from the clinical record
            // itself.
            registroClinico.RclIndSigiloso = smk.SmkIndSigiloso;

            registros.Add(registroClinico);
        }

        return registros;
    }
}
