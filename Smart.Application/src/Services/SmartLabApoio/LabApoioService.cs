/*
 * Imports a partner laboratory's requisitions and serves back released results. ProcessarAsync
 * takes one request holding patients, requesting doctors and solicitations with samples and exams.
 * It finds or registers each patient and each doctor, then writes one service order per LIS code,
 * with a priced item and a clinical record for each exam, and answers with the exams it received.
 * BuscarResultadoOsAsync rebuilds an order's key from the same LIS and entity codes, reads the
 * order's clinical records and decodes each record's tagged result text into attribute values,
 * units and methods. The injected services are the only state, and each step commits through the
 * shared unit of work as it goes rather than once per request.
 */
using Smart.Application.DTO.Cdg;
using Smart.Application.DTO.Convenio;
using Smart.Application.DTO.Laboratorio;
using Smart.Application.DTO.OrdemDeServico;
using Smart.Application.DTO.Paciente;
using Smart.Application.DTO.Prestador;
using Smart.Application.DTO.Recepcao;
using Smart.Application.DTO.TabelaDePreco;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Services.Atendimento;
using Smart.Application.Services.Cadastros;
using Smart.Application.Services.Clinico;
using Smart.Application.ServiceUtil;
using Smart.Domain.Entities;
using System.Globalization;
using System.Text.RegularExpressions;


namespace Smart.Application.Services.SmartLabApoio
{
    /// <summary>
    /// Nothing read for one request is kept for the next; every lookup goes back to the injected
    /// services and repositories.
    /// </summary>
    public sealed class LabApoioService
    {
        private readonly IUnitOfWork _unitOfWork;
        private readonly FusoHorario _fusoHorario;
        private readonly ContadorTabela _contadorTabela;
        private readonly ILabApoioRepository _labApoioRepository;
        private readonly PrestadorServicoService _prestadorServicoService;
        private readonly PacienteService _pacienteService;
        private readonly RecepcaoService _recepcaoService;
        private readonly ConvenioService _convenioService;
        private readonly OrdemServicoService _osService;
        private readonly RegistroClinicoService _registroClinicoService;
        private readonly IRequestContextLabApoio _requestContextLab;
        private readonly TabelaDePrecoService _tabelaDePrecoService;
        private readonly IOrdemServicoRepository _ordemServicoRepository;
        
        /// <summary>
        /// All dependencies are stored as given; none is checked for null here.
        /// </summary>
        public LabApoioService(IUnitOfWork unitOfWork, 
            FusoHorario fusoHorario,
            ContadorTabela contadorTabela,
            ILabApoioRepository labApoioRepository,
            PrestadorServicoService prestadorServicoService,
            PacienteService pacienteService,
            RecepcaoService recepcaoService, 
            ConvenioService convenioService,
            OrdemServicoService osService,
            RegistroClinicoService registroClinicoService,
            IRequestContextLabApoio requestContextLabApoio,
            TabelaDePrecoService tabelaDePrecoService,
            IOrdemServicoRepository ordemServicoRepository)
        {
            _unitOfWork = unitOfWork;
            _fusoHorario = fusoHorario;
            _contadorTabela = contadorTabela;
            _labApoioRepository = labApoioRepository;
            _prestadorServicoService = prestadorServicoService;
            _pacienteService = pacienteService;
            _recepcaoService = recepcaoService;
            _convenioService = convenioService;
            _osService = osService;
            _registroClinicoService = registroClinicoService;
            _requestContextLab = requestContextLabApoio;
            _tabelaDePrecoService = tabelaDePrecoService;
            _ordemServicoRepository = ordemServicoRepository;
        }
        
        /// <summary>
        /// Patients must come first and doctors second, because MontarNovaOsAsync needs both the
        /// processed patient list and the CRM-keyed doctor map. Any exception is rethrown as a
        /// SmartErrorException whose message nests the inner one, e.g. "Falha ao processar
        /// requisição: Erro ao processar OS X: Médico não encontrado". The reply is built from the
        /// request itself, not from what was stored.
        /// </summary>
        public async Task<DTORootRet> ProcessarAsync(DTOSolicitacoesRequest request)
        {
            try
            {
                var pacientes = await ProcessarPacientes(request);
                var medicosDict = await ProcessarMedicosAsync(request);
                await ProcessarOrdemServico(request, pacientes, medicosDict);
                return MontarResposta(request);
            }
            catch (Exception ex)
            {
                throw new SmartErrorException($"Falha ao processar requisição: {ex.Message}");
            }
        }

        /// <summary>
        /// Returns an empty Respostas when there are no solicitations. Otherwise it returns a
        /// single entry whose exam list gathers every exam of every solicitation and sample, each
        /// marked with Status 1.
        /// </summary>
        private DTORootRet MontarResposta(DTOSolicitacoesRequest request)
        {
            var ret = new DTORootRet
            {
                Respostas = new DTORespostasRet()
            };

            var solicitacoes = request?.Entidade?.Solicitacoes;

            if (solicitacoes == null || !solicitacoes.Any())
            {
                return ret;
            }

            // Only the first solicitation's LIS and patient codes label that entry, even when the
            // request carries several LIS codes that ProcessarOrdemServico turns into separate
            // orders.
            var first = solicitacoes.First();

            var solicitacaoRet = new DTOSolicitacaoRet
            {
                CodigoLis = first.CodigoLis,
                CodigoPaciente = first.CodigoPaciente
            };

            foreach (var sol in solicitacoes)
            {
                if (sol?.Amostras != null && sol.Amostras.Any())
                {
                    foreach (var amostra in sol.Amostras)
                    {
                        if (amostra?.Exames != null && amostra.Exames.Any())
                        {
                            foreach (var exame in amostra.Exames)
                            {
                                // The sample identification fills both Identificacao and
                                // IdentificacaoApoio. A NumItem such as "3" gives 3, while a
                                // missing or non-numeric one gives 0.
                                solicitacaoRet.Exame.Add(new DTOExameRet
                                {
                                    Codigo = exame.Codigo,
                                    NumItem = int.TryParse(exame.NumItem, out var n) ? n : 0,
                                    Identificacao = amostra.Identificacao,
                                    IdentificacaoApoio = amostra.Identificacao,
                                    Status = 1
                                });
                            }
                        }
                    }
                }
            }

            ret.Respostas.Solicitacao.Add(solicitacaoRet);

            return ret;
        }

        /// <summary>
        /// Resolves every patient in the request to a stored DTOPaciente, in list order, and the
        /// returned list feeds MontarNovaOsAsync. The first patient that fails stops the import
        /// with an exception, so no orders are written for that request, while patients handled
        /// before it stay committed.
        /// </summary>
        private async Task<List<DTOPaciente>> ProcessarPacientes(
            DTOSolicitacoesRequest request)
        {
            var entidade = request.Entidade;

            var listaPacientes = entidade?.Pacientes?.Lista
                ?? new List<DTOPacienteLabApoio>();

            var pacientesProcessados = new List<DTOPaciente>();

            // The convenio comes from the entity code, not from the patient, so every patient of
            // the request gets the same one. A blank code gives null here and stops the import.
            var convenio = await ObterConvenioPorStrAsync(entidade.Codigo);
            
            if(convenio == null)
                throw new SmartErrorException($"Convênio não encontrado para o código da entidade");
            
            // Height and weight are read only from the first solicitation's additional data and
            // are applied to every patient in the list.
            var dadosAdicionaisSolicitacao =
                entidade?.Solicitacoes?.FirstOrDefault()
                ?.Amostra?.ExameUnico?.DadosAdicionais;

            var dadosAdicionais = !string.IsNullOrWhiteSpace(dadosAdicionaisSolicitacao)
                ? Processar(dadosAdicionaisSolicitacao)
                : new Dictionary<string, string>();

            // Height is divided by 100, so "altura=170" becomes 1.70. Both values are parsed with
            // the current culture and fall back to 0 when absent or unreadable.
            var altura = dadosAdicionais.TryGetValue("altura", out var alturaStr) &&
                         decimal.TryParse(alturaStr, out var alturaDec)
                ? alturaDec / 100m
                : 0m;

            var peso = dadosAdicionais.TryGetValue("peso", out var pesoStr) &&
                       decimal.TryParse(pesoStr, out var pesoDec)
                ? pesoDec
                : 0m;

            foreach (var p in listaPacientes)
            {
                var codigoLis = p.CodigoLis;
                var nome = p.Nome;
                var sexo = p.Sexo;
                var dataNasc = p.DataNasc;

                if (string.IsNullOrEmpty(codigoLis))
                    throw new SmartErrorException($"Paciente {nome} não foi importado. Registro LIS não informado.");

                // Only the digits of the LIS code are kept: "LIS-4521" gives "4521", and the
                // prefix step turns that into "04521". PacPront later parses this back to 4521,
                // and a number too large for an int gives 0.
                var nppNum = SomenteNumeros(codigoLis);
                if (string.IsNullOrEmpty(nppNum))
                    throw new SmartErrorException($"Paciente {nome} inválido (registro origem).");

                // The leading "0" is the origin prefix that CadastrarOuObterPacienteAsync reads: the
                // partner's code is looked up, and written, as an npp row of its whole number.
                nppNum = "0" + nppNum;

                try
                {
                    // A missing birth date becomes DateTime.MinValue, while a malformed one makes
                    // ParseData throw. A LIS code longer than 10 characters is stored as both
                    // PacMcnv and PacNit. A shorter one uses the patient's Matricula and leaves
                    // PacNit null, so the NIT lookup in CadastrarOuObterPacienteAsync only runs
                    // for long codes.
                    var pacienteReq = new DTOPaciente
                    {
                        PacNome = nome,
                        PacSexo = sexo,
                        PacNasc = ParseData(dataNasc) ?? DateTime.MinValue,
                        PacPront = int.TryParse(nppNum, out var prontNum) ? prontNum : 0,
                        PacCnv = convenio,
                        PacNumcpf = p.Cpf,
                        PacFone = p.Telefone,
                        PacCelular = p.Celular,
                        PacEmail = p.Email,
                        PacEnd = p.Endereco,
                        PacMcnv = p.CodigoLis.Length > 10 ? p.CodigoLis : p.Matricula,
                        PacNomeMae = p.NomeMae,
                        PacCid = p.Cidade,
                        PacUf = p.Estado,
                        PacCep = p.Cep,
                        PacPeso = peso,
                        PacAlt = altura,
                        PacNit = p.CodigoLis.Length > 10 ? p.CodigoLis : null,
                    };

                    var paciente = await CadastrarOuObterPacienteAsync(pacienteReq);

                    if (paciente == null)
                        throw new SmartErrorException($"Erro ao importar paciente {nome}.");

                    // After the patient is stored, the npp row of the prefixed number is updated
                    // with the raw LIS code, with its own commit.
                    await AtualizarNppAsync(codigoLis, nppNum);

                    pacientesProcessados.Add(paciente);
                }
                catch (Exception ex)
                {
                    // This catch also wraps the SmartErrorExceptions thrown above, so a message
                    // can read "Erro inesperado paciente {nome}: Erro ao importar paciente
                    // {nome}."
                    throw new SmartErrorException($"Erro inesperado paciente {nome}: {ex.Message}");
                }
            }

            return pacientesProcessados;
        }

        /// <summary>
        /// Builds, stores and records one service order per LIS code, all sharing the patient list
        /// and doctor map built earlier. A failure in one group throws at once, after earlier
        /// groups have already committed their clinical records.
        /// </summary>
        private async Task ProcessarOrdemServico(
            DTOSolicitacoesRequest request,
            List<DTOPaciente> pac,
            Dictionary<string, DTOPrestador> medicosDict)
        {
            // Entries with the same codigo_lis are one requisition: each requisition is ordered on
            // its own, as a request holding only its entries.
            foreach (var grupo in (request.Entidade?.Solicitacoes ?? new()).GroupBy(s => s.CodigoLis))
            {
                // The sub-request keeps only the entity code and the group's solicitations, which
                // are all that MontarNovaOsAsync, MontarItensAsync and MontarItemCompletoAsync
                // read from it; patients and doctors are passed separately.
                var requisicao = new DTOSolicitacoesRequest { Entidade = new DTOEntidade { Codigo = request.Entidade.Codigo, Solicitacoes = grupo.ToList() } };
                // This is read before the try so that its CodigoLis can label an error from any
                // step below.
                var solicitacao = requisicao.Entidade.Solicitacao;

                try
                {
                    DTONovaOs novaOs = await MontarNovaOsAsync(requisicao, pac, medicosDict);

                    // Items are built after the header because pricing reads the order's convenio,
                    // date and type. They must be attached before GravarAsync stores the order.
                    var itensOs = await MontarItensAsync(requisicao, novaOs, medicosDict);
                    novaOs.itens = itensOs;

                    await _osService.GravarAsync(novaOs, false, "O");

                    // Clinical records are created only after GravarAsync returns. They take the
                    // order's series, number and item numbers as those then stand on novaOs.
                    await CriarRegistrosClinicosPorItensAsync(novaOs);
                }
                catch (Exception ex)
                {
                    throw new SmartErrorException(
                        $"Erro ao processar OS {solicitacao.CodigoLis}: {ex.Message}");
                }
            }
        }
        
        /// <summary>
        /// Creates one item per exam, walking solicitations, samples and exams in order, and each
        /// exam triggers its own service, sample, sector and price lookups. A null solicitation
        /// list yields an empty list.
        /// </summary>
        private async Task<List<DTONovaSmm>> MontarItensAsync(
            DTOSolicitacoesRequest solicitacao,
            DTONovaOs os,
            Dictionary<string, DTOPrestador> medicosDict)
        {
            var lista = new List<DTONovaSmm>();

            if (solicitacao?.Entidade?.Solicitacoes == null)
                return lista;

            foreach (var soli in solicitacao.Entidade.Solicitacoes)
            {
                foreach (var amostra in soli.Amostras)
                {
                    foreach (var exame in amostra.Exames)
                    {
                        DTONovaSmm item = await MontarItemCompletoAsync(exame, os, amostra, solicitacao, medicosDict);
                        lista.Add(item);
                    }
                }
            }

            return lista;
        }
        
        /// <summary>
        /// Adds one clinical record per order item and commits them all together at the end. A
        /// missing collection time becomes the current server time, a missing status becomes "A"
        /// and a missing doctor becomes 0. Patient, series and number come from the order header.
        /// </summary>
        private async Task CriarRegistrosClinicosPorItensAsync(DTONovaOs novaOs)
        {
            foreach (var item in novaOs.itens)
            {
                var rcl = new Rcl
                {
                    RclPac = novaOs.OsmPac,
                    RclTpcod = item.SmmTpcod,
                    RclCod = item.SmmCod,
                    RclDthr = item.SmmDthrColeta ?? DateTime.Now,
                    RclOsmSerie = novaOs.OsmSerie,
                    RclOsm = novaOs.OsmNum,
                    RclSmm = item.SmmNum,
                    RclStat = item.SmmExec ?? "A",
                    RclMed = item.SmmMed ?? 0,
                    RclAmoCod = item.SmmAmoCod
                };

                await _labApoioRepository.AdicionarRclAsync(rcl);
            }
            
            await _unitOfWork.CommitAsync();
        }
        
        /// <summary>
        /// Parses "key=value" pairs separated by ";" into a case-insensitive dictionary. For
        /// "altura=170; Peso=70;x" it yields altura "170" and peso "70". Keys and values are
        /// trimmed, the entry without "=" is dropped and a later duplicate key overwrites an
        /// earlier one. Only the first "=" splits a pair, so a value may itself contain "=".
        /// </summary>
        private Dictionary<string, string> Processar(string texto)
        {
            var dict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            
            if (string.IsNullOrWhiteSpace(texto)) return dict;

            foreach (var item in texto.Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = item.Split('=', 2);
                if (parts.Length == 2) 
                {
                    var key = parts[0].Trim();
                    // The marker is stripped wherever it occurs in the value, and the value is
                    // then trimmed.
                    var val = parts[1].Replace("@carac#xA", "").Trim();
                    dict[key] = val;
                }
            }

            return dict;
        }
        
        /// <summary>
        /// Builds one order item from an exam: registered service data, collection time, requesting
        /// doctor, sample, sector and price. Every failed lookup throws, which
        /// ProcessarOrdemServico turns into an error for the whole order.
        /// </summary>
        private async Task<DTONovaSmm> MontarItemCompletoAsync(
            DTOExame exame,
            DTONovaOs os,
            DTOAmostra amostra,
            DTOSolicitacoesRequest solicitacao,
            Dictionary<string, DTOPrestador> medicosDict)
        {
            var quantidadeExam = 1;

            var item = new DTONovaSmm
            {
                SmmTpcod = "S",
                SmmCod = string.IsNullOrEmpty(exame.Codigo) ? null : exame.Codigo,
                SmmQt = quantidadeExam
            };

            // SmmNum keeps its default when NumItem is missing or not numeric.
            if (!string.IsNullOrEmpty(exame.NumItem))
            {
                if (int.TryParse(exame.NumItem, out var numItem))
                    item.SmmNum = numItem;
            }
            
            // A blank collection date, or one before 1950, is replaced by the unit's current time
            // from FusoHorario. A non-blank date in none of ParseData's formats throws instead of
            // falling back.
            var collectDateRaw = exame.DataColeta;
            var collectDate = ParseData(collectDateRaw);

            if (!collectDate.HasValue || collectDate.Value.Year < 1950)
            {
                collectDate = await _fusoHorario.ObterHoraUnidade();
            }

            item.SmmDthrColeta = collectDate;

            try
            {
                // The service is looked up as type "S" with the exam code. When it is found, its
                // registered type and code replace the requested ones and its SmkEtiCod is copied
                // to SmmEtiCodAmostra. The catch rewraps the "Serviço inválido" error with the
                // exam code.
                var servico = await _labApoioRepository.BuscarServicosAtivosAsync("S", item.SmmCod);

                if (servico == null)
                    throw new SmartErrorException($"Serviço inválido: {item.SmmCod}");
                
                if (servico != null)
                {
                    item.SmmTpcod = servico.SmkTipo;
                    item.SmmCod = servico.SmkCod;
                    item.SmmEtiCodAmostra = servico.SmkEtiCod;
                }
            }
            catch (Exception ex)
            {
                throw new SmartErrorException($"Erro ao processar exame {exame.Codigo}: {ex.Message}");
            }

            // The doctor is chosen by the order's CRM, not by anything on the exam. That CRM must
            // equal one of the raw CRM keys built by ProcessarMedicosAsync, compared
            // case-sensitively.
            medicosDict.TryGetValue(solicitacao.Entidade?.Solicitacao?.Crm ?? "", out var medico);
            if (medico == null)
                throw new SmartErrorException("Médico não encontrado");

            item.SmmMed = medico.PsvCod;
            item.SmmCodAmostra = amostra.Identificacao;
            
            // SmmCodAmostra keeps the partner's sample identification, while SmmAmoCod is resolved
            // from the sample material through the order repository.
            item.SmmAmoCod = await _ordemServicoRepository.BuscarAmostraPorCodigoExternoOuInternoAsync(amostra.Material);
            
            // Urgency is "S" only for an exact "S"; anything else, including null, gives "N". The
            // user comes from the request's claims. The launch time is the server clock, unlike
            // the collection time, which may come from the unit's time.
            item.SmmIndUrg = exame.IndUrgencia == "S" ? "S" : "N";
            item.SmmRep = _requestContextLab.ClaimsSmartLabApoio.Usuario;
            item.SmmExec = exame.Status ?? "A";
            item.SmmSfat = "A";
            item.SmmDthrLanc = DateTime.Now;

            // The sector is looked up again for each exam by the entity code; MontarNovaOsAsync
            // does the same lookup for the header.
            var recepcao = await BuscarPorCodigoAsync(solicitacao.Entidade?.Codigo);
            if (recepcao == null)
                throw new SmartErrorException("Setor inválido");
            
            item.SmmStr = recepcao.StrCod;

            // The price depends on the final service type and code, quantity 1, the order's
            // convenio, date and type, and the sector passed in two consecutive arguments. The
            // real value is narrowed to float.
            DTODadosSmmCalculo calculoPreco = await _tabelaDePrecoService.CalcPrecoAsync(
                item.SmmTpcod,
                item.SmmCod,
                item.SmmQt.GetValueOrDefault(1),
                os.OsmCnv,
                os.OsmDthr,
                item.SmmStr,
                item.SmmStr,
                os.OsmTipo,
                0m,
                null);

            item.SmmVlr = (float)calculoPreco.ValorReal;
            item.SmmPreCcv = calculoPreco.PreCcv;
            item.SmmTabCod = calculoPreco.TabelaPrincipal;

            return item;
        }
        
        /// <summary>
        /// Returns the first doctor registered under the numeric CRM, or registers a new requesting
        /// doctor when none exists. A new doctor needs a name, but an existing one is returned even
        /// when the name is blank.
        /// </summary>
        private async Task<DTOPrestador> ObterOuCriarPrestadorAsync(string crmRaw, string nome)
        {
            var (crm, uf) = ExtrairCrmUf(crmRaw);

            var filtro = new DTOPrestador { PsvCod = crm };
            var prestadores = await _prestadorServicoService.BuscarPrestadorAsync(filtro);
            var existente = prestadores.FirstOrDefault();

            if (existente != null)
                return existente;

            if (string.IsNullOrWhiteSpace(nome))
                throw new SmartErrorException("Nome do Médico requisitante em branco");

            // A UF that is blank or the "%" wildcard from ExtrairCrmUf is replaced by the
            // configured default, or by "" when none is configured.
            if (string.IsNullOrWhiteSpace(uf) || uf == "%")
            {
                var ufCfg = await _labApoioRepository.ObterUfPadraoAsync();
                uf = ufCfg?.CfgUf ?? "";
            }

            // PsvCod and PsvCrm both take the parsed number, and the raw CRM text is kept in
            // PsvCrmGenerico. The short name is cut to 20 characters, so a 25-character name keeps
            // its first 20.
            var novo = new DTOPrestador
            {
                PsvCod = crm,
                PsvCrm = crm,
                PsvTipo = "R",
                PsvUf = uf,
                PsvNome = nome,
                PsvApel = nome.Length > 20 ? nome[..20] : nome,
                PsvCc = "99999",
                PsvCrmGenerico = crmRaw
            };

            try
            {
                var cadastrado = await _prestadorServicoService.CadastrarPrestadorAsync(novo);

                if (cadastrado == null)
                    throw new SmartErrorException("Falha cadastrando médico requisitante");

                return cadastrado;
            }
            catch (Exception ex)
            {
                // This also rewraps the "Falha cadastrando médico requisitante" error thrown
                // above.
                throw new SmartErrorException(
                    $"Erro inesperado ao cadastrar médico requisitante: {ex.Message}");
            }
        }
        
        /// <summary>
        /// Splits a raw CRM into number and UF. "12345-RJ" gives (12345, "RJ") and "12345" gives
        /// (12345, "%"). "52123456" gives (123456, "RJ"), because a leading 52 is taken as the RJ
        /// prefix and dropped. Blank input gives (0, "%"), and a number that does not fit an int
        /// gives 0.
        /// </summary>
        private (int crm, string uf) ExtrairCrmUf(string crmRaw)
        {
            if (string.IsNullOrWhiteSpace(crmRaw))
                return (0, "%");

            string uf = crmRaw.ToUpper().EndsWith("RJ") ? "RJ" : "%";

            var somenteNumeros = Regex.Replace(crmRaw, @"[^\d]", "");

            if (string.IsNullOrEmpty(somenteNumeros))
                return (0, uf);

            if (somenteNumeros.StartsWith("52") && somenteNumeros.Length > 2)
            {
                uf = "RJ";

                if (int.TryParse(somenteNumeros[2..], out var crmSemPrefixo))
                    return (crmSemPrefixo, uf);
            }

            return (int.TryParse(somenteNumeros, out var crm) ? crm : 0, uf);
        }
        
        /// <summary>
        /// The service result is cast directly to List&lt;DTOPaciente&gt;, so it must be that type
        /// at runtime. The first match is returned, or null.
        /// </summary>
        public async Task<DTOPaciente?> BuscarPorRegistroAsync(int pacReg)
        {
            var filtro = new DTOPacienteFiltro
            {
                PacReg = pacReg
            };

            return ((List<DTOPaciente>)await _pacienteService.BuscaAsync(filtro)).FirstOrDefault();
        }
        
        /// <summary>
        /// Builds the order header for one requisition. The patient is the first processed patient,
        /// whatever the requisition's CodigoPaciente is; that code is only checked to contain
        /// digits and is used to derive the series below.
        /// </summary>
        private async Task<DTONovaOs> MontarNovaOsAsync(
            DTOSolicitacoesRequest request,
            List<DTOPaciente> pac,
            Dictionary<string, DTOPrestador> medicosDict)
        {
            var solicitacao = request.Entidade?.Solicitacao;
            var entidade = request.Entidade;

            if (solicitacao == null)
                throw new SmartErrorException("Solicitação inválida");

            // The order date uses DateTime.TryParse with the current culture, unlike the fixed
            // formats of ParseData, and falls back to the current time. The same value fills
            // OsmDtSolic.
            var dataHora = DateTime.TryParse(solicitacao.Data, out var dt)
                ? dt
                : DateTime.Now;

            var crm = solicitacao.Crm;

            medicosDict.TryGetValue(crm ?? "", out var medico);
            if (medico == null)
                throw new SmartErrorException($"Médico não encontrado para CRM {crm}");

            if (pac == null || !pac.Any())
                throw new SmartErrorException("Nenhum paciente processado");

            if (string.IsNullOrEmpty(solicitacao.CodigoPaciente))
                throw new SmartErrorException("Código do paciente não informado");

            if (string.IsNullOrEmpty(SomenteNumeros(solicitacao.CodigoPaciente)))
                throw new SmartErrorException("Código do paciente inválido");

            var paciente = pac.FirstOrDefault();
            if (paciente == null)
                throw new SmartErrorException("Paciente não encontrado na lista");

            var codigoRecepcao = await BuscarPorCodigoAsync(entidade?.Codigo?.ToString());
            if (codigoRecepcao == null)
                throw new SmartErrorException("Setor inválido");

            var codRecepcao = codigoRecepcao.StrCod;
            // Because "0" is prepended, the first character is always "0": osmSerie becomes 1 and
            // addZeroSerie is set, so the series ends up as the entity code. For code "15" the
            // series is 15, and a non-numeric code gives the current year minus 1900. GerarChaveOs
            // reads the series back from the entity code in the same way.
            var nppNum = "0" + SomenteNumeros(solicitacao.CodigoPaciente);

            short osmSerie = 1;
            var addZeroSerie = false;

            if (!string.IsNullOrEmpty(nppNum))
            {
                var prim1 = nppNum[..1];
                if (int.TryParse(prim1, out var c0))
                {
                    osmSerie = (short)c0;

                    if (osmSerie == 0)
                    {
                        osmSerie = 1;
                        if (prim1 == "0")
                            addZeroSerie = true;
                    }
                }
            }

            if (addZeroSerie)
            {
                if (int.TryParse(entidade?.Codigo?.ToString(), out var cod))
                    osmSerie = (short)cod;
                else
                    osmSerie = (short)(DateTime.Now.Year - 1900);
            }

            var entidadeCodigo = entidade!.Codigo;

            // The convenio is resolved again from the entity code for the header, as
            // ProcessarPacientes did for the patients.
            var convenio = await ObterConvenioPorStrAsync(entidadeCodigo);
            if (convenio == null)
                throw new SmartErrorException($"Convênio não encontrado para o código da entidade");
            
            // The order number is the digits of the LIS code, so "LIS-00123" gives 123. No digits,
            // or too many for an int, leave it null.
            int? osmNum = null;
            var codigoLis = solicitacao.CodigoLis;
            if (!string.IsNullOrEmpty(codigoLis))
            {
                var digits = new string(codigoLis.Where(char.IsDigit).ToArray());
                if (int.TryParse(digits, out var n))
                    osmNum = n;
            }

            // The requesting unit is put in front of the notes: unit "UTI" with notes "jejum"
            // gives "UTI / jejum", and a unit with no notes is used alone.
            var observacaoTexto = solicitacao.Observacao;
            
            if (!string.IsNullOrEmpty(solicitacao.UnidadeSolicitante))
            {
                observacaoTexto =
                    string.IsNullOrEmpty(observacaoTexto)
                        ? solicitacao.UnidadeSolicitante
                        : $"{solicitacao.UnidadeSolicitante} / {observacaoTexto}";
            }

            var osmLegCod = string.IsNullOrWhiteSpace(solicitacao.LocalEntrega)
                ? null
                : solicitacao.LocalEntrega;
            
            // "cid" and "urgencia" are read case-insensitively from the requisition's additional
            // data and default to "".
            var dicionario = Processar(solicitacao.DadosAdicionais);
            
            var osmCidCod = dicionario.GetValueOrDefault("cid", "");

            var osmIndUrg = dicionario.GetValueOrDefault("urgencia", "");

            // The header is fixed to attendance "ASS" and status "A". The order type comes from
            // Plano and also drives pricing in MontarItemCompletoAsync.
            return new DTONovaOs
            {
                OsmPac = paciente.PacReg,
                OsmDthr = dataHora,
                OsmCnv = convenio,
                OsmMreq = medico.PsvCod,
                OsmStr = codRecepcao,
                OsmNum = osmNum,
                OsmSerie = osmSerie,
                OsmObs = observacaoTexto,
                OsmAtend = "ASS",
                OsmStatus = "A",
                OsmTipo = solicitacao.Plano,
                OsmHspNum = null,
                OsmDtSolic = dataHora,
                OsmLegCod = osmLegCod,
                OsmCidCod = osmCidCod,
                OsmIndUrg = osmIndUrg,
            };
        }
        
        /// <summary>
        /// A blank entity code returns null without a repository call, and callers treat null as an
        /// unknown convenio.
        /// </summary>
        public async Task<string?> ObterConvenioPorStrAsync(string? strCod)
        {
            if (string.IsNullOrWhiteSpace(strCod))
                return null;

            return await _labApoioRepository.ObterConvenioPorStrAsync(strCod);
        }
        
        /// <summary>
        /// Maps each raw CRM string to its stored doctor, skipping entries with a blank CRM. A
        /// duplicate CRM still goes through ObterOuCriarPrestadorAsync, but the first doctor kept
        /// for that key wins. The keys are later matched exactly against the solicitations' CRMs.
        /// </summary>
        private async Task<Dictionary<string, DTOPrestador>> ProcessarMedicosAsync(
            DTOSolicitacoesRequest request)
        {
            var resultado = new Dictionary<string, DTOPrestador>();

            var medicos = request?.Entidade?.Medicos?.Lista
                          ?? new List<DTOMedico>();

            foreach (var med in medicos)
            {
                if (string.IsNullOrWhiteSpace(med?.Crm))
                    continue;

                var prestador = await ObterOuCriarPrestadorAsync(
                    med.Crm,
                    med.Nome);

                if (!resultado.ContainsKey(med.Crm))
                    resultado.Add(med.Crm, prestador);
            }

            return resultado;
        }

        /// <summary>
        /// Finds a stored patient by origin code, CPF, RG or NIT and updates it from the request,
        /// or registers a new one, then reloads it by registration number. Any failure inside the
        /// update or insert branch is replaced by a generic message that names the patient.
        /// </summary>
        private async Task<DTOPaciente?> CadastrarOuObterPacienteAsync(DTOPaciente p)
        {
            if (p == null)
                throw new SmartErrorException("Paciente não informado");

            var nome = p.PacNome?.Trim();
            if (string.IsNullOrEmpty(nome))
                throw new SmartErrorException("Nome do paciente não informado");

            var sexo = p.PacSexo;
            var dataNascimento = p.PacNasc;
            var convenio = p.PacCnv;

            int? registroOrigem = null;
            string? prontAlfa = null;

            // PacPront is an int, which drops the leading "0" added by the caller; it is put back so
            // that the prefix read is that 0, not the first digit of the number itself.
            var prontStrParaParse = "0" + p.PacPront;

            // A first digit above 4 would be treated as a prefix and dropped; 0 to 4 keep it, so
            // the whole string is parsed. Here the prefix is the "0" put back above: PacPront 4521
            // gives "04521", prontAlfa "0" and registroOrigem 4521, which the search below looks
            // up as an npp row.
            if (!string.IsNullOrEmpty(prontStrParaParse))
            {
                prontAlfa = prontStrParaParse[..1];
                if (int.TryParse(prontAlfa, out var prontAlfaNum) && prontAlfaNum > 4)
                    registroOrigem = int.Parse(prontStrParaParse[1..]);
                else
                    registroOrigem = int.Parse(prontStrParaParse);
            }

            var nomeBusca = nome;
            DTOPaciente? pac = null;
            
            // Lookups run in order and stop at the first hit. First comes the external-code slot
            // named by prefixes 1 to 4, or the npp row under "STR" otherwise, then CPF, RG and
            // NIT, each only when that value is present. Each lookup also receives the trimmed
            // name, and the last three also receive sex and birth date.
            if (registroOrigem.HasValue && !string.IsNullOrEmpty(prontAlfa))
            {
                if (prontAlfa == "1" || prontAlfa == "2" || prontAlfa == "3" || prontAlfa == "4")
                {
                    pac = await _labApoioRepository.BuscarPorRegistroExterno(
                        int.Parse(prontAlfa),
                        registroOrigem.Value,
                        nomeBusca);
                }
                else
                {
                    pac = await _labApoioRepository.BuscarPorNpp(
                        registroOrigem.Value,
                        "STR",
                        nomeBusca);
                }
            }

            if (pac == null && !string.IsNullOrEmpty(p.PacNumcpf))
            {
                pac = await _labApoioRepository.BuscarPorCpf(
                    p.PacNumcpf,
                    sexo,
                    dataNascimento,
                    nomeBusca);
            }

            if (pac == null && !string.IsNullOrEmpty(p.PacNumrg))
            {
                pac = await _labApoioRepository.BuscarPorRg(
                    p.PacNumrg,
                    sexo,
                    dataNascimento,
                    nomeBusca);
            }

            if (pac == null && !string.IsNullOrEmpty(p.PacNit))
            {
                pac = await _labApoioRepository.BuscarPorNit(
                    p.PacNit,
                    sexo,
                    dataNascimento,
                    nomeBusca);
            }

            // An existing patient is updated from the request and committed, then reloaded so the
            // caller gets the stored values. The catch hides the inner error, including a failed
            // reload.
            if (pac != null)
            {
                try
                {
                    await _labApoioRepository.AtualizarPacienteBasico(
                        pac.PacReg,
                        p);

                    await _unitOfWork.CommitAsync();

                    return await BuscarPorRegistroAsync(pac.PacReg)
                        ?? throw new SmartErrorException("Erro ao recuperar paciente atualizado");
                }
                catch
                {
                    throw new SmartErrorException($"Erro ao atualizar paciente {nome}");
                }
            }
            else
            {
                // A new registration number comes from the "PAC" table counter, and the name is
                // stored in upper case.
                var novoPacReg = await _contadorTabela.ObterContadorTabela("PAC");

                var pacNovo = new Pac()
                {
                    PacReg = novoPacReg,
                    PacNome = nome.ToUpper(),
                    PacSexo = sexo,
                    PacNasc = dataNascimento,
                    PacCnv = convenio,
                    // The code is written where the search above looks for it: slot 1 to 4 by its
                    // first digit, else an npp row (below).
                    PacRegExterno1 = prontAlfa == "1" ? registroOrigem : null,
                    PacRegExterno2 = prontAlfa == "2" ? registroOrigem : null,
                    PacRegExterno3 = prontAlfa == "3" ? registroOrigem : null,
                    PacRegExterno4 = prontAlfa == "4" ? registroOrigem : null,
                    PacDreg = DateTime.Now,
                    PacNumcpf = p.PacNumcpf,
                    PacFone = p.PacFone,
                    PacEmail = p.PacEmail,
                    PacEnd = p.PacEnd,
                    PacMcnv = p.PacMcnv,
                    PacNomeMae = p.PacNomeMae,
                    PacCid = p.PacCid,
                    PacUf = p.PacUf,
                    PacCep = p.PacCep,
                    PacCelular = p.PacCelular,
                    PacAlt = p.PacAlt,
                    PacPeso = p.PacPeso,
                    PacNit = p.PacNit
                };

                try
                {
                    await _labApoioRepository.Insert(pacNovo);
                    // An origin code outside slots 1 to 4 is stored as an npp row under "STR",
                    // keeping the "0"-prefixed text as its alphanumeric form. The patient and this
                    // row are committed together.
                    if (registroOrigem.HasValue && prontAlfa is not ("1" or "2" or "3" or "4"))
                        await _labApoioRepository.InsertNpp(new Npp { NppPacReg = novoPacReg, NppPront = registroOrigem.Value, NppStrCod = "STR", NppProntAlfa = prontStrParaParse });
                    await _unitOfWork.CommitAsync();

                    return await BuscarPorRegistroAsync(novoPacReg)
                        ?? throw new SmartErrorException("Erro ao recuperar paciente cadastrado");
                }
                catch
                {
                    throw new SmartErrorException($"Erro ao cadastrar paciente {nome}");
                }
            }
        }

        /// <summary>
        /// Parses the numeric record ("04521" gives 4521) and updates its npp row with the raw LIS
        /// code passed as prontAlfa, with its own commit. A non-numeric value throws
        /// ArgumentException, which ProcessarPacientes wraps.
        /// </summary>
        private async Task AtualizarNppAsync(string prontAlfa, string prontNumerico)
        {
            if (!long.TryParse(prontNumerico, out var npp))
                throw new ArgumentException("Prontuário numérico inválido");

            await _labApoioRepository.AtualizarNppAsync(npp, prontAlfa);
            await _unitOfWork.CommitAsync();
        }
        
        /// <summary>
        /// Null or empty input gives "".
        /// </summary>
        private string SomenteNumeros(string? valor)
        {
            if (string.IsNullOrEmpty(valor)) return string.Empty;
            return new string(valor.Where(char.IsDigit).ToArray());
        }
        
        /// <summary>
        /// Accepts only the four exact formats below, day-first or year-first, using the invariant
        /// culture. Empty input gives null, and any other text throws, which callers turn into an
        /// import error.
        /// </summary>
        private DateTime? ParseData(string? data)
        {
            if (string.IsNullOrEmpty(data)) return null;

            var formatos = new[]
            {
                "dd/MM/yyyy HH:mm:ss",
                "dd/MM/yyyy",
                "yyyy-MM-dd HH:mm:ss",
                "yyyy-MM-dd"
            };

            if (DateTime.TryParseExact(
                    data,
                    formatos,
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.None,
                    out var d))
                return d;

            throw new SmartErrorException($"Data inválida: {data}");
        }
        
        /// <summary>
        /// Looks up a sector by code with an empty second filter argument and returns the first
        /// match, or null.
        /// </summary>
        public async Task<DTORecepcao?> BuscarPorCodigoAsync(string? codigo)
        {
            var filtro = new DTORecepcao { StrCod = codigo };
            var lista = await _recepcaoService.BuscarRecepcaoAsync(filtro, "");
            return lista.FirstOrDefault();
        }

        /// <summary>
        /// Looks up a convenio by code and returns the first match, or null.
        /// </summary>
        public async Task<DTOConvenio?> BuscarConvenioAsync(string?  codigo)
        {
            var filtro = new DTOConvenio { CnvCod = codigo };
            var lista = await _convenioService.BuscarConvenioAsync(filtro);
            return lista.FirstOrDefault();
        }
        
        /// <summary>
        /// Returns the released results for one order, keyed by the entity-code series and the
        /// digits of the LIS code. Each exam is read with its own attribute definitions.
        /// </summary>
        public async Task<DTOResultadoResponse> BuscarResultadoOsAsync(
            DTOSolicitacaoResultadoRequest request)
        {
            // Both codes are required. The search is restricted to the entity's sector and throws
            // when no released record is found. Patient and requesting doctor come from the first
            // result row and apply to the whole reply.
            if (request == null)
                throw new SmartErrorException("request");

            if (string.IsNullOrWhiteSpace(request.CodigoLis))
                throw new SmartErrorException("codigo_lis é obrigatório");

            if (string.IsNullOrWhiteSpace(request.CodigoEntidade))
                throw new SmartErrorException("codigo_entidade é obrigatório");

            // The key matches what MontarNovaOsAsync wrote: the series from the entity code and
            // the number from the digits of the LIS code.
            var (nOsmSerie, nOsm) = GerarChaveOs(request.CodigoLis, request.CodigoEntidade);

            var recepcao =
                await BuscarPorCodigoAsync(request.CodigoEntidade);

            if (recepcao == null)
                throw new SmartErrorException("Setor inválido");

            var strCod = recepcao.StrCod;

            // Rows are filtered by series, number and sector. Each row is one clinical record of
            // the order, together with its order and exam fields.
            var resultados = await _labApoioRepository.BuscarResultadoCompletoAsync(nOsmSerie, nOsm, strCod);

            if (resultados == null || !resultados.Any())
                throw new SmartErrorException("Nenhuma ordem de serviço liberada foi encontrada para os dados informados.");

            var paciente = await BuscarPorRegistroAsync(resultados.FirstOrDefault().RclPac);

            if (paciente == null)
                throw new SmartErrorException("Paciente não encontrado!");

            var response = new DTOResultadoResponse()
            {
                OrdemDeServico = $"{nOsmSerie}.{nOsm}",
                CnpjLab = "00000000000000",
                Solicitacoes = new List<SolicitacaoResponse>()
            };

            if (!resultados.Any())
                return response;

            // The first row also supplies the requesting doctor, looked up by its OsmMreq.
            var primeiro = resultados.First();
            
            var medicos = await _prestadorServicoService.BuscarPrestadorAsync(
                new DTOPrestador { PsvCod = primeiro.OsmMreq });

            var medico = medicos.FirstOrDefault();

            if (medico == null)
                throw new SmartErrorException("Médico requisitante não encontrado!");
            
            var examesResponse = new List<ExameResponse>();

            // Attributes are fetched per row by exam code, so an exam that appears twice in the
            // order is looked up twice.
            foreach (var item in resultados)
            {
                var exame = await MontarExame(item, await _labApoioRepository.BuscarAtributosAsync(item.RclCod));
                examesResponse.Add(exame);
            }
            
            // CodigoAol joins the first row's series and number with a dot, e.g. "15.123". Samples
            // come from rows that have a material code, one per sample identification, with the
            // first row winning.
            var solicitacao = new SolicitacaoResponse
            {
                CodigoAol = $"{primeiro.RclOsmSerie}.{primeiro.RclOsm}",
                Codigo = primeiro.RclOsm?.ToString(),
                CodigoLis = request.CodigoLis,
                DataSolicitacao = primeiro.OsmDtSolic?.ToString("yyyy-MM-dd"),
                DataRealizacao = primeiro.OsmDthr?.ToString("yyyy-MM-dd HH:mm:ss"),
                NomePaciente = primeiro.PacNome,
                Paciente = paciente.PacReg.ToString(),
                PacNasc = paciente.PacNasc?.ToString("yyyy-MM-dd HH:mm:ss"),
                PacSexo = paciente.PacSexo,
                PacNumCpf = paciente.PacNumcpf,
                PacMatricula = paciente.PacMcnv,
                MedSolicCrm = medico.PsvCrm?.ToString(),
                MedSolicNome = medico.PsvNome,
                Amostras = resultados
                    .Where(x => x.RclAmoCod != null)
                    .Select(x => new AmostraResponse
                    {
                        Codigo = x.SmmCodAmostra,
                        Identificacao = x.SmmCodAmostra,
                        Material = x.RclAmoCod
                    })
                    .DistinctBy(x => x.Codigo)
                    .ToList(),
                Exames = examesResponse
            };

            response.Solicitacoes.Add(solicitacao);

            return response;
        }
        
        /// <summary>
        /// Builds one exam entry: its result lines from MontarResultados, the last report change
        /// time, and the PDF text of the linked CDG document, if there is one.
        /// </summary>
        private async Task<ExameResponse> MontarExame(
            DTOResultadoConsulta item,
            List<DTOAtributoResultado> atributos)
        {
            var dataAlteracaoLaudo = await BuscarDataUltimaAlteracaoAsync(item.RclCod);

            var exame = new ExameResponse
            {
                NumItem = item.SmmNum.ToString(),
                DataAlteracaoLaudo = dataAlteracaoLaudo.ToString("yyyy-MM-dd HH:mm:ss"),
                Codigo = item.RclCod,
                Nome = item.SmkNome,
                DataResultado = item.RclDthrLib?.ToString("yyyy-MM-dd HH:mm:ss"),
                Observacao = item.RclObsAmostra,
                Status = item.RclStat,
                Laudo = item.RclTxt,
                Resultados = await MontarResultados(item, atributos),
                Pdf = await BuscarLaudoCdg(item.RclCdgSerie, item.RclCdgNum)
            };

            return exame;
        }
        
        /// <summary>
        /// A missing change date, or one whose day equals the sentinel compared below, is replaced
        /// by a fixed fallback date.
        /// </summary>
        private async Task<DateTime> BuscarDataUltimaAlteracaoAsync(string? codExame)
        {
            var data =
                await _labApoioRepository.BuscarUltimaAlteracaoAsync(
                    codExame);

            if (data == null || data.Value.Date == new DateTime(1900, 1, 1))
                return new DateTime(2021, 1, 1);

            return data.Value;
        }
        
        /// <summary>
        /// Returns null unless both the CDG series and number are set; otherwise it returns the
        /// CdgTexto of the document found, or null.
        /// </summary>
        private async Task<string?> BuscarLaudoCdg(int? cdgSerie, int? cdgNum)
        {
            if (cdgSerie == null || cdgNum == null)
                return null;

            var filtro = new DTOCdg
            {
                CdgSerie = cdgSerie.Value,
                CdgNum = cdgNum.Value
            };

            var resultado =
                await _registroClinicoService.ObterPdfCdgAsync(filtro);

            return resultado?.CdgTexto;
        }
        
        /// <summary>
        /// Turns one clinical record into result lines. Status "C" gives one line carrying only
        /// that status, and text "@" with SmkLd "06" gives one "Negativo" line. Otherwise each
        /// attribute whose value is found adds a line, and a record with none still yields one line
        /// carrying only the sample.
        /// </summary>
        private async Task<List<ResultadoItemResponse>> MontarResultados(
            DTOResultadoConsulta item,
            List<DTOAtributoResultado> atributos)
        {
            var resultados = new List<ResultadoItemResponse>();

            if (item.RclStat == "C")
            {
                resultados.Add(new ResultadoItemResponse
                {
                    Amostra = item.SmmCodAmostra,
                    Status = "C"
                });

                return resultados;
            }

            if (item.RclTxt == "@" && item.SmkLd == "06")
            {
                resultados.Add(new ResultadoItemResponse
                {
                    Amostra = item.SmmCodAmostra,
                    Resultado = "Negativo"
                });

                return resultados;
            }

            bool achouResultado = false;

            foreach (var atr in atributos)
            {
                var resultado = BuscarResultado(
                    atr.DscCod,
                    atr.AtrNum,
                    atr.AtrTipo,
                    item.RclTxt,
                    atr.AtrForm);

                // "@" is BuscarResultado's not-found value, so these attributes are skipped.
                if (string.IsNullOrEmpty(resultado) || resultado == "@")
                    continue;

                achouResultado = true;

                // The value is reformatted to the attribute's decimals, so "1,50" with format
                // "0,00" stays "1,50".
                resultado = AplicarFormato(resultado, atr.AtrForm);

                var metodo = "";
                var unidade = atr.AtrUnid;

                // A method code found in the text, or the attribute's default, supplies the method
                // name and may override the unit. With no positive code the method stays "" and
                // the attribute's unit is kept.
                var codMetodo = await BuscarMetodoAsync(
                    atr.DscCod,
                    atr.AtrNum,
                    item.RclTxt);

                if (codMetodo > 0)
                {
                    var (nomeMetodo, unidadeMetodo) =
                        await _labApoioRepository.BuscarMetodoAsync(
                            atr.DscCod,
                            atr.AtrNum,
                            codMetodo.Value);

                    metodo = nomeMetodo;
                    unidade = unidadeMetodo ?? unidade;
                }

                // LinhaResultado joins the descriptor code with the attribute number padded to
                // three digits: 12 and 5 give "12005".
                resultados.Add(new ResultadoItemResponse
                {
                    Amostra = item.SmmCodAmostra,
                    CodTabela = item.SmmPreCcv,
                    Atributo = atr.AtrRot,
                    LinhaResultado = $"{atr.DscCod}{atr.AtrNum:000}",
                    Resultado = resultado,
                    Unidade = unidade,
                    Conclusao = item.RclConclusao,
                    Metodo = metodo
                });
            }

            if (!achouResultado)
            {
                resultados.Add(new ResultadoItemResponse
                {
                    Amostra = item.SmmCodAmostra
                });
            }

            return resultados;
        }
        
        /// <summary>
        /// Reformats a numeric value with pt-BR grouping and as many decimals as follow the first
        /// "," or "." in the format, so "1234.5" with "0,00" gives "1.234,50". Non-numeric text is
        /// returned unchanged, and a blank format gives the invariant form, e.g. "1.5".
        /// </summary>
        private string AplicarFormato(string valorStr, string? formatoPb)
        {
            if (!double.TryParse(
                    valorStr.Replace(',', '.'),
                    System.Globalization.NumberStyles.Any,
                    System.Globalization.CultureInfo.InvariantCulture,
                    out double valorNum))
            {
                return valorStr;
            }

            if (string.IsNullOrWhiteSpace(formatoPb))
                return valorNum.ToString(System.Globalization.CultureInfo.InvariantCulture);

            int casas = 0;
            if (formatoPb.Contains(","))
                casas = formatoPb.Split(',')[1].Length;
            else if (formatoPb.Contains("."))
                casas = formatoPb.Split('.')[1].Length;

            return valorNum.ToString($"N{casas}", new System.Globalization.CultureInfo("pt-BR"));
        }
        
        /// <summary>
        /// Rebuilds the order key, so entity code "15" and LIS code "LIS-00123" give (15, 123). An
        /// entity code that is non-numeric or outside short range, or a LIS code without parsable
        /// digits, throws.
        /// </summary>
        public (short Serie, int Num) GerarChaveOs(string codigoLis, string codigoEntidade)
        {
            if (!short.TryParse(codigoEntidade, out short serie))
                throw new SmartErrorException("codigo_entidade inválido");
            
            if (!int.TryParse(new string(codigoLis.Where(char.IsDigit).ToArray()), out int num))
                throw new SmartErrorException("codigo_lis inválido");

            return (serie, num);
        }

        /// <summary>
        /// Extracts one attribute value from a record's tagged text, where each value follows a key
        /// made of "@#", the descriptor, "@", the attribute number and a type character. Returns
        /// "@" when the text is empty or the key is absent, and callers skip that value.
        /// </summary>
        private string BuscarResultado(
            int dscCod,
            int atrNum,
            string? tipoOriginal,
            string rclTxt,
            string? atrForm)
        {
            if (string.IsNullOrEmpty(rclTxt)) return "@";

            bool isAudio = false;
            string tipo = tipoOriginal?.ToUpper() ?? "";
            string tipoOrig = tipo;

            // Type letters collapse to the key's type character: Q, D and A become "&", V and F
            // become "%", and AUDIO becomes "%" read as V. Other types are searched as written.
            if (tipo == "Q" || tipo == "D" || tipo == "A")
            {
                tipo = "&";
            }
            else if (tipo == "V" || tipo == "F")
            {
                tipo = "%";
            }
            else if (tipo == "AUDIO")
            {
                isAudio = true;
                tipoOrig = "V";
                tipo = "%";
            }

            // The added "@" ensures that the value scan below always meets a terminator at the
            // end.
            string texto = rclTxt + "@";
            string chave = $"@#{dscCod}@{atrNum}{tipo}";

            if (tipo == "D")
                chave += "'";

            int lenChave = chave.Length;

            int pIni = texto.IndexOf(chave, StringComparison.Ordinal);

            // When the exact key is absent, the key without its type character is searched. A
            // match is accepted only if "&", "%" or a letter follows, and that character becomes
            // the type. For attribute 3 this accepts "@#12@3&" but rejects "@#12@30%", so
            // attribute 3 never reads attribute 30's value.
            if (pIni == -1)
            {
                int loops = 0;
                int currentPos = 0;

                while ((currentPos = texto.IndexOf(chave.Substring(0, chave.Length - 1), currentPos, StringComparison.Ordinal)) >= 0)
                {
                    // The search gives up after 1000 candidate positions.
                    if (loops++ >= 1000) break;

                    string subChave = chave.Substring(0, chave.Length - 1);
                    if (Regex.IsMatch(texto.Substring(currentPos, subChave.Length + 1), $@"{Regex.Escape(subChave)}[&%A-Za-z]"))
                    {
                        tipo = texto.Substring(currentPos + chave.Length - 1, 1);
                        pIni = currentPos;
                        break;
                    }
                    currentPos++;
                }
            }

            string retIdx = "@";

            if (pIni >= 0)
            {
                // The value grows one character at a time from the end of the key until a
                // terminator ends it.
                int valIni = pIni + lenChave;
                bool fim = false;
                int lenIdx = 0;

                while (!fim)
                {
                    lenIdx++;

                    if (valIni + lenIdx - 1 > texto.Length)
                        break;

                    retIdx = texto.Substring(valIni, Math.Min(lenIdx, texto.Length - valIni));

                    string lastChar = retIdx.Length > 0 ? retIdx[retIdx.Length - 1].ToString() : "";

                    // Type D values are quoted: the scan runs past the opening quote and stops at
                    // the closing one, and both quotes are dropped, so "'a:b'" gives "a:b". An "@"
                    // met before a closing quote ends the value and drops only the "@".
                    if (tipoOrig == "D")
                    {
                        if ((lastChar == "'" && lenIdx != 1) || string.IsNullOrEmpty(lastChar))
                        {
                            retIdx = retIdx.Length >= 2 ? retIdx.Substring(1, retIdx.Length - 2) : "";
                            fim = true;
                        }
                        else if (lastChar == "@")
                        {
                            retIdx = retIdx.Substring(0, retIdx.Length - 1);
                            fim = true;
                        }
                    }
                    else
                    {
                        if (lastChar == "@" || string.IsNullOrEmpty(lastChar) ||
                            (lastChar == ":" && !"QMOV&".Contains(tipoOrig)))
                        {
                            retIdx = retIdx.Substring(0, retIdx.Length - 1);
                            fim = true;
                        }
                    }
                }
            }

            // For "%" values, plain numbers are scaled and reformatted. Text containing a
            // backslash or an "E" is left as read, so exponent forms are never parsed.
            if (tipo == "%" && retIdx != "@" && tipoOrig != "Q")
            {
                if (!retIdx.Contains("\\") && !retIdx.ToUpper().Contains("E"))
                {
                    if (double.TryParse(retIdx.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out double numValor))
                    {
                        if (tipoOrig != "I")
                        {
                            // Unless the original type is I, the number is divided by 1000: "1500"
                            // becomes 1.5, and with format "0,00" the result is "1,50".
                            numValor /= 1000.0;
                        }

                        if (!string.IsNullOrWhiteSpace(atrForm))
                        {
                            int casas = 0;
                            if (atrForm.Contains(","))
                                casas = atrForm.Split(',')[1].Length;
                            else if (atrForm.Contains("."))
                                casas = atrForm.Split('.')[1].Length;

                            // The decimals are the characters after the first "," or "." in the
                            // format, written in pt-BR without grouping. A blank format uses
                            // pt-BR's default form.
                            retIdx = numValor.ToString($"F{casas}", new CultureInfo("pt-BR"));
                        }
                        else
                        {
                            retIdx = numValor.ToString(new CultureInfo("pt-BR"));
                        }
                    }
                }

                // For AUDIO, a value that formats to exactly "990" is replaced by "AUS".
                if (isAudio && retIdx == "990")
                    retIdx = "AUS";
            }

            // A B-type value found under another type character must parse as a number in the
            // current culture; otherwise it becomes "@" and is skipped.
            if (tipoOrig == "B" && tipoOrig != tipo)
            {
                if (!double.TryParse(retIdx, out _))
                    retIdx = "@";
            }

            // The marker "<CHR(64)>" is turned into "@" only after scanning, so a stored value can
            // carry an "@" without ending the scan.
            retIdx = retIdx.Replace("<CHR(64)>", "@");

            return retIdx;
        }
        
        public int BuscarMetodoRcl(
            int dscCod,
            int atrNum,
            string rclTxt)
        {
            if (string.IsNullOrEmpty(rclTxt))
                rclTxt = "";

            string chave;

            if (atrNum == 0)
                chave = $"@#{dscCod}@";
            else
                chave = $"@#{dscCod}@{atrNum}&";

            var pos = rclTxt.IndexOf(chave, StringComparison.Ordinal);

            if (pos < 0)
            {
                chave = $"@#{dscCod}@{atrNum}%";
                pos = rclTxt.IndexOf(chave, StringComparison.Ordinal);
            }

            if (pos < 0)
            {
                chave = $"@#{dscCod}@{atrNum}";
                pos = rclTxt.IndexOf(chave, StringComparison.Ordinal);
            }

            if (pos >= 0)
            {
                var idx = rclTxt.IndexOf(
                    "@MET;",
                    pos + chave.Length,
                    StringComparison.Ordinal);

                if (idx >= 0)
                    return pos + 1;
            }

            return 0;
        }
        
        public async Task<int?> BuscarMetodoAsync(
            int dscCod,
            int atrNum,
            string rclTxt)
        {
            if (string.IsNullOrEmpty(rclTxt))
                return null;

            int? codMetodo = null;

            var posMet = BuscarMetodoRcl(dscCod, atrNum, rclTxt);

            string chave;

            // For a nonzero attribute number the key is chosen with the same fallbacks as
            // BuscarMetodoRcl. Because posMet is one-based, adding the key length starts the
            // searches one character past the end of the key.
            if (atrNum == 0)
            {
                chave = $"@#{dscCod}@";
            }
            else
            {
                chave = $"@#{dscCod}@{atrNum}&";

                if (rclTxt.IndexOf(chave, StringComparison.Ordinal) < 0)
                    chave = $"@#{dscCod}@{atrNum}%";

                if (rclTxt.IndexOf(chave, StringComparison.Ordinal) < 0)
                    chave = $"@#{dscCod}@{atrNum}";
            }

            // BuscarMetodoRcl returns 0, not -1, when no tag follows the attribute; the text is then
            // not searched, so a tag of an earlier attribute is never taken, and the default lookup
            // below gives the attribute's own method.
            if (posMet > 0)
            {
                var pos = rclTxt.IndexOf(
                    "@MET;",
                    posMet + chave.Length,
                    StringComparison.Ordinal);

                if (pos >= 0)
                {
                    var nextAttr =
                        rclTxt.IndexOf(
                            "@#",
                            posMet + chave.Length,
                            StringComparison.Ordinal);

                    // The tag is used only when no other "@#" key starts before it, so it belongs
                    // to this attribute: "@#12@3%1500@MET;0042@#12@4&" gives method 42 for
                    // attribute 3.
                    if (nextAttr == -1 || pos < nextAttr)
                    {
                        // Four non-numeric characters leave the code null, and the default lookup
                        // below takes over.
                        if (int.TryParse(
                                rclTxt.Substring(pos + 5, 4),
                                out int met))
                        {
                            codMetodo = met;
                        }
                    }
                }
            }

            if (codMetodo == null && posMet >= 0)
            {
                codMetodo =
                    await _labApoioRepository.BuscarMetodoPadraoAsync(
                        dscCod,
                        atrNum);
            }

            return codMetodo;
        }
    }
}
