/*
 * Creates, edits, searches and cancels order headers (Osm) and their items (Smm). Each item is
 * checked against patient, convenio, SUS, age and access rules before it is written through the
 * repository and unit of work. GravarAsync saves the header first and then sends each item through
 * GravarSmmAsync. EditarAsync overwrites the header and existing items, cancels the active items
 * that were left out, and adds new ones through GravarSmmAsync. ExcluirOsAsync cancels every
 * active item through the private ExcluirItemSmmAsync before cancelling the header. Most writes
 * run as _auditoria.IniciaQuery, repository change, _unitOfWork.CommitAsync,
 * _auditoria.RealizaAuditoria, and are then followed by calls that open, sync or cancel the item's
 * report in LaudoOrdemServicoService.
 */
using Smart.Application.DTO.OrdemDeServico;
using Smart.Application.DTO.TabelaDePreco;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.OrdemDeServico;
using Smart.Application.Services.Cadastros;
using Smart.Application.Services.Clinico.RegistroClinico;
using Smart.Application.ServiceUtil;
using Ini = Smart.Application.ServiceUtil.Ini;
using Smart.Application.Services.Sus;
using Smart.Domain.Entities;
using Smart.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Smart.Application.Services.Clinico;

/// <summary>
/// Apart from its readonly collaborators the class keeps no state. Entities added with
/// AdicionarOsm/AdicionarSmm, or changed in memory as in EditarAsync, are written by
/// _unitOfWork.CommitAsync. For that reason each flow commits before it audits or calls the report
/// service.
/// </summary>
public sealed class OrdemServicoService
{
    private readonly IOrdemServicoRepository _ordemServicoRepository;
    private readonly IUnitOfWork _unitOfWork;
    private readonly IRequestContext _requestContext;
    private readonly IConvenioRepository _convenioRepository;
    private readonly ContadorTabela _contadorTabela;
    private readonly FusoHorario _fusoHorario;
    private readonly Auditoria _auditoria;
    private readonly ControleDeAcessoService _controleDeAcessoService;
    private readonly TabelaDePrecoService _tabelaDePrecoService;
    private readonly Ini _ini;
    private readonly ValidacaoSusOrdemServicoService _validacaoSusOrdemServicoService;
    private readonly LaudoOrdemServicoService _laudoOrdemServicoService;
    /// <summary>
    /// Thrown by GravarAsync when neither the sector sent by the caller nor the sector in the
    /// user's claim exists in the sector table.
    /// </summary>
    public const string MensagemSetorSolicitanteInvalido = "Setor solicitante não encontrado no cadastro de setores. Selecione novamente a recepção antes de gravar.";
    /// <summary>
    /// The three text fragments are joined in GravarSmmAsync's day-based age check in this order:
    /// inicial, the patient's age in days, central, the offending service line, final.
    /// </summary>
    private readonly string _textoVerificaIdadeExameParteInicial = $"Itens incompatíveis com a idade do paciente,\n";
    private readonly string _textoVerificaIdadeExameParteCentral = "Os seguintes serviços não atendem à faixa etária permitida:\n\n";
    private readonly string _textoVerificaIdadeExameParteFinal = $"Por favor, revise os serviços selecionados de acordo com a idade do paciente";

    public OrdemServicoService(IOrdemServicoRepository ordemServicoRepository, 
                               IUnitOfWork unitOfWork, 
                               IRequestContext requestContext, 
                               IConvenioRepository convenioRepository,
                               ContadorTabela contadorTabela,
                               FusoHorario fusoHorario,
                               Auditoria auditoria,
                               ControleDeAcessoService controleDeAcessoService,
                               TabelaDePrecoService tabelaDePrecoService,
                               Ini ini,
                               ValidacaoSusOrdemServicoService validacaoSusOrdemServicoService,
                               LaudoOrdemServicoService laudoOrdemServicoService)
    {
        _ordemServicoRepository = ordemServicoRepository;
        _unitOfWork = unitOfWork;
        _requestContext = requestContext;
        _convenioRepository = convenioRepository;
        _contadorTabela = contadorTabela;
        _fusoHorario = fusoHorario;
        _auditoria = auditoria;
        _controleDeAcessoService = controleDeAcessoService;
        _tabelaDePrecoService = tabelaDePrecoService;
        _ini = ini;
        _validacaoSusOrdemServicoService = validacaoSusOrdemServicoService;
        _laudoOrdemServicoService = laudoOrdemServicoService;
    }

    /// <summary>
    /// Returns the matching headers, each with its patient name. The item list of each order is
    /// loaded only when the filter's mostrarItens flag is on.
    /// </summary>
    public async Task<List<DTONovaOs>> BuscarAsync(DTONovaOs osm)
    {
        // At least one real filter is required. A patient code of 0 counts as unset, and
        // mostrarItens is not a filter, so a request with only that flag set is rejected.
        if (osm.OsmNum == null && osm.OsmSerie == null && osm.OsmPac == 0 && osm.inicioFiltro == null && osm.fimFiltro == null)
        {
            throw new SmartWarningException("Necessário informar algum filtro para a busca.");
        }

        // Each result pairs the header entity with the patient's name, which the mapped DTO does
        // not carry on its own.
        var osmComPac = await _ordemServicoRepository.BuscarOsmComPacAsync(osm);

        var lista = osmComPac.Select(item =>
        {
            var dto = OsmDTONovaOs.ToDto(item.osm);
            dto.NomePaciente = item.pacNome;
            // Copies the request flag onto every result so the caller can tell whether itens was
            // filled.
            dto.mostrarItens = osm.mostrarItens;
            return dto;
        }).ToList();

        // The comparison with true treats anything other than true as off.
        if (osm.mostrarItens == true)
        {
            foreach (var os in lista)
            {
                // Items are fetched with one awaited query per order, one order after another.
                os.itens = await BuscarItensOsAsync(os.OsmSerie, os.OsmNum);
            }
        }

        return lista;
    }

    public Task<DTOHistoricoOsPaginado> ObterHistoricoPacientePaginadoAsync(
        int pacReg,
        int page,
        int pageSize,
        DateTime? dtIni,
        DateTime? dtFin)
    {
        // A straight pass-through; paging and the optional date range are applied entirely by the
        // repository.
        return _ordemServicoRepository.ObterHistoricoPacientePaginadoAsync(pacReg, page, pageSize, dtIni, dtFin);
    }

    /// <summary>
    /// Validates one item and inserts it into an existing order, then commits and audits.
    /// bRegClinPex turns on ValidarCompatibilidadeSus, and gerarLaudoAutomatico opens the item's
    /// report after the commit. Any failed rule throws before anything is added, apart from the SUS
    /// group/type update that may already have run.
    /// </summary>
    public async Task<DTONovaSmm> GravarSmmAsync(DTONovaSmm novaSmm, bool bRegClinPex = false, bool gerarLaudoAutomatico = false)
    {
        // An item whose minimum age is 0 and whose maximum is 999 skips all age checks.
        int idadeMaximaSemLimite = 999;

        // An item number of 0 marks a new item, which takes the next free number for this order.
        if (novaSmm.SmmNum == 0)
        {
            novaSmm.SmmNum = await _ordemServicoRepository.ObterProximoSmmNumAsync(novaSmm.SmmOsmSerie, novaSmm.SmmOsm);
        }

        var osmInfo = await _ordemServicoRepository.BuscarOsmInfoPagamentoAsync(novaSmm.SmmOsmSerie, novaSmm.SmmOsm);
        var smkInfo = await _ordemServicoRepository.BuscarSmkAsync(novaSmm.SmmCod, novaSmm.SmmTpcod);

        // Both lookups must succeed, because smkInfo is used without null checks from here on.
        // ctfInfo, fetched below, may be null and is always read with ?.
        if (osmInfo == null) throw new SmartErrorException("Ocorreu uma falha ao buscar dados da OS.");
        if (smkInfo == null) throw new SmartErrorException("Ocorreu uma falha ao buscar dados do serviço.");

        var ctfInfo = await _ordemServicoRepository.BuscarCtfAsync(
            smkInfo.SmkCtf,
            smkInfo.SmkTipo);

        var (osmCnv, osmLibPag, osmHspNum, app, osmTipo, osmPac) = osmInfo.Value;

        // Orders whose app value is "I" require the INCOSIMP access code to exist.
        if (app == "I")
        {
            var possuiAcesso = await _ordemServicoRepository.ExisteAcsFncCodAsync("INCOSIMP");
            if (!possuiAcesso)
            {
                throw new SmartErrorException("Usuário não possui acesso.");
            }
        }

        // When the order is released for payment and has no hospitalization number, the user needs
        // both the AT_A_OSL access code and the matching permission. Without them the method
        // always throws and only the message varies: convenio "C", a billing protocol found (shown
        // as serie.num), or the generic text.
        if (osmLibPag == "S" && osmHspNum == null)
        {
            var existeAcesso = await _ordemServicoRepository.ExisteAcsFncCodAsync("AT_A_OSL");
            var possuiPermissao = await _controleDeAcessoService.BuscaPermissaoAsync(_requestContext.ClaimSmart.Usuario, "AT_A_OSL");

            if (!possuiPermissao || !existeAcesso)
            {
                if (osmCnv == "C")
                {
                    throw new SmartWarningException("Esta OS já foi liberada para pagamento.");
                }

                var protocoloFaturamento = await _ordemServicoRepository.BuscarProtocoloFaturamentoAsync(novaSmm.SmmOsmSerie, novaSmm.SmmOsm);
                if (protocoloFaturamento != null)
                {
                    throw new SmartWarningException($"Esta OS já foi enviada para o faturamento (Protocolo: {protocoloFaturamento.Value.HspSerie}.{protocoloFaturamento.Value.HspNum}).");
                }

                throw new SmartWarningException("Esta OS já foi enviada para o faturamento.");
            }
        }

        // Diligence on the order blocks item changes for every type except "O".
        // ExcluirItemSmmAsync treats "O" as a budget.
        if (osmTipo != "O")
        {
            var osmDlg = await _ordemServicoRepository.BuscarDiligenciamentoAsync(osmPac, new short?(novaSmm.SmmOsmSerie), new int?(novaSmm.SmmOsm));
            if (osmDlg != null)
                throw new SmartWarningException("Existe diligenciamento para esta OS, logo seus itens não podem ser alterados.");
        }

        var pac = await _ordemServicoRepository.BuscarPacPorRegAsync(osmInfo.Value.OsmPac);
        // A missing sex counts as "A". Only an item value of "A" accepts any patient; otherwise
        // the sexes must match exactly, so a patient stored without a sex fails any item with a
        // specific sex.
        var sexoPaciente = pac.PacSexo ?? "A";
        var sexoItem = smkInfo.SmkSexo ?? "A";

        var cnv = await _convenioRepository.BuscarCnvPorCodAsync(osmInfo.Value.OsmCnv);
        // The SUS convenio code comes from the SMART/CONV_SUS setting. When the order's convenio
        // has CnvCaixaFatura "S", that convenio itself is treated as SUS in every comparison
        // below.
        var convSus = await _ini.GetIni("SMART", "CONV_SUS", "");
        if (cnv.CnvCaixaFatura == "S")
        {
            convSus = osmInfo.Value.OsmCnv;
        }

        if (sexoItem != "A" && sexoPaciente != sexoItem)
        {
            throw new SmartWarningException("Este item é incompatível com o sexo do paciente.");
        }

        if (smkInfo.SmkStatus == "S")
        {
            throw new SmartWarningException("Este item não está mais disponível no cadastro.");
        }

        if (smkInfo.SmkIndAtende == "N")
        {
            throw new SmartWarningException("Este item não está disponível no cadastro para lançamento na recepção.");
        }

        // GravarAsync and EditarAsync both pass false here, so these SUS compatibility rules run
        // only for callers that set bRegClinPex.
        if (bRegClinPex)
        {
            await ValidarCompatibilidadeSus(convSus, osmInfo.Value.OsmCnv, smkInfo.SmkTipo, smkInfo.SmkIndSus, smkInfo.SmkSusCodUnico, smkInfo.SmkSusEscopo, novaSmm.SmmCthNum.HasValue);
        }

        // Service items ("S") on a SUS-convenio order that is not type "O" go through the
        // dedicated SUS validator. The validator may throw, or it may return a group code and a
        // type code for the header.
        if (osmCnv == convSus && osmTipo != "O" && smkInfo.SmkTipo == "S")
        {
            var osmDados = await _ordemServicoRepository.BuscarOsmDadosValidadorSusAsync(novaSmm.SmmOsmSerie, novaSmm.SmmOsm);

            var (ocrCod, ccp2Cod) = await _validacaoSusOrdemServicoService.ValidarAoGravarItemAsync(
                convSus,
                osmTipo,
                osmCnv,
                novaSmm.SmmOsmSerie,
                novaSmm.SmmOsm,
                osmPac,
                osmHspNum.HasValue ? osmHspNum.Value : null,
                novaSmm.SmmCthNum,
                smkInfo,
                novaSmm,
                pac,
                osmDados);

            // The header is updated only when the validator returned at least one code. A side
            // that came back null keeps the value already stored in osmDados, so returning only
            // ocrCod leaves OsmSusTipoAtende as it was.
            if (ocrCod != null || ccp2Cod != null)
            {
                await _ordemServicoRepository.AtualizarOsmSusGrupoTipoAsync(novaSmm.SmmOsmSerie, novaSmm.SmmOsm, ocrCod ?? osmDados?.OsmSusGrupoAtende, ccp2Cod ?? osmDados?.OsmSusTipoAtende);
            }
        }

        // Only a quantity of exactly zero is rejected here.
        if (novaSmm.SmmQt == 0)
        {
            throw new SmartWarningException("A quantidade do item deve ser diferente de zero.");
        }

        if (osmTipo != "O" && smkInfo != null)
        {
            // The ASO code, or an item whose sample type is "LT", requires lotação and function.
            // The collaborator's sector is required only when ATENDE/ASO_CCE_OB is "S", and that
            // setting defaults to "N".
            if (novaSmm.SmmCod == "ASO" || smkInfo.SmkTipoAmostra == "LT")
            {
                if (string.IsNullOrEmpty(novaSmm.SmmLtaCod))
                {
                    throw new SmartWarningException("A lotação precisa ser informada.");
                }

                if (novaSmm.SmmProCod == null)
                {
                    throw new SmartWarningException("A função do colaborador precisa ser informada.");
                }

                if (novaSmm.SmmCceNum == null)
                {
                    var aso_cce_ob = await _ini.GetIni("ATENDE", "ASO_CCE_OB", "N");
                    if (aso_cce_ob == "S")
                    {
                        throw new SmartWarningException("O setor do colaborador precisa ser informado.");
                    }
                }
            }
        }

        if ((smkInfo.SmkIdadeMin != 0 || smkInfo.SmkIdadeMax != idadeMaximaSemLimite))
        {
            // A missing birth date falls back to 1900-01-01 before the age in years is computed.
            int idadePaciente = Idade.CalcularIdade(pac?.PacNasc ?? Convert.ToDateTime("1900-01-01"));

            // Both year bounds are inclusive: with min 2 and max 10, ages 2 through 10 pass.
            if ((idadePaciente < smkInfo.SmkIdadeMin) || (idadePaciente > smkInfo.SmkIdadeMax))
            {
                throw new SmartWarningException("Este item não é compatível com a idade do paciente.");
            }

            // When the age in years is 0, a second check uses whole days since birth, measured
            // against DateTime.Now and not against the unit's time zone. A null patient gives 0
            // days.
            if (idadePaciente == 0)
            {
                string linha;

                var textoFinalLinha = " - Faixa etária permitida: ";
                var textoLinhasLocal = $"Idade informada: ";
                var subtrairData = DateTime.Now.Date - (pac?.PacNasc ?? DateTime.Now).Date;
                var totalDias = subtrairData.Days;
                int segmentoDia = totalDias;
                textoLinhasLocal += totalDias + " dia(s).\n\n";

                // Example: a patient born 10 days ago, with SmkIdadeMinDias 30, gets a message
                // with the line "a partir de 30 dia(s)".
                if (segmentoDia < smkInfo.SmkIdadeMinDias)
                {
                    textoFinalLinha += "a partir de " + smkInfo.SmkIdadeMinDias + " dia(s)";
                    linha = "Serviço " + smkInfo.SmkCod.Trim() + " | " + smkInfo.SmkNome.Trim() + " " + textoFinalLinha + "\n\n";

                    throw new SmartWarningException(_textoVerificaIdadeExameParteInicial + textoLinhasLocal + _textoVerificaIdadeExameParteCentral + linha + _textoVerificaIdadeExameParteFinal);

                }
                else if (segmentoDia > smkInfo.SmkIdadeMaxDias && smkInfo.SmkIdadeMax == 0)
                {
                    // The upper day limit applies only when SmkIdadeMax is 0, that is, when the
                    // item is limited to the patient's first year. Exceeding SmkIdadeMaxDias then
                    // yields an "até N dia(s)" line.
                    textoFinalLinha += "até " + smkInfo.SmkIdadeMaxDias + " dia(s)";
                    linha = "Serviço " + smkInfo.SmkCod.Trim() + " | " + smkInfo.SmkNome.Trim() + " " + textoFinalLinha + "\n\n";

                    throw new SmartWarningException(_textoVerificaIdadeExameParteInicial + textoLinhasLocal + _textoVerificaIdadeExameParteCentral + linha + _textoVerificaIdadeExameParteFinal);
                }
            }
        }

        // The single-physician rule covers only orders with no hospitalization, items whose type
        // code is not "K", and items whose cost category contains "TD".
        if (osmHspNum == null && novaSmm.SmmTpcod != "K" && ((ctfInfo?.CtfCateg?.Contains("TD")) ?? false) == true)
        {
            // This reads ATENDE/CONV_SUS, a setting separate from SMART/CONV_SUS above. It is
            // searched as a semicolon-delimited list, so ";001;002;" matches convenio 001, but an
            // entry without surrounding semicolons never matches.
            if (osmTipo != "O" && (await _ini.GetIni("ATENDE", "CONV_SUS", "")).Contains(";" + osmInfo.Value.OsmCnv + ";") == true)
            {
                // The current item number is passed so the item does not count as a conflict with
                // itself.
                var existeOutroMedicoNaMesmaOs = await _ordemServicoRepository.ExisteOutroMedicoNaMesmaOsAsync(
                    novaSmm.SmmOsmSerie,
                    novaSmm.SmmOsm,
                    novaSmm.SmmNum,
                    novaSmm.SmmMed);

                if (existeOutroMedicoNaMesmaOs)
                {
                    throw new SmartWarningException("Você não pode lançar dois itens para médicos diferentes na mesma OS.");
                }
            }
        }

        // Trims and truncates the sample fields, and may fill SmmAmoCod, before the DTO is mapped
        // to the entity.
        await ResolverAmostraItemAsync(novaSmm);

        var smm = SmmDTONovaSmm.ToEntity(novaSmm);
        await _auditoria.IniciaQuery();
        _ordemServicoRepository.AdicionarSmm(smm);

        // Commit failures print the exception chain up to two levels deep and are rethrown
        // unchanged, so auditing and the later steps are skipped.
        try
        {
            await _unitOfWork.CommitAsync();
        }
        catch (Exception ex)
        {
            Console.WriteLine("Erro principal: " + ex.Message);
            if (ex.InnerException != null)
            {
                Console.WriteLine("InnerException: " + ex.InnerException.Message);
            }
            if (ex.InnerException?.InnerException != null)
            {
                Console.WriteLine("InnerException profunda: " + ex.InnerException.InnerException.Message);
            }
            throw; // relança a exceção caso queira tratar mais acima
        }

        await _auditoria.RealizaAuditoria();

        // Only the order's first item (number 1) derives the TISS attendance type, using this
        // item's cost category.
        if (smm.SmmNum == 1)
        {
            await DerivarEAtualizarTissTipoAtendeAsync(smm.SmmOsmSerie, smm.SmmOsm, ctfInfo);
        }

        // The report is opened only after the item is committed, because the report service looks
        // the item up by its key.
        if (gerarLaudoAutomatico)
        {
            await _laudoOrdemServicoService.GarantirLaudoAbertoDoItemAsync(smm.SmmOsmSerie, smm.SmmOsm, smm.SmmNum);
        }

        return SmmDTONovaSmm.ToDto(smm);
    }

    /// <summary>
    /// Fills the header's TISS attendance type only when it is still blank and the item's category
    /// is known. Once a value is set, later calls leave it untouched.
    /// </summary>
    private async Task DerivarEAtualizarTissTipoAtendeAsync(short osmSerie, int osmNum, Ctf? ctfInfo)
    {
        var categoria = ctfInfo?.CtfCateg?.Trim();
        if (string.IsNullOrEmpty(categoria))
            return;

        var osm = await _ordemServicoRepository.BuscarOsmAsync(osmSerie, osmNum);
        if (osm == null || !string.IsNullOrWhiteSpace(osm.OsmTissTipoAtende))
            return;

        var cfg = await _ordemServicoRepository.BuscarCfgAsync();
        var iniOncologia = await _ini.GetIni("CONSULT", "ONCOLOGIA", "");
        // A non-empty CONSULT/ONCOLOGIA setting overrides the configuration's CfgIndQuimio flag.
        var indQuimio = !string.IsNullOrEmpty(iniOncologia) ? iniOncologia : cfg?.CfgIndQuimio;
        // An order counts as hospitalized when its hospitalization number is above 0, with null
        // treated as 0.
        var internado = (osm.OsmHspNum ?? 0) > 0;

        // Home care combined with hospitalization wins over every category. Otherwise: C gives 04;
        // R gives 02; A gives 08 with the chemo flag, else 10 with the nephro flag, else 03. E
        // depends on the convenio company's TISS version, compared ordinally with "4": "4.01"
        // picks the newer branch (null when hospitalized with atend INT, else 23), while "3.05" or
        // a null version picks 07/05 by the same condition.
        var derivado = (cfg?.CfgIndHomecare == "S" && internado)
            ? "06"
            : categoria switch
            {
                "C" => "04",
                "E" => string.Compare(await ObterTissVersaoDoConvenioAsync(osm.OsmCnv), "4", StringComparison.Ordinal) >= 0
                    ? (internado && osm.OsmAtend == "INT" ? null : "23")
                    : (internado && osm.OsmAtend == "INT" ? "07" : "05"),
                "R" => "02",
                "A" => indQuimio == "S" ? "08" : cfg?.CfgIndNefro == "S" ? "10" : "03",
                _ => null
            };

        // A null result, such as a category outside the switch or the newer E branch for INT
        // hospitalizations, leaves the field blank.
        if (string.IsNullOrEmpty(derivado))
            return;

        osm.OsmTissTipoAtende = derivado;
        // Commits the in-memory header change directly, without the audit calls used elsewhere.
        await _unitOfWork.CommitAsync();
    }

    /// <summary>
    /// Returns null when the convenio has no company; otherwise returns the TISS version stored for
    /// that company.
    /// </summary>
    private async Task<string?> ObterTissVersaoDoConvenioAsync(string? cnvCod)
    {
        var empCod = await ObterEmpCodConvenioAsync(cnvCod);
        return empCod == null ? null : await _ordemServicoRepository.BuscarEmpTissVersaoAsync(empCod.Value);
    }

    /// <summary>
    /// The code is trimmed first, and a blank code returns null without a lookup. An unknown
    /// convenio also returns null.
    /// </summary>
    private async Task<int?> ObterEmpCodConvenioAsync(string? cnvCod)
    {
        cnvCod = cnvCod?.Trim();
        if (string.IsNullOrEmpty(cnvCod))
            return null;

        var cnv = await _convenioRepository.BuscarCnvPorCodAsync(cnvCod);
        return cnv?.CnvEmpCod;
    }

    /// <summary>
    /// Picks the patient's membership number for the order's convenio. It first matches the code
    /// against the primary and then the secondary convenio, and falls back to comparing their
    /// companies. Example: the order uses X, the patient has Y and Z, and X and Z share a company,
    /// so PacMcnv2 is returned.
    /// </summary>
    private async Task<string?> ObterMatriculaConvenioAsync(Pac pac, string? osmCnv)
    {
        osmCnv = osmCnv?.Trim();
        var pacCnv = pac.PacCnv?.Trim();
        var pacCnv2 = pac.PacCnv2?.Trim();

        if (string.IsNullOrEmpty(osmCnv))
            return null;

        if (pacCnv == osmCnv)
            return pac.PacMcnv;

        if (pacCnv2 == osmCnv)
            return pac.PacMcnv2;

        var empOsm = await ObterEmpCodConvenioAsync(osmCnv);
        if (empOsm == null)
            return null;

        // The patient's convenio may have no company. A null then never equals empOsm, which is
        // known to be non-null here.
        if (empOsm == await ObterEmpCodConvenioAsync(pacCnv))
            return pac.PacMcnv;

        if (empOsm == await ObterEmpCodConvenioAsync(pacCnv2))
            return pac.PacMcnv2;

        return null;
    }

    /// <summary>
    /// Updates one existing item. The stored row must exist, the quantity must not be zero, and the
    /// physician change must be allowed. After the commit, the report's executor is synced and an
    /// open report is ensured, and then the item is returned freshly read.
    /// </summary>
    public async Task<DTONovaSmm> EditarSmmAsync(DTONovaSmm smmEditado)
    {
        if (smmEditado.SmmOsmSerie == 0 || smmEditado.SmmOsm == 0 || smmEditado.SmmNum == 0)
        {
            throw new SmartWarningException("Item da OS não informado para edição.");
        }

        var smmPersistido = await _ordemServicoRepository.BuscarSmmAsync(smmEditado.SmmOsmSerie, smmEditado.SmmOsm, smmEditado.SmmNum);
        if (smmPersistido == null)
        {
            throw new SmartErrorException("Item da OS não encontrado.");
        }

        if (smmEditado.SmmQt == 0)
        {
            throw new SmartWarningException("A quantidade do item deve ser diferente de zero.");
        }

        // The physician rule is checked against the stored row before anything is written, so a
        // blocked change leaves the item untouched.
        await ValidarAlteracaoMedicoExecutanteAsync(smmPersistido.Value.smm, smmEditado);
        await ResolverAmostraItemAsync(smmEditado);

        await _auditoria.IniciaQuery();
        await _ordemServicoRepository.AtualizarSmmAsync(smmEditado);
        await _unitOfWork.CommitAsync();
        await _auditoria.RealizaAuditoria();

        await _laudoOrdemServicoService.SincronizarExecutorDoLaudoAsync(
            smmEditado.SmmOsmSerie,
            smmEditado.SmmOsm,
            smmEditado.SmmNum);

        await _laudoOrdemServicoService.GarantirLaudoAbertoDoItemAsync(
            smmEditado.SmmOsmSerie,
            smmEditado.SmmOsm,
            smmEditado.SmmNum);

        // All items of the order are reread so that SmkRot is filled. First throws if the edited
        // number is no longer listed.
        var itens = await BuscarItensOsAsync(new short?(smmEditado.SmmOsmSerie), new int?(smmEditado.SmmOsm));
        return itens.First(item => item.SmmNum == smmEditado.SmmNum);
    }

    private async Task ValidarAlteracaoMedicoExecutanteAsync(Smm persistido, DTONovaSmm editado)
    {
        if (persistido.SmmMed <= 0 || persistido.SmmMed == editado.SmmMed)
        {
            return;
        }

        var smmExec = persistido.SmmExec?.Trim();
        var temRegistroClinicoIniciado =
            smmExec == "X" ||
            smmExec == "L" ||
            smmExec == "I" ||
            smmExec == "E";

        if (!temRegistroClinicoIniciado)
        {
            temRegistroClinicoIniciado = await _laudoOrdemServicoService.ItemPossuiLaudoRegistradoAsync(persistido);
        }

        if (temRegistroClinicoIniciado)
        {
            throw new SmartWarningException("O médico executante não pode ser alterado. Registro clínico já registrado.");
        }
    }

    /// <summary>
    /// Public cancellation paths never cancel the header; that option is reserved for
    /// ExcluirOsAsync.
    /// </summary>
    public async Task ExcluirItemSmmAsync(short osmSerie, int osmNum, int smmNum)
    {
        await ExcluirItemSmmAsync(osmSerie, osmNum, smmNum, null, false);
    }

    public async Task ExcluirItemSmmAsync(short osmSerie, int osmNum, int smmNum, string? motivoCancelamento)
    {
        await ExcluirItemSmmAsync(osmSerie, osmNum, smmNum, motivoCancelamento, false);
    }

    /// <summary>
    /// Cancels one item after the business rules pass. Type "O" orders use only the budget rules.
    /// When cancelarOsSemItens is set, the header is also cancelled once no active item remains.
    /// Each call commits on its own.
    /// </summary>
    private async Task ExcluirItemSmmAsync(short osmSerie, int osmNum, int smmNum, string? motivoCancelamento, bool cancelarOsSemItens)
    {
        var result = await _ordemServicoRepository.BuscarSmmAsync(osmSerie, osmNum, smmNum);
        if (result == null)
        {
            throw new SmartErrorException("Item da OS não encontrado.");
        }

        var (smm, osm) = result.Value;

        var osmInfo = await _ordemServicoRepository.BuscarOsmInfoPagamentoAsync(osmSerie, osmNum);
        if (osmInfo == null)
            throw new SmartErrorException("Ocorreu uma falha ao buscar dados da OS.");

        var (_, _, osmHspNum, _, osmTipo, osmPac) = osmInfo.Value;

        // The hospitalization is looked up only when the order has one; it feeds the
        // treatment-release check at the end.
        var hspInfo = osmHspNum != null
            ? await _ordemServicoRepository.BuscarHspAsync(osmPac, osmHspNum.Value)
            : null;

        if (osmTipo != "O")
        {
            // An item that belongs to a package can be cancelled only after the package item
            // itself has billing status "C".
            if (smm.SmmPOsmNum != null && smm.SmmPOsmNum > 0)
            {
                var itemPacote = await _ordemServicoRepository.BuscarSmmAsync(smm.SmmPOsmSerie!.Value, smm.SmmPOsmNum!.Value, smm.SmmPSmmNum!.Value);

                if (itemPacote?.smm == null || itemPacote.Value.smm.SmmSfat != "C")
                {
                    throw new SmartWarningException("Este item compõe um pacote e não pode ser cancelado.");
                }
            }

            if (osm.OsmOsmNumBenef != null && osm.OsmOsmNumBenef > 0)
            {
                throw new SmartWarningException("Desconto gerado para beneficência. Não pode ser cancelado.");
            }

            // Rounding to 10 decimals makes a leftover such as 1e-12 count as no discount.
            if (Math.Round(smm.SmmVlrDesconto ?? 0, 10) != 0)
            {
                throw new SmartWarningException("Item com desconto registrado. Não pode ser cancelado.");
            }

            if (smm.SmmAuditoStatus == "A" || smm.SmmAuditoStatus == "L")
            {
                throw new SmartWarningException("Item auditado, logo não pode ser cancelado.");
            }

            if (smm.SmmSfat == "F" || smm.SmmSfat == "R")
            {
                throw new SmartWarningException("Item já faturado.");
            }

            if (smm.SmmMteSerie != null)
            {
                throw new SmartWarningException("Item já foi pago.");
            }

            if (smm.SmmSfat == "C")
            {
                throw new SmartWarningException("Item já foi cancelado.");
            }

            // Diligence checks run only while ATENDE/ALT_OS_DLG is "N", which is its default. Any
            // other value skips both of them.
            var iniAteAltOsDlg = await _ini.GetIni("ATENDE", "ALT_OS_DLG", "N");

            if (iniAteAltOsDlg == "N")
            {
                var osmDlg = await _ordemServicoRepository.BuscarDiligenciamentoAsync(osmPac, new short?(smm.SmmOsmSerie), new int?(smm.SmmOsm));
                if (osmDlg != null)
                {
                    throw new SmartWarningException("Existe diligenciamento para está OS, logo seus item não podem ser alterados.");
                }

                var smmDlg = await _ordemServicoRepository.BuscarDiligenciamentoLaudoAsync(new short?(smm.SmmOsmSerie), new int?(smm.SmmOsm), smm.SmmNum);
                if (smmDlg != null)
                {
                    throw new SmartWarningException("Existe diligenciamento de laudo para este item, logo ele não pode ser cancelado.");
                }
            }

            // The closed-protocol check runs only when ATENDE/CANITEMPRO is "N"; its default is
            // "S".
            var canItemPro = await _ini.GetIni("ATENDE", "CANITEMPRO", "S");

            if (canItemPro == "N")
            {
                var fpc = await _ordemServicoRepository.BuscarFpcPorOsmAsync(osmSerie, osmNum);
                if (fpc != null)
                {
                    var dailyFpc = fpc.Value.FpcDthr.ToString("dd/MM/yyyy");
                    throw new SmartWarningException($"Item não pode ser Cancelado pois a OS consta em Fechamento de Protocolo de Convênio Recebido: {fpc.Value.FpcSerie}.{fpc.Value.FpcNum} de {dailyFpc}");
                }
            }

            if (smm.SmmSfat == "F" || smm.SmmSfat == "R")
            {
                throw new SmartWarningException("Este item não pode ser cancelado porque já foi faturado.");
            }

            if (smm.SmmMteSerie != null)
            {
                throw new SmartWarningException("Este item não pode ser cancelado porque já foi pago.");
            }

            if (smm.SmmSfat == "C")
            {
                throw new SmartWarningException("Este item já foi cancelado.");
            }

            // For service items, pending billing ("P") blocks cancellation when an internal glosa
            // exists, unless the user holds AT_CIGLF. A clinical record in any status other than
            // A, P or C also blocks it.
            if (smm.SmmTpcod == "S")
            {
                if (smm.SmmSfat == "P")
                {
                    var possueAcessoGlosaInterna = await _controleDeAcessoService.BuscaPermissaoAsync(_requestContext.ClaimSmart.Usuario, "AT_CIGLF");
                    if (!possueAcessoGlosaInterna)
                    {
                        var existeGlosaInterna = await _ordemServicoRepository.ExisteGlosaInternaAsync(osmSerie, osmNum, smmNum);
                        if (existeGlosaInterna)
                            throw new SmartWarningException("Este item está registrado em glosa interna, logo não pode ser cancelado.");
                    }
                }

                var rcl = await _ordemServicoRepository.BuscarRclComSmmAsync(osmSerie, osmNum, smmNum, smm.SmmCod, smm.SmmTpcod);
                if (rcl != null && rcl.RclStat != "A" && rcl.RclStat != "P" && rcl.RclStat != "C")
                {
                    throw new SmartWarningException("Este item possui um laudo emitido, logo não pode ser cancelado.");
                }
            }

            // Unlike GravarSmmAsync, only the AT_A_OSL access code is checked here, not the user
            // permission.
            if (osmInfo.Value.OsmLibPag == "S" && osmInfo.Value.OsmHspNum == null && !await _ordemServicoRepository.ExisteAcsFncCodAsync("AT_A_OSL"))
                throw new SmartWarningException("Está OS já foi liberada para pagamento.");

            // The account is found by patient, the item's account number and the order's
            // hospitalization. Status "L" always blocks, and "U" blocks without INT_ACH.
            var cth = await _ordemServicoRepository.BuscarCthAsync(osmInfo.Value.OsmPac, smm.SmmCthNum, osm.OsmHspNum);
            if (cth?.CthStatus == "L")
                throw new SmartWarningException("Conta hospitalar liberada para faturamento. O item não será excluido.");

            if (cth?.CthStatus == "U" && !await _ordemServicoRepository.ExisteAcsFncCodAsync("INT_ACH"))
                throw new SmartWarningException("Conta liberada para auditoria. O item não será excluido.");

            if (hspInfo != null && hspInfo.HspTratLib == "S")
                throw new SmartWarningException("Conta de tratamento liberada para faturamento. O item não será excluido.");
        }
        else
        {
            // Orçamento (osmTipo == "O")
            var temDeposito = await _ordemServicoRepository.SomarDepositosAsync(osmNum) > 0;
            // Budget items cannot be removed once the deposits for this order number add up to
            // more than zero.
            if (temDeposito)
                throw new SmartWarningException("Não é permitido excluir o item do orçamento, pois já existe depósito associado.");

            // Approved ("P") and not-approved ("N") budgets are locked; any other status lets the
            // item through.
            var status = await _ordemServicoRepository.BuscarStatusOrcamentoAsync(osmNum);
            if (status == "P")
                throw new SmartWarningException("Não é permitido excluir item de orçamento aprovado.");
            if (status == "N")
                throw new SmartWarningException("Não é permitido excluir item de orçamento não aprovado.");
        }

        await _auditoria.IniciaQuery();
        // Cancellation is stamped with the unit's local time and the requesting user, and records
        // the optional reason.
        await _ordemServicoRepository.CancelarSmmAsync(
            osmSerie,
            osmNum,
            smmNum,
            motivoCancelamento,
            await _fusoHorario.ObterHoraUnidade(),
            _requestContext.ClaimSmart.Usuario);

        // An item counts as active unless its exec or billing status is "C". When none is left,
        // the header is cancelled in the same commit.
        if (cancelarOsSemItens)
        {
            var itensRestantes = await _ordemServicoRepository.BuscarSmmPorOsAsync(osmSerie, osmNum);
            var possuiItemAtivo = itensRestantes.Any(item => item.SmmExec != "C" && item.SmmSfat != "C");

            if (!possuiItemAtivo)
            {
                await _ordemServicoRepository.CancelarOsmAsync(osmSerie, osmNum);
            }
        }

        await _unitOfWork.CommitAsync();
        await _auditoria.RealizaAuditoria();

        // The open report is cancelled only after the commit, with the same reason.
        await _laudoOrdemServicoService.CancelarLaudoAbertoDoItemAsync(
            osmSerie,
            osmNum,
            smmNum,
            motivoCancelamento);
    }

    /// <summary>
    /// Cancels an order together with its active items. Each item goes through the full rule set
    /// and commits separately, so a rule failure midway leaves the earlier items cancelled and the
    /// header untouched.
    /// </summary>
    public async Task ExcluirOsAsync(short osmSerie, int osmNum, string? motivoCancelamento)
    {
        var osm = await _ordemServicoRepository.BuscarOsmAsync(osmSerie, osmNum);
        if (osm == null)
        {
            throw new SmartErrorException("Ordem de serviço não encontrada.");
        }

        // The active item numbers are collected up front, so the list is not affected by the
        // cancellations that follow.
        var itensOs = (await _ordemServicoRepository.BuscarSmmPorOsAsync(osmSerie, osmNum))
            .Where(item => item.SmmExec != "C" && item.SmmSfat != "C")
            .Select(item => item.SmmNum)
            .ToList();

        foreach (var smmNum in itensOs)
        {
            await ExcluirItemSmmAsync(osmSerie, osmNum, smmNum, motivoCancelamento, cancelarOsSemItens: true);
        }

        await _auditoria.IniciaQuery();
        // The header is cancelled here even when no item was active, which covers orders whose
        // items were all cancelled already.
        await _ordemServicoRepository.CancelarOsmAsync(osmSerie, osmNum);
        await _unitOfWork.CommitAsync();
        await _auditoria.RealizaAuditoria();
    }

    /// <summary>
    /// Returns the first candidate, after trimming, that exists in the sector table: the given code
    /// first, then the user's claim sector. Example: a blank code and claim sector "LAB" that
    /// exists return "LAB"; if neither exists the result is null.
    /// </summary>
    public async Task<string?> ResolverSetorSolicitanteAsync(string? strCod)
    {
        var candidatos = new[]
        {
            strCod,
            _requestContext.ClaimSmart?.Setor
        };

        foreach (var candidato in candidatos)
        {
            var setor = candidato?.Trim();
            if (string.IsNullOrEmpty(setor))
                continue;

            if (await _ordemServicoRepository.ExisteStrAsync(setor))
                return setor;
        }

        return null;
    }

    public async Task<DTONovaOs> GravarAsync(DTONovaOs novaOsm, bool gerarLaudoAutomatico = false, string osmProc = "O")
    {
        // The resolved, trimmed sector replaces the one sent; an unresolved sector aborts before
        // anything else runs.
        novaOsm.OsmStr = await ResolverSetorSolicitanteAsync(novaOsm.OsmStr)
            ?? throw new SmartWarningException(MensagemSetorSolicitanteInvalido);

        var tipoAtendimento = await _ordemServicoRepository.BuscarStrTipoAtendeAsync(novaOsm.OsmStr);

        var pac = await _ordemServicoRepository.BuscarPacPorRegAsync(novaOsm.OsmPac);
        if (tipoAtendimento?.ToUpper() is "E" or "I" or "R" && novaOsm.OsmHspNum == null)
        {
            if (pac != null && pac.PacCnv2 != novaOsm.OsmCnv)
            {
                var mensagem = await ValidaSetorSolicitanteAsync(tipoAtendimento, pac.PacReg, novaOsm.OsmHspNum.GetValueOrDefault());
                if (!string.IsNullOrEmpty(mensagem))
                {
                    throw new SmartErrorException(mensagem);
                }
            }
        }
        else
        {
            // Setting 0 here is what makes the mandatory-field check below run in this branch. In
            // the E/I/R branch OsmHspNum stays null and that check is skipped.
            novaOsm.OsmHspNum ??= 0;

            var mensagem = await ValidaSetorSolicitanteAsync(tipoAtendimento, novaOsm.OsmPac, novaOsm.OsmHspNum.Value);
            
            if (!string.IsNullOrEmpty(mensagem))
            {
                throw new SmartErrorException(mensagem);
            }
        }

        if (novaOsm.OsmHspNum != null)
        {
            var sError = await ValidaCamposObrigatoriosOSAsync(novaOsm);
            
            if (!string.IsNullOrEmpty(sError))
            {
                throw new SmartErrorException(sError);
            }

        }

        // A missing series is set from the unit's current year minus 1900, so the series is the
        // number of years past 1900.
        if (novaOsm.OsmSerie == null || novaOsm.OsmSerie == 0)
        {
            novaOsm.OsmSerie = (short)((await _fusoHorario.ObterHoraUnidade()).Year - 1900);
        }

        if (novaOsm.OsmNum == null || novaOsm.OsmNum == 0)
        {
            // The order number comes from the "OSM" counter kept per series.
            novaOsm.OsmNum = await _contadorTabela.ObterContador("OSM", novaOsm.OsmSerie!.Value);
        }

        var osm = OsmDTONovaOs.ToEntity(novaOsm, osmProc);
        
        // The DTO mapping leaves DateTime.MinValue when no result date was sent, and that is
        // replaced with the unit's current time.
        if (osm.OsmDtResult == DateTime.MinValue)
        {
            osm.OsmDtResult = await _fusoHorario.ObterHoraUnidade();
        }
       
        osm.OsmIndUrg ??= "N";
        osm.OsmProc ??= "O";

        // A blank attendance type takes ATENDE/TIPO_ATENDE, which defaults to "ASS".
        if (string.IsNullOrWhiteSpace(osm.OsmAtend))
        {
            osm.OsmAtend = await _ini.GetIni("ATENDE", "TIPO_ATENDE", "ASS");
        }

        if (pac != null)
        {
            osm.OsmMcnv = await ObterMatriculaConvenioAsync(pac, osm.OsmCnv);
        }
                
        // A hospitalization number of 0 is stored as null, and positive values are narrowed to
        // short.
        if (novaOsm.OsmHspNum != null && novaOsm.OsmHspNum > 0)
        {
            osm.OsmHspNum = (short)novaOsm.OsmHspNum!.Value;
        }
        else
        {
            osm.OsmHspNum = null;
        }

        // The header is committed before any item. An item that fails validation therefore leaves
        // the header and the items before it saved.
        await _auditoria.IniciaQuery();
        _ordemServicoRepository.AdicionarOsm(osm);
        await _unitOfWork.CommitAsync();
        await _auditoria.RealizaAuditoria();

        var itens = new List<DTONovaSmm>();
        if (novaOsm.itens != null)
        {
            foreach (var item in novaOsm.itens)
            {
                item.SmmOsm = osm.OsmNum;
                item.SmmOsmSerie = osm.OsmSerie;
                // Items are created without the extra SUS compatibility check (bRegClinPex false).
                // The caller's flag decides whether each item's report is opened.
                itens.Add(await GravarSmmAsync(item, false, gerarLaudoAutomatico));
            }
        }

        var dtoRetorno = OsmDTONovaOs.ToDto(osm);
        dtoRetorno.mostrarItens = true;

        // Rereads the stored order through BuscarAsync with items enabled and returns the first
        // match.
        var listRetorno = await BuscarAsync(dtoRetorno);

        return listRetorno[0];
    }

    /// <summary>
    /// Edita cabeçalho e itens da OS em uma única chamada.
    /// Itens com SmmNum = 0 são tratados como novos e passam pela
    /// validação completa de GravarSmmAsync (SUS, faixa etária, etc.).
    /// </summary>
    public async Task<DTONovaOs> EditarAsync(DTONovaOs osEditada)
    {
        // The fields below overwrite the stored header without the sector resolution done in
        // GravarAsync; null convenio and sector become empty strings.
        if (osEditada.OsmSerie == null || osEditada.OsmNum == null)
        {
            throw new SmartWarningException("OS não informada para edição.");
        }

        var osPersistida = await _ordemServicoRepository.BuscarOsmAsync(osEditada.OsmSerie.Value, osEditada.OsmNum.Value);
        if (osPersistida == null)
        {
            throw new SmartErrorException("Ordem de serviço não encontrada.");
        }

        osPersistida.OsmPac = osEditada.OsmPac;
        osPersistida.OsmDthr = osEditada.OsmDthr;
        osPersistida.OsmCnv = osEditada.OsmCnv ?? string.Empty;
        osPersistida.OsmMreq = osEditada.OsmMreq;
        osPersistida.OsmStr = osEditada.OsmStr ?? string.Empty;
        osPersistida.OsmStatus = osEditada.OsmStatus;
        osPersistida.OsmTipo = osEditada.OsmTipo;
        osPersistida.OsmAtend = osEditada.OsmAtend;
        osPersistida.OsmCidCod = osEditada.OsmCidCod;
        osPersistida.OsmCtleCnv = osEditada.OsmCtleCnv;
        osPersistida.OsmTissGuiaPrincipal = osEditada.OsmTissGuiaPrincipal;

        var itensPersistidos = await _ordemServicoRepository.BuscarSmmPorOsAsync(
            osEditada.OsmSerie.Value,
            osEditada.OsmNum.Value);

        // SmmExec='C' / SmmSfat='C' indicam estorno/cancelamento de item, fora do escopo desta tela.
        var numerosItensEditados = (osEditada.itens ?? new List<DTONovaSmm>())
            .Where(item => item.SmmNum > 0)
            .Select(item => item.SmmNum)
            .ToHashSet();

        // The set holds the numbers of the items that are kept. Every physician change is
        // validated before any cancellation or write, so one blocked change aborts the whole edit
        // with nothing committed.
        foreach (var itemEditado in osEditada.itens?.Where(item => item.SmmNum > 0) ?? Enumerable.Empty<DTONovaSmm>())
        {
            var itemPersistido = itensPersistidos.FirstOrDefault(smm => smm.SmmNum == itemEditado.SmmNum);
            if (itemPersistido != null)
            {
                await ValidarAlteracaoMedicoExecutanteAsync(itemPersistido, itemEditado);
            }
        }

        // Stored active items missing from the request are cancelled through the public path with
        // no reason. Each cancellation commits immediately, before the updates below.
        var itensParaExcluir = itensPersistidos.Where(item => item.SmmExec != "C" && item.SmmSfat != "C" && !numerosItensEditados.Contains(item.SmmNum));
        foreach (var itemPersistido in itensParaExcluir)
        {
            await ExcluirItemSmmAsync(osEditada.OsmSerie!.Value, osEditada.OsmNum!.Value, itemPersistido.SmmNum);
        }

        // Edited items whose number is not stored are skipped silently. The others have every
        // field replaced.
        foreach (var itemEditado in osEditada.itens?.Where(item => item.SmmNum > 0) ?? Enumerable.Empty<DTONovaSmm>())
        {
            await ResolverAmostraItemAsync(itemEditado);

            var itemPersistido = itensPersistidos.FirstOrDefault(smm => smm.SmmNum == itemEditado.SmmNum);
            if (itemPersistido == null) continue;

            itemPersistido.SmmTpcod = itemEditado.SmmTpcod ?? string.Empty;
            itemPersistido.SmmCod = itemEditado.SmmCod ?? string.Empty;
            itemPersistido.SmmQt = itemEditado.SmmQt ?? 0;
            itemPersistido.SmmExec = itemEditado.SmmExec ?? string.Empty;
            itemPersistido.SmmSfat = itemEditado.SmmSfat ?? string.Empty;
            itemPersistido.SmmRep = itemEditado.SmmRep ?? string.Empty;
            itemPersistido.SmmStr = itemEditado.SmmStr ?? string.Empty;
            itemPersistido.SmmMed = itemEditado.SmmMed ?? 0;
            // An auxiliary value of 0 or less is stored as null, and an empty sample code is
            // stored as null.
            itemPersistido.SmmAux = itemEditado.SmmAux > 0 ? itemEditado.SmmAux : null;
            itemPersistido.SmmVlr = (double)(itemEditado.SmmVlr ?? 0);
            itemPersistido.SmmAmoCod = itemEditado.SmmAmoCod is { Length: > 0 } smmAmoCod ? smmAmoCod : null;
            itemPersistido.SmmLtaCod = itemEditado.SmmLtaCod;
            itemPersistido.SmmProCod = itemEditado.SmmProCod;
            itemPersistido.SmmCceNum = itemEditado.SmmCceNum;
            itemPersistido.SmmCthNum = itemEditado.SmmCthNum;
            // Each item gets its own timestamp from the unit's clock, taken as the loop reaches
            // it.
            itemPersistido.SmmDthrAlter = await _fusoHorario.ObterHoraUnidade();
        }

        // A single commit persists the header and all in-memory item changes together.
        await _auditoria.IniciaQuery();
        await _unitOfWork.CommitAsync();
        await _auditoria.RealizaAuditoria();

        // Reports are synced only for existing items, after their changes are committed.
        foreach (var itemEditado in osEditada.itens?.Where(item => item.SmmNum > 0) ?? Enumerable.Empty<DTONovaSmm>())
        {
            await _laudoOrdemServicoService.SincronizarExecutorDoLaudoAsync(
                osEditada.OsmSerie.Value,
                osEditada.OsmNum.Value,
                itemEditado.SmmNum);

            await _laudoOrdemServicoService.GarantirLaudoAbertoDoItemAsync(
                osEditada.OsmSerie.Value,
                osEditada.OsmNum.Value,
                itemEditado.SmmNum);
        }

        // New items are numbered here, so GravarSmmAsync does not renumber them, and they are
        // created with full validation and an automatically opened report.
        foreach (var itemNovo in osEditada.itens?.Where(item => item.SmmNum == 0) ?? Enumerable.Empty<DTONovaSmm>())
        {
            itemNovo.SmmOsmSerie = osEditada.OsmSerie.Value;
            itemNovo.SmmOsm = osEditada.OsmNum.Value;
            itemNovo.SmmNum = await _ordemServicoRepository.ObterProximoSmmNumAsync(osEditada.OsmSerie.Value, osEditada.OsmNum.Value);
            await GravarSmmAsync(itemNovo, false, gerarLaudoAutomatico: true);
        }

        // The reload filters only by series and number, with items included.
        var filtroRetorno = new DTONovaOs
        {
            OsmSerie = osEditada.OsmSerie,
            OsmNum = osEditada.OsmNum,
            mostrarItens = true
        };

        var listRetorno = await BuscarAsync(filtroRetorno);
        return listRetorno[0];
    }

    /// <summary>
    /// Builds a one-item order from a clinical record and its professional. The item is priced with
    /// the contract default for the user's sector and saved through GravarAsync.
    /// </summary>
    public async Task<DTONovaOs> GravarOsRegistroClinicoAsync(Rcl rcl)
    {
        var quantidade = 1;

        var registroInfo = await _ordemServicoRepository.BuscarRclComPsvPacAsync(
            rcl.RclPac,
            rcl.RclCod,
            rcl.RclDthr,
            rcl.RclTpcod);

        if (registroInfo == null)
        {
            throw new SmartErrorException("Registro clínico não encontrado.");
        }

        var (rclEntity, psv, pac) = registroInfo.Value;

        var valorPadraoContrato = await _tabelaDePrecoService.ObterValorPadraoContrato(
            rclEntity.RclPac,
            rclEntity.RclTpcod,
            rclEntity.RclCod,
            _requestContext.ClaimSmart.Setor,
            false);

        // A missing contract price leaves the item value null instead of 0.
        float? valorItem = valorPadraoContrato.valor == null ? null : (float?)valorPadraoContrato.valor;

        // The header uses the patient's primary convenio, the user's sector and attendance type
        // "ASS". The hospitalization is copied only when the record has one.
        var osPai = new DTONovaOs
        {
            OsmPac = rclEntity.RclPac,
            OsmDthr = await _fusoHorario.ObterHoraUnidade(),
            OsmMreq = rclEntity.RclMed,
            OsmAtend = "ASS",
            OsmStr = _requestContext.ClaimSmart.Setor,
            OsmCnv = pac.PacCnv,
            OsmHspNum = rclEntity.RclHsp == null ? null : (int?)rclEntity.RclHsp.Value,
        };

        // Fixing the number at 1 keeps GravarSmmAsync from renumbering the item and makes it
        // trigger the TISS type derivation as the order's first item.
        var itemPai = new DTONovaSmm
        {
            SmmTpcod = rclEntity.RclTpcod,
            SmmCod = rclEntity.RclCod,
            SmmNum = 1,
            SmmQt = (decimal)quantidade,
            SmmExec = "A",
            SmmSfat = "A",
            SmmStr = _requestContext.ClaimSmart.Setor,
            SmmRep = _requestContext.ClaimSmart.Usuario,
            SmmMed = psv.PsvCod,
            SmmVlr = valorItem,
        };

        osPai.itens = new() { itemPai };

        return await GravarAsync(osPai, gerarLaudoAutomatico: false, osmProc: "O");
    }

    /// <summary>
    /// Maps each stored item to its DTO and adds the SmkRot value returned with it.
    /// </summary>
    private async Task<List<DTONovaSmm>> BuscarItensOsAsync(short? osmSerie, int? osmNum)
    {
        var itensSmm = await _ordemServicoRepository.BuscarSmmComSmkRotAsync(osmSerie, osmNum);
        var itensOs = new List<DTONovaSmm>();

        foreach (var itemSmm in itensSmm)
        {
            var dto = SmmDTONovaSmm.ToDto(itemSmm.smm);
            dto.SmkRot = itemSmm.smkRot;
            itensOs.Add(dto);
        }

        return itensOs;
    }


    /// <summary>
    /// Resolve o campo <c>Smm_AmoCod</c> (código da amostra) a partir da observação da amostra
    /// (<c>SmmObsAmostra</c>) quando o item é um serviço e o código ainda não foi informado.
    /// </summary>
    private async Task ResolverAmostraItemAsync(DTONovaSmm item)
    {
        // Blank values become null, and longer values are truncated to 5, 20 and 100 characters.
        item.SmmAmoCod = NormalizarTextoOpcional(item.SmmAmoCod, 5);
        item.SmmCodAmostra = NormalizarTextoOpcional(item.SmmCodAmostra, 20);
        item.SmmObsAmostra = NormalizarTextoOpcional(item.SmmObsAmostra, 100);

        // The lookup runs only for service items ("S") that have a code and an observation but no
        // sample code yet.
        if (!string.IsNullOrEmpty(item.SmmAmoCod) || string.IsNullOrEmpty(item.SmmCod) || item.SmmTpcod != "S" || string.IsNullOrEmpty(item.SmmObsAmostra))
        {
            return;
        }

        var obsAmostraBusca = item.SmmObsAmostra.Trim();

        // Only the text before the first "/" is used, so "ABC / x" searches for "ABC".
        if (obsAmostraBusca.Contains("/"))
        {
            obsAmostraBusca = obsAmostraBusca.Split('/', StringSplitOptions.None)[0].Trim();
        }

        // An observation that starts with "/" leaves nothing to search for.
        if (string.IsNullOrEmpty(obsAmostraBusca))
        {
            return;
        }

        // The repository result replaces the code, including a null when nothing matches.
        item.SmmAmoCod = await _ordemServicoRepository.BuscarAmoCodPorSmkEObsAsync(item.SmmCod.Trim(), obsAmostraBusca);
    }

    /// <summary>
    /// Trims the value, returns null when it is blank, and cuts it to the maximum length. Example:
    /// "  abcdefg " with a maximum of 5 gives "abcde".
    /// </summary>
    private static string? NormalizarTextoOpcional(string? valor, int tamanhoMaximo)
    {
        var normalizado = valor?.Trim();

        if (string.IsNullOrEmpty(normalizado))
        {
            return null;
        }

        return normalizado.Length <= tamanhoMaximo ? normalizado : normalizado[..tamanhoMaximo];
    }

    #region auxiliares

    /// <summary>
    /// Returns the first missing mandatory field, checked in the order M, C, G, P, according to the
    /// letters stored on the convenio (case does not matter). An empty string means valid. Example:
    /// flags "mc" with OsmMreq 0 return the physician message.
    /// </summary>
    public async Task<string> ValidaCamposObrigatoriosOSAsync(DTONovaOs novaOsm)
    {
        var sCamposObrigOS = await _ordemServicoRepository.BuscarCnvCamposObrigOSAsync(novaOsm.OsmCnv);
        // A convenio with no flags, or an order created with TipoCriacao "P", skips every check.
        if (string.IsNullOrEmpty(sCamposObrigOS) || novaOsm.TipoCriacao == "P")
        {
            return "";
        }

        if (sCamposObrigOS.ToUpper().Contains("M"))
        {
            if (novaOsm.OsmMreq == 0)
            {
                return "Você precisa especificar o médico solicitante.";
            }
        }
        if (sCamposObrigOS.ToUpper().Contains("C"))
        {
            if (novaOsm.OsmCidCod == null || novaOsm.OsmCidCod == "")
            {
                return "Você precisa especificar o CID.";
            }
        }
        if (sCamposObrigOS.ToUpper().Contains("G"))
        {
            if (novaOsm.OsmCtleCnv == null || novaOsm.OsmCtleCnv == "")
            {
                return "Você precisa especificar a guia do convênio.";
            }
        }
        if (sCamposObrigOS.ToUpper().Contains("P"))
        {
            if (novaOsm.OsmTissGuiaPrincipal == null || novaOsm.OsmTissGuiaPrincipal == "")
            {
                return "Você precisa especificar o número da guia principal.";
            }
        }
        return "";
    }

    /// <summary>
    /// Checks whether the sector's attendance type accepts the order's treatment kind, and returns
    /// a message, or an empty string when it does.
    /// </summary>
    private async Task<string> ValidaSetorSolicitanteAsync(string tpAtendimento, int pacReg, int hspNum)
    {
        string sMsg = "";
        string sTpTipo;

        switch (tpAtendimento)
        {
            // "N" always rejects and "T" always accepts, with no hospitalization lookup.
            case "N":  //nao ambulatorial
                sMsg = "Este setor não é um setor de atendimento.";
                break;
            case "T": //todos
                sMsg = "";
                break;
            default:

                string sTratInt = "";

                // The treatment kind comes from the hospitalization's HspTratInt. No
                // hospitalization, or a blank value, means "A".
                if (hspNum > 0)
                {
                    var hsp = await _ordemServicoRepository.BuscarHspAsync(pacReg, hspNum);
                    if (hsp != null)
                    {
                        sTratInt = hsp.HspTratInt ?? "";
                    }
                }

                if (string.IsNullOrEmpty(sTratInt))
                {
                    sTratInt = "A";
                }

                switch (sTratInt)
                {
                    case "A":
                        sTpTipo = "Atendimento Ambulatorial";
                        break;
                    // "T" is relabelled and then compared as "E", so an "E" sector accepts a
                    // treatment hospitalization.
                    case "T":
                        sTratInt = "E";
                        sTpTipo = "Tratamento Ambulatorial";
                        break;
                    case "I":
                        sTpTipo = "Internamento";
                        break;
                    // Unknown treatment values leave the label empty, so any message built from it
                    // has a blank where the label would be.
                    default:
                        sTpTipo = "";
                        break;
                }

                switch (tpAtendimento)
                {
                    // "O" rejects every treatment kind.
                    case "O": // outro
                        sMsg = "Este setor não aceita lançamento de " + sTpTipo + ".";
                        break;
                    // Example: an "I" sector with no hospitalization compares "A" with "I" and
                    // returns "Este setor não aceita Atendimento Ambulatorial."
                    case "A":
                    case "E":
                    case "I":
                        if (sTratInt != tpAtendimento)
                        {
                            sMsg = "Este setor não aceita " + sTpTipo + ".";
                        }

                        break;
                    // "M" blocks only hospitalization, and "R" blocks only ambulatory attendance.
                    // Sector types outside this switch produce no message.
                    case "M":
                        if (sTratInt == "I")
                        {
                            sMsg = "Este setor não aceita atendimento de internamento.";
                        }
                        break;
                    case "H":
                        if (sTratInt == "T")
                        {
                            sMsg = "Este setor não aceita tratamento ambulatorial.";
                        }
                        break;
                    case "R":
                        if (sTratInt == "A")
                        {
                            sMsg = "Este setor não aceita atendimento ambulatorial.";
                        }
                        break;
                }

                break;
        }

        if (!string.IsNullOrEmpty(sMsg))
        {
            return sMsg;
        }

        return "";
    }

    #region V A L I D A Ç Ã O

    /// <summary>
    /// Valida a compatibilidade do item (Smk) com o SUS antes de gravar o item na OS.
    /// Verifica regras para convênio SUS e indicadores de escopo (SIA/SIH).
    /// </summary>
    private async Task ValidarCompatibilidadeSus(string convSus, string osmCnv, string smkTipo, string smkIndSus, string smkSusCodUnico, string smkSusEscopo, bool possuiAih)
    {
        // The convenio counts as SUS when it equals the configured or overridden SUS code from
        // GravarSmmAsync.
        var isSusCnv = convSus == osmCnv;

        // Only service items ("S") are checked.
        if (smkTipo != "S")
            return;

        // SUS convenios reject items marked "C", and other convenios reject items marked "S".
        if (isSusCnv)
        {
            if (smkIndSus == "C")
            {
                throw new SmartWarningException("Este item não é compatível com o SUS.");
            }
        }
        else
        {
            if (smkIndSus == "S")
            {
                throw new SmartWarningException("Este item é compatível apenas com o SUS.");
            }
        }

        // The SIA/SIH scope rules apply only on SUS, and only when the item has both a unique SUS
        // code and a scope.
        if (!isSusCnv || string.IsNullOrEmpty(smkSusCodUnico) || string.IsNullOrEmpty(smkSusEscopo))
            return;

        // The single & evaluates both operands but gives the same result as &&. Scope "A" rejects
        // items on an account with AIH, and scope "I" requires one.
        if (smkSusEscopo == "A" & possuiAih)
        {
            throw new SmartWarningException("Este item é compatível apenas com o SIA-SUS.");
        }

        if (smkSusEscopo == "I" && !possuiAih)
        {
            throw new SmartWarningException("Este item é compatível apenas com o SIH-SUS (AIH).");
        }
    }

    #endregion
    #endregion
}
