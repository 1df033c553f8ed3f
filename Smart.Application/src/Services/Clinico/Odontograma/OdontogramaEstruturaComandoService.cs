/*
 * Creates, on first request, the records that link an odontogram to a tooth, its faces, a root, an
 * arch, a half-arch or a sextant, and writes the tooth and face situations. Each creation method
 * first looks for an existing record and returns it when found, so repeating a call does not
 * insert a second row; only the tooth method may also change a found record. New rows take their
 * time from the unit's clock, and roots, arches, half-arches and sextants also take a key from the
 * table counter. The creation methods wrap their commit in the audit calls, IniciaQuery before and
 * RealizaAuditoria after. GravarInfoDenteAsync and its face helper commit without them, and
 * GravarInfoDenteAsync hands the final read-back to the query service.
 */
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Extensao;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Clinico.Odontograma;

public sealed class OdontogramaEstruturaComandoService
{
    private readonly IOdontogramaRepository _repository;
    private readonly IUnitOfWork _unitOfWork;
    /// <summary>
    /// Source of new keys, with one counter name per table: "ODR" for roots, "ODA" for arches,
    /// "ODH" for half-arches and "ODS" for sextants.
    /// </summary>
    private readonly ContadorTabela _contadorTabela;
    private readonly FusoHorario _fusoHorario;
    /// <summary>
    /// Every audited commit here calls IniciaQuery before CommitAsync and RealizaAuditoria after
    /// it, and keeps that order.
    /// </summary>
    private readonly Auditoria _auditoria;
    /// <summary>
    /// Used only at the end of GravarInfoDenteAsync, to read back the stored face situations.
    /// </summary>
    private readonly OdontogramaConsultaService _consulta;

    public OdontogramaEstruturaComandoService(
        IOdontogramaRepository repository,
        IUnitOfWork unitOfWork,
        ContadorTabela contadorTabela,
        FusoHorario fusoHorario,
        Auditoria auditoria,
        OdontogramaConsultaService consulta)
    {
        _repository = repository;
        _unitOfWork = unitOfWork;
        _contadorTabela = contadorTabela;
        _fusoHorario = fusoHorario;
        _auditoria = auditoria;
        _consulta = consulta;
    }

    /// <summary>
    /// Both the tooth code and the odontogram code must be non-zero; otherwise a warning exception
    /// is raised before any lookup is made.
    /// </summary>
    public async Task<OdontoDente> GravaDentesOdontogramaAsync(int pacReg, int odontoCod, int DenteCod, int? Situacao = null)
    {
        if (DenteCod == 0)
            throw new SmartWarningException("Código Dente FDI inválido");
        if (odontoCod == 0)
            throw new SmartWarningException("Código do odontograma inválido inválido");

        OdontoDente? denteJaExiste = await _repository.VerificarDenteJaExisteAsync(odontoCod, DenteCod);
        // A tooth already on the odontogram gets no new row. A non-null Situacao is written
        // through a separately loaded tracked copy and committed with audit. The value returned is
        // the record from the existence check, not that tracked copy.
        if (denteJaExiste != null)
        {
            if (Situacao != null)
            {
                OdontoDente Dente = await _repository.BuscarOdontoDentePorCodComTrackingAsync(odontoCod, DenteCod);
                Dente.SituacaoDenteCod = Situacao;
                _repository.AtualizarOdontoDente(Dente);
                await _auditoria.IniciaQuery();
                await _unitOfWork.CommitAsync();
                await _auditoria.RealizaAuditoria();
            }
            return denteJaExiste;
        }

        var DthrAtual = await _fusoHorario.ObterHoraUnidade();
        OdontoDente denteInserir = new OdontoDente();
        denteInserir.OdontogramaCod = odontoCod;
        denteInserir.DenteCod = DenteCod;
        denteInserir.DthrReg = DthrAtual;
        // A null Situacao leaves the new tooth's situation unset here.
        if (Situacao != null)
            denteInserir.SituacaoDenteCod = Situacao;
        await _repository.AdicionarOdontoDenteAsync(denteInserir);
        await _auditoria.IniciaQuery();
        await _unitOfWork.CommitAsync();
        await _auditoria.RealizaAuditoria();
        return denteInserir;
    }

    /// <summary>
    /// DenteCod is taken as an FDI number and resolved to the tooth's own code. That code is used
    /// both to find an existing root and as DenteRaizCod on a new one.
    /// </summary>
    public async Task<OdontoRaiz> GravaRaizOdontogramaAsync(int odontoCod, int DenteCod)
    {
        var horaAtual = await _fusoHorario.ObterHoraUnidade();
        Dente dente = await _repository.BuscarDentePorFdiAsync(DenteCod);
        OdontoRaiz? raiz = await _repository.BuscarOdontoRaizAsync(odontoCod, dente.DenteCod);
        OdontoRaiz raizInserir = new OdontoRaiz();
        if (raiz == null)
        {
            raizInserir.OdontoRaizCod = await _contadorTabela.ObterContador("ODR", 0);
            raizInserir.OdontoCod = odontoCod;
            raizInserir.DenteRaizCod = dente.DenteCod;
            raizInserir.DthrReg = horaAtual;
            // A new root gets its key from the "ODR" counter and situation code 2.
            raizInserir.SituacaoCod = 2;
            await _repository.AdicionarOdontoRaizAsync(raizInserir);
            await _auditoria.IniciaQuery();
            await _unitOfWork.CommitAsync();
            await _auditoria.RealizaAuditoria();
            return raizInserir;
        }

        return raiz;
    }

    /// <summary>
    /// When dente is not supplied, it is looked up with odontoDente.DenteCod as an FDI number, and
    /// a missing match raises an error. Without executaSave, the new face rows are only added to
    /// the repository; this method does not commit them, so the caller's next commit through the
    /// same unit of work must do so.
    /// </summary>
    public async Task GravaFacesDenteAsync(OdontoDente odontoDente, Dente? dente = null, bool executaSave = false)
    {
        if (dente == null)
        {
            dente = await _repository.BuscarDentePorFdiAsync(odontoDente.DenteCod);
            if (dente == null)
            {
                throw new SmartErrorException("Parâmetro dente incorreto");
            }
        }

        // The loop runs over the face catalogue rather than over the tooth's six face slots. A
        // face code held by two slots therefore yields one row, and a slot code missing from the
        // catalogue yields none.
        List<Face> faces = await _repository.BuscarFacesAsync();
        foreach (Face face in faces)
        {
            if ((dente.DenteFaceLeft == face.FaceCod) || (dente.DenteFaceRight == face.FaceCod) ||
                (dente.DenteFaceTop == face.FaceCod) || (dente.DenteFaceLow == face.FaceCod) ||
                (dente.DenteFaceCenter == face.FaceCod) || (dente.DenteFaceFundo == face.FaceCod))
            {
                OdontoDenteFace denteFace = new OdontoDenteFace()
                {
                    OdontoCod = odontoDente.OdontogramaCod,
                    DenteCod = dente.DenteCod,
                    FaceCod = face.FaceCod,
                    FaceSituacaoCod = "",
                };

                // A row is added only when this odontogram, tooth and face have none yet, so
                // existing face situations are never reset to the empty string.
                OdontoDenteFace? odontoDenteFace = await _repository.BuscarOdontoDenteFaceAsync(
                    odontoDente.OdontogramaCod,
                    dente.DenteCod,
                    denteFace.FaceCod);

                if (odontoDenteFace == null)
                {
                    await _repository.AdicionarOdontoDenteFaceAsync(denteFace);
                }
            }
        }

        if (executaSave)
        {
            await _auditoria.IniciaQuery();
            await _unitOfWork.CommitAsync();
            await _auditoria.RealizaAuditoria();
        }
    }

    /// <summary>
    /// The arch code must be non-zero. The existing row is looked up by the arch definition's code,
    /// and a new row gets an "ODA" key, situation "A" and the unit's time.
    /// </summary>
    public async Task<OdontoArcada> GravarArcadasOdontogramaAsync(int odontoCod, int arcadaCod)
    {
        if (arcadaCod == 0)
            throw new SmartErrorException("Parâmetro código de arcada inválido");

        DenteArcada arcada = await _repository.BuscarDenteArcadaAsync(arcadaCod);
        OdontoArcada? odontoArcada = await _repository.BuscarOdontoArcadaAsync(odontoCod, arcada.ArcadaCod);
        if (odontoArcada == null)
        {
            OdontoArcada odontoArcadaInserir = new OdontoArcada();
            odontoArcadaInserir.OdontoArcadaCod = await _contadorTabela.ObterContador("ODA", 0);
            odontoArcadaInserir.OdontoCod = odontoCod;
            odontoArcadaInserir.ArcadaCod = arcada.ArcadaCod;
            odontoArcadaInserir.ArcadaSituacao = "A";
            odontoArcadaInserir.ArcadaDthr = await _fusoHorario.ObterHoraUnidade();
            await _repository.AdicionarOdontoArcadaAsync(odontoArcadaInserir);
            await _auditoria.IniciaQuery();
            await _unitOfWork.CommitAsync();
            await _auditoria.RealizaAuditoria();
            return odontoArcadaInserir;
        }

        return odontoArcada;
    }

    /// <summary>
    /// Both codes must be non-zero. A new half-arch row gets an "ODH" key, situation "A" and the
    /// unit's time.
    /// </summary>
    public async Task<OdontoHemiarco> GravarHemiarcoOdontogramaAsync(int odontoCod, int hemiarcoCod)
    {
        if (hemiarcoCod == 0)
            throw new SmartErrorException("Parâmetro código hemiarco inválido");
        if (odontoCod == 0)
            throw new SmartErrorException("Parâmetro código odontograma inválido");

        DenteHemiarco dhemiarco = await _repository.BuscarDenteHemiarcoAsync(hemiarcoCod);
        OdontoHemiarco? odontoHemiarco = await _repository.BuscarOdontoHemiarcoAsync(odontoCod, dhemiarco.HemiarcoCod);
        if (odontoHemiarco == null)
        {
            OdontoHemiarco odontoHemiarcoNovo = new OdontoHemiarco();
            odontoHemiarcoNovo.OdontoHemiarcoCod = await _contadorTabela.ObterContador("ODH", 0);
            odontoHemiarcoNovo.OdontoCod = odontoCod;
            odontoHemiarcoNovo.HemiarcoCod = hemiarcoCod;
            odontoHemiarcoNovo.HemiarcoSituacao = "A";
            odontoHemiarcoNovo.HemiarcoDthr = await _fusoHorario.ObterHoraUnidade();
            await _repository.AdicionarOdontoHemiarcoAsync(odontoHemiarcoNovo);
            await _auditoria.IniciaQuery();
            await _unitOfWork.CommitAsync();
            await _auditoria.RealizaAuditoria();
            return odontoHemiarcoNovo;
        }

        return odontoHemiarco;
    }

    /// <summary>
    /// The sextant and odontogram codes must be non-zero. The optional hemiarcoCod and arcadaCod
    /// are stored as given, null included, and a new row gets an "ODS" key.
    /// </summary>
    public async Task<OdontoSextante> GravarSextanteOdontogramaAsync(int odontoCod, int sextanteCod, int? hemiarcoCod, int? arcadaCod)
    {
        if (sextanteCod == 0)
            throw new SmartErrorException("Parâmetro código sextante inválido");
        if (odontoCod == 0)
            throw new SmartErrorException("Parâmetro código odontograma inválido");

        DenteSextante sextante = await _repository.BuscarDenteSextanteAsync(sextanteCod);
        OdontoSextante? odontoSextante = await _repository.BuscarOdontoSextanteAsync(odontoCod, sextanteCod);
        if (odontoSextante == null)
        {
            OdontoSextante odontoSextanteInserir = new OdontoSextante();
            odontoSextanteInserir.OdontoSextanteCod = await _contadorTabela.ObterContador("ODS", 0);
            odontoSextanteInserir.OdontoCod = odontoCod;
            odontoSextanteInserir.SextanteCod = sextante.DenteSextanteCod;
            // The listing finds the sextant by its half-arch and arch, so both are kept with it.
            odontoSextanteInserir.HemiarcoCod = hemiarcoCod;
            odontoSextanteInserir.ArcadaCod = arcadaCod;
            odontoSextanteInserir.SextanteSituacao = "A";
            odontoSextanteInserir.SextanteDthr = await _fusoHorario.ObterHoraUnidade();
            await _repository.AdicionarOdontoSextanteAsync(odontoSextanteInserir);
            await _auditoria.IniciaQuery();
            await _unitOfWork.CommitAsync();
            await _auditoria.RealizaAuditoria();
            return odontoSextanteInserir;
        }

        return odontoSextante;
    }

    /// <summary>
    /// A null NovaSituacao leaves the face untouched and skips the commit. Any other value, the
    /// empty string included, is written, and the face row is inserted when it does not exist. Each
    /// call commits on its own, without the audit calls.
    /// </summary>
    private async Task AtualizarFaceAsync(int OdontoCod, int DenteCod, int FaceCod, string NovaSituacao)
    {
        if (NovaSituacao == null)
        {
            return;
        }
        OdontoDenteFace? odontoDenteFace = await _repository.BuscarOdontoDenteFaceAsync(OdontoCod, DenteCod, FaceCod);
        if (odontoDenteFace == null)
        {
            OdontoDenteFace ODFacesInserir = new OdontoDenteFace();
            ODFacesInserir.OdontoCod = OdontoCod;
            ODFacesInserir.DenteCod = DenteCod;
            ODFacesInserir.FaceCod = FaceCod;
            ODFacesInserir.FaceSituacaoCod = NovaSituacao;
            await _repository.AdicionarOdontoDenteFaceAsync(ODFacesInserir);
        }
        else
        {
            odontoDenteFace.FaceSituacaoCod = NovaSituacao;
        }

        await _unitOfWork.CommitAsync();
    }

    /// <summary>
    /// Brings one tooth of an odontogram to the state described by the DTO and returns the same DTO
    /// refilled from storage. The DTO's DenteCod is treated as an FDI number, and the resolved
    /// tooth supplies the six face codes.
    /// </summary>
    public async Task<DTOOdontoDente> GravarInfoDenteAsync(DTOOdontoDente odontoDente)
    {
        Dente dente = await _repository.BuscarDentePorFdiAsync(odontoDente.DenteCod);
        OdontoDente? _odontoDente = await _repository.BuscarOdontoDenteAsync(odontoDente.OdontoCod, odontoDente.DenteCod);
        // When the tooth is not yet on the odontogram, it is created through
        // GravaDentesOdontogramaAsync, which commits with audit, using the patient taken from the
        // odontogram. It is then loaded again, so the changes below go to the stored row.
        if (_odontoDente == null)
        {
            Odonto odontograma = await _repository.BuscarOdontoCompletoAsync(odontoDente.OdontoCod);
            _odontoDente = await GravaDentesOdontogramaAsync(odontograma.OdontoPac, odontoDente.OdontoCod, dente.DenteCod);
            _odontoDente = await _repository.BuscarOdontoDentePorCodAsync(_odontoDente.OdontogramaCod, _odontoDente.DenteCod);
        }

        // The situation is replaced only when the DTO carries one that differs, so null keeps the
        // stored value. Ausente, by contrast, is always copied from the DTO.
        if (odontoDente.SituacaoDente != null && odontoDente.SituacaoDente != _odontoDente.SituacaoDenteCod)
        {
            _odontoDente.SituacaoDenteCod = odontoDente.SituacaoDente;
        }

        _odontoDente.Ausente = odontoDente.Ausente;
        _repository.AtualizarOdontoDente(_odontoDente);
        // The tooth is committed before the faces, because each face update below commits
        // separately.
        await _unitOfWork.CommitAsync();

        // Faces are updated in the order left, right, top, low, centre and back, each slot paired
        // with its DTO field. For example, SituacaoL null with SituacaoR "" leaves the left face
        // as it was and writes an empty situation to the right face.
        await AtualizarFaceAsync(_odontoDente.OdontogramaCod, dente.DenteCod, dente.DenteFaceLeft, odontoDente.SituacaoL);
        await AtualizarFaceAsync(_odontoDente.OdontogramaCod, dente.DenteCod, dente.DenteFaceRight, odontoDente.SituacaoR);
        await AtualizarFaceAsync(_odontoDente.OdontogramaCod, dente.DenteCod, dente.DenteFaceTop, odontoDente.SituacaoT);
        await AtualizarFaceAsync(_odontoDente.OdontogramaCod, dente.DenteCod, dente.DenteFaceLow, odontoDente.SituacaoB);
        await AtualizarFaceAsync(_odontoDente.OdontogramaCod, dente.DenteCod, dente.DenteFaceCenter, odontoDente.SituacaoC);
        await AtualizarFaceAsync(_odontoDente.OdontogramaCod, dente.DenteCod, dente.DenteFaceFundo, odontoDente.SituacaoF);
        // The tooth is read back after all commits, so the returned DTO shows the stored values
        // rather than the request's.
        OdontoDente? dte = await _repository.BuscarOdontoDenteAsync(odontoDente.OdontoCod, odontoDente.DenteCod, true);
        odontoDente.OdontoCod = dte.OdontogramaCod;
        odontoDente.DenteCod = dte.DenteCod;
        odontoDente.Ausente = dte.Ausente.GetValueOrDefault();
        odontoDente.SituacaoDente = dte.SituacaoDenteCod;
        DTOSituacaoDenteFaces? fullDente = await _consulta.BuscarSituacaoDenteAsync(dte.OdontogramaCod, dte.DenteCod);
        // Null face situations, and a tooth with no situation data at all, both come back as empty
        // strings, so the six returned face fields are never null.
        if (fullDente != null)
        {
            odontoDente.SituacaoL = fullDente.LEFTI ?? "";
            odontoDente.SituacaoR = fullDente.RIGTHI ?? "";
            odontoDente.SituacaoT = fullDente.TOPO ?? "";
            odontoDente.SituacaoB = fullDente.BAIXO ?? "";
            odontoDente.SituacaoC = fullDente.CENTRO ?? "";
            odontoDente.SituacaoF = fullDente.FUNDO ?? "";
        }
        else
        {
            odontoDente.SituacaoL = "";
            odontoDente.SituacaoR = "";
            odontoDente.SituacaoT = "";
            odontoDente.SituacaoB = "";
            odontoDente.SituacaoC = "";
            odontoDente.SituacaoF = "";
        }

        return odontoDente;
    }
}
