/*
 * Serves clinical certificate documents. It lists and loads certificate templates from descriptor
 * records, fills them with patient, provider and generic data, and converts them to the editor's
 * SFDT format. It saves edited text as clinical records and keeps each provider's favorite
 * templates. The certificate service code comes from the CONSULT/SMK_ATEST setting, where "N"
 * means not configured; methods that need the code return empty, null or false, or throw, when it
 * is missing. Every write calls _auditoria.IniciaQuery, then the repository change, then
 * CommitAsync, then RealizaAuditoria. When removing a favorite finds nothing, the last two calls
 * are skipped.
 */
using System.Globalization;
using System.IO.Compression;
using Smart.Application.Extensao;
using Smart.Application.DTO.Atestado;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Interfaces;
using Smart.Application.UTIL.Syncfusion;
using Smart.Domain.Entities;
using Smart.LaudoGen.Contracts;
using Smart.Application.ServiceUtil;
using Ini = Smart.Application.ServiceUtil.Ini;
using Smart.Util;
using Newtonsoft.Json;

namespace Smart.Application.Services.Clinico
{
    public sealed class AtestadoService
    {
        private readonly IRegistroClinicoRepository _registroClinicoRepository;
        private readonly IDescritorRepository _descritorRepository;
        private readonly IUnitOfWork _unitOfWork;
        private readonly IRequestContext _requestContext;
        /// <summary>
        /// Supplies the unit's current local time. That time stamps new records, sets the day
        /// window for duplicate detection and is passed to the DCE fill step.
        /// </summary>
        private readonly FusoHorario _fusoHorario;
        private readonly Auditoria _auditoria;
        /// <summary>
        /// Configuration reader called with section, key and a default value; this class reads only
        /// the CONSULT section.
        /// </summary>
        private readonly Ini _ini;
        private readonly ILaudoRtfPlaceholderService _laudoRtf;
        /// <summary>
        /// Converts between RTF, which is what gets stored, and SFDT, which is what the editor
        /// receives.
        /// </summary>
        private readonly SyncFusion _syncFusion;

        public AtestadoService(
            IRegistroClinicoRepository registroClinicoRepository,
            IDescritorRepository descritorRepository,
            IUnitOfWork unitOfWork,
            IRequestContext requestContext,
            FusoHorario fusoHorario,
            Auditoria auditoria,
            Ini ini,
            ILaudoRtfPlaceholderService laudoRtf,
            SyncFusion syncFusion)
        {
            _registroClinicoRepository = registroClinicoRepository;
            _descritorRepository = descritorRepository;
            _unitOfWork = unitOfWork;
            _requestContext = requestContext;
            _fusoHorario = fusoHorario;
            _auditoria = auditoria;
            _ini = ini;
            _laudoRtf = laudoRtf;
            _syncFusion = syncFusion;
        }

        /// <summary>
        /// Loads template names with fixed descriptor codes and computes the confidentiality flag
        /// once, copying it to every entry. Texto is left unset here; only BuscarTemplateAsync
        /// loads the body.
        /// </summary>
        public async Task<List<DTOAtestadoTemplate>> ListarTemplatesAsync()
        {
            var cabs = await _descritorRepository.BuscarNomeTemplateCabsPorStrCodETipoAsync("999", "ATD", "D");
            var precisaPerguntaSigilo = await PrecisaPerguntaSigiloAsync();
            return cabs.Select(c => new DTOAtestadoTemplate
            {
                Nome = c,
                PrecisaPerguntaSigilo = precisaPerguntaSigilo
            }).ToList();
        }

        /// <summary>
        /// Returns null when no descriptor matches the name. Otherwise it returns the stored body
        /// still in RTF, only unwrapped from a JSON string literal, and the trimmed name, or an
        /// empty name when the stored name is null.
        /// </summary>
        public async Task<DTOAtestadoTemplate?> BuscarTemplateAsync(string templateNome)
        {
            var cab = await _descritorRepository.BuscarCabPorTipoBandaNomeSetorCompletoAsync("ATD", "D", templateNome, "999");
            if (cab == null)
            {
                return null;
            }

            var template = new DTOAtestadoTemplate
            {
                Nome = cab.CabNome?.Trim() ?? string.Empty,
                Texto = DesembalarRtfComAspasEnvolventes(cab.CabTexto),
                PapelId = cab.CabPplId,
                PrecisaPerguntaSigilo = await PrecisaPerguntaSigiloAsync()
            };

            return template;
        }

        /// <summary>
        /// Builds on BuscarTemplateAsync, then gathers the SMK code, the active hospitalization
        /// number (0 if none) and the unit time, and resolves all fields. A blank resolved text
        /// gives Texto = null instead of calling the converter.
        /// </summary>
        public async Task<DTOAtestadoTemplate?> BuscarTemplateComDadosPacienteAsync(string templateNome, int paciente)
        {
            var template = await BuscarTemplateAsync(templateNome);
            if (template == null)
            {
                return null;
            }

            var smkAtestado = await ObterSmkAtestadoAsync();
            var hspNum = await ObterHspNumAtivoAsync(paciente);
            var dataAtual = await _fusoHorario.ObterHoraUnidade();
            var rtfComDadosPaciente = await ResolverCamposAtestadoAsync(template.Texto, paciente, smkAtestado, dataAtual, hspNum);
            var sfdt = string.IsNullOrWhiteSpace(rtfComDadosPaciente) ? null : _syncFusion.ConvertRtfToSfdt(rtfComDadosPaciente);

            return new DTOAtestadoTemplate
            {
                Nome = template.Nome,
                Texto = sfdt,
                PapelId = template.PapelId,
                PrecisaPerguntaSigilo = template.PrecisaPerguntaSigilo
            };
        }

        /// <summary>
        /// Stored bodies may be a JSON string literal wrapping the RTF. A trimmed value that starts
        /// and ends with a double quote is deserialized as a JSON string, so escaped backslashes
        /// collapse: the stored text "{\\rtf1 x}" becomes {\rtf1 x}. Text without the surrounding
        /// quotes is returned untrimmed, exactly as received.
        /// </summary>
        private static string? DesembalarRtfComAspasEnvolventes(string? rtf)
        {
            if (string.IsNullOrEmpty(rtf))
            {
                return rtf;
            }

            var t = rtf.Trim();
            if (t.Length < 2 || t[0] != '"' || t[^1] != '"')
            {
                return rtf;
            }

            try
            {
                // A null deserialization result falls back to the original input.
                return JsonConvert.DeserializeObject<string>(t) ?? rtf;
            }
            catch
            {
                // When the quoted text is not valid JSON, it strips only the first and last
                // character, with no unescaping.
                return t.Length >= 2 ? t.Substring(1, t.Length - 2) : rtf;
            }
        }

        /// <summary>
        /// Runs the placeholder fill steps in a fixed order: patient, current user's provider,
        /// generic markers, then DCE only when an SMK code is present. RemoverCamposNaoPreenchidos
        /// runs last so it sees the output of every earlier step. Blank input is returned unchanged
        /// without calling any step.
        /// </summary>
        private async Task<string?> ResolverCamposAtestadoAsync(string? rtf, int paciente, string? smkAtestado, DateTime dataAtual, int hspNum)
        {
            if (string.IsNullOrWhiteSpace(rtf))
            {
                return rtf;
            }

            var rtfComDadosPaciente = await _laudoRtf.CarregaDadosPacienteNoRtf(rtf, paciente);
            // S=MW: Atestado — preencher dados do prestador atual.
            rtfComDadosPaciente = await _laudoRtf.CarregaDadosPrestadorNoRtf(rtfComDadosPaciente, _requestContext.ClaimSmart.Usuario);
            // Substitui os marcadores genéricos.
            rtfComDadosPaciente = await _laudoRtf.CarregaDadosGenericosNoRtf(rtfComDadosPaciente, _requestContext.ClaimSmart.Usuario);
            if (!string.IsNullOrEmpty(smkAtestado))
            {
                // The DCE step receives type "S", the SMK code, the time passed in and the
                // hospitalization number, which can be 0 when the patient has no active one.
                rtfComDadosPaciente = await _laudoRtf.CarregaDceRtf(rtfComDadosPaciente, paciente, "S", smkAtestado, dataAtual, hspNum);
            }

            rtfComDadosPaciente = _laudoRtf.RemoverCamposNaoPreenchidos(rtfComDadosPaciente);
            return rtfComDadosPaciente;
        }

        private async Task<int> ObterHspNumAtivoAsync(int pacReg)
        {
            var hsp = await _registroClinicoRepository.BuscarHspAtivoComDadosAsync(pacReg);
            // 0 stands for "no active hospitalization" and is passed on as is.
            return hsp?.HspNum ?? 0;
        }

        /// <summary>
        /// Retorna true se a configuração do atestado (SMK_ATEST) apontar para SMK com SMK_IND_SIGILOSO = S e SMK_LD em 03 ou 15,
        /// sinalizando ao frontend que deve perguntar a autorização para paciente/representante antes de gravar.
        /// </summary>
        private async Task<bool> PrecisaPerguntaSigiloAsync()
        {
            var smkAtestado = await ObterSmkAtestadoAsync();
            if (smkAtestado == null)
            {
                return false;
            }

            var smk = await _registroClinicoRepository.BuscarSmkPorCodigoAsync(smkAtestado, "S");
            if (smk == null)
            {
                return false;
            }

            // The comparison is exact and case-sensitive: SmkIndSigiloso "S" with SmkLd "15" gives
            // true, "S" with "04" gives false, and a padded value such as "03 " would not match.
            return smk.SmkIndSigiloso == "S" && (smk.SmkLd == "03" || smk.SmkLd == "15");
        }

        /// <summary>
        /// Validates the request, requires the SMK setting, then checks the user's provider
        /// habilitation. It then updates a record from the same day, or creates a new one with lock
        /// "N" unless the request asks to lock it.
        /// </summary>
        public async Task<DTOAtestadoResponse> GravarAtestadoAsync(DTOAtestadoRequest request)
        {
            ValidarRequest(request);

            var smkAtestado = await ObterSmkAtestadoAsync();
            if (smkAtestado == null)
            {
                throw new SmartWarningException("Atestado não configurado no sistema.");
            }

            var dataAtual = await _fusoHorario.ObterHoraUnidade();
            var prestador = await ObterPrestadorUsuarioAsync();
            // A user with no provider record passes this check, because
            // PossuiHabilitacaoAtestadoAsync returns true for null.
            if (!await PossuiHabilitacaoAtestadoAsync(prestador, smkAtestado))
            {
                throw new SmartWarningException("Você não possui habilitação para dar laudo a este serviço.");
            }

            // Looks for a record with the same patient, SMK code, calendar day of the unit time,
            // user and template. When found, the save edits that record instead of inserting a
            // second one.
            var registroExistente = await BuscarRegistroDuplicadoAsync(request.Paciente, smkAtestado, dataAtual, request.TemplateNome);

            if (registroExistente != null)
            {
                return await AtualizarAtestadoExistenteAsync(registroExistente, request, dataAtual);
            }

            return await CriarNovoAtestadoAsync(request, smkAtestado, dataAtual, prestador, "N");
        }

        /// <summary>
        /// Checks run in order and the first failure throws. Status must be exactly "L" or "I", so
        /// lowercase values are rejected.
        /// </summary>
        private void ValidarRequest(DTOAtestadoRequest request)
        {
            if (request.Paciente <= 0)
            {
                throw new SmartWarningException("Paciente não informado.");
            }

            if (string.IsNullOrWhiteSpace(request.TemplateNome))
            {
                throw new SmartWarningException("Selecione o atestado que desejas imprimir.");
            }

            if (request.Status != "L" && request.Status != "I")
            {
                throw new SmartWarningException("Status inválido. Deve ser 'L' (Liberado) ou 'I' (Impresso).");
            }
        }

        private async Task<string?> ObterSmkAtestadoAsync()
        {
            var smkAtestadoConfig = await _ini.GetIni("CONSULT", "SMK_ATEST", "N");
            // "N" is also the default for a missing key; any other value, even an empty string, is
            // returned as the SMK code.
            return smkAtestadoConfig == "N" ? null : smkAtestadoConfig;
        }

        private async Task<bool> PossuiHabilitacaoAtestadoAsync(Psv? prestador, string smkAtestado)
        {
            // No provider means no habilitation check at all, so the result is true.
            if (prestador == null)
            {
                return true;
            }

            // Habilitation is looked up for the provider code with type "S" and the configured SMK
            // code.
            return await _registroClinicoRepository.VerificarHabilitacaoPrestadorAsync(prestador.PsvCod, "S", smkAtestado);
        }

        private async Task<Psv?> ObterPrestadorUsuarioAsync()
        {
            return await _registroClinicoRepository.BuscarPrestadorAtualAsync(_requestContext.ClaimSmart.Usuario);
        }

        private async Task<Rcl?> BuscarRegistroDuplicadoAsync(int paciente, string smkCod, DateTime dataAtual, string templateNome)
        {
            // Day window from midnight to the last tick of the day: a unit time of 14:30 gives
            // 00:00:00.0000000 through 23:59:59.9999999 of that same day.
            var dataInicio = dataAtual.Date;
            var dataFim = dataInicio.AddDays(1).AddTicks(-1);
            return await _registroClinicoRepository.BuscarRclDuplicadoAtestadoAsync(paciente, smkCod, dataInicio, dataFim, _requestContext.ClaimSmart.Usuario, templateNome);
        }

        private async Task<DTOAtestadoResponse> AtualizarAtestadoExistenteAsync(Rcl registroExistente, DTOAtestadoRequest request, DateTime dataAtual)
        {
            // Reloads the record by its full key of patient, type, code and timestamp before
            // changing it; a missing record raises an error instead of a warning.
            var rcl = await _registroClinicoRepository.BuscarRclPorChaveAsync(registroExistente.RclPac, registroExistente.RclTpcod, registroExistente.RclCod, registroExistente.RclDthr);
            if (rcl == null)
            {
                throw new SmartErrorException("Registro clínico não encontrado para atualização.");
            }

            // A record already in status "I" is never edited, whatever the request asks.
            if (rcl.RclStat == "I")
            {
                throw new SmartWarningException("Este atestado foi impresso e não pode ser editado.");
            }

            // The stored text is fully replaced; a blank editor text stores null.
            rcl.RclLaudoRtf = ConverterTextoEditorParaRtf(request.TextoRtf);
            rcl.RclStat = request.Status;
            // Bloquear can only set the lock to "S"; a false value leaves any existing lock in
            // place.
            if (request.Bloquear)
            {
                rcl.RclBloqueio = "S";
            }

            await _auditoria.IniciaQuery();
            await _registroClinicoRepository.AtualizarRclAsync(rcl);
            await _unitOfWork.CommitAsync();
            await _auditoria.RealizaAuditoria();
            return new DTOAtestadoResponse
            {
                Paciente = rcl.RclPac,
                TipoCodigo = rcl.RclTpcod,
                Codigo = rcl.RclCod,
                DataHora = rcl.RclDthr,
                Status = rcl.RclStat ?? "L",
                FoiAtualizado = true
            };
        }

        private async Task<DTOAtestadoResponse> CriarNovoAtestadoAsync(DTOAtestadoRequest request, string smkCod, DateTime dataAtual, Psv? prestador, string bloqueio)
        {
            // All field values are built before auditing starts, so a conversion failure in
            // CriarRegistroClinico throws before any audit or write call.
            var novoRcl = CriarRegistroClinico(request, smkCod, dataAtual, prestador, bloqueio);
            await _auditoria.IniciaQuery();
            await _registroClinicoRepository.AdicionarRclAsync(novoRcl);
            await _unitOfWork.CommitAsync();
            await _auditoria.RealizaAuditoria();

            return new DTOAtestadoResponse
            {
                Paciente = novoRcl.RclPac,
                TipoCodigo = novoRcl.RclTpcod,
                Codigo = novoRcl.RclCod,
                DataHora = novoRcl.RclDthr,
                Status = novoRcl.RclStat ?? "L",
                FoiAtualizado = false
            };
        }

        private Rcl CriarRegistroClinico(DTOAtestadoRequest request, string smkCod, DateTime dataAtual, Psv? prestador, string bloqueio)
        {
            // RclVlrResult keeps at most 20 characters: a 25-character template name stores its
            // first 20 here while RclObsAmostra keeps the full name. The duplicate search and
            // earlier-text listing are fed by the template name, so its value matters.
            var vlrResult = request.TemplateNome.Length > 20 ? request.TemplateNome.Substring(0, 20) : request.TemplateNome;
            return new Rcl
            {
                RclPac = request.Paciente,
                RclTpcod = "S",
                RclCod = smkCod,
                RclDthr = dataAtual,
                // RCL_MED = prestador atual.
                RclMed = prestador?.PsvCod ?? 0,
                RclStat = request.Status,
                RclVlrResult = vlrResult,
                RclResult = "S",
                RclObsAmostra = request.TemplateNome,
                RclUsrLogin = _requestContext.ClaimSmart.Usuario,
                RclDthrAtual = dataAtual,
                RclVias = 1,
                RclDthrLib = dataAtual,
                RclDthrImp = dataAtual,
                RclUsrLoginLib = _requestContext.ClaimSmart.Usuario,
                RclConclusao = "?",
                RclUsrLoginDigit = _requestContext.ClaimSmart.Usuario,
                RclDthrDigit = dataAtual,
                RclDthrLib1 = dataAtual,
                RclIndAvaliado = "S",
                RclIndLab = "N",
                RclHsp = request.Internacao,
                RclBloqueio = request.Bloquear ? "S" : bloqueio,
                RclLaudoRtf = ConverterTextoEditorParaRtf(request.TextoRtf),
                RclEnviadoCspar = "N",
                RclIndComplexidade = "N",
                RclCcihIndCultura = "N",
                RclDthrReg = dataAtual
            };
        }

        /// <summary>
        /// Converte o texto do editor no RTF a ser armazenado no banco.
        /// </summary>
        private string? ConverterTextoEditorParaRtf(string? textoEditor)
        {
            // Blank or whitespace editor text becomes null instead of an empty RTF.
            if (string.IsNullOrWhiteSpace(textoEditor))
            {
                return null;
            }

            // S=MQ: RclLaudoRtf deve receber RTF (não SFDT). Se for SFDT, converte antes de gravar.
            if (textoEditor!.TrimStart().StartsWith("{\\rtf"))
            {
                // Text already starting with {\rtf, after leading whitespace, skips the converter
                // and only goes through the two form cleanups.
                var rtfReaberto = RtfUtil.RemoverCampoFormulario(textoEditor);
                return RtfUtil.RemoverMarcadoresFormularioVisiveis(rtfReaberto);
            }

            // Anything else is treated as SFDT and converted first. Both branches then apply the
            // same two cleanups in the same order, field removal before visible marker removal.
            var rtfConvertido = _syncFusion.ConvertSfdtToRtf(textoEditor);
            var rtfTratado = RtfUtil.RemoverCampoFormulario(rtfConvertido);
            return RtfUtil.RemoverMarcadoresFormularioVisiveis(rtfTratado);
        }

        public async Task<List<DTOAtestadoFavorito>> ListarFavoritosAsync()
        {
            var prestador = await ObterPrestadorUsuarioAsync();
            if (prestador == null)
            {
                // Users without a provider get an empty list rather than an error.
                return new List<DTOAtestadoFavorito>();
            }

            var favoritos = await _registroClinicoRepository.ListarFavoritosAtestadoAsync(prestador.PsvCod);
            return favoritos.Select(n => new DTOAtestadoFavorito { Nome = n }).ToList();
        }

        public async Task AdicionarFavoritoAsync(string templateNome)
        {
            if (string.IsNullOrWhiteSpace(templateNome))
            {
                throw new SmartWarningException("Informe o nome do template.");
            }

            var psv = await ObterPrestadorUsuarioAsync();
            if (psv == null)
            {
                throw new SmartWarningException("Usuário sem prestador associado.");
            }

            // Adding a name that already exists returns early without writing or auditing, so
            // repeated calls leave one entry.
            if (await _registroClinicoRepository.ExisteFavoritoAtestadoAsync(psv.PsvCod, templateNome))
            {
                return; // já existe, idempotente
            }

            await _auditoria.IniciaQuery();
            await _registroClinicoRepository.AdicionarFavoritoAtestadoAsync(psv.PsvCod, templateNome);
            await _unitOfWork.CommitAsync();
            await _auditoria.RealizaAuditoria();
        }

        public async Task<bool> RemoverFavoritoAsync(string templateNome)
        {
            if (string.IsNullOrWhiteSpace(templateNome))
            {
                throw new SmartWarningException("Informe o nome do template.");
            }

            var psv = await ObterPrestadorUsuarioAsync();
            if (psv == null)
            {
                throw new SmartWarningException("Usuário sem prestador associado.");
            }

            // Auditing starts before the removal attempt. When nothing was removed, the method
            // returns false without committing or recording the audit.
            await _auditoria.IniciaQuery();
            var removido = await _registroClinicoRepository.RemoverFavoritoAtestadoAsync(psv.PsvCod, templateNome);
            if (removido)
            {
                await _unitOfWork.CommitAsync();
                await _auditoria.RealizaAuditoria();
            }

            return removido;
        }

        public async Task<List<DTOAtestadoTextoAnterior>> ListarTextosAnterioresAsync(int pacReg)
        {
            if (pacReg <= 0)
            {
                throw new SmartWarningException("Paciente não informado.");
            }

            var smkAtestado = await ObterSmkAtestadoAsync();
            if (smkAtestado == null)
            {
                return new List<DTOAtestadoTextoAnterior>();
            }

            var registros = await _registroClinicoRepository.BuscarTextosAnterioresAtestadoAsync(pacReg, smkAtestado);
            return registros
                .Select(r => new DTOAtestadoTextoAnterior
                {
                    DataHora = r.RclDthr,
                    RclDthrChave = r.RclDthr.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture),
                    TemplateNome = r.TemplateNome?.Trim(),
                    Status = r.RclStat?.Trim()
                })
                .ToList();
        }

        public async Task<DTOAtestadoTextoAnteriorRtf?> BuscarTextoAnteriorRtfAsync(int pacReg, DateTime rclDthr)
        {
            if (pacReg <= 0)
            {
                throw new SmartWarningException("Paciente não informado.");
            }

            // default(DateTime) counts as "not informed" and is rejected before any lookup.
            if (rclDthr == default)
            {
                throw new SmartWarningException("Data do atestado não informada.");
            }

            var smkAtestado = await ObterSmkAtestadoAsync();
            if (smkAtestado == null)
            {
                return null;
            }

            var registro = await _registroClinicoRepository.BuscarLaudoRtfTextoAnteriorAtestadoAsync(pacReg, smkAtestado, rclDthr);
            if (registro == null)
            {
                return null;
            }

            // The repository result is a nullable value type, so .Value is read only after the
            // null check above.
            var textoRtf = await ConverterTextoAnteriorParaSfdtAsync(registro.Value.LaudoRtfTexto, pacReg);
            // A stored text that converts to blank is reported as not found (null) rather than as
            // an empty text.
            if (string.IsNullOrWhiteSpace(textoRtf))
            {
                return null;
            }

            return new DTOAtestadoTextoAnteriorRtf
            {
                TemplateNome = registro.Value.TemplateNome?.Trim(),
                Texto = textoRtf
            };
        }

        /// <summary>
        /// Texto anterior pode ser RTF puro, SFDT puro ou wrapper JSON com Content.
        /// O RTF é resolvido por completo antes da conversão pelo SyncFusion.
        /// </summary>
        private async Task<string?> ConverterTextoAnteriorParaSfdtAsync(string textoArmazenado, int pacReg)
        {
            if (string.IsNullOrWhiteSpace(textoArmazenado))
            {
                return null;
            }

            // Removes the JSON string-literal wrapping first, so the format checks below see the
            // real content.
            var texto = DesembalarRtfComAspasEnvolventes(textoArmazenado.Trim());
            if (string.IsNullOrWhiteSpace(texto))
            {
                return null;
            }

            var trimmed = texto.TrimStart();
            // Text starting with "{" but not "{\rtf" is tried first as a JSON wrapper.
            // {"Content":"..."} or {"content":"..."} returns the embedded value as is, with no
            // field resolution or conversion.
            if (trimmed.StartsWith("{", StringComparison.Ordinal) &&
                !trimmed.StartsWith("{\\rtf", StringComparison.Ordinal))
            {
                try
                {
                    var j = Newtonsoft.Json.Linq.JObject.Parse(texto);
                    var embedded = (j["Content"] ?? j["content"])?.ToString();
                    if (!string.IsNullOrWhiteSpace(embedded))
                    {
                        return embedded;
                    }
                }
                catch
                {
                    // Não é JSON wrapper (ou está truncado) — trata como SFDT puro
                }

                // When no usable wrapper is found, text containing a "sections" key is taken as
                // SFDT and returned unchanged.
                if (texto.Contains("\"sections\"", StringComparison.Ordinal))
                {
                    return texto;
                }
            }

            // Stored RTF is resolved again with the current unit time, SMK code and active
            // hospitalization, not the values from when it was saved. It is then cleaned and
            // converted to SFDT.
            if (trimmed.StartsWith("{\\rtf", StringComparison.Ordinal))
            {
                var smkAtestado = await ObterSmkAtestadoAsync();
                var hspNum = await ObterHspNumAtivoAsync(pacReg);
                var dataAtual = await _fusoHorario.ObterHoraUnidade();
                var rtfResolvido = await ResolverCamposAtestadoAsync(texto, pacReg, smkAtestado, dataAtual, hspNum) ?? texto;
                var editorRtf = RtfUtil.RemoverMarcadoresFormularioVisiveis(RtfUtil.RemoverCampoFormulario(rtfResolvido));
                return _syncFusion.ConvertRtfToSfdt(editorRtf);
            }

            // Anything left, including JSON-like text without a wrapper or "sections", is handed
            // straight to the RTF converter without field resolution.
            return _syncFusion.ConvertRtfToSfdt(texto);
        }

        public async Task<DTOAtestadoConfig> ObterConfigAsync()
        {
            // Only an exact "S" turns the default RTF on; a missing key also counts as on.
            var iniciaRtfConfig = await _ini.GetIni("CONSULT", "INICIA_RTF", "S");
            var ligado = iniciaRtfConfig == "S";
            var smkAtestado = await ObterSmkAtestadoAsync();
            // Habilitation is reported as true when no SMK code is configured, and the provider is
            // only looked up when one is.
            var possuiHabilitacao = smkAtestado == null
                || await PossuiHabilitacaoAtestadoAsync(await ObterPrestadorUsuarioAsync(), smkAtestado);
            return new DTOAtestadoConfig
            {
                IniciarComRtfPadrao = ligado,
                RtfPadrao = ligado ? RtfPadraoAtestado : null,
                PossuiHabilitacao = possuiHabilitacao
            };
        }

        // RTF padrão inicial do atestado.
        private const string RtfPadraoAtestado =
            "{\\rtf1\\ansi\\deff0" +
            "{\\fonttbl{\\f0\\froman Tms Rmn;}{\\f1\\fswiss Arial;}}" +
            @"{\colortbl\red0\green0\blue0;\red0\green0\blue255;\red0\green255\blue255;\red0\green255\blue0;\red255\green0\blue255;\red255\green0\blue0;\red255\green255\blue0;\red255\green255\blue255;\red0\green0\blue127;\red0\green127\blue127;\red0\green127\blue0;\red127\green0\blue127;\red127\green0\blue0;\red127\green127\blue0;\red127\green127\blue127;\red192\green192\blue192}" +
            "{\\info{\\operator MW}{\\author MW}{\\creatim\\yr1997\\mo3\\dy21\\hr17\\min36\\sec21}" +
            "{\\revtim\\yr1997\\mo3\\dy18\\hr18\\min18\\sec0}{\\version1}{\\vern262367}}" +
            @"\paperw12240\paperh15840\margl362\margr1496\margt0\margb0\deftab720" +
            @"\pard\ql\li0\fi0\ri0{\f0\fs20\cf0\up0\dn0\par}" +
            @"\pard\qj\li0\fi0\ri0{\f1\fs24\cf0\up0\dn0 A densidade óssea da coluna vertebral, região lombar L2/L4 é de :}{\par}" +
            @"\pard\qc\sl480\li0\fi0\ri0{\field{\*\fldinst{\f1\fs24\cf0\up0\dn0 @00003#01V}}{\fldrslt{\f1\fs24\cf0\up0\dn0 teste}}}{\f1\fs24\cf0\up0\dn0  ± 0,01 g/cm}{\f1\fs24\cf0\up8\dn0 2}{\par}" +
            @"\pard\ql\sl480\li0\fi0\ri0}";
    }
}
