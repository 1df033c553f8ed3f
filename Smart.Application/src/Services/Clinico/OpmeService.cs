/*
 * Reads and edits material orders (Pex) and their items (Peo) through IOpmeRepository, addressing
 * an order either by OSM series and number or by patient plus date-time. Every write goes through
 * PersistirComAuditoriaAsync, which brackets the unit-of-work commit between the two audit calls.
 * Loading a full order can itself write, because MontarDtoPedidoAsync first assigns a guide number
 * when one is missing. Item lists are enriched with catalog (Smk) and material (Mat) data after
 * mapping. New items get the next item number from the repository, and a save conflict is retried.
 */
using Smart.Application.DTO.Opme;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.Opme;
using Smart.Application.ServiceUtil;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Clinico;

public sealed class OpmeService
{
    private readonly IOpmeRepository _opmeRepository;
    private readonly IUnitOfWork _unitOfWork;
    private readonly IRequestContext _requestContext;
    /// <summary>
    /// Used only by PersistirComAuditoriaAsync, so every save in this class is audited the same
    /// way.
    /// </summary>
    private readonly Auditoria _auditoria;
    /// <summary>
    /// This field and the next two are read only by GarantirNumeroGuiaAsync, to build a generated
    /// guide number.
    /// </summary>
    private readonly ContadorTabela _contadorTabela;
    private readonly FusoHorario _fusoHorario;
    private readonly IIni _ini;

    /// <summary>
    /// Total save attempts for one new item, the first try included.
    /// </summary>
    private const int MaxTentativasCriarItem = 3;

    public OpmeService(
        IOpmeRepository opmeRepository,
        IUnitOfWork unitOfWork,
        IRequestContext requestContext,
        Auditoria auditoria,
        ContadorTabela contadorTabela,
        FusoHorario fusoHorario,
        IIni ini)
    {
        _opmeRepository = opmeRepository;
        _unitOfWork = unitOfWork;
        _requestContext = requestContext;
        _auditoria = auditoria;
        _contadorTabela = contadorTabela;
        _fusoHorario = fusoHorario;
        _ini = ini;
    }

    /// <summary>
    /// Throws SmartWarningException when no order matches the OSM key, and echoes the key in the
    /// result.
    /// </summary>
    public async Task<DTOOpmePedido> BuscarItensAsync(short osmSerie, int osmNum)
    {
        var pex = await BuscarPexValidadoAsync(osmSerie, osmNum);
        return await MontarDtoPedidoAsync(pex, osmSerie, osmNum);
    }

    /// <summary>
    /// Same result as BuscarItensAsync, but OsmSerie and OsmNum stay null because the order is
    /// found by its own key.
    /// </summary>
    public async Task<DTOOpmePedido> BuscarItensPorPexAsync(int pexPac, DateTime pexDthr)
    {
        var pex = await _opmeRepository.BuscarPexAsync(pexPac, pexDthr)
            ?? throw new SmartWarningException("Pedido não encontrado.");

        return await MontarDtoPedidoAsync(pex, null, null);
    }

    private async Task<DTOOpmePedido> MontarDtoPedidoAsync(Pex pex, short? osmSerie, int? osmNum)
    {
        // Runs before the item query and replaces pex, so the header reflects a guide number
        // created during this read.
        pex = await GarantirNumeroGuiaAsync(pex);
        var itens = await _opmeRepository.BuscarItensPorPexAsync(pex.PexPac, pex.PexDthr);

        var dtoPedido = new DTOOpmePedido
        {
            OsmSerie = osmSerie,
            OsmNum = osmNum,
            PexPac = pex.PexPac,
            PexDthr = pex.PexDthr,
            Cabecalho = MapearCabecalho(pex),
            Itens = PeoDTOOpmeItem.ToDtoList(itens)
        };

        // One batched catalog lookup for all items, instead of two queries per item as
        // PreencherDadosCatalogoAsync does.
        await PreencherDadosCatalogoEmLoteAsync(dtoPedido.Itens);
        return dtoPedido;
    }

    /// <summary>
    /// Skips guide generation and header mapping, and does not check that the order exists: an
    /// unknown key yields an empty list.
    /// </summary>
    public async Task<List<DTOOpmeItem>> BuscarItensParaImpressaoAsync(int pexPac, DateTime pexDthr)
    {
        var itens = await _opmeRepository.BuscarItensPorPexAsync(pexPac, pexDthr);
        var dtoItens = PeoDTOOpmeItem.ToDtoList(itens);
        await PreencherDadosCatalogoEmLoteAsync(dtoItens);
        return dtoItens;
    }

    /// <summary>
    /// Smk is dereferenced directly while Mat and Str are optional, so rows without a material or
    /// sector keep those fields null.
    /// </summary>
    public async Task<List<DTOOpmeCatalogoItem>> BuscarCatalogoAsync(DTOOpmeCatalogoBusca filtro)
    {
        var linhasCatalogo = await _opmeRepository.BuscarCatalogoAsync(filtro);
        return linhasCatalogo
            .Select(x => new DTOOpmeCatalogoItem
            {
                SmkCod = x.Smk.SmkCod,
                SmkNome = x.Smk.SmkNome,
                SmkRot = x.Smk.SmkRot,
                MatCod = x.Mat?.MatCod,
                MatDescResumida = x.Mat?.MatDescResumida,
                MatCodAnvisa = x.Mat?.MatCodAnvisa,
                MatCodRefFabric = x.Mat?.MatCodRefFabric,
                MatVlrPm = x.Mat?.MatVlrPm,
                SmkCodTuss = x.Smk.SmkCodTuss,
                SmkSusCodUnico = x.Smk.SmkSusCodUnico,
                Setor = x.Str?.StrNome
            })
            .ToList();
    }

    /// <summary>
    /// Unlike the other OSM lookups, a missing order yields 0 here instead of an exception.
    /// </summary>
    public async Task<decimal> SomarValorItensAsync(short osmSerie, int osmNum)
    {
        var pex = await _opmeRepository.BuscarPexPorOsmAsync(osmSerie, osmNum);
        if (pex == null)
            return 0m;

        return await _opmeRepository.SomarValorItensAsync(pex.PexPac, pex.PexDthr);
    }

    public async Task<DTOOpmeCabecalho> BuscarCabecalhoAsync(short osmSerie, int osmNum)
    {
        var pex = await BuscarPexValidadoAsync(osmSerie, osmNum);
        return MapearCabecalho(pex);
    }

    /// <summary>
    /// Resolves the OSM key to the order key and delegates, so both save paths share one update
    /// routine.
    /// </summary>
    public async Task<DTOOpmeCabecalho> SalvarCabecalhoAsync(short osmSerie, int osmNum, DTOOpmeCabecalho dto)
    {
        var pex = await BuscarPexValidadoAsync(osmSerie, osmNum);
        return await SalvarCabecalhoPorPexAsync(pex.PexPac, pex.PexDthr, dto);
    }

    public async Task<DTOOpmeCabecalho> BuscarCabecalhoPorPexAsync(int pexPac, DateTime pexDthr)
    {
        var pex = await _opmeRepository.BuscarPexAsync(pexPac, pexDthr)
            ?? throw new SmartWarningException("Pedido não encontrado.");
        return MapearCabecalho(pex);
    }

    /// <summary>
    /// Loads a tracked entity, since the fields are changed in place and then committed.
    /// </summary>
    public async Task<DTOOpmeCabecalho> SalvarCabecalhoPorPexAsync(int pexPac, DateTime pexDthr, DTOOpmeCabecalho dto)
    {
        var pex = await _opmeRepository.BuscarPexTrackingAsync(pexPac, pexDthr)
            ?? throw new SmartWarningException("Pedido não encontrado.");

        // Every header field is overwritten from the DTO, nulls included; a null or blank field in
        // the request clears the stored value.
        pex.PexTissGuia = dto.NumeroGuia;
        pex.PexTissQtdDiarias = dto.Diarias;
        pex.PexDtProvAdd = dto.ProvavelAdmissao;
        pex.PexTissIntHosp = dto.RegimeInternacao;
        pex.PexTissIntClincCir = dto.TipoInternacao;
        // Stored as the flag S or N; MapearCabecalho reads it back as true only for an exact S.
        pex.PexUsoQuimio = dto.UsoQuimioterapico ? "S" : "N";
        pex.PexTipoDoenca = dto.TipoDoenca;
        pex.PexTempoDoenca = dto.TempoDoenca;
        pex.PexEscalaDoenca = dto.EscalaDoenca;
        pex.PexTipoAcidente = dto.TipoAcidente;
        // Carater is the single exception: a blank value keeps the stored one.
        if (!string.IsNullOrWhiteSpace(dto.Carater))
            pex.PexTissCarater = dto.Carater;
        pex.PexEmpnomeExec = dto.UnidadeExecutante;
        pex.PexEmpcodoperExec = dto.CodOperadora;
        pex.PexTissObs = dto.Observacao;

        _opmeRepository.AtualizarPex(pex);
        await PersistirComAuditoriaAsync();

        return MapearCabecalho(pex);
    }

    /// <summary>
    /// Same row shape as BuscarCatalogoAsync but without material fields, which stay null in each
    /// result.
    /// </summary>
    public async Task<List<DTOOpmeCatalogoItem>> BuscarKitsAsync(string codigo, string nome, string? rotulo = null, string? codAmb = null, string? codSiaSus = null, string? codSihSus = null, string? setor = null)
    {
        var linhasKits = await _opmeRepository.BuscarKitsAsync(codigo, nome, rotulo, codAmb, codSiaSus, codSihSus, setor);
        return linhasKits
            .Select(x => new DTOOpmeCatalogoItem
            {
                SmkCod = x.Smk.SmkCod,
                SmkNome = x.Smk.SmkNome,
                SmkRot = x.Smk.SmkRot,
                SmkCodTuss = x.Smk.SmkCodTuss,
                SmkSusCodUnico = x.Smk.SmkSusCodUnico,
                Setor = x.Str?.StrNome
            })
            .ToList();
    }

    public async Task<DTOOpmeKit> BuscarItensKitAsync(string smkCodKit)
    {
        // The kit is looked up with type K and its components with type M; a missing kit throws.
        var smkKit = await _opmeRepository.BuscarSmkAsync("K", smkCodKit)
            ?? throw new SmartWarningException("Kit não encontrado.");

        var componentes = await _opmeRepository.BuscarComponentesKitAsync(smkCodKit);
        var dtoKit = new DTOOpmeKit { SmkCod = smkKit.SmkCod, SmkNome = smkKit.SmkNome };

        foreach (var componente in componentes)
        {
            // Two queries per component; components with no M catalog entry are silently left out
            // of the kit.
            var smkItem = await _opmeRepository.BuscarSmkAsync("M", componente.CmpItem);
            if (smkItem == null)
                continue;

            var dtoItem = new DTOOpmeKitItem
            {
                SmkCod = smkItem.SmkCod,
                SmkNome = smkItem.SmkNome,
                SmkRot = smkItem.SmkRot,
                CmpQt = componente.CmpQt
            };

            // Material data is optional, and without it the Mat fields stay null while the
            // component is still listed.
            var mat = await _opmeRepository.BuscarMatPorSmkCodAsync(smkItem.SmkCod);
            if (mat != null)
            {
                dtoItem.MatCod = mat.MatCod;
                dtoItem.MatDescResumida = mat.MatDescResumida;
                dtoItem.MatCodAnvisa = mat.MatCodAnvisa;
                dtoItem.MatCodRefFabric = mat.MatCodRefFabric;
                dtoItem.MatVlrPm = mat.MatVlrPm;
            }

            dtoKit.Itens.Add(dtoItem);
        }

        return dtoKit;
    }

    /// <summary>
    /// Validation runs before any database access. A PeoNum above zero means update; null, zero or
    /// a negative number means create.
    /// </summary>
    public async Task<DTOOpmeItem> SalvarItemAsync(DTOOpmeItem dto)
    {
        ValidarItem(dto);

        if (dto.PeoNum is > 0)
            return await AtualizarItemAsync(dto);

        return await CriarItemAsync(dto);
    }

    /// <summary>
    /// Removal is committed at once, with auditing; an unknown item throws instead of being
    /// ignored.
    /// </summary>
    public async Task RemoverItemAsync(int pexPac, DateTime pexDthr, int peoNum)
    {
        var peo = await _opmeRepository.BuscarItemTrackingAsync(pexPac, pexDthr, peoNum)
            ?? throw new SmartWarningException("Item de OPME não encontrado.");

        _opmeRepository.RemoverItem(peo);
        await PersistirComAuditoriaAsync();
    }

    private static void ValidarItem(DTOOpmeItem dto)
    {
        // Both parts of the order key are required; a default DateTime counts as missing.
        if (dto.PexPac <= 0 || dto.PexDthr == default)
            throw new SmartWarningException("Pedido não informado.");

        // At least one of catalog code or free description must be non-blank.
        if (string.IsNullOrWhiteSpace(dto.Descricao) && string.IsNullOrWhiteSpace(dto.SmkCod))
            throw new SmartWarningException("Informe um material do catálogo ou uma descrição manual.");

        // Zero passes here and is later stored as 1; only negatives are rejected. Null Qtde or
        // Valor pass.
        if (dto.Qtde.HasValue && dto.Qtde < 0)
            throw new SmartWarningException("Quantidade inválida.");

        if (dto.Valor.HasValue && dto.Valor.Value < 0)
            throw new SmartWarningException("Valor inválido.");

        // Null values pass the length checks; a 256-character description fails with the limit of
        // 255 in the message.
        ValidarTamanho(dto.CodOpm, 10, "Código");
        ValidarTamanho(dto.Descricao, 255, "Descrição");
        ValidarTamanho(dto.Fabricante, 100, "Fabricante");
    }

    private static void ValidarTamanho(string? valor, int tamanhoMaximo, string campo)
    {
        // Counts UTF-16 chars, not bytes.
        if (valor != null && valor.Length > tamanhoMaximo)
            throw new SmartWarningException($"{campo} excede o tamanho máximo de {tamanhoMaximo} caracteres.");
    }

    private async Task<DTOOpmeItem> CriarItemAsync(DTOOpmeItem dto)
    {
        // Requires the parent order to exist before any item number is reserved.
        var pex = await _opmeRepository.BuscarPexTrackingAsync(dto.PexPac, dto.PexDthr)
            ?? throw new SmartWarningException("Pedido não encontrado.");

        var tentativa = 1;
        while (tentativa <= MaxTentativasCriarItem)
        {
            // The next number is read fresh on each attempt, so a number taken by a concurrent
            // insert is skipped on retry.
            var proximoNum = await _opmeRepository.BuscarProximoPeoNumAsync(dto.PexPac, dto.PexDthr);

            var peo = new Peo
            {
                PeoPexPac = dto.PexPac,
                PeoPexDthr = dto.PexDthr,
                PeoNum = proximoNum,
                PeoTabPadrao = dto.Tabela,
                PeoCodOpm = dto.CodOpm,
                PeoDescr = dto.Descricao ?? dto.SmkCod ?? string.Empty,
                PeoQtde = dto.Qtde is null or <= 0 ? 1 : dto.Qtde,
                PeoFornecedor = dto.Fabricante,
                PeoValor = dto.Valor,
                PeoSmkTipo = dto.SmkTipo,
                PeoSmkCod = dto.SmkCod
            };

            _opmeRepository.AdicionarItem(peo);

            // On attempts 1 and 2 a DbUpdateException detaches the added item and loops with a new
            // number; on attempt 3 the filter no longer matches and the exception reaches the
            // caller.
            try
            {
                await PersistirComAuditoriaAsync();
            }
            catch (Microsoft.EntityFrameworkCore.DbUpdateException) when (tentativa < MaxTentativasCriarItem)
            {
                // Without this the failed entity would stay in the change tracker and be saved
                // again with the next item.
                _opmeRepository.DesfazerAdicaoItem(peo);
                tentativa++;
                continue;
            }

            var resultado = PeoDTOOpmeItem.ToDto(peo);
            // Single-item enrichment, since only one item is returned.
            await PreencherDadosCatalogoAsync(resultado);
            return resultado;
    }

    throw new SmartErrorException(
        "Não foi possível vincular o item de OPME — tente novamente.");
}

    private async Task<DTOOpmeItem> AtualizarItemAsync(DTOOpmeItem dto)
    {
        // PeoNum is non-null here because SalvarItemAsync routes only values above zero to this
        // method.
        var peo = await _opmeRepository.BuscarItemTrackingAsync(dto.PexPac, dto.PexDthr, dto.PeoNum!.Value)
            ?? throw new SmartWarningException("Item de OPME não encontrado.");

        // Same field rules as creation: description fallback and quantity coerced to at least 1.
        peo.PeoTabPadrao = dto.Tabela;
        peo.PeoCodOpm = dto.CodOpm;
        peo.PeoDescr = dto.Descricao ?? dto.SmkCod ?? string.Empty;
        peo.PeoQtde = dto.Qtde is null or <= 0 ? 1 : dto.Qtde;
        peo.PeoFornecedor = dto.Fabricante;
        peo.PeoValor = dto.Valor;
        peo.PeoSmkTipo = dto.SmkTipo;
        peo.PeoSmkCod = dto.SmkCod;

        _opmeRepository.AtualizarItem(peo);
        await PersistirComAuditoriaAsync();

        var resultado = PeoDTOOpmeItem.ToDto(peo);
        await PreencherDadosCatalogoAsync(resultado);
        return resultado;
    }

    private async Task<Pex> BuscarPexValidadoAsync(short osmSerie, int osmNum)
    {
        var pex = await _opmeRepository.BuscarPexPorOsmAsync(osmSerie, osmNum)
            ?? throw new SmartWarningException("Pedido não encontrado.");

        return pex;
    }

    /// <summary>
    /// Gera o número de guia automaticamente ao abrir o pedido, quando o serviço está
    /// ligado (CONSULT / N_GUIA_EX = S), o pedido não tem guia e o indicador de contador
    /// de guia do convênio do paciente não é S.
    /// </summary>
    private async Task<Pex> GarantirNumeroGuiaAsync(Pex pexRef)
    {
        // An order that already has a guide number is returned untouched, so repeat reads don't
        // consume new numbers.
        if (!string.IsNullOrWhiteSpace(pexRef.PexTissGuia))
            return pexRef;

        // Trimmed, case-insensitive compare; any value other than S, including null, turns
        // generation off.
        var indNGuiaEx = (await _ini.GetIni("CONSULT", "N_GUIA_EX", "S"))?.Trim();
        if (!string.Equals(indNGuiaEx, "S", StringComparison.OrdinalIgnoreCase))
            return pexRef;

        // An S indicator for the patient's insurer turns generation off; null or any other value
        // lets it proceed.
        var idContadorGuia = (await _opmeRepository.BuscarCnvIndGuiaContadorPacienteAsync(pexRef.PexPac))?.Trim();
        if (string.Equals(idContadorGuia, "S", StringComparison.OrdinalIgnoreCase))
            return pexRef;

        var horaAtual = await _fusoHorario.ObterHoraUnidade();

        // Série = ano atual − 1900.
        var serieGuia = (short)(horaAtual.Year - 1900);
        // The counter is taken before the tracked reload, so a number is consumed even when the
        // order then cannot be found.
        var numeroGuia = await _contadorTabela.ObterContador("OSM", serieGuia);

        // Reloads with tracking because pexRef may come from a non-tracking query; if it is gone,
        // the original is returned without a guide.
        var pex = await _opmeRepository.BuscarPexTrackingAsync(pexRef.PexPac, pexRef.PexDthr);
        if (pex == null)
            return pexRef;

        // The counter is zero-padded to eight digits: series 125 and counter 42 give 125.00000042.
        pex.PexTissGuia = $"{serieGuia}.{numeroGuia:D8}";
        _opmeRepository.AtualizarPex(pex);
        // Committed with auditing during what callers see as a read.
        await PersistirComAuditoriaAsync();

        return pex;
    }

    private static DTOOpmeCabecalho MapearCabecalho(Pex pex)
    {
        return new DTOOpmeCabecalho
        {
            PexPac = pex.PexPac,
            PexDthr = pex.PexDthr,
            NumeroGuia = pex.PexTissGuia,
            Diarias = pex.PexTissQtdDiarias,
            ProvavelAdmissao = pex.PexDtProvAdd,
            RegimeInternacao = pex.PexTissIntHosp,
            TipoInternacao = pex.PexTissIntClincCir,
            UsoQuimioterapico = pex.PexUsoQuimio == "S",
            TipoDoenca = pex.PexTipoDoenca,
            TempoDoenca = pex.PexTempoDoenca,
            EscalaDoenca = pex.PexEscalaDoenca,
            TipoAcidente = pex.PexTipoAcidente,
            Carater = pex.PexTissCarater,
            UnidadeExecutante = pex.PexEmpnomeExec,
            CodOperadora = pex.PexEmpcodoperExec,
            Observacao = pex.PexTissObs
        };
    }

    /// <summary>
    /// Does nothing for a blank SmkCod; otherwise fills name and label from the M catalog entry and
    /// material fields when each exists, leaving other fields unchanged.
    /// </summary>
    private async Task PreencherDadosCatalogoAsync(DTOOpmeItem item)
    {
        if (string.IsNullOrWhiteSpace(item.SmkCod))
            return;

        var smk = await _opmeRepository.BuscarSmkAsync("M", item.SmkCod);
        if (smk != null)
        {
            item.SmkNome = smk.SmkNome;
            item.SmkRot = smk.SmkRot;
        }

        var mat = await _opmeRepository.BuscarMatPorSmkCodAsync(item.SmkCod);
        if (mat != null)
        {
            item.MatDescResumida = mat.MatDescResumida;
            item.MatCodAnvisa = mat.MatCodAnvisa;
            item.MatCodRefFabric = mat.MatCodRefFabric;
        }
    }

    /// <summary>
    /// Collects each distinct non-blank code once, so ten items sharing one code cost the same two
    /// queries as one item.
    /// </summary>
    private async Task PreencherDadosCatalogoEmLoteAsync(List<DTOOpmeItem> itens)
    {
        var smkCods = itens
            .Where(x => !string.IsNullOrWhiteSpace(x.SmkCod))
            .Select(x => x.SmkCod!)
            .Distinct()
            .ToList();

        // An empty list, or one with only manual items, makes no queries.
        if (smkCods.Count == 0)
            return;

        var smks = await _opmeRepository.BuscarSmksAsync("M", smkCods);
        var mats = await _opmeRepository.BuscarMatsPorSmkCodsAsync(smkCods);

        // GroupBy with First keeps the first row of any duplicated code, where a direct
        // ToDictionary would throw on duplicate keys.
        var mapSmk = smks.GroupBy(x => x.SmkCod)
            .ToDictionary(g => g.Key, g => g.First());
        var mapMat = mats.GroupBy(x => x.MatSmkCod)
            .ToDictionary(g => g.Key, g => g.First());

        foreach (var item in itens)
        {
            if (string.IsNullOrWhiteSpace(item.SmkCod))
                continue;

            // Keys compare with the default case-sensitive string comparer, so a code must match
            // the fetched row exactly.
            if (mapSmk.TryGetValue(item.SmkCod, out var smk))
            {
                item.SmkNome = smk.SmkNome;
                item.SmkRot = smk.SmkRot;
            }

            if (mapMat.TryGetValue(item.SmkCod, out var mat))
            {
                item.MatDescResumida = mat.MatDescResumida;
                item.MatCodAnvisa = mat.MatCodAnvisa;
                item.MatCodRefFabric = mat.MatCodRefFabric;
            }
        }
    }

    /// <summary>
    /// Order matters: the audit starts before the commit and is completed after it, so each save in
    /// this class is wrapped by both calls.
    /// </summary>
    private async Task PersistirComAuditoriaAsync()
    {
        await _auditoria.IniciaQuery();
        await _unitOfWork.CommitAsync();
        await _auditoria.RealizaAuditoria();
    }
}
