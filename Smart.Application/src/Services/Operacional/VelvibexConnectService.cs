/*
 * Builds JSON payloads from clinic data (an appointment with its patient, a budget (orçamento)
 * with its items, or a dental treatment plan linked to a clinical record) and POSTs them with HTTP
 * Basic authentication to an external integration endpoint. The base URL, user and password come
 * from the WEB section of the ini settings and are checked before the payload is sent. Every send
 * goes through EnviaRequisicao, which logs the request and response and turns a non-success status
 * into a SmartWarningException. The budget and dental sends are wrapped so that the repository
 * records whether that record was synchronised, and the original exception is then rethrown. No
 * state is shared between calls apart from the injected repositories and helpers.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.Encodings.Web;
using System.Linq;
using System.Threading.Tasks;
using Smart.Application.DTO.Agenda;
using Smart.Application.DTO.FilaDeEspera;
using Smart.Application.DTO.Paciente;
using Smart.Application.DTO.VelvibexConnect;
using Smart.Application.DTO.Requisicao;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;
using Ini = Smart.Application.ServiceUtil.Ini;
using Smart.Application.UTIL.Syncfusion;
using Smart.Domain.Entities;


namespace Smart.Application.Services.Operacional
{
    /// <summary>
    /// Stateless apart from its injected dependencies, so each public method can be called on its
    /// own. The order inside each method matters: configuration checks and data lookups come first,
    /// then serialization and sending, then the sync flag update.
    /// </summary>
    public sealed class VelvibexConnectService
    {
        private readonly IVelvibexConnectRepository _velvibexConnectRepository;
        private readonly ILogWsRepository _logWsRepository;
        private readonly IRecepcaoRepository _recepcaoRepository;
        private readonly IOdontogramaRepository _odontogramaRepository;
        private readonly IRegistroClinicoRepository _registroClinicoRepository;
        /// <summary>
        /// Read with section "WEB" and the keys PXCON_URL, PXCON_ORP, PXUSR and PXPWD. Every lookup
        /// passes "" as the default value.
        /// </summary>
        private readonly Ini _ini;
        /// <summary>
        /// Used only for the fallback execution date in the dental payload.
        /// </summary>
        private readonly FusoHorario _fusoHorario;
        /// <summary>
        /// Used only to turn an RTF clinical-record text into plain text.
        /// </summary>
        private readonly SyncFusion _syncFusion;
        /// <summary>
        /// Supplies the current user from ClaimSmart.Usuario for the appointment action block.
        /// </summary>
        private readonly IRequestContext _requestContext;

        /// <summary>
        /// Only stores the dependencies and checks none of them for null. A missing one fails only
        /// when a method that uses it runs.
        /// </summary>
        public VelvibexConnectService(
            IVelvibexConnectRepository velvibexConnectRepository,
            ILogWsRepository logWsRepository,
            IRecepcaoRepository recepcaoRepository,
            IOdontogramaRepository odontogramaRepository,
            IRegistroClinicoRepository registroClinicoRepository,
            Ini ini,
            FusoHorario fusoHorario,
            SyncFusion syncFusion,
            IRequestContext requestContext)
        {
            _velvibexConnectRepository = velvibexConnectRepository;
            _logWsRepository = logWsRepository;
            _recepcaoRepository = recepcaoRepository;
            _odontogramaRepository = odontogramaRepository;
            _registroClinicoRepository = registroClinicoRepository;
            _ini = ini;
            _fusoHorario = fusoHorario;
            _syncFusion = syncFusion;
            _requestContext = requestContext;
        }

        /// <summary>
        /// Sends one prepared request and waits for the response. The tipo argument only chooses
        /// the log message, and tabela and chave are passed to the log so the entry can point at a
        /// record. The HttpClient is created here and disposed when the call ends. A transport
        /// error from SendAsync propagates before anything is logged. An HTTP error response is
        /// logged first and then raised as a SmartWarningException.
        /// </summary>
        public async Task EnviaRequisicao(DTORequisicao requisicao, string tipo, string? tabela = null, string? chave = null)
        {
            using (var client = new HttpClient())
            {
                // Headers go on DefaultRequestHeaders. Adding a content header there, such as
                // Content-Type, throws InvalidOperationException. Repeating a key adds another
                // value to that header instead of replacing it.
                if (requisicao.headers != null)
                {
                    foreach (var header in requisicao.headers)
                    {
                        client.DefaultRequestHeaders.Add(header.key, header.value);
                    }
                }

                // new HttpMethod throws if metodo is null or empty.
                var httpRequest = new HttpRequestMessage(new HttpMethod(requisicao.metodo), requisicao.url);
                if (requisicao.body != null)
                {
                    // The comparison is case-sensitive, so "post" would send no body. A body on
                    // any other method is silently dropped.
                    if (requisicao.metodo == "POST" || requisicao.metodo == "PUT" || requisicao.metodo == "PATCH")
                    {
                        // The content type goes out as application/json with charset utf-8.
                        httpRequest.Content = new StringContent(requisicao.body, Encoding.UTF8, "application/json");
                    }
                }

                var response = await client.SendAsync(httpRequest);
                // This default covers every tipo other than ORCAMENTO and AGENDAMENTO, including
                // the "ODONTO" passed by EnviaRequisicaoOdonto.
                string mensagem = "POST PEP - Odontograma Exportar";
                if (tipo == "ORCAMENTO")
                {
                    mensagem = "POST PEP - Orçamento Exportar";
                }
                else if (tipo == "AGENDAMENTO")
                {
                    mensagem = "POST Agenda - Agendamento Exportar";
                }
                // Logging happens before the status check, so failed responses are recorded too.
                // The budget path passes tabela "orp" with the budget code, while the appointment
                // and dental paths leave both null.
                await _logWsRepository.LogarRequisicao(requisicao, response, mensagem, tabela, chave);
                if (!response.IsSuccessStatusCode)
                {
                    // The body is read only on failure, so the server's error text reaches the
                    // exception message shown to the user.
                    var responseContent = await response.Content.ReadAsStringAsync();
                    throw new SmartWarningException($"Erro ao sincronizar com VelvibexConnect. Código: {response.StatusCode}, Mensagem: {responseContent}");
                }
            }
        }

        /// <summary>
        /// Posts one appointment with its patient and an action block. Checks run in this order:
        /// base URL, appointment endpoint (from the repository, not the ini), user, password, and
        /// the first one missing throws. Returns the payload that was sent. When no appointment
        /// matches the list row, nothing is sent and null is returned.
        /// </summary>
        public async Task<DTOAgenda> EnviaAgendaFalta(DTOAgendaLista agenda, string tipoAcao)
        {
            var url = await _ini.GetIni("WEB", "PXCON_URL", "");
            if (string.IsNullOrEmpty(url))
            {
                throw new SmartWarningException("URL da integração velvibex connect não configurado.");
            }
            var endpointAgendamento = await _velvibexConnectRepository.ObterEndpointAgendamentoAsync();
            if (string.IsNullOrEmpty(endpointAgendamento))
            {
                throw new SmartWarningException("Endpoint de envio de agendamento ao Velvibex Connect não configurado.");
            }
            var usr = await _ini.GetIni("WEB", "PXUSR", "");
            if (usr == "")
            {
                throw new SmartWarningException("Usuário VelvibexConnect não configurado");
            }
            var senha = await _ini.GetIni("WEB", "PXPWD", "");
            if (senha == "")
            {
                throw new SmartWarningException("Senha VelvibexConnect não configurada");
            }
            // Plain concatenation with no separator added. A base "A" with endpoint "/b" gives
            // "A/b", but if neither value carries the slash the two parts run together.
            endpointAgendamento = url + endpointAgendamento;

            // Assumes the lookup returns a row with a patient, because pac.pac is read without a
            // null check.
            var pac = await _velvibexConnectRepository.ObterDadosPacienteAgendaAsync(agenda.PacReg);

            // Optional text fields become "" here, not null. Category matching is case-sensitive
            // after Trim, so "TITULAR" maps to "Titular" and "titular" maps to "". Classification
            // is uppercased first, so " comunidade" maps to "Comunidade". Any other value becomes
            // "".
            var paciente = new paciente
            {
                codigo = pac.pac.PacReg,
                codigoExterno = pac.pac.PacReg.ToString(),
                nome = pac.pac.PacNome.Trim(),
                nomeSocial = pac.pac.PacNomeSocial == null ? "" : pac.pac.PacNomeSocial.Trim(),
                nomeMae = pac.pac.PacNomeMae == null ? "" : pac.pac.PacNomeMae.Trim(),
                sexo = pac.pac.PacSexo,
                dataNascimento = pac.pac.PacNasc,
                telefone = pac.pac.PacCelular,
                categoriaNome = pac.categoria == null ? "" : pac.categoria.TipoSsDescr.Trim() == "TITULAR" ? "Titular" : pac.categoria.TipoSsDescr.Trim() == "DEPENDENTE" ? "Dependente" : "",
                classificacaoNome = pac.classificacao == null ? "" : pac.classificacao.TipoSsDescr.Trim().ToUpper() == "COMUNIDADE" ? "Comunidade" : pac.classificacao.TipoSsDescr.Trim().ToUpper() == "TRANSPORTE" ? "Transporte" : "",
                tipoNome = pac.tipo == null ? "" : pac.tipo.TipoSsDescr.Trim(),
            };

            // The appointment is located by provider, location, start date-time and the AgmExt
            // value from the list row.
            var agm = await _velvibexConnectRepository.ObterDadosAgendamentoAgendaAsync(agenda.AgmMed, agenda.AgmLoc, agenda.DthrIni, agenda.AgmExt);

            DTOAgenda? agendamento = null;
            // These stay "" when the matching lookups below are skipped, and that empty string is
            // what gets sent.
            var categoriaNome = "";
            var AgmProjeto = "";
            var SetorNome = "";

            if (agm != null)
            {
                // SmkCsmkCod is nullable. The > 0 test is false for null, so .Value is read only
                // when a positive code exists. AgmEmpCodPrj below follows the same pattern.
                if (agm.smk.SmkCsmkCod > 0)
                {
                    categoriaNome = await _velvibexConnectRepository.ObterCategoriaNomeAsync(agm.smk.SmkCsmkCod.Value);
                }
                if (agm.Agm.AgmEmpCodPrj > 0)
                {
                    AgmProjeto = await _velvibexConnectRepository.ObterProjetoNomeAsync(agm.Agm.AgmEmpCodPrj.Value);
                }
                // The sector name is looked up only for a non-empty LocStr. Otherwise SetorNome
                // stays "".
                var loc = await _velvibexConnectRepository.ObterLocalAsync(agm.Agm.AgmLoc);
                if (!string.IsNullOrEmpty(loc.LocStr))
                {
                    SetorNome = await _velvibexConnectRepository.ObterSetorNomeAsync(loc.LocStr);
                }

                // The list always holds exactly one entry, the appointment found above.
                var agmto = new List<agendamento>();
                // tipoAtendimento is "grupo" whenever AgmDthrGrupo has a value. tipoModalidade is
                // "online" only for an exact "S". encaixe is "S" only when AgmExt is exactly "*".
                // Both tipoEmergencia fields are always sent empty.
                var age = new agendamento
                {
                    agendamentoCodigo = agm.Agm.AgmId?.ToString() ?? "",
                    dataHoraInicial = agm.Agm.AgmHini,
                    dataHoraFinal = agm.Agm.AgmHfim,
                    tipoAtendimento = agm.Agm.AgmDthrGrupo.HasValue ? "grupo" : "individual",
                    tipoModalidade = agm.Agm.AgmIndTeleconsulta == "S" ? "online" : "presencial",
                    tipoEmergencia = "",
                    tipoEmergenciaObservacao = "",
                    encaixe = agm.Agm.AgmExt == "*" ? "S" : "N",
                    status = agm.Agm.AgmStat ?? "",
                    observacao = agm.Agm.AgmObs ?? "",
                    classeTipo = agm.Agm.AgmTpsmk.Trim(),
                    classeCodigo = agm.ctf.CtfCod.Trim(),
                    classeNome = agm.ctf.CtfNome.Trim(),
                    servicoCodigo = agm.Agm.AgmSmk.Trim(),
                    servicoNome = agm.smk.SmkNome.Trim(),
                    categoriaCodigo = agm.smk.SmkCsmkCod?.ToString() ?? "",
                    categoriaNome = categoriaNome.Trim(),
                    prestadorCodigo = agm.Agm.AgmMed.ToString(),
                    prestadorNome = agm.psv.PsvNome.Trim(),
                    prestadorNumeroConselho = agm.psv.PsvCrm?.ToString() ?? "",
                    prestadorConselho = agm.psv?.PsvConselho ?? "",
                    prestadorEstadoConselho = agm.psv?.PsvUf ?? "",
                    convenioCodigo = agm.Agm.AgmCnvCod ?? "",
                    convenioNome = agm.cnv.CnvNome,
                    planoCodigo = (agm.Agm.AgmPln ?? "").Trim(),
                    planoNome = (agm.pln?.PlnNome ?? "").Trim(),
                    projeto = AgmProjeto,
                    unidadeCodigo = agm.Agm.AgmStrCod ?? "",
                    unidadeNome = agm.gcc.GccDescr,
                    setorCodigo = loc.LocStr.Trim(),
                    setorNome = SetorNome.Trim(),
                    localCodigo = agm.Agm.AgmLoc.Trim(),
                    localNome = loc.LocNome.Trim(),
                    atendimentoSerie = agm.Agm.AgmOsmSerie?.ToString() ?? "",
                    atendimentoNumero = agm.Agm.AgmOsmNum?.ToString() ?? "",
                };
                agmto.Add(age);

                await _velvibexConnectRepository.ObterUsuarioAsync(_requestContext.ClaimSmart.Usuario);
                // Server local time, formatted to whole seconds with no offset or milliseconds,
                // unlike the dental payload's millisecond format.
                var dthr = DateTime.Now;
                // tipo is whatever the caller passed in tipoAcao. Name, CPF and email come from
                // the appointment's provider record, and user comes from the request claim.
                var acao = new DTO.VelvibexConnect.acao
                {
                    tipo = tipoAcao,
                    data = dthr.ToString("yyyy-MM-ddTHH:mm:ss") ?? "",
                    nome = agm.psv?.PsvNome.Trim() ?? "",
                    cpf = agm.psv?.PsvCpf ?? "",
                    user = _requestContext.ClaimSmart.Usuario ?? "",
                    email = agm.psv?.PsvEmail ?? "",
                };

                // The series and number sent at the top level come from the appointment's grouping
                // fields, not from the appointment id.
                agendamento = new DTOAgenda
                {
                    paciente = paciente,
                    agendamentoSerie = agm.Agm.AgmSerieAgrupador?.ToString() ?? "",
                    agendamentoNumero = agm.Agm.AgmCodigoAgrupador?.ToString() ?? "",
                    agendamento = agmto,
                    acao = acao,
                };

                // Basic credentials are the Base64 of the UTF-8 bytes of "user:password". The user
                // and password were checked as non-empty above.
                var auth = Convert.ToBase64String(Encoding.UTF8.GetBytes(usr + ":" + senha));
                var headers = new List<DTOHeader>();
                var header = new DTOHeader
                {
                    key = "Authorization",
                    value = "Basic " + auth
                };
                headers.Add(header);
                var requisicao = new DTORequisicao
                {
                    url = endpointAgendamento,
                    metodo = "POST",
                    headers = headers,
                };
                var options = new JsonSerializerOptions
                {
                    Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
                };
                // No naming policy is set, so JSON keys are the DTO property names exactly as
                // declared. Renaming a DTO property changes the wire format.
                requisicao.body = JsonSerializer.Serialize(agendamento, options);

                // Any non-success status surfaces here as a SmartWarningException, so the payload
                // below is returned only after a successful send.
                await EnviaRequisicao(requisicao, "AGENDAMENTO");

                return agendamento;
            }

            return agendamento;
        }

        /// <summary>
        /// Sets the budget's sync flag to true after a successful send, or to false on any
        /// exception, and then rethrows with the original stack. The success update sits inside the
        /// try, so if recording true fails, a catch records false and rethrows that error. If the
        /// false update itself throws, its exception replaces the original. The specific catches
        /// must stay before the general one or the code will not compile.
        /// </summary>
        private async Task<DTOOrcamentoVelvibexConnect> EnviaRequisicaoOrcamento(DTORequisicao requisicao, DTOOrcamentoVelvibexConnect orcamentoEnviar)
        {
            try
            {
                await EnviaRequisicao(requisicao, "ORCAMENTO", tabela: "orp", chave: orcamentoEnviar.orcamentoCodigo);
                await _velvibexConnectRepository.AtualizarOrcamentoSincronizado(orcamentoEnviar, true);
            }
            catch (SmartErrorException)
            {
                await _velvibexConnectRepository.AtualizarOrcamentoSincronizado(orcamentoEnviar, false);
                throw;
            }
            catch (SmartWarningException)
            {
                await _velvibexConnectRepository.AtualizarOrcamentoSincronizado(orcamentoEnviar, false);
                throw;
            }
            catch (Exception)
            {
                await _velvibexConnectRepository.AtualizarOrcamentoSincronizado(orcamentoEnviar, false);
                throw;
            }

            return orcamentoEnviar;
        }
        /// <summary>
        /// Same pattern as the budget wrapper, but the flag lives on the dental plan and the log
        /// gets no tabela or chave.
        /// </summary>
        private async Task EnviaRequisicaoOdonto(DTORequisicao requisicao, Domain.Entities.OdontoPlano odontoPlano)
        {
            try
            {
                await EnviaRequisicao(requisicao, "ODONTO");
                await _velvibexConnectRepository.AtualizaPlanoSincronizado(odontoPlano, true);
            }
            catch (SmartErrorException)
            {
                await _velvibexConnectRepository.AtualizaPlanoSincronizado(odontoPlano, false);
                throw;
            }
            catch (SmartWarningException)
            {
                await _velvibexConnectRepository.AtualizaPlanoSincronizado(odontoPlano, false);
                throw;
            }
            catch (Exception)
            {
                await _velvibexConnectRepository.AtualizaPlanoSincronizado(odontoPlano, false);
                throw;
            }

        }

        /// <summary>
        /// Sends a budget and records its sync state. The method validates the argument, the
        /// configuration (the endpoint here comes from PXCON_ORP in the ini), the stored sync flag
        /// and the item presence, then loads the patient. Whether a dental plan exists for the
        /// budget picks the branch. With a plan, each item also carries tooth, faces and location.
        /// Without one, items carry only service, quantity and value. Both branches send through
        /// EnviaRequisicaoOrcamento and return the payload after success.
        /// </summary>
        public async Task<DTOOrcamentoVelvibexConnect> EnviaOrcamentoSigop(Orp _orp)
        {
            if (_orp == null)
            {
                throw new SmartWarningException("Orçamento não informado");
            }
            // Only a budget whose OrpStatus is exactly "P" goes on. This reads the caller's
            // object, while the already-synced check below re-reads the stored row.
            if (_orp.OrpStatus != "P")
            {
                throw new SmartWarningException("Orçamento não aprovado");
            }

            var url = await _ini.GetIni("WEB", "PXCON_URL", "");
            if (string.IsNullOrEmpty(url))
            {
                throw new SmartWarningException("URL da integração velvibex connect não configurado.");
            }

            var endpointOrcamento = await _ini.GetIni("WEB", "PXCON_ORP", "");
            if (string.IsNullOrEmpty(endpointOrcamento))
            {
                throw new SmartWarningException("Endpoint de envio de orçamento ao Velvibex Connect não configurado.");
            }
            var usr = await _ini.GetIni("WEB", "PXUSR", "");
            if (usr == "")
            {
                throw new SmartWarningException("Usuário VelvibexConnect não configurado");
            }
            var senha = await _ini.GetIni("WEB", "PXPWD", "");
            if (senha == "")
            {
                throw new SmartWarningException("Senha VelvibexConnect não configurada");
            }
            endpointOrcamento = url + endpointOrcamento;

            var orpConsulta = await _velvibexConnectRepository.GetOrp(_orp.OrpNum);
            // Assumes GetOrp finds the budget. A SincronizadoSigop of "S" stops the send before
            // any payload work.
            if (orpConsulta.SincronizadoSigop == "S")
            {
                throw new SmartWarningException("O orçamento já está aprovado e sincronizado com o SIGOP.");
            }

            // Only a null result stops here. The items actually sent are loaded again inside each
            // branch.
            var iops = await _velvibexConnectRepository.GetIops(_orp.OrpNum);
            if (iops == null)
            {
                throw new SmartWarningException("O orçamento não possui itens. Não pode sincronizado com o SIGOP.");
            }

            var pac = await _velvibexConnectRepository.ObterPacienteDetalheAsync(_orp.OrpPacReg);

            // Unlike the appointment payload, missing optional names stay null, and category,
            // classification and type are sent trimmed exactly as stored, without the
            // Titular/Comunidade mapping.
            var paciente = new paciente
            {
                codigo = pac.pac.PacReg,
                codigoExterno = pac.pac.PacReg.ToString(),
                nome = pac.pac.PacNome.Trim(),
                nomeSocial = pac.pac.PacNomeSocial?.Trim(),
                nomeMae = pac.pac.PacNomeMae?.Trim(),
                sexo = pac.pac.PacSexo,
                dataNascimento = pac.pac.PacNasc,
                telefone = pac.pac.PacCelular,
                categoriaNome = pac.categoria == null ? null : pac.categoria.TipoSsDescr.Trim(),
                classificacaoNome = pac.classificacao == null ? null : pac.classificacao.TipoSsDescr.Trim(),
                tipoNome = pac.tipo == null ? null : pac.tipo.TipoSsDescr.Trim(),
            };

            var procedimentos = new List<procedimentos>();

            // The presence of a dental plan for this budget decides which branch builds the items.
            var odontoPlano = await _velvibexConnectRepository.GetOdontoPlano(_orp.OrpNum);
            if (odontoPlano != null)
            {
                var lstItensOdonto = await _velvibexConnectRepository.ObterItensOdontoAsync(_orp.OrpNum);
                // Each item costs two more repository calls, for the location and the faces. A
                // budget with 5 items therefore makes 10 lookups in this loop.
                foreach (var item in lstItensOdonto)
                {
                    var local = await _velvibexConnectRepository.ObterLocalDescricao(item.plano);
                    // If IopQtde carries a fraction, the int cast drops it, so 2.9 becomes 2. The
                    // cast to List<string> needs the repository to return an actual List<string>,
                    // otherwise it throws InvalidCastException. itemDenteSelecionado is null when
                    // the item has no tooth.
                    var procedimento = new procedimentos
                    {
                        itemCodigo = item.iop.IopNum,
                        itemServicoCodigo = item.smk.SmkCod.Trim(),
                        itemServicoNome = item.smk.SmkNome.Trim(),
                        itemServicoQtd = (int)item.iop.IopQtde,
                        itemServicoValor = item.iop.IopValor,
                        itemDenteSelecionado = item.dente?.DenteCod.ToString(),
                        itemFacesOdontologicos = (List<string>)await _velvibexConnectRepository.BuscaSituacaoDente(item.plano),
                        itemFacesLocal = local,
                    };

                    procedimentos.Add(procedimento);
                }

                // The appointment is looked up by the budget's service-order series and number.
                // When none exists, agendamentoCodigo is sent as null.
                var query = await _velvibexConnectRepository.ObterOrcamentoDetalheAsync(_orp.OrpNum);
                var agm = await _velvibexConnectRepository.ObterAgmAsync(_orp.OrpOsmSerie, _orp.OrpOsmNum);

                // The unit is resolved from the requesting sector OrpStrSolic, which is also sent
                // as setorCodigo.
                var unidadeOrcamento = await _recepcaoRepository.BuscarUnidadeSetor(query.orcamento.OrpStrSolic);

                // orcamentoData drops the sub-second part: removing Ticks % TicksPerSecond turns
                // 10:15:07.842 into 10:15:07.000. Math.Round sends midpoints to the even
                // neighbour, so 0.125 becomes 0.12. isencao is true only for a discount of exactly
                // 100. precoEmpresa and faturar are tri-state: "S" gives true, "N" gives false,
                // anything else gives null. responsavelPagamento falls back to null in this
                // branch, and unidadeCodigo stays null when StrCod is null.
                var orcamentoEnviar = new DTOOrcamentoVelvibexConnect
                {
                    orcamentoCodigo = query.orcamento.OrpNum.ToString(),
                    orcamentoCodigoExterno = query.orcamento.OrpNumExternoAlfa,
                    orcamentoData = query.orcamento.OrpDthr.AddTicks(-(query.orcamento.OrpDthr.Ticks % TimeSpan.TicksPerSecond)),
                    orcamentoObservacao = query.orcamento.OrpObs,
                    orcamentoStatus = query.orcamento.OrpStatus,
                    atendimentoSerie = query?.orcamento?.OrpOsmSerie,
                    atendimentoNumero = query?.orcamento?.OrpOsmNum,
                    agendamentoCodigo = agm?.AgmId,
                    prestadorCodigo = query.prestador.PsvCod.ToString(),
                    prestadorNome = query.prestador.PsvNome.Trim(),
                    unidadeCodigo = unidadeOrcamento.StrCod?.Trim() ?? null,
                    unidadeNome = unidadeOrcamento.StrNome.Trim(),
                    setorCodigo = query.orcamento.OrpStrSolic.Trim(),
                    setorNome = query.unidade.StrNome.Trim(),
                    valorBruto = await _velvibexConnectRepository.BuscarTotalOrcamento(query.orcamento.OrpNum),
                    valorPagar = await _velvibexConnectRepository.BuscarValorLiquidoOrcamento(query.orcamento.OrpNum),
                    descontoPercentual = Math.Round(query.orcamento.OrpDesconto, 2),
                    descontoValor = Math.Round(query.orcamento.OrpValDesc, 2),
                    responsavelPagamento = query.orcamento.OrpRespFin == "E" ? "empresa" : (query.orcamento.OrpRespFin == "P" ? "paciente" : null),
                    precoEmpresa = query.orcamento.OrpPrecoEmp == "S" ? true : (query.orcamento.OrpPrecoEmp == "N" ? false : null),
                    isencao = query.orcamento.OrpDesconto == 100 ? true : false,
                    isencaoMotivo = query.orcamento.OrpTdcMtvCod,
                    isencaoDescricao = query.tdcMtv?.TdcMtvDsc,
                    isencaoObservacao = query.orcamento.OrpTdcObs,
                    projeto = query.orcamento.OrpEmpCodCtr,
                    numeroOrcamentoMotivo = query.orcamento.OrpNumOrcPag,
                    faturar = query.orcamento.OrpFat == "S" ? true : (query.orcamento.OrpFat == "N" ? false : null),
                    dataVencimento = query.orcamento.OrpDthrVenc,
                    dataVencimentoNaoSeAplica = query.orcamento.OrpFat == "N",
                    paciente = paciente,
                    itens = procedimentos
                };
                // The credentials and request are built exactly as in the appointment send, with
                // the budget endpoint as the target.
                var auth = Convert.ToBase64String(Encoding.UTF8.GetBytes(usr + ":" + senha));
                var headers = new List<DTOHeader>();
                var header = new DTOHeader
                {
                    key = "Authorization",
                    value = "Basic " + auth
                };
                headers.Add(header);
                var requisicao = new DTORequisicao
                {
                    url = endpointOrcamento,
                    metodo = "POST",
                    headers = headers,
                };
                var options = new JsonSerializerOptions
                {
                    Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
                };
                requisicao.body = JsonSerializer.Serialize(orcamentoEnviar, options);

                // The wrapper records the sync flag. On success the same DTO that was serialized
                // is returned.
                return await EnviaRequisicaoOrcamento(requisicao, orcamentoEnviar);
            }
            else
            {
                // This branch has no dental plan, so the tooth, faces and location fields keep the
                // DTO's own defaults in the JSON.
                var itens = await _velvibexConnectRepository.ObterItensOrcamentoAsync(_orp.OrpNum);
                foreach (var item in itens)
                {
                    var procedimento = new procedimentos
                    {
                        itemCodigo = item.iop.IopNum,
                        itemServicoCodigo = item.smk.SmkCod.Trim(),
                        itemServicoNome = item.smk.SmkNome.Trim(),
                        itemServicoQtd = (int)item.iop.IopQtde,
                        itemServicoValor = item.iop.IopValor
                    };
                    procedimentos.Add(procedimento);
                }

                var query = await _velvibexConnectRepository.ObterOrcamentoDetalheAsync(_orp.OrpNum);
                var agm = await _velvibexConnectRepository.ObterAgmAsync(_orp.OrpOsmSerie, _orp.OrpOsmNum);

                var unidadeOrcamento = await _recepcaoRepository.BuscarUnidadeSetor(query.orcamento.OrpStrSolic);

                // Same mapping as the dental branch, with two differences: responsavelPagamento
                // falls back to "" instead of null, and unidadeCodigo trims StrCod without a null
                // check. Keep both branches in step when changing a field.
                var orcamentoEnviar = new DTOOrcamentoVelvibexConnect
                {
                    orcamentoCodigo = query.orcamento.OrpNum.ToString(),
                    orcamentoCodigoExterno = query.orcamento.OrpNumExternoAlfa,
                    orcamentoData = query.orcamento.OrpDthr.AddTicks(-(query.orcamento.OrpDthr.Ticks % TimeSpan.TicksPerSecond)),
                    orcamentoObservacao = query.orcamento.OrpObs,
                    orcamentoStatus = query.orcamento.OrpStatus,
                    atendimentoSerie = query?.orcamento?.OrpOsmSerie,
                    atendimentoNumero = query?.orcamento?.OrpOsmNum,
                    agendamentoCodigo = agm?.AgmId,
                    prestadorCodigo = query.prestador.PsvCod.ToString(),
                    prestadorNome = query.prestador.PsvNome.Trim(),
                    unidadeCodigo = unidadeOrcamento.StrCod.Trim(),
                    unidadeNome = unidadeOrcamento.StrNome.Trim(),
                    setorCodigo = query.orcamento.OrpStrSolic.Trim(),
                    setorNome = query.unidade.StrNome.Trim(),
                    valorBruto = await _velvibexConnectRepository.BuscarTotalOrcamento(query.orcamento.OrpNum),
                    valorPagar = await _velvibexConnectRepository.BuscarValorLiquidoOrcamento(query.orcamento.OrpNum),
                    descontoPercentual = Math.Round(query.orcamento.OrpDesconto, 2),
                    descontoValor = Math.Round(query.orcamento.OrpValDesc, 2),
                    responsavelPagamento = query.orcamento.OrpRespFin == "E" ? "empresa" : (query.orcamento.OrpRespFin == "P" ? "paciente" : ""),
                    precoEmpresa = query.orcamento.OrpPrecoEmp == "S" ? true : (query.orcamento.OrpPrecoEmp == "N" ? false : null),
                    isencao = query.orcamento.OrpDesconto == 100 ? true : false,
                    isencaoMotivo = query.orcamento.OrpTdcMtvCod,
                    isencaoDescricao = query.tdcMtv?.TdcMtvDsc,
                    isencaoObservacao = query.orcamento.OrpTdcObs,
                    projeto = query.orcamento.OrpEmpCodCtr,
                    numeroOrcamentoMotivo = query.orcamento.OrpNumOrcPag,
                    faturar = query.orcamento.OrpFat == "S" ? true : (query.orcamento.OrpFat == "N" ? false : null),
                    dataVencimento = query.orcamento.OrpDthrVenc,
                    dataVencimentoNaoSeAplica = query.orcamento.OrpFat == "N",
                    paciente = paciente,
                    itens = procedimentos
                };
                var auth = Convert.ToBase64String(Encoding.UTF8.GetBytes(usr + ":" + senha));
                var headers = new List<DTOHeader>();
                var header = new DTOHeader
                {
                    key = "Authorization",
                    value = "Basic " + auth
                };
                headers.Add(header);
                var requisicao = new DTORequisicao
                {
                    url = endpointOrcamento,
                    metodo = "POST",
                    headers = headers,
                };
                var options = new JsonSerializerOptions
                {
                    Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
                };
                requisicao.body = JsonSerializer.Serialize(orcamentoEnviar, options);

                // Same send and sync recording as the dental branch.
                return await EnviaRequisicaoOrcamento(requisicao, orcamentoEnviar);
            }
        }

        /// <summary>
        /// Sends one dental treatment item for a clinical record. It resolves the linked plan and
        /// odontogram, then the tooth, faces and location, then the service, class, category,
        /// provider and signed document text. It builds a single tratamento with its results and
        /// posts it to a fixed path under the base URL. The plan's sync flag is recorded by
        /// EnviaRequisicaoOdonto.
        /// </summary>
        public async Task EnviaOdontologiaSigopAsync(Rcl rcl)
        { 
            //Popula a URL baseado no Ini
            var url = await _ini.GetIni("WEB", "PXCON_URL", "");
            if (string.IsNullOrEmpty(url))
            {
                throw new SmartWarningException("URL da integração velvibex connect não configurada");
            }

            #region Busca Odonto Plano
            //Se o RCL tiver NULL no Serie e no Osm, é porque não foi feito atráves da ficha de Plano de Tratamnto
            //Sendo assim não será enviado o plano para o VelvibexConnect
            var odontoPlanoRcl = await _odontogramaRepository.BuscarOdontoPlanoRclPorRclAsync(rcl.RclPac, rcl.RclTpcod, rcl.RclCod, rcl.RclDthr);
            // Rejects only when both the number and the series are null. A record with just one of
            // them passes.
            if (rcl.RclOsm == null && rcl.RclOsmSerie == null)
            {
                throw new SmartWarningException("O Registro clínico informado não possui vinculo com nenhum plano de tratamento.");
            }

            if (odontoPlanoRcl == null)
            {
                throw new SmartWarningException("O Registro clínico informado não possui vinculo com nenhum plano de tratamento.");
            }

            // Tries the exact key first (plan code plus the record's series, number and RclSmm),
            // then falls back to the plan code alone.
            var odontoPlano = await _odontogramaRepository.BuscarOdontoPlanoPorChaveAsync(odontoPlanoRcl.PlanoCod, rcl.RclOsmSerie, rcl.RclOsm, rcl.RclSmm);
            if (odontoPlano == null)
            {
                odontoPlano = await _odontogramaRepository.BuscarOdontoPlanoPorCodAsync(odontoPlanoRcl.PlanoCod);
            }

            if (odontoPlano == null)
            {
                throw new SmartWarningException("Plano de tratamento não encontrado");
            }
            #endregion
            #region Busca Odontio
            // Assumed to exist, since its fields fill the payload header without null checks.
            var odontograma = await _odontogramaRepository.BuscarOdontoPorCodAsync(odontoPlano.OdontoCod);
            #endregion

            #region Busca dados para referencias do plano para a PEP
            //Objetos para referenciar o PEP
            var denteCod = 0;
            var local = "";
            var faces = new List<string>();
            //Por regra de negocio só pode existir um local no plano
            //Se o odontoPlano conter Denteid preenchido, o plano foi feito com base no dente,
            //então é pego o local pelo dente.
            if (odontoPlano.DenteCod.HasValue)
            {
                // Two-step lookup: plan tooth by odontogram and DenteCod, then the tooth row by
                // its FDI code. BuscaSituacaoDenteAsync repeats these same two lookups to collect
                // the faces.
                var odontoDente = await _odontogramaRepository.BuscarOdontoDentePorCodAsync(odontoPlano.OdontoCod, odontoPlano.DenteCod.Value);
                if (odontoDente != null)
                {
                    var dente = await _odontogramaRepository.BuscarDentePorFdiAsync(odontoDente.DenteCod);

                    if (dente != null)
                    {
                        denteCod = dente.DenteCod;

                        faces = await BuscaSituacaoDenteAsync(odontoPlano);
                    }
                }
            }
            
            // The location checks run in sequence, and each match overwrites the one before. Free
            // text wins last: a plan with both an arcada and OdontoLocalTexto sends the text. Only
            // this root branch guards against a missing row, and the later branches assume their
            // lookups succeed. A root tooth code of 16 gives "Raiz 16".
            if (odontoPlano.OdontoRaizCod != null)
            {
                var odontoRaiz = await _odontogramaRepository.BuscarOdontoRaizPorCodAsync(odontoPlano.OdontoRaizCod.GetValueOrDefault());
                if (odontoRaiz != null)
                {
                    var raiz = await _odontogramaRepository.BuscarDentePorFdiAsync(odontoRaiz.DenteRaizCod);
                    if (raiz != null)
                    {
                        local = $"Raiz {raiz.DenteCod}";
                    }
                }
            }

            if (odontoPlano.OdontoArcadaCod != null)
            {
                var odontoArcada = await _odontogramaRepository.BuscarOdontoArcadaPorCodAsync(odontoPlano.OdontoArcadaCod.GetValueOrDefault());
                var arcada = await _odontogramaRepository.BuscarDenteArcadaAsync(odontoArcada.ArcadaCod);
                local = $"Arcada {arcada.ArcadaNome}";
            }

            if (odontoPlano.OdontoHemiarcoCod != null)
            {
                var odontoHemiarco = await _odontogramaRepository.BuscarOdontoHemiarcoPorCodAsync(odontoPlano.OdontoHemiarcoCod.GetValueOrDefault());
                var hemiarco = await _odontogramaRepository.BuscarDenteHemiarcoAsync(odontoHemiarco.HemiarcoCod);
                local = $"Hemiarco {hemiarco.HemiarcoNome}";
            }

            if (odontoPlano.OdontoSextanteCod != null)
            {
                var odontoSextante = await _odontogramaRepository.BuscarOdontoSextantePorCodAsync(odontoPlano.OdontoSextanteCod.GetValueOrDefault());
                var sextante = await _odontogramaRepository.BuscarDenteSextanteAsync(odontoSextante.SextanteCod);
                local = $"Sextante {sextante.DenteSextanteNome}";
            }

            if (odontoPlano.OdontoLocalCod != null)
            {
                var odontoLocal = await _odontogramaRepository.BuscarOdontoLocalPorIdAsync(odontoPlano.OdontoLocalCod.GetValueOrDefault());
                local = odontoLocal.OdontoLocalDescr;
            }

            if (!string.IsNullOrEmpty(odontoPlano.OdontoLocalTexto))
            {
                local = odontoPlano.OdontoLocalTexto;
            }

            var smk = await _odontogramaRepository.BuscarSmkPorCodETipoAsync(odontoPlano.SmkCod, odontoPlano.SmkTipo);

            await _odontogramaRepository.BuscarOgpPorCodAsync(odontoPlano.OgpCod);
            // The plan's service order supplies atendimentoData and is assumed to exist.
            var osm = await _odontogramaRepository.BuscarOsmPorChaveAsync((short?)odontoPlano.OsmSerie, odontoPlano.OsmNum);

            // The plan provider and patient names come from the odontogram. The treatment's
            // prestador fields below come from the record's own provider instead.
            var psvNome = await _odontogramaRepository.BuscarNomePsvPorCodAsync(odontograma.OdontoPsvCod);
            var pacNome = await _odontogramaRepository.BuscarNomePacPorRegAsync(odontograma.OdontoPac);

            var cdgTexto = "";
            // If the source series is wider than short, a value above 32767 wraps in the default
            // unchecked context, so 32768 becomes -32768.
            var cdg = await _odontogramaRepository.BuscarCdgPorChaveAsync((short?)rcl.RclCdgSerie, rcl.RclCdgNum);
            var psvRcl = await _odontogramaRepository.BuscarPsvPorCodAsync(rcl.RclMed);
            // With a positive CdgCaxId, the text comes from the copy stored under that cax.
            // Otherwise it comes from the document itself. A missing document, cax or stored copy
            // leaves cdgTexto as "".
            if (cdg != null)
            {
                if (cdg.CdgCaxId != null&& cdg.CdgCaxId.Value > 0)
                {
                    var cax = await _registroClinicoRepository.BuscarCaxPorIdAsync(cdg.CdgCaxId.Value);
                    if (cax != null)
                    {
                        var cdgCax = await _registroClinicoRepository.BuscarCdgEmCaxAsync(cax, (short?)rcl.RclCdgSerie, rcl.RclCdgNum);
                        if (cdgCax != null)
                        {
                            cdgTexto = cdgCax.CdgTexto;
                        }
                    }
                }
                else
                {
                    cdgTexto = cdg.CdgTexto;
                }
            }

            var ctf = await _odontogramaRepository.BuscarCtfPorCodETipoAsync(smk.SmkCtf, odontoPlano.SmkTipo);
            // Without a category code, no lookup is made and both categoria fields are sent as
            // null.
            var csmk = (smk.SmkCsmkCod != null) ? await _odontogramaRepository.BuscarCsmkPorCodAsync(smk.SmkCsmkCod.GetValueOrDefault()) : null;
            // May be null, in which case agendamentoCodigo is sent as null.
            var agm = await _odontogramaRepository.BuscarAgmPorOsmAsync(rcl.RclOsmSerie, rcl.RclOsm);
            #endregion
            #region Preenchendo classes que serão enviadas para API do VelvibexConnect

            // Nullable flags become 1 only when true, so both null and false send 0. Dates use
            // millisecond precision. dataEncerramento is "" while the odontogram has no closing
            // date.
            var odontologia = new DTOOdontologiaVelvibexConnect()
            {
                idTratamento = odontograma.OdontoCod,
                pacienteCodigo = odontograma.OdontoPac,
                pacienteNome = pacNome.Trim(),
                dataDocumento = odontograma.OdontoDthr.ToString("yyyy-MM-ddTHH:mm:ss.fff").Trim(),
                planoPrestadorCodigo = odontograma.OdontoPsvCod,
                planoPrestadorNome = psvNome.Trim(),
                status = odontograma.OdontoStatus.Trim(),
                dataEncerramento = odontograma.DthrEncerramento.HasValue ? odontograma.DthrEncerramento.Value.ToString("yyyy-MM-ddTHH:mm:ss.fff").Trim() : "", //preecnher qnd estiver encerrado
                possuiAparelho = odontograma.OdontoPossuiAparelho.GetValueOrDefault() == true ? 1 : 0,
                possuiContencao = odontograma.OdontoPossuiContencao.GetValueOrDefault() == true ? 1 : 0,
                proteseTotalSuperior = odontograma.ProteseTotalSuperior.GetValueOrDefault() == true ? 1 : 0,
                proteseTotalnferior = odontograma.ProteseTotalInferior.GetValueOrDefault() == true ? 1 : 0,
                deciduo = odontograma.Deciduo.GetValueOrDefault() == true ? 1 : 0,
                tratamento = new List<DTOOdontologiaTratamento>() {
                new DTOOdontologiaTratamento()
                {
                    // The conditional operator evaluates only one side, so the unit clock is
                    // queried only when the plan has no execution date.
                    tratamentoDataCadastro = odontoPlano.PlanoDthr.ToString("yyyy-MM-ddTHH:mm:ss.fff").Trim(),
                    tratamentoDataExecucao = odontoPlano.PlanoDthrExecucao.HasValue ? odontoPlano.PlanoDthrExecucao.Value.ToString("yyyy-MM-ddTHH:mm:ss.fff").Trim() : (await _fusoHorario.ObterHoraUnidade()).ToString("yyyy-MM-ddTHH:mm:ss.fff").Trim(),
                    tratamentoDente = denteCod,
                    tratamentoLocal = local?.Trim() ?? "",
                    tratamentoStatus = odontoPlano.PlanoStatus?.Trim() ?? "",
                    classeTipo = smk.SmkTipo.Trim(),
                    classeCodigo = smk.SmkCod.Trim(),
                    classeNome = ctf.CtfNome.Trim(),
                    servicoCodigo = smk.SmkCod.Trim(),
                    servicoNome = smk.SmkNome.Trim(),
                    categoriaCodigo = csmk?.CsmkCod.ToString(),
                    categoriaNome = csmk?.CsmkDesc,
                    atendimentoSerie = odontoPlano.OsmSerie.GetValueOrDefault(),
                    atendimentoNumero = odontoPlano.OsmNum.GetValueOrDefault(),
                    atendimentoData = osm.OsmDthr.ToString("yyyy-MM-ddTHH:mm:ss.fff").Trim(),
                    agendamentoCodigo = agm?.AgmId,
                    orcamentoCodigo = rcl?.RclOrpNum,
                    prestadorCodigo = psvRcl.PsvCod,
                    prestadorNome = psvRcl.PsvNome.Trim(),
                    // A record without a signed document sends its own date, as the older layer did.
                    documentoData = (cdg?.CdgDthrReg ?? rcl.RclDthr).ToString("yyyy-MM-ddTHH:mm:ss.fff").Trim(),
                    documentoSerie = rcl.RclCdgSerie.GetValueOrDefault(),
                    documentoNumero = rcl.RclCdgNum.GetValueOrDefault(),
                    documentoStatus = rcl.RclStat?.Trim() ?? "",
                    base64 = cdgTexto ?? ""
                }
                }
            };

            // The list was built with exactly one entry, so this always picks that tratamento.
            var currentTratamento = odontologia.tratamento.FirstOrDefault();

            // faces is assigned only when at least one face was found. Otherwise it keeps the
            // DTO's initial value.
            if (faces.Count > 0)
            {
                currentTratamento.faces = new List<string>();
                currentTratamento.faces.AddRange(faces);
            }

            // When structured result rows exist, each one becomes an atributo/codigo/valor entry
            // with the numbers as strings. Otherwise a single "Texto Livre" entry carries the
            // record text.
            var rcds = await _odontogramaRepository.BuscarRcdsPorRclAsync(rcl.RclPac, rcl.RclTpcod, rcl.RclCod, rcl.RclDthr);
            if (currentTratamento.resultado == null)
            {
                currentTratamento.resultado = new List<DTOOdontologiaResultado>();
            }

            if (rcds.Count() > 0)
            {
                foreach (var rcd in rcds)
                {
                    var dto = new DTOOdontologiaResultado();
                    dto.atributo = rcd.RcdAtrNum.ToString();
                    dto.codigo = rcd.RcdDscCod.ToString();
                    dto.valor = rcd.RcdValor;
                    currentTratamento.resultado.Add(dto);
                }
            }
            else
            {
                string txt;
                try
                {
                    // RTF is detected by "{\rtf" after the leading whitespace is skipped. Any
                    // conversion exception falls back to the raw text, so an unreadable RTF body
                    // is still sent instead of failing the whole send.
                    if (!string.IsNullOrEmpty(rcl.RclTxt) && rcl.RclTxt.TrimStart().StartsWith("{\\rtf"))
                    {
                        txt = _syncFusion.ConvertRtfToPlainText(rcl.RclTxt);
                    }
                    else
                    {
                        txt = rcl.RclTxt ?? "";
                    }
                }
                catch
                {
                    txt = rcl.RclTxt ?? "";
                }

                var dto = new DTOOdontologiaResultado();
                dto.atributo = "Texto Livre";
                dto.codigo = "Texto Livre";
                dto.valor = txt;
                currentTratamento.resultado.Add(dto);
            }
            #endregion Preenchendo classes que serão enviadas para API do VelvibexConnect

            // The path is fixed in code, unlike the configurable appointment and budget endpoints.
            // The credentials are checked only here, after all the data lookups, so a missing user
            // or password is reported after that work is done.
            url += "/api/v1/smart/resultado/pep/odontograma";
            var usr = await _ini.GetIni("WEB", "PXUSR", "");
            if (usr == "")
            {
                throw new SmartWarningException("Usuário VelvibexConnect não configurado");
            }
            var senha = await _ini.GetIni("WEB", "PXPWD", "");
            if (senha == "")
            {
                throw new SmartWarningException("Senha VelvibexConnect não configurada");
            }
            var auth = Convert.ToBase64String(Encoding.UTF8.GetBytes(usr + ":" + senha));
            var headers = new List<DTOHeader>();
            var header = new DTOHeader
            {
                key = "Authorization",
                value = "Basic " + auth
            };
            headers.Add(header);
            var requisicao = new DTORequisicao
            {
                url = url,
                metodo = "POST",
                headers = headers,
            };
            var options = new JsonSerializerOptions
            {
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
            };
            requisicao.body = JsonSerializer.Serialize(odontologia, options);

            // The wrapper records the plan's sync flag as true or false and rethrows any failure.
            await EnviaRequisicaoOdonto(requisicao, odontoPlano);
        }

        /// <summary>
        /// Returns the names of the tooth faces marked on the plan, in a fixed order: left, right,
        /// top, low, center, fundo. The flags are nullable, and == true treats null as not marked.
        /// The result is empty when there is no face row, the plan has no tooth, or the tooth
        /// lookups miss. A face whose name lookup returns null is skipped.
        /// </summary>
        private async Task<List<string>> BuscaSituacaoDenteAsync(OdontoPlano odontoPlano)
        {
            var faces = new List<string>();
            var odontoPlanoDenteFace = await _odontogramaRepository.BuscarOdontoPlanoDenteFacePorPlanoAsync(odontoPlano.PlanoCod);
            if (odontoPlanoDenteFace != null && odontoPlano.DenteCod.HasValue)
            {
                var odontoDente = await _odontogramaRepository.BuscarOdontoDentePorCodAsync(odontoPlano.OdontoCod, odontoPlano.DenteCod.Value);
                if (odontoDente != null)
                {
                    var dente = await _odontogramaRepository.BuscarDentePorFdiAsync(odontoDente.DenteCod);

                    if (dente != null)
                    {
                        // For example, with FaceLeft and FaceCenter true and both names found, the
                        // list holds the left name first and then the center name.
                        if (odontoPlanoDenteFace.FaceLeft == true)
                        {
                            var face = await _odontogramaRepository.BuscarNomeFacePorCodAsync(dente.DenteFaceLeft);
                            if (face != null)
                            {
                                faces.Add(face);
                            }
                        }
                        if (odontoPlanoDenteFace.FaceRight == true)
                        {
                            var face = await _odontogramaRepository.BuscarNomeFacePorCodAsync(dente.DenteFaceRight);
                            if (face != null)
                            {
                                faces.Add(face);
                            }
                        }
                        if (odontoPlanoDenteFace.FaceTop == true)
                        {
                            var face = await _odontogramaRepository.BuscarNomeFacePorCodAsync(dente.DenteFaceTop);
                            if (face != null)
                            {
                                faces.Add(face);
                            }
                        }

                        if (odontoPlanoDenteFace.FaceLow == true)
                        {
                            var face = await _odontogramaRepository.BuscarNomeFacePorCodAsync(dente.DenteFaceLow);
                            if (face != null)
                            {
                                faces.Add(face);
                            }
                        }

                        if (odontoPlanoDenteFace.FaceCenter == true)
                        {
                            var face = await _odontogramaRepository.BuscarNomeFacePorCodAsync(dente.DenteFaceCenter);
                            if (face != null)
                            {
                                faces.Add(face);
                            }
                        }

                        if (odontoPlanoDenteFace.FaceFundo == true)
                        {
                            var face = await _odontogramaRepository.BuscarNomeFacePorCodAsync(dente.DenteFaceFundo);
                            if (face != null)
                            {
                                faces.Add(face);
                            }
                        }
                    }
                }
            }

            return faces;
        }

        /// <summary>
        /// The repository supplies the complete request (URL, headers and body). The body is parsed
        /// into DTOAgenda before sending, so a malformed or null body throws and nothing is sent.
        /// Property matching on read is case-sensitive by default, and the encoder option only
        /// affects writing. When the repository returns null, no request is made and an empty
        /// DTOAgenda is returned.
        /// </summary>
        public async Task<DTOAgenda> EnviaEncerramentoAgendaAsync(DTOFilaDeEsperaListaFila fila)
        {
            var request = await _velvibexConnectRepository.EnviaEncerramentoAgendaAsync(fila);
            if (request != null)
            {
                var options = new JsonSerializerOptions
                {
                    Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
                };
                var agendamento = JsonSerializer.Deserialize<DTOAgenda>(request.body, options);
                await EnviaRequisicao(request, "AGENDAMENTO");
                return agendamento;
            }
            return new DTOAgenda();
        }


    }

}
