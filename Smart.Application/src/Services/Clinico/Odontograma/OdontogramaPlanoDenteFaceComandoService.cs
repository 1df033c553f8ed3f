/*
 * Rebuilds the face row of a plan entry from the entry's comma-separated face text.
 * SincronizarFacesDoPlanoAsync does nothing when the stored entry has no tooth. Otherwise it
 * deletes and commits the existing face rows, then, if there is face text, calls
 * AtualizaOdontoDenteFacesAsync. That method creates one new row keyed by the "OPF" counter. For
 * each face token it sets the matching position flag on the row and updates the face situation on
 * the odontogram tooth. Each of these stages commits separately, so earlier stages stay saved if a
 * later one throws.
 */
using System.Linq;
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Clinico.Odontograma;

public sealed class OdontogramaPlanoDenteFaceComandoService(
    IOdontogramaRepository repository,
    IUnitOfWork unitOfWork,
    ContadorTabela contadorTabela,
    OdontogramaEstruturaComandoService estrutura,
    OdontogramaConsultaService consulta)
{
    private readonly IOdontogramaRepository _repository = repository;
    private readonly IUnitOfWork _unitOfWork = unitOfWork;
    private readonly ContadorTabela _contadorTabela = contadorTabela;
    private readonly OdontogramaEstruturaComandoService _estrutura = estrutura;
    private readonly OdontogramaConsultaService _consulta = consulta;

    public async Task SincronizarFacesDoPlanoAsync(
        DTOOdontoPlano plano,
        OdontoPlano planoContexto)
    {
        if (planoContexto.DenteCod <= 0) return;

        List<OdontoPlanoDenteFace> faces =
            await _repository.BuscarOdontoPlanoDenteFacesPorPlanoAsync(planoContexto.PlanoCod);

        if (faces.Count > 0)
        {
            _repository.RemoverOdontoPlanoDenteFaces(faces);

            await _unitOfWork.CommitAsync();
        }

        if (!string.IsNullOrEmpty(plano.facesProcedimento))
        {
            await AtualizaOdontoDenteFacesAsync(plano, planoContexto);
        }
    }

    /// <summary>
    /// Finds the Dente by the DTO's tooth code and the Face by its exact name, then sets the flag
    /// for the position whose face code matches. If the name is not found, the row is returned
    /// unchanged.
    /// </summary>
    private async Task<OdontoPlanoDenteFace> VerificaFaceOdontoPlanoAsync(
        string face,
        DTOOdontoPlano plano,
        OdontoPlanoDenteFace odontoFace)
    {
        Dente? dente = await _repository.BuscarDentePorFdiComTrackingAsync(plano.DenteCod!.Value);

        Face? faceBuscar = await _repository.BuscarFacePorNomeAsync(face);

        if (faceBuscar is null) return odontoFace;

        int faceCod = faceBuscar.FaceCod;

        // Because this is an else-if chain, only the first position that matches the face code is
        // flagged.
        if (dente.DenteFaceLeft == faceCod)
        {
            odontoFace.FaceLeft = true;
        }
        else if (dente.DenteFaceRight == faceCod)
        {
            odontoFace.FaceRight = true;
        }
        else if (dente.DenteFaceTop == faceCod)
        {
            odontoFace.FaceTop = true;
        }
        else if (dente.DenteFaceLow == faceCod)
        {
            odontoFace.FaceLow = true;
        }
        else if (dente.DenteFaceCenter == faceCod)
        {
            odontoFace.FaceCenter = true;
        }
        else if (dente.DenteFaceFundo == faceCod)
        {
            odontoFace.FaceFundo = true;
        }

        return odontoFace;
    }

    private async Task VerificaFaceOdontoDenteAsync(string face, DTOOdontoPlano plano)
    {
        List<Face> faces = await _repository.BuscarFacesAsync();

        // Matches the token as a case-insensitive prefix of the face name; when nothing matches,
        // FirstOrDefault yields 0 as the face code.
        int faceCod = faces
            .Where(f => f.FaceNome.StartsWith(face, StringComparison.OrdinalIgnoreCase))
            .Select(f => f.FaceCod)
            .FirstOrDefault();

        OdontoDente? odontoDente =
            await _repository.BuscarOdontoDentePorCodComTrackingAsync(plano.OdontoCod, plano.DenteCod!.Value);

        if (odontoDente is null) return;

        // Face rows for the tooth are written and saved first so the lookup below can find the face.
        await _estrutura.GravaFacesDenteAsync(odontoDente, executaSave: true);

        List<DTOOdontoDenteBusca> denteBusca = await _consulta.BuscarDentesAsync(
            odontoDente.OdontogramaCod,
            odontoDente.DenteCod);

        OdontoDenteFace? odontoDenteFace = await _repository.BuscarOdontoDenteFacePorCodAsync(
            odontoDente.OdontogramaCod,
            denteBusca[0].DenteCod,
            faceCod);

        if (odontoDenteFace is null) return;

        // Status "E" sets the face situation to "R"; any other status sets it to "C".
        odontoDenteFace.FaceSituacaoCod = plano.PlanoStatus == "E" ? "R" : "C";

        _repository.AtualizarOdontoDenteFace(odontoDenteFace);

        await _unitOfWork.CommitAsync();
    }

    private async Task AtualizaOdontoDenteFacesAsync(
        DTOOdontoPlano plano,
        OdontoPlano planoContexto)
    {
        // A single row gathers the flags from all tokens and is added only after the loop.
        OdontoPlanoDenteFace odontoPlanoDenteFace = new()
        {
            PlanoDenteFaceCod = await _contadorTabela.ObterContador("OPF"),
            OdontoPlano = plano.PlanoCod
        };

        // The tokens are not trimmed before they are used for name lookups.
        string[] faces = plano.facesProcedimento!.Split(",");

        foreach (var face in faces)
        {
            odontoPlanoDenteFace = await VerificaFaceOdontoPlanoAsync(face, plano, odontoPlanoDenteFace);
            await VerificaFaceOdontoDenteAsync(face, plano);
        }

        await _repository.AdicionarOdontoPlanoDenteFaceAsync(odontoPlanoDenteFace);

        await _unitOfWork.CommitAsync();
    }
}
