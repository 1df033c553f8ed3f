/*
 * Saves a clinical record (Rcl) for a patient and service item and then carries its effects into
 * related rows. GravarRegistroClinicoAsync either updates the record found for the request's key
 * or builds a new one. Rich-text content is converted through SyncFusion, and form answers are
 * parsed into Rcd rows that are saved one by one and rendered back into RclTxt. A conclusion flag
 * is derived from those rows against reference ranges, qualifiers or a bacteriology list. After
 * the main commit, exam flags, the service order, the order item and an Rda row may be updated,
 * each with its own commit and audit. ReplicarRegistroClinicoAsync copies one record's content
 * onto other existing records through the same content paths.
 */
using Smart.Application.DTO.FilaDeEspera;
using Smart.Application.DTO.RCL;
using Smart.Application.DTO.RegistroClinico;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.RegistroClinico;
using Smart.Application.ServiceUtil;
using Ini = Smart.Application.ServiceUtil.Ini;
using Smart.Application.UTIL.Syncfusion;
using Smart.Domain.Entities;
using Smart.Util;
using System.Globalization;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace Smart.Application.Services.Clinico.RegistroClinico;

/// <summary>
/// Stateless apart from injected collaborators, so every call reloads what it needs from the
/// repositories and the Ini settings.
/// </summary>
public sealed class RegistroClinicoGravacaoComandoService
{
    private readonly IRegistroClinicoRepository _registroClinicoRepository;
    private readonly IUnitOfWork _unitOfWork;
    private readonly IRequestContext _requestContext;
    private readonly SyncFusion _syncFusion;
    private readonly FusoHorario _fusoHorario;
    private readonly Auditoria _auditoria;
    private readonly Ini _ini;
    private readonly OrdemServicoService _ordemServicoService;
    private readonly ContadorTabela _contadorTabela;
    private readonly IOrdemServicoRepository _ordemServicoRepository;

    /// <summary>
    /// Splits a form field name into descriptor code and attribute number. For "c123#01q_0", 'c' is
    /// the letter, 123 is descritor, '#' is the separator, 01 is atributo, 'q' is the trailing
    /// letter and "_0" is the optional suffix. MontarDadosReplicacao builds names in exactly this
    /// shape, so replicated text parses back through this pattern.
    /// </summary>
    private static readonly Regex NomeCampoFormularioRegex = new(
        @"(?:^|_)[a-zA-Z](?<descritor>\d+)[#_](?<atributo>\d+)[a-zA-Z](?:_\d+)?$",
        RegexOptions.Compiled);

    public RegistroClinicoGravacaoComandoService(
        IRegistroClinicoRepository registroClinicoRepository,
        IOrdemServicoRepository ordemServicoRepository,
        IUnitOfWork unitOfWork,
        IRequestContext requestContext,
        SyncFusion syncFusion,
        FusoHorario fusoHorario,
        Auditoria auditoria,
        Ini ini,
        OrdemServicoService ordemServicoService,
        ContadorTabela contadorTabela)
    {
        _registroClinicoRepository = registroClinicoRepository;
        _ordemServicoRepository = ordemServicoRepository;
        _unitOfWork = unitOfWork;
        _requestContext = requestContext;
        _syncFusion = syncFusion;
        _fusoHorario = fusoHorario;
        _auditoria = auditoria;
        _ini = ini;
        _ordemServicoService = ordemServicoService;
        _contadorTabela = contadorTabela;
    }

    /// <summary>
    /// Returns the same DTO it received, after mutation: IndGeraOs is set, and RclTxt, RclLaudoRtf
    /// and dados may be rewritten along the way. Persistence happens in several separate commits
    /// rather than as one transaction.
    /// </summary>
    public async Task<DTORegistroClinico> GravarRegistroClinicoAsync(DTORegistroClinico registroClinico)
    {
        // Patient 0 means no patient was chosen. Every later lookup is keyed by the patient, so
        // the call stops here.
        if (registroClinico.RclPac == 0)
        {
            throw new SmartWarningException("Paciente não identificado.[PAC01]");
        }

        var pac = await _ordemServicoRepository.BuscarPacPorRegAsync(registroClinico.RclPac);
        var apm = await _ordemServicoRepository.BuscarSmkAsync(registroClinico.RclCod, registroClinico.RclTpcod);
        
        // A null sex counts as "A", which matches anyone. The check fails only when the item is
        // restricted and differs: a patient "F" with an item "M" throws, while an item "A" or null
        // passes for any patient.
        var sexoPac = pac.PacSexo ?? "A";
        var sexoCod = apm.SmkSexo ?? "A";
        if ((sexoCod != "A") && (sexoPac != sexoCod))
        {
            throw new SmartWarningException("Este item é incompatível com o sexo do paciente.");
        }

        var registroExistente = await _registroClinicoRepository.BuscarRegistroExistenteAsync(registroClinico);
        var Registro = new Rcl();
        // The unit's local time is read once, so every timestamp written below (update, release,
        // collection, conclusion age) agrees.
        var dtAgora = await _fusoHorario.ObterHoraUnidade();
        var usrLogin = _requestContext.ClaimSmart.Usuario;

        // Update path: the record already exists for the key, and Smk holds the service item's
        // settings.
        if (registroExistente.Rcl is not null)
        {
            // SMK_ATEST holds the code of the certificate item, and "N" disables the check. A
            // record with that code, compared trimmed and ignoring case, whose status is "I" is
            // locked.
            var smkAtest = await _ini.GetIni("CONSULT", "SMK_ATEST", "N");
            if (smkAtest != "N" && !string.IsNullOrWhiteSpace(registroExistente.Rcl.RclCod) &&
                string.Equals(registroExistente.Rcl.RclCod.Trim(), smkAtest.Trim(), StringComparison.OrdinalIgnoreCase) &&
                registroExistente.Rcl.RclStat == "I")
            {
                throw new SmartWarningException("Este atestado foi impresso e não pode ser editado.");
            }

            // SmkLd selects how content is stored. "02" writes the converted rich text straight
            // onto the tracked entity. "15" parses the form, and its rebuilt text is copied onto
            // the entity afterwards. Any other value runs both paths when their inputs are
            // present.
            if (registroExistente.Smk.SmkLd == "02")
            {
                AplicarConteudoDiversos(registroClinico, registroExistente.Rcl);
            }
            else if (registroExistente.Smk.SmkLd == "15")
            {
                await ProcessarFormularioAsync(registroClinico);
                registroExistente.Rcl.RclTxt = registroClinico.RclTxt;
            }
            else
            {
                await ProcessaOutrosAsync(registroClinico, registroExistente.Rcl);
            }

            // An empty incoming status keeps the stored one, so partial saves do not clear it.
            if (!string.IsNullOrEmpty(registroClinico.RclStat))
            {
                registroExistente.Rcl.RclStat = registroClinico.RclStat;
            }

            registroClinico.IndGeraOs = registroExistente.Smk.SmkIndGeraOsRcl == "S";

            registroExistente.Rcl.RclUsrLogin = usrLogin;
            registroExistente.Rcl.RclDthrAtual = dtAgora;
            // Release ("L") stamps release and typing with the same user and time and resets the
            // print count and device flag.
            if (registroClinico.RclStat == "L")
            {
                registroExistente.Rcl.RclDthrLib = dtAgora;
                registroExistente.Rcl.RclUsrLoginLib = usrLogin;
                registroExistente.Rcl.RclDthrDigit = dtAgora;
                registroExistente.Rcl.RclUsrLoginDigit = usrLogin;
                registroExistente.Rcl.RclIndAparelho = "N";
                registroExistente.Rcl.RclVias = 0;
                registroExistente.Rcl.RclIndAvaliado = "S";
            }

            // The collection date is set only once. It comes from the linked order when both order
            // keys are known, falling back to now when the order is not found.
            var dtColeta = registroExistente.Rcl.RclDtColeta;
            if (dtColeta is null)
            {
                // The stored order key wins over the incoming one.
                var osmSerie = registroExistente.Rcl.RclOsmSerie ?? registroClinico.RclOsmSerie;
                var osmNum = registroExistente.Rcl.RclOsm ?? registroClinico.RclOsm;
                if (osmSerie is not null && osmNum is not null)
                {
                    var osmColeta = await _registroClinicoRepository.BuscarOsmPorChaveAsync(osmSerie.Value, osmNum.Value);
                    registroExistente.Rcl.RclDtColeta = osmColeta?.OsmDthr ?? dtAgora;
                }
                else
                {
                    registroExistente.Rcl.RclDtColeta = dtAgora;
                }
            }

            // The Rcd rows are read here, after ProcessarFormularioAsync above has stored them, so
            // the conclusion reflects the values just saved. Without form data, an existing
            // conclusion is kept and only a missing one becomes "?".
            if (!string.IsNullOrEmpty(registroClinico.dados))
            {
                var rcds = await _registroClinicoRepository.BuscarRcdsPorRegistroAsync(registroClinico.RclPac, registroClinico.RclTpcod, registroClinico.RclCod, registroClinico.RclDthr);
                registroExistente.Rcl.RclConclusao = await ComputarConclusaoAsync(registroClinico.RclPac, registroExistente.Smk.SmkTipo, registroExistente.Smk.SmkCod, rcds, dtAgora);
            }
            else if (registroExistente.Rcl.RclConclusao is null)
            {
                registroExistente.Rcl.RclConclusao = "?";
            }

            registroExistente.Rcl.RclAsoAuto = "N";
            // The sector is filled only when absent and is never overwritten on later saves.
            if (registroExistente.Rcl.RclCcihStrCod is null)
            {
                registroExistente.Rcl.RclCcihStrCod = await ObterStrCodAsync(registroExistente.Rcl.RclPac, registroExistente.Rcl.RclHsp, dtAgora);
            }

            if (registroClinico.RclIndLab is not null)
            {
                registroExistente.Rcl.RclIndLab = registroClinico.RclIndLab;
            }

            // The patient version is replaced only when one exists at this time, so a stored
            // version is not cleared.
            var pacVersaoExistente = await _registroClinicoRepository.ObterPacVersaoPorDataAsync(registroExistente.Rcl.RclPac, dtAgora);
            if (pacVersaoExistente.HasValue)
            {
                registroExistente.Rcl.RclPacVersao = pacVersaoExistente;
            }

            // These two are copied unconditionally, so a null in the request clears them.
            registroExistente.Rcl.RclCodIntegraNexodata = registroClinico.RclCodIntegraNexodata;
            registroExistente.Rcl.RclBloqueio = registroClinico.RclBloqueio;

            // Registro now points at the tracked entity, so the post-commit steps below see the
            // saved state.
            Registro = registroExistente.Rcl;
        }
        else
        {
            // Insert path: a new Rcl is filled from the request and the service item.
            var osm = new Osm();
            // A record time later than the unit's current time is rejected. For example, 10:05
            // requested at 10:00 unit time throws.
            if (registroClinico.RclDthr > dtAgora)
            {
                throw new SmartWarningException("A Data/Hora do Registro clínico não pode ser superior que a atual");
            }

            var smk = await _registroClinicoRepository.BuscarSmkPorRegistroClinicoAsync(registroClinico);
            registroClinico.IndGeraOs = smk.SmkIndGeraOsRcl == "S";

            if (smk.SmkLd == "02")
            {
                AplicarConteudoDiversos(registroClinico, null);
            }
            else if (smk.SmkLd == "15")
            {
                await ProcessarFormularioAsync(registroClinico);
            }
            else
            {
                await ProcessaOutrosAsync(registroClinico, null);
            }

            // The habilitation check runs only when the logged-in user maps to a provider.
            // Otherwise no check is made and RclMed becomes 0.
            var prestadorAtual = await _registroClinicoRepository.BuscarPrestadorAtualAsync(usrLogin);
            if (prestadorAtual is not null && !await _registroClinicoRepository.VerificarHabilitacaoPrestadorAsync(prestadorAtual.PsvCod, smk.SmkTipo, smk.SmkCod))
            {
                throw new SmartWarningException("Você não possui habilitação para dar laudo a este serviço.");
            }

            Registro.RclDthr = registroClinico.RclDthr;
            // Type and code come from the service item loaded from the repository, not from the
            // request.
            Registro.RclTpcod = smk.SmkTipo;
            Registro.RclCod = smk.SmkCod;
            Registro.RclPac = registroClinico.RclPac;
            // For SmkLd "02" and the rich-text path, AplicarConteudoDiversos was called with no
            // target, so the converted RTF and text sit on the DTO and are copied here.
            Registro.RclLaudoRtf = registroClinico.RclLaudoRtf;
            Registro.RclTxt = registroClinico.RclTxt;
            Registro.RclMed = prestadorAtual is null ? 0 : prestadorAtual.PsvCod;
            Registro.RclEnviadoCspar = "N";
            Registro.RclIndComplexidade = "N";
            Registro.RclCcihIndCultura = "N";
            Registro.RclStat = registroClinico.RclStat;
            Registro.RclObsAmostra = registroClinico.RclObsAmostra;
            Registro.RclBloqueio = registroClinico.RclBloqueio;
            Registro.RclHsp = registroClinico.RclHsp;
            Registro.RclDthrReg = dtAgora;
            Registro.RclUsrLogin = usrLogin;
            Registro.RclDthrAtual = dtAgora;
            Registro.RclVias = 0;
            Registro.RclDestaque = "N";
            Registro.RclOsmSerie = osm is not null && osm.OsmSerie != 0 ? osm.OsmSerie : null;
            Registro.RclOsm = osm is not null && osm.OsmSerie != 0 ? osm.OsmNum : null;
            Registro.RclCodIntegraNexodata = registroClinico.RclCodIntegraNexodata;

            if (registroClinico.RclStat == "L")
            {
                Registro.RclDthrLib = dtAgora;
                Registro.RclUsrLoginLib = usrLogin;
                Registro.RclDthrDigit = dtAgora;
                Registro.RclUsrLoginDigit = usrLogin;
                Registro.RclIndAparelho = "N";
                Registro.RclIndAvaliado = "S";
            }

            Registro.RclDtColeta = dtAgora;

            // Same conclusion rule as the update path, except that without form data the result is
            // always "?".
            if (!string.IsNullOrEmpty(registroClinico.dados))
            {
                var rcds = await _registroClinicoRepository.BuscarRcdsPorRegistroAsync(registroClinico.RclPac, registroClinico.RclTpcod, registroClinico.RclCod, registroClinico.RclDthr);
                Registro.RclConclusao = await ComputarConclusaoAsync(registroClinico.RclPac, smk.SmkTipo, smk.SmkCod, rcds, dtAgora);
            }
            else
            {
                Registro.RclConclusao = "?";
            }

            Registro.RclAsoAuto = "N";
            Registro.RclCcihStrCod = await ObterStrCodAsync(registroClinico.RclPac, registroClinico.RclHsp, dtAgora);
            Registro.RclIndLab = registroClinico.RclIndLab ?? "N";
            // Unlike the update path, a missing version is stored as null here.
            var pacVersao = await _registroClinicoRepository.ObterPacVersaoPorDataAsync(registroClinico.RclPac, dtAgora);
            Registro.RclPacVersao = pacVersao;

            await _registroClinicoRepository.AdicionarRclAsync(Registro);
        }

        // Each commit is bracketed by IniciaQuery before and RealizaAuditoria after, so the audit
        // captures exactly that commit's changes. The same triple is repeated for each later
        // write.
        await _auditoria.IniciaQuery();
        await _unitOfWork.CommitAsync();
        await _auditoria.RealizaAuditoria();
        // Once released, the exam rows tied to this record are flagged as released. This needs its
        // own commit and runs only if such rows exist.
        if (Registro.RclStat == "L")
        {
            var exames = await _registroClinicoRepository.BuscarPexRclsPorRclAsync(Registro.RclPac, Registro.RclTpcod, Registro.RclCod, Registro.RclDthr);
            if (exames.Any())
            {
                await _registroClinicoRepository.AtualizarExsIndLiberadoPorPexRclAsync(exames);
                await _auditoria.IniciaQuery();
                await _unitOfWork.CommitAsync();
                await _auditoria.RealizaAuditoria();
            }
        }

        // Service order generation follows the item's SmkIndGeraOsRcl flag, read in either branch
        // above. It receives the persisted entity.
        if (registroClinico.IndGeraOs == true)
        {
            await _ordemServicoService.GravarOsRegistroClinicoAsync(Registro);
        }

        // This runs only when the record is tied to an order item (series, number and item).
        // AtualizarSmmMedAsync reports whether it changed anything, and a commit follows only
        // then.
        if (Registro.RclOsmSerie is not null && Registro.RclOsm is not null && Registro.RclSmm is not null)
        {
            if (await _ordemServicoRepository.AtualizarSmmMedAsync(Registro.RclOsmSerie.Value, Registro.RclOsm.Value, Registro.RclSmm.Value, Registro.RclMed))
            {
                await _auditoria.IniciaQuery();
                await _unitOfWork.CommitAsync();
                await _auditoria.RealizaAuditoria();
            }

            // The record's status is mirrored into the order item's execution state, except when
            // that item is "C" or already holds the same status. This avoids a needless write.
            if (Registro.RclStat is "X" or "L" or "I" or "E" or "R")
            {
                var smmDoLaudo = await _registroClinicoRepository.BuscarSmmPorRclAsync(Registro);
                if (smmDoLaudo is not null && smmDoLaudo.SmmExec != "C" && smmDoLaudo.SmmExec != Registro.RclStat)
                {
                    smmDoLaudo.SmmExec = Registro.RclStat;
                    await _auditoria.IniciaQuery();
                    await _registroClinicoRepository.AtualizarSmmAsync(smmDoLaudo);
                    await _unitOfWork.CommitAsync();
                    await _auditoria.RealizaAuditoria();
                }
            }
        }

        // HAB_DCA "S" enables the transcription link, and it is used only when the request carries
        // a transcription id.
        if (await _ini.GetIni("WEB", "HAB_DCA", "N") == "S" && !string.IsNullOrEmpty(registroClinico.RdaTranscrId))
        {
            await GravarRdaAsync(registroClinico);
        }

        return registroClinico;
    }

    /// <summary>
    /// Both steps may run, rich text first and then the form. When form data is present, the form
    /// rebuild replaces registroClinico.RclTxt.
    /// </summary>
    private async Task ProcessaOutrosAsync(DTORegistroClinico registroClinico, Rcl? rclDestino)
    {
        if (!string.IsNullOrEmpty(registroClinico.SfdtText))
        {
            AplicarConteudoDiversos(registroClinico, rclDestino);
        }

        if (!string.IsNullOrEmpty(registroClinico.dados))
        {
            await ProcessarFormularioAsync(registroClinico);
        }
    }

    /// <summary>
    /// Converts the SFDT document once to RTF, sanitized for the TX control, and once to plain
    /// text. They go to the target entity when one is given, or else onto the DTO for the insert
    /// path to copy. Empty SFDT leaves everything untouched.
    /// </summary>
    private void AplicarConteudoDiversos(DTORegistroClinico registroClinico, Rcl? rclDestino)
    {
        if (!string.IsNullOrEmpty(registroClinico.SfdtText))
        {
            var rtf = RtfUtil.SanitizarRtfParaTxControl(_syncFusion.ConvertSfdtToRtf(registroClinico.SfdtText));
            var text = _syncFusion.ConvertSfdtToText(registroClinico.SfdtText);
            if (rclDestino is not null)
            {
                rclDestino.RclLaudoRtf = rtf;
                rclDestino.RclTxt = text;
            }
            else
            {
                registroClinico.RclLaudoRtf = rtf;
                registroClinico.RclTxt = text;
            }
        }
    }

    /// <summary>
    /// Form data arrives as a JSON array of field changes. The stored Rcd values and the record's
    /// RclTxt are rebuilt from it.
    /// </summary>
    private async Task ProcessarFormularioAsync(DTORegistroClinico registroClinico)
    {
        if (string.IsNullOrEmpty(registroClinico.dados))
        {
            return;
        }

        var listaJson = new List<string>();
        // The outer brackets and stray edge commas are removed, and the list is re-wrapped once.
        // For example, "[{a},{b},]" becomes "{a},{b}," then "{a},{b}", and "[{a},{b}]" is
        // deserialized. A body without brackets is wrapped the same way.
        if (registroClinico.dados.StartsWith("[") && registroClinico.dados.EndsWith("]"))
        {
            registroClinico.dados = registroClinico.dados.Substring(1, registroClinico.dados.Length - 2);
        }

        listaJson.Add(registroClinico.dados);

        var registrosConcatenados = String.Join(",", listaJson.Select(item => item.TrimEnd(',')));
        if (registrosConcatenados.EndsWith(","))
        {
            registrosConcatenados = registrosConcatenados.Substring(0, registrosConcatenados.Length - 1);
        }

        if (registrosConcatenados.StartsWith(","))
        {
            registrosConcatenados = registrosConcatenados.Substring(1);
        }

        var camposRecebidos = JsonSerializer.Deserialize<List<DtoDadosRecebidosFormulario>>($"[{registrosConcatenados}]");
        var listaRcd = FormatarDadosRecebidos(camposRecebidos!);

        // Attribute types are loaded in one batch for all descriptors and looked up per row by
        // (descriptor, attribute). A missing type leaves atrTipo null, which ParaMilesimos treats
        // as not numeric.
        var tiposAtributos = await _registroClinicoRepository.BuscarTiposAtributosAsync(listaRcd.Select(r => r.RcdDscCod));

        foreach (var rcd in listaRcd)
        {
            tiposAtributos.TryGetValue((rcd.RcdDscCod, rcd.RcdAtrNum), out var atrTipo);
            // Numeric ("V"/"F") values are stored converted by ValorEmMilesimos.
            // TestarConclusaoValorAsync converts them back with ParaUnidadeReal before comparing.
            rcd.RcdValor = ParaMilesimos(atrTipo, rcd.RcdValor);
            rcd.RcdRclPac = registroClinico.RclPac;
            rcd.RcdRclTpcod = registroClinico.RclTpcod;
            rcd.RcdRclCod = registroClinico.RclCod;
            rcd.RcdRclDthr = registroClinico.RclDthr;
        }

        await GravarRcdsAsync(listaRcd);
        // The text is rebuilt from everything stored for the record, including attributes not
        // present in this request.
        registroClinico.RclTxt = await RcdParaRclTxtAsync(registroClinico);
    }

    /// <summary>
    /// Fields with an empty name or a name that does not match NomeCampoFormularioRegex are dropped
    /// silently. The "depois" value (after the edit) becomes the stored value. Digit runs too large
    /// for int or short make Parse throw OverflowException.
    /// </summary>
    public List<Rcd> FormatarDadosRecebidos(List<DtoDadosRecebidosFormulario> dados)
    {
        var listaRcd = new List<Rcd>();

        foreach (var item in dados)
        {
            if (string.IsNullOrEmpty(item.campo))
            {
                continue;
            }

            var match = NomeCampoFormularioRegex.Match(item.campo);

            if (match.Success)
            {
                var novoItem = new Rcd()
                {
                    RcdDscCod = int.Parse(match.Groups["descritor"].Value),
                    RcdAtrNum = short.Parse(match.Groups["atributo"].Value),
                    RcdValor = item.depois,
                    RcdUnid = String.Empty,
                };
                listaRcd.Add(novoItem);
            }
        }

        return listaRcd;
    }

    /// <summary>
    /// This is an upsert per row, keyed by the repository lookup. Each row is committed on its own,
    /// so rows saved before a failing one stay persisted.
    /// </summary>
    private async Task GravarRcdsAsync(List<Rcd> rcds)
    {
        foreach (var item in rcds)
        {
            var rcdExistente = await _registroClinicoRepository.BuscarRcdExistenteAsync(item);

            if (rcdExistente is not null)
            {
                rcdExistente.RcdValor = item.RcdValor;
                rcdExistente.RcdUnid = item.RcdUnid;
                rcdExistente.RcdMetodo = item.RcdMetodo;
                rcdExistente.RcdDthrProcessamento = item.RcdDthrProcessamento;
                rcdExistente.RcdCritico = item.RcdCritico;
                await _registroClinicoRepository.AtualizarRcdAsync(rcdExistente);
            }
            else
            {
                await _registroClinicoRepository.AdicionarRcdAsync(item);
            }

            await _unitOfWork.CommitAsync();
        }
    }

    /// <summary>
    /// Output example: descriptor 12, attribute 3, type "V", value "5000" gives "@#12@3%5000".
    /// Segments are ordered by descriptor and then attribute and are concatenated with no
    /// separator.
    /// </summary>
    private async Task<string> RcdParaRclTxtAsync(DTORegistroClinico rcl)
    {
        string rclTxt = string.Empty;

        var rcds = await _registroClinicoRepository.BuscarRcdsPorRegistroAsync(rcl.RclPac, rcl.RclTpcod, rcl.RclCod, rcl.RclDthr);
        var tiposAtributos = await _registroClinicoRepository.BuscarTiposAtributosAsync(rcds.Select(r => r.RcdDscCod));

        foreach (var rcd in rcds.OrderBy(r => r.RcdDscCod).ThenBy(r => r.RcdAtrNum))
        {
            tiposAtributos.TryGetValue((rcd.RcdDscCod, rcd.RcdAtrNum), out var atrTipo);
            var marcador = MarcadorRclTxt(atrTipo);
            rclTxt += $"@#{rcd.RcdDscCod}@{rcd.RcdAtrNum}{marcador}{rcd.RcdValor}";
        }

        return rclTxt;
    }

    /// <summary>
    /// The type is trimmed and uppercased before matching. Blank, "Q", "D" and "A" map to "&amp;",
    /// "V" and "F" map to "%", and any other type, such as "b", is written as its own letter "B".
    /// </summary>
    private static string MarcadorRclTxt(string? atrTipo)
    {
        var tipo = (atrTipo ?? string.Empty).Trim().ToUpperInvariant();
        return tipo switch
        {
            "" or "Q" or "D" or "A" => "&",
            "V" or "F" => "%",
            _ => tipo
        };
    }

    private static bool EhValorOuFormula(string? atrTipo)
    {
        var tipo = (atrTipo ?? string.Empty).Trim().ToUpperInvariant();
        return tipo is "V" or "F";
    }

    private static string ParaMilesimos(string? atrTipo, string valor)
    {
        return EhValorOuFormula(atrTipo) ? ValorEmMilesimos.APartirDeUnidadeReal(valor) : valor;
    }

    /// <summary>
    /// Returns "?" when there are no rows or no attributes configured for conclusion. Otherwise it
    /// evaluates the configured attributes in order. The result is that of the last attribute
    /// evaluated, unless an "A" ends the loop early, so "A" takes precedence once reached.
    /// </summary>
    private async Task<string> ComputarConclusaoAsync(int pacReg, string smkTipo, string smkCod, List<Rcd> rcds, DateTime dtRef)
    {
        if (!rcds.Any())
        {
            return "?";
        }

        var atributosSmk = await _registroClinicoRepository.BuscarAtributosParaConclusaoAsync(smkTipo, smkCod);
        if (!atributosSmk.Any())
        {
            return "?";
        }

        var paciente = await _registroClinicoRepository.BuscarPacientePorRegistroAsync(pacReg);
        // A missing patient falls back to sex "M", age 0 and weight 0 for the reference lookup.
        var sexo = paciente?.PacSexo ?? "M";
        // Age is whole years from days divided by 365. For example, 3660 days gives 10.
        var idadeAnos = paciente?.PacNasc is not null ? (int)((dtRef - paciente.PacNasc.Value).TotalDays / 365.0) : 0;
        var peso = (double)(paciente?.PacPeso ?? 0);

        // Empty values and "@" are ignored. For a duplicated (descriptor, attribute) pair, only
        // the first row's value is used.
        var rcdDict = rcds
            .Where(r => !string.IsNullOrEmpty(r.RcdValor) && r.RcdValor != "@")
            .GroupBy(r => (r.RcdDscCod, r.RcdAtrNum))
            .ToDictionary(g => g.Key, g => g.First().RcdValor ?? "");

        var conclusao = "?";
        foreach (var (dscCod, atrNum, atrTipo, metCod, dscRot) in atributosSmk)
        {
            // Attributes without a value are skipped and do not reset the running conclusion.
            if (!rcdDict.TryGetValue((dscCod, atrNum), out var valor) || string.IsNullOrEmpty(valor))
            {
                continue;
            }

            string resultado = atrTipo switch
            {
                "Q" => await TestarConclusaoQualificadorAsync(dscCod, atrNum, valor),
                "V" or "F" => await TestarConclusaoValorAsync(dscCod, atrNum, metCod, valor, sexo, idadeAnos, peso, dscRot, rcdDict),
                "B" => await TestarConclusaoBacteriologicoAsync(valor),
                _ => "?"
            };

            conclusao = resultado;
            if (conclusao == "A")
            {
                break;
            }
        }

        return conclusao;
    }

    /// <summary>
    /// With no qualifier rule for the value, text beginning with "APTO" (any case) counts as normal
    /// ("N") and anything else as abnormal ("A"). With a rule, "S" is normal, "I" is indeterminate
    /// and any other code is abnormal.
    /// </summary>
    private async Task<string> TestarConclusaoQualificadorAsync(int dscCod, short atrNum, string valor)
    {
        var tipo = await _registroClinicoRepository.BuscarQlfConclusaoAsync(dscCod, atrNum, valor);
        if (tipo is null)
        {
            if (string.IsNullOrEmpty(valor)) return "?";
            return valor.StartsWith("APTO", StringComparison.OrdinalIgnoreCase) ? "N" : "A";
        }
        return tipo switch
        {
            "S" => "N",
            "I" => "?",
            _ => "A"
        };
    }

    private async Task<string> TestarConclusaoValorAsync(
        int dscCod, short atrNum, int? metCod, string valor,
        string sexo, int idadeAnos, double peso, string dscRot,
        Dictionary<(int dsc, short num), string> rcdDict)
    {
        // Method fallback: the method given, then the attribute's own method, then the lowest
        // method for the attribute, then 1.
        metCod ??= (await _registroClinicoRepository.BuscarAtrPorDscNumAsync(dscCod, atrNum))?.AtrMetCod
            ?? await _registroClinicoRepository.BuscarMinMetCodAsync(dscCod, atrNum)
            ?? 1;

        var contGlobal = 0.0;
        // For descriptors whose label contains "LEUCOGR", attribute 1 holds the total count.
        // Attributes after it are percentages that may also be tested as absolute numbers.
        if (dscRot.Contains("LEUCOGR", StringComparison.OrdinalIgnoreCase) && atrNum > 1)
        {
            if (rcdDict.TryGetValue((dscCod, 1), out var leucoResult) && double.TryParse(leucoResult, NumberStyles.Any, CultureInfo.InvariantCulture, out var leuco))
            {
                contGlobal = ValorEmMilesimos.ParaUnidadeReal(leuco);
            }
        }

        var (refMin, refMax) = await _registroClinicoRepository.BuscarRefParaConclusaoAsync(dscCod, atrNum, metCod.Value, sexo, idadeAnos, peso);

        // Without references, or with min and max equal to 4 decimals, no conclusion is possible.
        // A null min and a max of 0 also count as equal.
        if (refMin is null && refMax is null)
        {
            return "?";
        }
        else if (Math.Round(refMin ?? 0, 4) == Math.Round(refMax ?? 0, 4))
        {
            return "?";
        }

        // A single missing bound is opened: min 0 and max 9999999.
        refMin ??= 0.0;
        refMax ??= 9999999.0;

        // One leading "<" or ">" is dropped, so ">5.2" is compared as 5.2. Text that still fails
        // invariant parsing gives "?".
        var valorLimpo = valor.TrimStart();
        if (valorLimpo.StartsWith('<') || valorLimpo.StartsWith('>'))
        {
            valorLimpo = valorLimpo.Substring(1);
        }
        if (!double.TryParse(valorLimpo, NumberStyles.Any, CultureInfo.InvariantCulture, out var nResult))
        {
            return "?";
        }
        nResult = ValorEmMilesimos.ParaUnidadeReal(nResult);

        var nResultLeuco = nResult;
        // With a total count of 8000 and a value of 60, the absolute value is 8000 * 60 / 100 =
        // 4800. T_CONC_LEU "A" tests only that absolute value, "R" tests only the raw value, and
        // any other setting tests both.
        if (contGlobal is not 0.0)
        {
            var tConcLeu = await _ini.GetIni("LAB", "T_CONC_LEU", "X");
            if (tConcLeu == "A")
            {
                nResultLeuco = contGlobal * nResult / 100.0;
                nResult = nResultLeuco;
            }
            else if (tConcLeu != "R")
            {
                nResultLeuco = contGlobal * nResult / 100.0;
            }
        }

        // Bounds are inclusive after rounding to 10 decimals. The result is normal if either the
        // raw or the absolute value falls inside.
        var inRange = (Math.Round(nResult, 10) >= Math.Round(refMin!.Value, 10) && Math.Round(nResult, 10) <= Math.Round(refMax!.Value, 10)) ||
                      (Math.Round(nResultLeuco, 10) >= Math.Round(refMin!.Value, 10) && Math.Round(nResultLeuco, 10) <= Math.Round(refMax!.Value, 10));

        return inRange ? "N" : "A";
    }

    /// <summary>
    /// BAC_NEG lists results separated by commas or semicolons, and "?" means unconfigured. With
    /// "NEG,AUSENTE", the value "neg" matches ",NEG,AUSENTE," case-insensitively and gives "N". A
    /// list containing "POS" anywhere also yields "N".
    /// </summary>
    private async Task<string> TestarConclusaoBacteriologicoAsync(string valor)
    {
        var bacNeg = await _ini.GetIni("LAUDOS", "BAC_NEG", "?");
        if (bacNeg == "?" || string.IsNullOrEmpty(valor))
        {
            return "?";
        }
        var negativo = ("," + bacNeg + ",").Contains("," + valor + ",", StringComparison.OrdinalIgnoreCase) ||
                       (";" + bacNeg + ";").Contains(";" + valor + ";", StringComparison.OrdinalIgnoreCase) ||
                       bacNeg.Contains("POS", StringComparison.OrdinalIgnoreCase);
        return negativo ? "N" : "A";
    }

    /// <summary>
    /// A positive stay number whose stay is found supplies that stay's sector, which may itself be
    /// null. Otherwise the SETOR_SOLIC setting is used, defaulting to "999".
    /// </summary>
    private async Task<string?> ObterStrCodAsync(int pacReg, short? hspNum, DateTime dtRef)
    {
        if (hspNum.HasValue && hspNum.Value > 0)
        {
            var hsp = await _registroClinicoRepository.BuscarHspPorPacienteAsync(pacReg, hspNum);
            if (hsp is not null)
            {
                return hsp.HspStrCod;
            }
        }

        return await _ini.GetIni("ATENDE", "SETOR_SOLIC", "999");
    }

    /// <summary>
    /// Upserts the transcription link keyed by the record. Each save resets RdaReportProcessado to
    /// "N". A new row takes its id from the "RDA" table counter.
    /// </summary>
    private async Task GravarRdaAsync(DTORegistroClinico rcl)
    {
        var existente = await _registroClinicoRepository.BuscarRdaPorChaveAsync(rcl.RclPac, rcl.RclTpcod, rcl.RclCod, rcl.RclDthr);
        await _auditoria.IniciaQuery();

        if (existente is not null)
        {
            existente.RdaTranscrId = rcl.RdaTranscrId;
            existente.RdaReportProcessado = "N";
            await _registroClinicoRepository.AtualizarRdaAsync(existente);
        }
        else
        {
            var rda = new Rda
            {
                RdaId = await _contadorTabela.ObterContador("RDA"),
                RdaRclPac = rcl.RclPac,
                RdaRclTpcod = rcl.RclTpcod,
                RdaRclCod = rcl.RclCod,
                RdaRclDthr = rcl.RclDthr,
                RdaTranscrId = rcl.RdaTranscrId,
                RdaReportProcessado = "N",
            };
            await _registroClinicoRepository.AdicionarRdaAsync(rda);
        }

        await _unitOfWork.CommitAsync();
        await _auditoria.RealizaAuditoria();
    }

    /// <summary>
    /// A missing base record ends the call silently. Targets without DataGrupo or without an
    /// existing record are skipped. The single commit at the end covers the entity updates, while
    /// form rows are committed earlier inside GravarRcdsAsync.
    /// </summary>
    public async Task ReplicarRegistroClinicoAsync(DTOReplicarRegistros dto)
    {
        DTORegistrosPaciente rcl = dto.registroClinico;
        Rcl? registroBase = await _registroClinicoRepository.BuscarRclPorChaveAsync(rcl.PacReg, rcl.RclTpcod, rcl.RclCod, rcl.RclDthr);
        if (registroBase is null) { return; }

        foreach (var regRep in dto.registrosReplicar)
        {
            if (!regRep.DataGrupo.HasValue) { continue; }
            var regReplicar = await _registroClinicoRepository.BuscarRegistroExistenteAsync(new DTORegistroClinico
            {
                RclPac = regRep.Paciente,
                RclTpcod = regRep.TpCod,
                RclCod = regRep.Cod,
                RclDthr = regRep.Data
            });

            if (regReplicar.Rcl is not null)
            {
                regReplicar.Rcl.RclTxt = registroBase.RclTxt;
                regReplicar.Rcl.RclLaudoRtf = registroBase.RclLaudoRtf;
                regReplicar.Rcl.RclStat = registroBase.RclStat;
                regReplicar.Rcl.RclResult = registroBase.RclResult;
                regReplicar.Rcl.RclVlrResult = registroBase.RclVlrResult;
                regReplicar.Rcl.RclUsrLogin = registroBase.RclUsrLogin;
                regReplicar.Rcl.RclDthrLib = registroBase.RclDthrLib;
                regReplicar.Rcl.RclUsrLoginLib = registroBase.RclUsrLoginLib;
                regReplicar.Rcl.RclConclusao = registroBase.RclConclusao;

                regReplicar.Rcl.RclUsrLoginDigit = registroBase.RclUsrLoginDigit;
                regReplicar.Rcl.RclDthrDigit = registroBase.RclDthrDigit;
                regReplicar.Rcl.RclIndAparelho = registroBase.RclIndAparelho;
                regReplicar.Rcl.RclIndAvaliado = registroBase.RclIndAvaliado;
                regReplicar.Rcl.RclUtc = registroBase.RclUtc;
                regReplicar.Rcl.RclUtcDigit = registroBase.RclUtcDigit;
                regReplicar.Rcl.RclDthrRegUtc = registroBase.RclDthrRegUtc;

                // The DTO is built from the target entity, so any form rows rebuilt from the base
                // text are keyed to the target record.
                DTORegistroClinico dtoExterno = RclDTORegistroClinico.ToDto(regReplicar.Rcl);
                dtoExterno.dados = MontarDadosReplicacao(registroBase.RclTxt ?? "");

                if (regReplicar.Smk.SmkLd == "03")
                {
                    AplicarConteudoDiversos(dtoExterno, regReplicar.Rcl);
                }
                else if (regReplicar.Smk.SmkLd == "15")
                {
                    await ProcessarFormularioAsync(dtoExterno);
                }
                else
                {
                    await ProcessaOutrosAsync(dtoExterno, regReplicar.Rcl);
                }
                await _registroClinicoRepository.AtualizarRclAsync(regReplicar.Rcl);
            }
        }

        await _auditoria.IniciaQuery();
        await _unitOfWork.CommitAsync();
        await _auditoria.RealizaAuditoria();
    }

    /// <summary>
    /// Turns stored RclTxt back into the form-change JSON that ProcessarFormularioAsync reads.
    /// "@#12@3&amp;POS" becomes {campo:"c12#03q_0", antes:"", depois:"POS"}. Only segments with the
    /// "&amp;" marker match, and "%" segments are not picked up.
    /// </summary>
    private string MontarDadosReplicacao(string rclTxt)
    {
        if (string.IsNullOrWhiteSpace(rclTxt))
            return "[]";

        var regexCampos = new Regex(@"@#(?<codigo>\d+)@(?<indice>\d+)&(?<valor>[^@]*)");
        var campos = new List<object>();

        foreach (Match match in regexCampos.Matches(rclTxt))
        {
            string codigo = match.Groups["codigo"].Value;
            string indice = match.Groups["indice"].Value;
            string valor = match.Groups["valor"].Value;

            string nomeCampo = $"c{codigo}#{indice.PadLeft(2, '0')}q_0";

            campos.Add(new
            {
                campo = nomeCampo,
                antes = "",
                depois = valor
            });
        }

        return JsonSerializer.Serialize(campos);
    }
}
