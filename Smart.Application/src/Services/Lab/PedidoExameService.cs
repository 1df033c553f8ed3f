/*
 * Creates, updates, cancels and queries exam orders (Pex) and their item rows (Exs), and turns
 * internal items into service-order lines (Smm), clinical records, queue entries and mail notices.
 * GravarPedidoExameAsync has two paths. It updates an existing order, storing only items not yet
 * saved and appending Smm lines to the order's linked service order. Otherwise it inserts a new
 * order with its items, then creates a service order through GeraOsPexAsync or links an existing
 * one, depending on the PEX_GERAOS setting. Most writes go through PersistirComAuditoriaAsync, so
 * each step is committed and audited on its own rather than in one transaction. Settings read
 * through Ini and the unit's local time from FusoHorario drive numbering, dates and routing
 * throughout.
 */
using Smart.Application.DTO.Arquivos;
using Smart.Application.DTO.Cdg;
using Smart.Application.DTO.Convenio;
using Smart.Application.DTO.Diagnostico;
using Smart.Application.DTO.OrdemDeServico;
using Smart.Application.DTO.PedidoExame;
using Smart.Application.DTO.RCL;
using Smart.Application.DTO.RegistroClinico;
using Smart.Application.DTO.TabelaDePreco;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.PedidoExame;
using Smart.Application.Mapper.RegistroClinico;
using Smart.Application.ServiceUtil;
using Ini = Smart.Application.ServiceUtil.Ini;
using Smart.Application.Services.Cadastros;
using Smart.Application.Services.Clinico;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Lab;

/// <summary>
/// Keeps no state of its own beyond the injected collaborators; each public method reloads what it
/// needs through the repository, so calls do not depend on one another's order.
/// </summary>
public sealed class PedidoExameService
{
  /// <summary>
  /// Reads go through this repository, and it also stages adds and updates; nothing staged reaches
  /// the database until _unitOfWork.CommitAsync runs.
  /// </summary>
  private readonly IPedidoExameRepository _pedidoExameRepository;
  private readonly IProntuarioRepository _prontuarioRepository;
  private readonly IUnitOfWork _unitOfWork;
  private readonly IRequestContext _requestContext;
  private readonly Ini _ini;
  private readonly FusoHorario _fusoHorario;
  /// <summary>
  /// Every commit in this class sits between IniciaQuery before and RealizaAuditoria after, and
  /// that pairing must be kept for each save.
  /// </summary>
  private readonly Auditoria _auditoria;
  /// <summary>
  /// Supplies keys for new rows: the "OPX" counter for OdontoPex links and the "APP" counter for
  /// protocol (App) rows.
  /// </summary>
  private readonly ContadorTabela _contadorTabela;
  /// <summary>
  /// Sends the "Pedido de Exame(s)" notices, one per executing sector, to the users the repository
  /// returns for that sector.
  /// </summary>
  private readonly MsgCorreio _msgCorreio;
  private readonly RegistroClinicoService _registroClinicoService;
  private readonly TabelaDePrecoService _tabelaDePrecoService;
  private readonly ConvenioService _convenioService;
  private readonly OrdemServicoService _ordemServicoService;
  private readonly GratuidadeService _gratuidadeService;
  private readonly DiagnosticoService _diagnosticoService;

  public PedidoExameService(
    IPedidoExameRepository pedidoExameRepository,
    IProntuarioRepository prontuarioRepository,
    IUnitOfWork unitOfWork,
    IRequestContext requestContext,
    Ini ini,
    FusoHorario fusoHorario,
    Auditoria auditoria,
    ContadorTabela contadorTabela,
    MsgCorreio msgCorreio,
    RegistroClinicoService registroClinicoService,
    TabelaDePrecoService tabelaDePrecoService,
    ConvenioService convenioService,
    OrdemServicoService ordemServicoService,
    GratuidadeService gratuidadeService,
    DiagnosticoService diagnosticoService)
  {
    _pedidoExameRepository = pedidoExameRepository;
    _prontuarioRepository = prontuarioRepository;
    _unitOfWork = unitOfWork;
    _requestContext = requestContext;
    _ini = ini;
    _fusoHorario = fusoHorario;
    _auditoria = auditoria;
    _contadorTabela = contadorTabela;
    _msgCorreio = msgCorreio;
    _registroClinicoService = registroClinicoService;
    _tabelaDePrecoService = tabelaDePrecoService;
    _convenioService = convenioService;
    _ordemServicoService = ordemServicoService;
    _gratuidadeService = gratuidadeService;
    _diagnosticoService = diagnosticoService;
  }

  /// <summary>
  /// Finds the service order for the order (its stored serie/number first, then the patient's by
  /// admission). For each execution of the first DTO item, it adds one Smm line per unit of
  /// quantity, numbered after the OS's current maximum. It commits each line and creates a clinical
  /// record on it. The method returns the same DTO with the link flag set.
  /// </summary>
  public async Task<DTOPedidoExame> GeraRclPedidoExameAsync(DTOPedidoExame _itemPedido)
  {
    // Each Smm line always carries quantity 1, so an execution with quantity 3 becomes three
    // separate lines rather than one line of 3.
    const int sQuantidade = 1;
    Osm? osmPrincipal = null;

    var pedidoExame = await _pedidoExameRepository.BuscarPexPorChaveAsync(_itemPedido.PexPac, _itemPedido.PexDthr);

    // With pedidoExame null the lifted comparisons yield false, so a missing order falls through
    // to the patient/admission lookup instead of throwing.
    if (pedidoExame?.PexOsmSerie > 0 && pedidoExame?.PexOsmNum > 0)
      osmPrincipal = await _pedidoExameRepository.BuscarOsmPorSerieNumAsync(pedidoExame.PexOsmSerie!.Value, pedidoExame.PexOsmNum!.Value);

    // Fallback lookup by patient and admission; an order without admission searches with admission
    // 0.
    if (osmPrincipal == null)
      osmPrincipal = await _pedidoExameRepository.BuscarOsmPorPacHspAsync(_itemPedido.PexPac, _itemPedido.PexHsp ?? 0);

    // Thrown before any write, so an order with no reachable OS changes nothing.
    if (osmPrincipal == null)
      throw new SmartWarningException("Não foi possível executar o item: pedido sem Ordem de Serviço vinculada. Itens externos não geram OS; verifique se o pedido possui itens internos e foi gravado corretamente.");

    var dtoOrdemServico = new DTONovaOs
    {
      OsmSerie = osmPrincipal.OsmSerie,
      OsmNum = osmPrincipal.OsmNum
    };

    // Only the first item in the incoming list drives the execution lookup; an empty or null list
    // returns the DTO untouched, but only after the OS check above has passed.
    var itemExamePrimario = _itemPedido.exss?.FirstOrDefault();

    if (itemExamePrimario == null)
      return _itemPedido;

    var examesExecutados = await _pedidoExameRepository.BuscarExsPorPexItemIdAsync(_itemPedido.PexPac, _itemPedido.PexDthr, itemExamePrimario.ExsItemId);
    // The current highest line number on the OS; it is incremented before each insert, so with a
    // maximum of 4 and two new units the lines become 5 and 6.
    var ultimaSmmNumUsada = await _pedidoExameRepository.BuscarMaxSmmNumAsync(osmPrincipal.OsmSerie, osmPrincipal.OsmNum);
    // The executor is resolved from the logged-in user's login; when no professional matches,
    // SmmMed falls back to 0.
    var psvExecutante = await _pedidoExameRepository.BuscarPsvPorUsrLoginAsync(_requestContext.ClaimSmart.Usuario);

    foreach (var item in examesExecutados)
    {
      var examesPai = await _pedidoExameRepository.BuscarExmPorCodAsync(item.ExsExmCod);

      // Executions whose exam code has no Exm row are skipped with no line and no record.
      if (examesPai == null)
        continue;

      DTOValorPadraoContrato valorContrato;

      try
      {
        // Price from the patient's contract for the request sector; a SmartWarningException (such
        // as no price found) turns into value 0 so the line is still created, while any other
        // exception aborts the loop.
        valorContrato = await _tabelaDePrecoService.ObterValorPadraoContrato(_itemPedido.PexPac, examesPai.ExmSmkTipo, examesPai.ExmSmkCod, _requestContext.ClaimSmart.Setor, false);
      }
      catch (SmartWarningException)
      {
        valorContrato = new DTOValorPadraoContrato { valor = 0 };
      }

      // Null or non-positive quantities become 1, and the int cast drops fractions: 2.7 gives two
      // lines.
      var qtde = (int)NormalizarQuantidadeItem(item.ExsQtde);

      for (var seq = 1; seq <= qtde; seq++)
      {
        ultimaSmmNumUsada++;

        var dtoNovaSmm = new DTONovaSmm
        {
          SmmTpcod = examesPai.ExmSmkTipo,
          SmmCod = examesPai.ExmSmkCod,
          SmmNum = ultimaSmmNumUsada,
          SmmQt = sQuantidade,
          SmmExec = "A",
          SmmSfat = "A",
          SmmStr = _requestContext.ClaimSmart.Setor,
          SmmRep = _requestContext.ClaimSmart.Usuario,
          SmmMed = psvExecutante?.PsvCod ?? 0,
          SmmOsmSerie = osmPrincipal.OsmSerie,
          SmmOsm = osmPrincipal.OsmNum,
          SmmVlr = (float?)valorContrato.valor
        };

        _pedidoExameRepository.AdicionarSmm(Mapper.OrdemDeServico.SmmDTONovaSmm.ToEntity(dtoNovaSmm));
        // The line is committed before the clinical-record call, so that call runs with the Smm
        // row already persisted.
        await PersistirComAuditoriaAsync();

        // Passes the OS, the new line, the execution's request number, the order time, the item id
        // and the admission, so the record can be tied back to this order item.
        await _registroClinicoService.GerarRegistroClinicoSobreOrdemServicoAsync(dtoOrdemServico, dtoNovaSmm, item.ExsOrpNum, _itemPedido.PexDthr, item.ExsItemId, _itemPedido.PexHsp);
      }

      // Looks for a link between this order item and a clinical record after the records were
      // created.
      var pexRcl = await _pedidoExameRepository.BuscarPexRclAsync(_itemPedido.PexPac, item.ExsPexDthr, item.ExsItemId);

      // The flag is written to the first DTO item on every pass, so after the loop it reflects the
      // last execution processed.
      if (_itemPedido.exss?.Any() == true)
        _itemPedido.exss.First().ExsRclVinculo = (pexRcl != null);
    }

    return _itemPedido;
  }

  /// <summary>
  /// The item's own flag wins when it is "S" or "N"; any other value (null, blank) defers to the
  /// exam's default. Example: ExsPedInt null with ExmPedInterno "S" counts as internal.
  /// </summary>
  private static bool EhPedidoInterno(DTOItemExame item)
  {
    if (item.ExsPedInt == "S") return true;
    if (item.ExsPedInt == "N") return false;
    return item.ExmPedInterno == "S";
  }

  /// <summary>
  /// null gives 1, 0 gives 1, -2 gives 1, and 3 stays 3; fractions pass through unchanged here.
  /// </summary>
  private static decimal NormalizarQuantidadeItem(decimal? qtde)
  {
    return qtde.HasValue && qtde.Value > 0 ? qtde.Value : 1;
  }

  /// <summary>
  /// If an order with the same patient and date/time already exists, it updates that order and adds
  /// only new items. Otherwise it inserts the order and its items, links or creates a service order
  /// and sends notices. Both paths return the order re-read through BuscarPedidoExameAsync.
  /// </summary>
  public async Task<DTOPedidoExame> GravarPedidoExameAsync(DTOPedidoExame _pedido)
  {
    const int sQuantidade = 1;

    // Validation runs only when at least one item is internal and a sector is given. It builds a
    // throwaway OS DTO with the effective convenio, requester, CID and admission, and any message
    // returned aborts before anything is written.
    if (_pedido.exss != null && _pedido.exss.Any(EhPedidoInterno) && !string.IsNullOrEmpty(_pedido.StrCod))
    {
      var convEfOs = await _convenioService.ObterConvenioEfetivoPacienteAsync(_pedido.PexPac, _pedido.PexHsp);
      var retOsErroPac = await _ordemServicoService.ValidaCamposObrigatoriosOSAsync(new DTONovaOs { OsmCnv = convEfOs.CnvCod, OsmMreq = _pedido.PexMed ?? 0, OsmCidCod = _pedido.PexCid, OsmHspNum = _pedido.PexHsp ?? 0 });

      if (!string.IsNullOrEmpty(retOsErroPac))
        throw new SmartWarningException(retOsErroPac);
    }

    // The patient plus date/time key decides the path: found means update, not found means insert.
    var pexAtualizar = await _pedidoExameRepository.BuscarPexPorChaveAsync(_pedido.PexPac, _pedido.PexDthr);
    // The convenio is resolved once per call; codigosConvenio caches each exam's convenio code so
    // repeated exam codes cost one lookup.
    var dtoConvenio = await ObterConvenioDoPacienteAsync(_pedido.PexPac, _pedido.PexHsp);
    var convenioDoPedido = dtoConvenio;
    var codigosConvenio = new Dictionary<decimal, string>();

    if (pexAtualizar != null)
    {
      pexAtualizar.PexObs = _pedido.PexObs;
      pexAtualizar.PexCid = _pedido.PexCid;
      // Urgency can only be raised to "S" on this path; a non-"S" value never clears an urgency
      // already stored.
      if (_pedido.PexIndUrg == "S") pexAtualizar.PexIndUrg = _pedido.PexIndUrg;
      // Header edits are committed before the age check, so an age-check exception below leaves
      // these edits saved.
      await PersistirComAuditoriaAsync();

      var retornoVerifIdadeExame = string.Empty;

      // Only exams not yet stored on the order are age-checked. The running message is passed in
      // and replaced by what comes back, and the whole set is thrown together after the loop.
      foreach (var intExa in _pedido.exss)
      {
        if (await _pedidoExameRepository.BuscarExsPorChaveAsync(_pedido.PexPac, _pedido.PexDthr, intExa.ExsExmCod) == null)
        {

        var examesPai = await _pedidoExameRepository.BuscarExmPorCodAsync(intExa.ExsExmCod);

        if (examesPai != null)
        {
          retornoVerifIdadeExame = await _registroClinicoService.VerificaIdadeExame(_pedido.PexPac, examesPai?.ExmSmkCod, examesPai?.ExmSmkTipo, _pedido.PexHsp, retornoVerifIdadeExame);
        }
        }
      }

      if (!string.IsNullOrEmpty(retornoVerifIdadeExame))
        throw new SmartWarningException(retornoVerifIdadeExame);

      // New items continue after the highest stored item id: with a maximum of 3, two new items
      // get ids 4 and 5.
      var idItem = await _pedidoExameRepository.BuscarMaxExsItemIdAsync(_pedido.PexPac, _pedido.PexDthr);

      var novosItensInternos = new List<DTOItemExame>();

      foreach (var item in _pedido.exss)
      {
        // Existing rows are matched by exam code, so an item repeating a stored exam code updates
        // that row instead of adding a second one.
        var itemExame = await _pedidoExameRepository.BuscarExsPorChaveAsync(_pedido.PexPac, _pedido.PexDthr, item.ExsExmCod);

        if (itemExame == null)
        {
          // Code 0 with name "?" marks a free-text exam; it is replaced by the placeholder exam
          // code before the row is mapped.
          if (item.ExsExmCod == 0 && item.ExmNome == "?")
            item.ExsExmCod = await BuscarExameAvulsoAsync(_pedido, item);

          idItem++;

          var entidadeExs = Mapper.PedidoExame.ExsDTOItemExame.ToEntity(item);
          // The convenio code is taken from the exam's Smk mapping in the patient's convenio
          // tables, through the shared cache.
          entidadeExs!.ExsCodConv = await ObterCodigoConvenioDoExameAsync(item.ExsExmCod, convenioDoPedido, codigosConvenio);
          entidadeExs.ExsPexPac = _pedido.PexPac;
          entidadeExs.ExsPexDthr = _pedido.PexDthr;
          entidadeExs.ExsIndLiberado = "N";
          entidadeExs.ExsPedInt = item.ExsPedInt;
          entidadeExs.ExsItemId = idItem;
          // New rows store the normalized quantity, while updated rows below keep the raw value
          // sent by the caller.
          entidadeExs.ExsQtde = NormalizarQuantidadeItem(item.ExsQtde);
          entidadeExs.ExsObs = item.ExsObs;
          entidadeExs.ExsIndUrg = item.ExsIndUrg;
          entidadeExs.ExsHorExec = item.ExsHorExec;

          _pedidoExameRepository.AdicionarExs(entidadeExs);

          // Only newly inserted internal items go on to receive Smm lines and notices; updated
          // rows never do.
          if (EhPedidoInterno(item))
            novosItensInternos.Add(item);
        }
        else
        {
          var itemEncontrato = itemExame;
          itemEncontrato.ExsPedInt = item.ExsPedInt;
          itemEncontrato.ExsQtde = item.ExsQtde;
          itemEncontrato.ExsObs = item.ExsObs;
          itemEncontrato.ExsIndUrg = item.ExsIndUrg;
          itemEncontrato.ExsHorExec = item.ExsHorExec;
          itemEncontrato.ExsOrpNum = item.ExsOrpNum;

          _pedidoExameRepository.AtualizarExs(itemEncontrato);
        }

        // Commits once per item, so a failure partway leaves the earlier items saved.
        await PersistirComAuditoriaAsync();
      }

      if (novosItensInternos.Any())
      {
        // Lines and notices for new internal items are produced only when the order is already
        // linked to an OS; an unlinked order gets neither on this path.
        if (pexAtualizar.PexOsmSerie > 0 && pexAtualizar.PexOsmNum > 0)
        {
          // Line numbers continue after the OS's current maximum, and the counter is
          // post-incremented per unit below.
          var proximaSmmNum = await _pedidoExameRepository.BuscarMaxSmmNumAsync(pexAtualizar.PexOsmSerie.Value, pexAtualizar.PexOsmNum.Value);
          proximaSmmNum++;

          // The collection time for these lines is the unit's current time, not the order's
          // date/time.
          var dtPexAgenda = await _fusoHorario.ObterHoraUnidade();
          // A setting value of "P" makes the lines start with execution status "P"; any other
          // value gives "A".
          var iniSmmExecEdit = await _ini.GetIni("ASSIST", "SMM_EX_PEX", "A");

          foreach (var item in novosItensInternos)
          {
            // Exams blocked for the request sector get no lines, yet they still appear in the
            // notices built below.
            if (!string.IsNullOrEmpty(_pedido.StrCod) &&
                await _pedidoExameRepository.VerificarExmStrBloqueiaOsAsync(item.ExsExmCod, _pedido.StrCod))
              continue;

            var examesPai = await _pedidoExameRepository.BuscarExmPorCodAsync(item.ExsExmCod);
            var smmCod = examesPai?.ExmSmkCod?.ToString() ?? "";
            DTOValorPadraoContrato valorContrato;

            try
            {
              // A SmartWarningException from pricing falls back to value 0, as in the other
              // pricing calls.
              valorContrato = await _tabelaDePrecoService.ObterValorPadraoContrato(_pedido.PexPac, examesPai?.ExmSmkTipo, examesPai?.ExmSmkCod, _pedido.StrCod, false);
            }
            catch (SmartWarningException)
            {
              valorContrato = new DTOValorPadraoContrato { valor = 0 };
            }

            // The integer part decides: 0.5 becomes 1 line, 2.9 becomes 2 lines, and null becomes
            // 1 line.
            var qtde = (int)item.ExsQtde.GetValueOrDefault() <= 0 ? 1 : (int)item.ExsQtde!.Value;

            for (var i = 0; i < qtde; i++)
            {
              var dtoNovaSmm = new DTONovaSmm
              {
                SmmOsmSerie = pexAtualizar.PexOsmSerie ?? 0,
                SmmOsm = pexAtualizar.PexOsmNum ?? 0,
                SmmCod = smmCod,
                SmmTpcod = examesPai?.ExmSmkTipo ?? "S",
                SmmNum = proximaSmmNum++,
                SmmQt = sQuantidade,
                SmmExec = iniSmmExecEdit == "P" ? "P" : "A",
                SmmSfat = "A",
                SmmStr = _pedido.StrCod,
                SmmMed = _pedido.PexMed,
                SmmVlr = (float?)valorContrato.valor,
                SmmRep = _requestContext.ClaimSmart.Usuario,
                SmmDthrColeta = dtPexAgenda,
                SmmIndUrg = item.ExsIndUrg
              };

              var smm = Mapper.OrdemDeServico.SmmDTONovaSmm.ToEntity(dtoNovaSmm);

              _pedidoExameRepository.AdicionarSmm(smm);
              await _auditoria.IniciaQuery();
              await _unitOfWork.CommitAsync();
              await _auditoria.RealizaAuditoria();
            }
          }

          var psvSolicitante = await _pedidoExameRepository.BuscarPsvPorCodAsync(_pedido.PexMed ?? 0);
          var pac = await _pedidoExameRepository.BuscarPacPorRegAsync(_pedido.PexPac);
          var convEf2 = await _convenioService.ObterConvenioEfetivoPacienteAsync(_pedido.PexPac, _pedido.PexHsp);
          var conv = !string.IsNullOrWhiteSpace(convEf2.CnvCod)
            ? await _convenioService.BuscarConvenioPorCodAsync(convEf2.CnvCod)
            : new DTOConvenio();

          var sPront = "";

          // The suffix is added only when the lookup does not return 0.
          var numPront = await ObterNumeroProntuarioAsync(_pedido.PexPac);
          if (numPront is not 0)
            sPront = $" (Pront: {numPront})";

          // Correlation key sent with the mail: the serie and the number, each zero-padded to 8
          // digits, then the sector code, then the order date/time down to microseconds. Example:
          // serie 1 and number 2345 start the key with "0000000100002345".
          var sDadoEspecial =
              (pexAtualizar.PexOsmSerie?.ToString("D8") ?? "00000000") +
              (pexAtualizar.PexOsmNum?.ToString("D8") ?? "00000000") +
              _pedido.StrCod +
              _pedido.PexDthr.ToString("dd/MM/yyyyHH:mm:ss.ffffff");

          // Groups exam names by executing sector, which comes from the Smk mapping, then the
          // request sector, then "". The message group of the first exam seen for a sector is the
          // one kept.
          var examesPorSetor = new Dictionary<string, (List<string> Exames, string? MsgGrpDestino)>();

          foreach (var dto in novosItensInternos)
          {
            var exm = await _pedidoExameRepository.BuscarExmPorCodAsync(dto.ExsExmCod);
            var idSetor = await _pedidoExameRepository.BuscarSetorExecPorSmkAsync(exm?.ExmSmkTipo, exm?.ExmSmkCod) ?? _pedido.StrCod ?? "";

            if (!examesPorSetor.ContainsKey(idSetor))
              examesPorSetor[idSetor] = (new List<string>(), exm?.ExmMsgGrpDestino);

            examesPorSetor[idSetor].Exames.Add(exm?.ExmNome ?? "");
          }

          // Every notice goes to destination type "U" only.
          var sTipoDestino = new List<string>
          {
            "U"
          };

          // A null or zero admission counts as outpatient.
          var tipoAtend = _pedido.PexHsp > 0
            ? "Paciente Internado"
            : "Paciente de Ambulatorio";

          foreach (var setor in examesPorSetor)
          {
            var sUsers = await _pedidoExameRepository.BuscarUsrsParaMsgAutoAsync(setor.Key, setor.Value.MsgGrpDestino);
            var sExames = string.Join(", ", setor.Value.Exames);

            // A missing requester or patient leaves that part of the text empty rather than
            // failing.
            var texto = psvSolicitante?.PsvApel + " solicitou em " + _pedido.PexDthr.ToString("dd/MM/yy") + " às " +
              _pedido.PexDthr.ToString("HH:mm") + " o(s) seguinte(s) exame(s) para o paciente " + pac?.PacNome + sPront +
              ": (*)\r\n" + sExames + ". \r\n\r\n" + tipoAtend +
              "\r\nConvênio: " + conv.CnvNome +
              "\r\nRegistro: " + _pedido.PexPac +
              "\r\nIdade: " + CalcularIdade(pac?.PacNasc, _pedido.PexDthr) + " ano(s)\r\n";

            if (pexAtualizar.PexOsmSerie > 0 && pexAtualizar.PexOsmNum > 0)
            {
              texto += "OS: " + pexAtualizar.PexOsmSerie + "." + pexAtualizar.PexOsmNum + "\r\n";

              var fimOsm = await _pedidoExameRepository.BuscarOsmPorSerieNumAsync(pexAtualizar.PexOsmSerie!.Value, pexAtualizar.PexOsmNum!.Value);
              if (fimOsm != null)
                texto += "Data da OS: " + fimOsm.OsmDthr.ToString("dd/MM/yy hh:mm") + "\r\n";
            }

            // One mail per sector, sent after all lines were committed.
            await _msgCorreio.Enviar("Pedido de Exame(s)", texto, sUsers.ToArray(), sTipoDestino.ToArray(), "PE", sDadoEspecial);
          }
        }
      }

      // Returns the first order matched by a filtered query built from the incoming DTO.
      return (await BuscarPedidoExameAsync(_pedido))[0];
    }


    // Insert path: only the calendar day is compared, so an earlier time on today's date needs no
    // justification.
    if (_pedido.PexDthr.Date < (await _fusoHorario.ObterHoraUnidade()).Date &&
        string.IsNullOrWhiteSpace(_pedido.PexJustifRetroativa))
    {
      throw new SmartWarningException("Data retroativa exige uma justificativa.");
    }

    var retornoVerifIdadeExame2 = string.Empty;
    // Every item is age-checked here, since none of them is stored yet.
    foreach (var ex in _pedido.exss)
    {
      var examesPai = await _pedidoExameRepository.BuscarExmPorCodAsync(ex.ExsExmCod);
      if (examesPai != null)
      {
          retornoVerifIdadeExame2 = await _registroClinicoService.VerificaIdadeExame(_pedido.PexPac, examesPai.ExmSmkCod, examesPai.ExmSmkTipo, _pedido.PexHsp, retornoVerifIdadeExame2);
      }
    }

    if (!string.IsNullOrEmpty(retornoVerifIdadeExame2))
      throw new SmartWarningException(retornoVerifIdadeExame2);

    // The order's login comes from the request context, not from the DTO.
    var pedido = new Pex
    {
      PexDthr = _pedido.PexDthr,
      PexPac = _pedido.PexPac,
      PexMed = _pedido.PexMed,
      PexDthrDigit = _pedido.PexDthrDigit,
      PexDthrAgenda = _pedido.PexDthrAgenda,
      PexUsrLogin = _requestContext.ClaimSmart.Usuario,
      PexObs = _pedido.PexObs,
      PexPedMarc = _pedido.PexPedMarc,
      PexJustifRetroativa = _pedido.PexJustifRetroativa,
      PexHsp = _pedido.PexHsp,
      PexCid = _pedido.PexCid
    };

    if (_pedido.PexIndUrg == "S") pedido.PexIndUrg = _pedido.PexIndUrg;

    _pedidoExameRepository.AdicionarPex(pedido);
    await PersistirComAuditoriaAsync();

    // A positive dental code adds a link row keyed by the "OPX" counter, committed on its own.
    if (_pedido.OdontoCod > 0)
    {
      var OdontoPex = new OdontoPex();
      OdontoPex.OdontoPexCod = await _contadorTabela.ObterContador("OPX", 0);
      OdontoPex.OdontoPexOdontoCod = _pedido.OdontoCod;
      OdontoPex.OdontoPexPac = _pedido.PexPac;
      OdontoPex.OdontoPexDthr = _pedido.PexDthr;

      _pedidoExameRepository.AdicionarOdontoPex(OdontoPex);
      await PersistirComAuditoriaAsync();
    }

    // Item ids start at 1 and follow the order of the incoming list.
    var idItemInicial = 0;

    foreach (var item in _pedido.exss)
    {
      // The counter advances before the row is built, so the first item gets id 1.
      idItemInicial++;

      if ( item.ExsExmCod == 0 && item.ExmNome == "?")
        item.ExsExmCod = await BuscarExameAvulsoAsync(_pedido, item);

      var exs = new Exs
      {
        ExsPexPac = pedido.PexPac,
        ExsPexDthr = pedido.PexDthr,
        ExsExmCod = item.ExsExmCod,
        ExsIndLiberado = "N",
        ExsPedInt = item.ExsPedInt,
        ExsItemId = idItemInicial,
        ExsQtde = NormalizarQuantidadeItem(item.ExsQtde),
        ExsObs = item.ExsObs,
        ExsIndUrg = item.ExsIndUrg,
        ExsHorExec = item.ExsHorExec,
        ExsCodConv = await ObterCodigoConvenioDoExameAsync(item.ExsExmCod, convenioDoPedido, codigosConvenio)
      };

      _pedidoExameRepository.AdicionarExs(exs);
      await PersistirComAuditoriaAsync();
    }

    // Defaults to "N", in which case an existing patient OS is linked instead of a new one being
    // created.
    var pexGeraOs = await _ini.GetIni("CONSULT", "PEX_GERAOS", "N");
    // Start at 0 rather than null so the mail key below pads to "00000000" when no OS gets linked.
    short? osmSerie = 0;
    int? osmNum = 0;

    if (_pedido.exss != null && _pedido.exss.Any(EhPedidoInterno))
    {
      if (pexGeraOs == "S")
      {
        // Creates the OS lines from the internal items; GeraOsPexAsync also overwrites
        // _pedido.StrCod with the resolved sector.
        var ret = await GeraOsPexAsync(_pedido);

        // When no main line qualified, GeraOsPexAsync returns its unsaved DTO, and whatever serie
        // and number that DTO holds are copied onto the order.
        var pexGravado = await _pedidoExameRepository.BuscarPexPorChaveAsync(pedido.PexPac, pedido.PexDthr);

        if (pexGravado != null)
        {
          pexGravado.PexOsmSerie = ret.OsmSerie;
          pexGravado.PexOsmNum = ret.OsmNum;

          osmSerie = ret.OsmSerie;
          osmNum = ret.OsmNum;

          _pedidoExameRepository.AtualizarPex(pexGravado);
          await PersistirComAuditoriaAsync();
        }
      }
      else
      {
        var ret = new DTONovaOs();
        // Links the patient's existing OS for this admission (0 when none); if nothing is found
        // the order stays unlinked and the notices show no OS.
        var osms = await _pedidoExameRepository.BuscarOsmPorPacHspAsync(pedido.PexPac, (pedido.PexHsp ?? 0));
        if (osms != null)
        {
          ret.OsmSerie = osms.OsmSerie;
          ret.OsmNum = osms.OsmNum;
          var pexGravado = await _pedidoExameRepository.BuscarPexPorChaveAsync(pedido.PexPac, pedido.PexDthr);

          if (pexGravado != null)
          {
            pexGravado.PexOsmSerie = osms.OsmSerie;
            pexGravado.PexOsmNum = osms.OsmNum;
            osmSerie = osms.OsmSerie;
            osmNum = osms.OsmNum;

            _pedidoExameRepository.AtualizarPex(pexGravado);
            await PersistirComAuditoriaAsync();
          }
        }
      }
    }

    // Notices for the new order; when no item is internal, the grouping stays empty and no mail is
    // sent.
    var psvSolicitante2 = await _pedidoExameRepository.BuscarPsvPorCodAsync(_pedido.PexMed ?? 0);
    var pac2 = await _pedidoExameRepository.BuscarPacPorRegAsync(_pedido.PexPac);
    var convEf3 = await _convenioService.ObterConvenioEfetivoPacienteAsync(_pedido.PexPac, _pedido.PexHsp);
    var conv2 = !string.IsNullOrWhiteSpace(convEf3.CnvCod)
      ? await _convenioService.BuscarConvenioPorCodAsync(convEf3.CnvCod)
      : new DTOConvenio();

    // Holds the record-number suffix that is inserted after the patient name.
    var sDadoEspecial2 = "";

    var numPront2 = await ObterNumeroProntuarioAsync(pedido.PexPac);
    if (numPront2 is not 0)
      sDadoEspecial2 = $" (Pront: {numPront2})";

    var sTipoDestino2 = new List<string>();
    sTipoDestino2.Add("U");

    // Holds the correlation key built the same way as on the update path, with the linked OS or
    // zeros.
    var sPront2 =
            (osmSerie?.ToString("D8") ?? "00000000") +
            (osmNum?.ToString("D8") ?? "00000000") +
            _pedido.StrCod +
            _pedido.PexDthr.ToString("dd/MM/yyyyHH:mm:ss.ffffff");

    var examesPorSetor2 = new Dictionary<string, (List<string> Exames, string? MsgGrpDestino)>();

    foreach (var dto in _pedido.exss.Where(EhPedidoInterno))
    {
      var exm = await _pedidoExameRepository.BuscarExmPorCodAsync(dto.ExsExmCod);
      var idSetor = await _pedidoExameRepository.BuscarSetorExecPorSmkAsync(exm?.ExmSmkTipo, exm?.ExmSmkCod) ?? _pedido.StrCod ?? "";

      if (!examesPorSetor2.ContainsKey(idSetor))
        examesPorSetor2[idSetor] = (new List<string>(), exm?.ExmMsgGrpDestino);

      examesPorSetor2[idSetor].Exames.Add(exm?.ExmNome ?? "");
    }

    // Holds the requester's nickname, or "" when there is none.
    var iniSmmExecEdit2 = psvSolicitante2?.PsvApel ?? "";
    var pacNome2 = pac2?.PacNome ?? "";

    var tipoAtend2 = _pedido.PexHsp > 0
      ? "Paciente Internado"
      : "Paciente de Ambulatorio";

    foreach (var setor in examesPorSetor2)
    {
      var sUsers2 = await _pedidoExameRepository.BuscarUsrsParaMsgAutoAsync(setor.Key, setor.Value.MsgGrpDestino);
      var sExames = string.Join(", ", setor.Value.Exames);

      var texto = iniSmmExecEdit2 + " solicitou em " + _pedido.PexDthr.ToString("dd/MM/yy") + " às " +
              _pedido.PexDthr.ToString("HH:mm") + " o(s) seguinte(s) exame(s) para o paciente " + pacNome2 + sDadoEspecial2 +
              ": (*)\r\n" + sExames + ". \r\n\r\n" + tipoAtend2 +
              "\r\nConvênio: " + conv2.CnvNome +
              "\r\nRegistro: " + _pedido.PexPac +
              "\r\nIdade: " + CalcularIdade(pac2?.PacNasc, _pedido.PexDthr) + " ano(s)\r\n";

      // Only this path adds the risk-classification line, when one is recorded for the order.
      var fim = await _pedidoExameRepository.BuscarClassificacaoRiscoNomeAsync(_pedido.PexPac, _pedido.PexDthr);

      if (!string.IsNullOrEmpty(fim))
        texto += "CLASSIFICAÇÃO DE RISCO: " + fim + "\r\n";

      // A null serie compares false, so the OS lines are left out when nothing was linked.
      if (osmSerie > 0)
      {
        texto += "OS: " + osmSerie + "." + osmNum + "\r\n";

        var fimOsm = await _pedidoExameRepository.BuscarOsmPorSerieNumAsync(osmSerie.GetValueOrDefault(), osmNum.GetValueOrDefault());

          if(fimOsm != null)
             texto += "Data da OS: " + fimOsm.OsmDthr.ToString("dd/MM/yy hh:mm") + "\r\n";
      }

      await _msgCorreio.Enviar("Pedido de Exame(s)", texto, sUsers2.ToArray(), sTipoDestino2.ToArray(), "PE", sPront2);
    }

    return (await BuscarPedidoExameAsync(_pedido))[0];
  }

  /// <summary>
  /// Picks the unit whose record numbering applies. PNT_STRSOL "S" uses SETOR_SOLIC, otherwise
  /// UNIDADE. A unit other than "999" becomes "999" under unified records or when no mapping
  /// exists; a non-empty mapping replaces it, and an empty one keeps it. "999" queries the general
  /// record number, any other unit the per-unit one. Example: unit "010" mapped to "020" queries
  /// per unit with "020".
  /// </summary>
  public async Task<int?> ObterNumeroProntuarioAsync(int? pacReg)
  {
    int? numpront = 0;

    string stSetorSol;

    if (await _ini.GetIni("ATENDE", "PNT_STRSOL", "N") == "S")
      stSetorSol = await _ini.GetIni("ATENDE", "SETOR_SOLIC", "999");
    else
      stSetorSol = await _ini.GetIni("SMART", "UNIDADE", "999");

    string sUnidade = stSetorSol;

    if (sUnidade != "999")
    {
      if (await _ini.GetIni("ATENDE", "PRONT_UNIF", "N") == "S")
      {
        sUnidade = "999";
      }
      else
      {
        var codSetCodigoPront = await _prontuarioRepository.BuscarStrProntStrCodAsync(sUnidade);

        if (codSetCodigoPront == null)
          sUnidade = "999";
        else if (!string.IsNullOrEmpty(codSetCodigoPront))
          sUnidade = codSetCodigoPront;
      }
    }

    if (sUnidade == "999")
      numpront = await _prontuarioRepository.ObterNumeroProntuarioStrAsync(pacReg);
    else
      numpront = await _prontuarioRepository.ObterNumeroProntuarioNppAsync(pacReg, sUnidade);

    return numpront;
  }

  /// <summary>
  /// Whole years between the dates, minus one if the birthday has not yet come in the reference
  /// year. Example: born on day 10 and referenced on day 9 of the same month, 40 years apart, gives
  /// 39. Either date null gives 0.
  /// </summary>
  public int CalcularIdade(DateTime? dataNascimento, DateTime? dataReferencia)
  {
    if (dataNascimento == null || dataReferencia == null)
      return 0;

    int idade = dataReferencia.Value.Year - dataNascimento.Value.Year;
    if (dataReferencia.Value.Month < dataNascimento.Value.Month ||
    (dataReferencia.Value.Month == dataNascimento.Value.Month &&
    dataReferencia.Value.Day < dataNascimento.Value.Day))
    {
      idade--;
    }
    return idade;
  }

  /// <summary>
  /// Cuts the text before the first separator and removes it plus the separator from source. With
  /// no separator it returns everything and empties source. Example: "08:00,14:00" returns "08:00"
  /// and leaves "14:00".
  /// </summary>
  private string GetToken(ref string source, string separator)
  {
    int pos = source.IndexOf(separator);
    if (pos == -1)
    {
      var temp = source;
      source = "";
      return temp;
    }

    string result = source.Substring(0, pos);
    source = source.Substring(pos + separator.Length);
    return result;
  }

  /// <summary>
  /// Returns the placeholder exam code for free-text items. When none exists, it creates exam "?"
  /// with the highest code plus one (maximum 512 gives 513). That insert is committed directly,
  /// without the audit calls used elsewhere.
  /// </summary>
  private async Task<decimal> BuscarExameAvulsoAsync(DTOPedidoExame pedido, DTOItemExame item)
  {
    int? exmCodAvulso = await _pedidoExameRepository.BuscarExameAvulsoAsync();

    if (exmCodAvulso == null || exmCodAvulso == 0)
    {
      decimal exmCod = await _pedidoExameRepository.BuscarMaxExmCodAsync();

      var examePedido = new Exm
      {
        ExmCod = exmCod + 1,
        ExmNome = "?",
        ExmRot = "EXTRA",
        ExmTipo = "NEN",
        ExmPedInterno = "N",
        ExmOrdem = 0,
        ExmStatus = "A"
      };

      _pedidoExameRepository.AdicionarExm(examePedido);
      await _unitOfWork.CommitAsync();

      return examePedido.ExmCod;
    }

    return (decimal)exmCodAvulso;
}

  /// <summary>
  /// Returns the time window used for queue checks, per TIPO_FILA. "&lt;n&gt;S" is now ± n seconds
  /// and "&lt;n&gt;H" is now ± n hours. "TURNO" is the current half-day. Anything else, including
  /// the default "DIA" or an unparsable number, is today from 00:00:00 to 23:59:59. Example: "2H"
  /// at 10:00 gives 08:00–12:00.
  /// </summary>
  private async Task<(DateTime DtFilaIni, DateTime DtFilaFim)> CalcularPeriodoFilaAsync()
  {
    var sTipoFila = await _ini.GetIni("ATENDE", "TIPO_FILA", "DIA");
    var dtHoje = await _fusoHorario.ObterHoraUnidade();
    var dtIni = dtHoje.Date;
    var dtFin = dtIni.Add(new TimeSpan(23, 59, 59));

    if (!string.IsNullOrEmpty(sTipoFila))
    {
      if (sTipoFila.EndsWith("S", StringComparison.OrdinalIgnoreCase))
      {
        if (int.TryParse(sTipoFila[..^1], out var segundos))
        {
          dtIni = dtHoje.AddSeconds(-segundos);
          dtFin = dtHoje.AddSeconds(segundos);
        }
      }
      else if (sTipoFila.EndsWith("H", StringComparison.OrdinalIgnoreCase))
      {
        if (int.TryParse(sTipoFila[..^1], out var horas))
        {
          dtIni = dtHoje.AddHours(-horas);
          dtFin = dtHoje.AddHours(horas);
        }
      }
      else if (sTipoFila.Equals("TURNO", StringComparison.OrdinalIgnoreCase))
      {
        // The comparison is strict, so exactly 12:00:00 still falls in the morning window.
        if (dtHoje.TimeOfDay > TimeSpan.Parse("12:00:00"))
        {
          dtIni = dtHoje.Date.Add(TimeSpan.Parse("12:00:00"));
          dtFin = dtHoje.Date.Add(new TimeSpan(23, 59, 59));
        }
        else
        {
          dtIni = dtHoje.Date;
          dtFin = dtHoje.Date.Add(TimeSpan.Parse("11:59:59"));
        }
      }
    }

    return (dtIni, dtFin);
  }

  /// <summary>
  /// Resolves the sector, convenio and TAM status, then turns each internal item into lines, sorted
  /// into main, particular and outside-TAM lists. The particular and outside-TAM lists are saved at
  /// once as separate OS; the main OS is saved last. Collection times, scheduling dates, queue
  /// entries, protocol rows, the single-line check and admission detaching are then applied to the
  /// main OS only.
  /// </summary>
  public async Task<DTONovaOs> GeraOsPexAsync(DTOPedidoExame pedido)
  {
    const int sQuantidade = 1;

    var strCodEncontrado = await _ordemServicoService.ResolverSetorSolicitanteAsync(pedido.StrCod);

    // Throws when the sector cannot be resolved; on success the caller's DTO gets the resolved
    // code.
    pedido.StrCod = strCodEncontrado ?? throw new SmartWarningException("Setor solicitante não encontrado no cadastro de setores. Selecione novamente a recepção antes de gravar.");

    var dtPexAgenda = await _fusoHorario.ObterHoraUnidade();

    var convEf2 = await _convenioService.ObterConvenioEfetivoPacienteAsync(pedido.PexPac, pedido.PexHsp);
    var conv = !string.IsNullOrWhiteSpace(convEf2.CnvCod)
      ? await _convenioService.BuscarConvenioPorCodAsync(convEf2.CnvCod)
      : new DTOConvenio();

    // Admission treatment type: a given admission is looked up directly, otherwise the patient's
    // active one is used; "T" marks TAM.
    string? stTatendHspInt = null;
    if (pedido.PexHsp > 0)
      stTatendHspInt = await _pedidoExameRepository.BuscarHspTratIntAsync(pedido.PexPac, pedido.PexHsp!.Value);
    else
      stTatendHspInt = await _pedidoExameRepository.BuscarHspTratIntAtivaAsync(pedido.PexPac);

    bool isTAM = stTatendHspInt == "T";

    if (!string.IsNullOrEmpty(pedido.PexCid))
    {
      if (pedido.PexHsp > 0)
      {
        // Only an explicit "N" turns this off. Any exception from recording the diagnosis is
        // discarded, so OS generation goes on regardless.
        if (await _ini.GetIni("CONSULT", "PEX_GR_PDG", "S") != "N")
        {
          try
          {
            await _diagnosticoService.GravarProblemaDiagnosticoAsync(new DTOProblemaDiagnostico
            {
              PdgPac     = pedido.PexPac,
              PdgHsp     = pedido.PexHsp.Value,
              PdgCid     = pedido.PexCid,
              PdgTip     = "S",
              PdgStat    = "A",
              PdgDthrIni = pedido.PexDthr,
              PdgDthrDiag = pedido.PexDthr,
              PdgDthrReg  = DateTime.UtcNow,
              PdgDelLogica = "N",
              PdgObs      = "PEX"
            });
          }
          catch
          {
          }
        }
      }
    }

    var iniTissTipoAtende = await _ini.GetIni("CONSULT", "PEX_TISS_TIPO_ATENDE", "?");
    var iniTissCarater    = await _ini.GetIni("CONSULT", "PEX_TISS_CARATER", "N");
    var iniSmmExec        = await _ini.GetIni("ASSIST", "SMM_EX_PEX", "A");
    var iniTpObsAmostra   = await _ini.GetIni("CONSULT", "PEX_OBSAMO", "S");
    bool bDtAgdCol = false;
    // The scheduling-date rule is read only when the unit's current time differs from the order
    // date/time; "COL" enables the collection-date adjustment after saving.
    if (dtPexAgenda != pedido.PexDthr)
    {
      var iniPexDtAgd = await _ini.GetIni("ASSIST", "PEX_DT_AGD", "OS");
      bDtAgdCol = iniPexDtAgd == "COL";
    }

    var osm = new DTONovaOs
    {
      OsmPac = pedido.PexPac,
      OsmDthr = pedido.PexDthr,
      OsmMreq = pedido.PexMed!.Value,
      OsmHspNum = pedido.PexHsp,
      OsmStr = pedido.StrCod,
      OsmCnv = conv.CnvCod,
      OsmCidCod = pedido.PexCid,
      OsmIndUrg = iniTissCarater == "S" ? "S" : pedido.PexIndUrg
    };

    // "?" means leave the TISS attendance type unset.
    if (iniTissTipoAtende != "?")
      osm.OsmTissTipoAtende = iniTissTipoAtende;

    // Becomes true once any internal exam's Smk is flagged by VerificarSmkInternNaoAsync, and
    // triggers detaching the saved OS from the admission at the end.
    bool desvinculaOs = false;

    // Queue entries come from the first unit of exams that have a queue professional; collection
    // entries come from every unit of items that carry execution hours.
    var filaItems = new List<(int PsvCod, int SmmNum, DateTime DtExec)>();
    var coletaItems = new List<(int SmmNum, string? SmmCod, DateTime DtExec)>();

    if (pedido.exss != null && pedido.exss.Any())
    {
      // Three separate counters, each starting at 1, because each list becomes its own OS with its
      // own line numbers.
      var smmNum = 1;
      var smmNumPrt = 1;
      var smmNumForaTam = 1;
      var novaLista        = new List<DTONovaSmm>();
      var listaParticular  = new List<DTONovaSmm>();
      var listaForaTam     = new List<DTONovaSmm>();

      // Maps an item id to its first unit's line number, code and OS type so later items can point
      // to it as parent; a parent must come earlier in the list to be found.
      var itemSmmMap = new Dictionary<int, (int SmmNum, string? SmmCod, string? SmmTpcod)>();

      // Appointments tied to this order are confirmed before any line is built.
      await _pedidoExameRepository.ConfirmarAgmPorPexAsync(pedido.PexPac, pedido.PexDthr);

      foreach (var itemExame in pedido.exss.Where(EhPedidoInterno))
      {
        var exm = await _pedidoExameRepository.BuscarExmPorCodAsync(itemExame.ExsExmCod);

        // Checked before the sector block below, so a blocked exam can still cause the detach.
        if (!desvinculaOs && await _pedidoExameRepository.VerificarSmkInternNaoAsync(exm?.ExmSmkTipo, exm?.ExmSmkCod))
          desvinculaOs = true;

        if (!string.IsNullOrEmpty(pedido.StrCod) && await _pedidoExameRepository.VerificarExmStrBloqueiaOsAsync(itemExame.ExsExmCod, pedido.StrCod)) continue;

        var smmCod    = exm?.ExmSmkCod?.ToString() ?? "";
        var smmTipo   = exm?.ExmSmkTipo ?? "S";
        string smmTipoOs;

        // A non-complementary variant matching the trimmed observation replaces the code, and the
        // type when it has one.
        var variante = await _pedidoExameRepository.BuscarVarianteNaoComplAsync(itemExame.ExsExmCod, itemExame.ExsObs?.Trim());
        if (variante != null)
        {
            smmCod  = variante.ExmVSmkCod;
            smmTipo = variante.ExmVSmkTipo ?? smmTipo;
        }

        // Exams with increments pick their code by how many comma-separated non-empty parts the
        // observation has: "A,B,,C" counts 3.
        if (!string.IsNullOrWhiteSpace(itemExame.ExsObs) && await _pedidoExameRepository.ExisteIncrementoAsync(itemExame.ExsExmCod))
        {
          int itQt = itemExame.ExsObs.Split(',', StringSplitOptions.RemoveEmptyEntries).Length;
          if (itQt > 0)
          {
            var incr = await _pedidoExameRepository.BuscarIncrementoPorQtAsync(itemExame.ExsExmCod, itQt);
            if (incr != null)
            {
              smmCod  = incr.ExmISmkCod;
              smmTipo = incr.ExmISmkTipo ?? smmTipo;
            }
          }
        }

        // The code must exist under the chosen type, otherwise under "S". If neither exists, the
        // item produces no lines, queue or collection entries.
        if (await _pedidoExameRepository.ExisteSmkAsync(smmTipo, smmCod))
        {
          smmTipoOs = smmTipo;
        }
        else if (await _pedidoExameRepository.ExisteSmkAsync("S", smmCod))
        {
          smmTipoOs = "S";
        }
        else
          continue;

        var HoraExec = itemExame.ExsHorExec;

        var qtde = (int)itemExame.ExsQtde.GetValueOrDefault() <= 0 ? 1 : (int)itemExame.ExsQtde!.Value;

        DTOValorPadraoContrato valorContrato;

        // An item marked "N" gets value 0 without a price lookup.
        if (itemExame.ExsIndGerarValor == "N")
        {
            valorContrato = new DTOValorPadraoContrato { valor = 0 };
        }
        else
        {
            try
            {
              valorContrato = await _tabelaDePrecoService.ObterValorPadraoContrato(pedido.PexPac, smmTipo, smmCod, pedido.StrCod, false);
            }
            catch (SmartWarningException)
            {
              valorContrato = new DTOValorPadraoContrato { valor = 0 };
            }
        }

        // Particular applies only under TAM with the item flagged "S". Outside-TAM applies only
        // under TAM with an admission, when the exam's Smk attendance type is "H".
        bool isParticular = isTAM && itemExame.ExsIndPrt == "S";
        bool isForaTam    = false;

        if (!isParticular && isTAM && pedido.PexHsp > 0)
        {
            var tipoAtenqrDest = await _pedidoExameRepository.BuscarTipoAtendeDoSmkAsync(exm?.ExmSmkTipo, exm?.ExmSmkCod);
            isForaTam = tipoAtenqrDest == "H";
        }

          for (var i = 0; i < qtde; i++)
        {
          // Each unit takes the next comma token from the execution hours, and missing tokens give
          // "". Example: "08:00,14" with quantity 3 gives 08:00, 14:00, and then the unit's
          // current time.
          var itemHora = string.IsNullOrEmpty(HoraExec) ? "" : GetToken(ref HoraExec, ",");
          itemHora = itemHora.Trim();

          // "14" becomes "14:00", while "" becomes ":00", which fails to parse and falls back
          // below.
          if (!itemHora.Contains(":"))
            itemHora = itemHora + ":00";

          DateTime dtColeta;
          // Accepts "hh:mm" or "h:mm". The time is placed on the unit's current date, not on the
          // order date.
          if (TimeSpan.TryParseExact(itemHora, new[] { @"hh\:mm", @"h\:mm" }, System.Globalization.CultureInfo.InvariantCulture, out var tsHora))
          {
            var dtPexDia = dtPexAgenda.Date;
            dtColeta = dtPexDia.Add(tsHora);
          }
          else
          {
            dtColeta = dtPexAgenda;
          }

          int numSmm;
          if (!isParticular)
          {
            if (!isForaTam)
              numSmm = smmNum++;
            else
              numSmm = smmNumForaTam++;
          }
          else
          {
            numSmm = smmNumPrt++;
          }

          // Only the first unit is recorded as the item's representative for parent links and
          // queue entries.
          if (i == 0)
            itemSmmMap[itemExame.ExsItemId] = (numSmm, smmCod, smmTipoOs);

          int? smmNumPaiResolvido = null;
          // A child links to its parent's first line whenever the parent was mapped. Only when the
          // child's type and the parent's OS type are both "S" must a component relation also
          // exist.
          if (itemExame.ExsItemPai is > 0 && itemSmmMap.ContainsKey(itemExame.ExsItemPai.Value))
          {
            var pai = itemSmmMap[itemExame.ExsItemPai.Value];
            if (!(smmTipo == "S" && pai.SmmTpcod == "S") ||
                await _pedidoExameRepository.ExisteComponenteAsync(pai.SmmCod, smmCod))
              smmNumPaiResolvido = pai.SmmNum;
          }

          // Units are numbered 1 to qtde within the item.
          var seqAmostra = i + 1;

          // PEX_OBSAMO "O" uses the item observation, "N" uses nothing, and any other value uses
          // the exam name.
          string? obsAmostra = null;
          string? amoCod     = null;
          if (iniTpObsAmostra == "O")
            obsAmostra = itemExame.ExsObs;
          else if (iniTpObsAmostra != "N")
            obsAmostra = exm?.ExmNome;

          // The text before the first "/" is tried as a sample. A match sets the sample code;
          // otherwise it is appended in parentheses or used alone. Example: "Sangue / jejum" with
          // the exam-name setting and no match gives "Hemograma (Sangue)".
          var obsParaAmo = itemExame.ExsObs?.Trim() ?? "";
          if (obsParaAmo.Contains("/"))
            obsParaAmo = obsParaAmo.Split('/')[0].Trim();
          if (!string.IsNullOrEmpty(obsParaAmo))
          {
            var amoFromObs = await _pedidoExameRepository.BuscarAmoCodPorSmkEObsAsync(smmCod, obsParaAmo);
            if (amoFromObs != null)
              amoCod = amoFromObs;
            else if (obsAmostra == null)
              obsAmostra = obsParaAmo;
            else
              obsAmostra = obsAmostra + " (" + obsParaAmo + ")";
          }

          var smmAdd = new DTONovaSmm
          {
            SmmCod       = smmCod,
            SmmTpcod     = smmTipoOs,
            SmmNum       = numSmm,
            SmmNumPai    = smmNumPaiResolvido,
            SmmQt        = sQuantidade,
            SmmExec      = iniSmmExec == "P" ? "P" : "A",
            SmmSfat      = "A",
            SmmStr       = pedido.StrCod,
            SmmMed       = pedido.PexMed,
            SmmVlr       = (float?)valorContrato.valor,
            SmmRep       = _requestContext.ClaimSmart.Usuario,
            SmmDthrColeta = dtColeta,
            SmmIndUrg    = itemExame.ExsIndUrg,
            SmmSeqAmostra = seqAmostra,
            SmmObsAmostra = obsAmostra,
            SmmAmoCod     = amoCod
          };

          if (isParticular) listaParticular.Add(smmAdd);
          else if (isForaTam) listaForaTam.Add(smmAdd);
          else novaLista.Add(smmAdd);

          if (!string.IsNullOrEmpty(itemExame.ExsHorExec))
            coletaItems.Add((numSmm, smmCod, dtColeta));

          // Only the first unit can create a queue entry, using the professional configured for
          // this exam and sector.
          if (i == 0)
          {
            var psvFilaId = await _pedidoExameRepository.BuscarExmEPsvFilaAsync(itemExame.ExsExmCod, pedido.StrCod ?? "");
            if (psvFilaId is > 0)
              filaItems.Add((psvFilaId.Value, numSmm, dtColeta));
          }

          // Runs inside the unit loop, so every unit repeats its complementary lines: quantity 2
          // with two matching parts adds four lines. Each is priced on its own, numbered from the
          // same counter, made a child of this unit's line, and set to the unit's current time.
          if (!string.IsNullOrEmpty(itemExame.ExsObs?.Trim()) && await _pedidoExameRepository.ExisteVarianteComplAsync(itemExame.ExsExmCod))
          {
            var partesObs = itemExame.ExsObs.Split(',');

            foreach (var parteRaw in partesObs)
            {
              var parte = parteRaw.Trim();
              if (string.IsNullOrEmpty(parte)) continue;
              var varCompl = await _pedidoExameRepository.BuscarVarianteComplAsync(itemExame.ExsExmCod, parte);
              if (varCompl == null) continue;

              DTOValorPadraoContrato valorVarCompl;

              try
              {
                valorVarCompl = await _tabelaDePrecoService.ObterValorPadraoContrato(pedido.PexPac, varCompl.ExmVSmkTipo, varCompl.ExmVSmkCod, pedido.StrCod, false);
              }
              catch (SmartWarningException)
              {
                valorVarCompl = new DTOValorPadraoContrato { valor = 0 };
              }

              int smmNumVar;
              if (!isParticular)
              {
                if (!isForaTam) smmNumVar = smmNum++;
                else smmNumVar = smmNumForaTam++;
              }
              else
              {
                smmNumVar = smmNumPrt++;
              }

              var smmAddVar = new DTONovaSmm
              {
                SmmCod       = varCompl.ExmVSmkCod,
                SmmTpcod     = varCompl.ExmVSmkTipo ?? "S",
                SmmNum       = smmNumVar,
                SmmNumPai    = numSmm,
                SmmQt        = sQuantidade,
                SmmExec      = iniSmmExec == "P" ? "P" : "A",
                SmmSfat      = "A",
                SmmStr       = pedido.StrCod,
                SmmMed       = pedido.PexMed,
                SmmVlr       = (float?)valorVarCompl.valor,
                SmmRep       = _requestContext.ClaimSmart.Usuario,
                SmmDthrColeta = dtPexAgenda,
                SmmIndUrg    = itemExame.ExsIndUrg
              };

              if (isParticular) listaParticular.Add(smmAddVar);
              else if (isForaTam) listaForaTam.Add(smmAddVar);
              else novaLista.Add(smmAddVar);
            }
          }

          obsAmostra = null;
          amoCod = null;
        }
      }

      // The main list is assigned even when empty; an empty list makes the method return below
      // without saving the main OS.
      osm.itens = novaLista;

      if (listaParticular.Any())
      {
        // The configured particular convenio is used, or the patient's convenio when none is
        // configured; the OS carries no admission.
        var cnvParticular = await _pedidoExameRepository.BuscarCfgCnvPrtAsync();
        var osmParticular = new DTONovaOs
        {
          OsmPac       = pedido.PexPac,
          OsmDthr      = pedido.PexDthr,
          OsmMreq      = pedido.PexMed!.Value,
          OsmHspNum    = null,
          OsmStr       = pedido.StrCod,
          OsmCnv       = cnvParticular ?? conv.CnvCod,
          OsmIndUrg    = pedido.PexIndUrg,
          OsmCidCod    = pedido.PexCid,
          OsmAtend     = "ASS",
          itens        = listaParticular
        };
        // The numbers this save returns are not kept, so the collection, queue and detach steps
        // below never touch this OS.
        await _ordemServicoService.GravarAsync(osmParticular, false, "O");
      }

      if (listaForaTam.Any())
      {
        var osmForaTam = new DTONovaOs
        {
          OsmPac       = pedido.PexPac,
          OsmDthr      = pedido.PexDthr,
          OsmMreq      = pedido.PexMed!.Value,
          OsmHspNum    = null,
          OsmStr       = pedido.StrCod,
          OsmCnv       = conv.CnvCod,
          OsmIndUrg    = pedido.PexIndUrg,
          OsmCidCod    = pedido.PexCid,
          OsmAtend     = "ASS",
          itens        = listaForaTam
        };
        await _ordemServicoService.GravarAsync(osmForaTam, false, "O");
      }
    }

    // With no main lines, the unsaved DTO is returned and every later step is skipped, even if
    // particular or outside-TAM OS were just saved.
    if (osm.itens == null || !osm.itens.Any())
      return osm;

    var ret = await _ordemServicoService.GravarAsync(osm, false, "O");

    // Clinical records on the main OS receive each unit's collection time, matched by line number
    // and code.
    if (coletaItems.Any() && ret.OsmSerie > 0 && ret.OsmNum > 0)
    {
      foreach (var (smmNumRcl, smmCod, dtExec) in coletaItems)
        await _pedidoExameRepository.AtualizarRclColetaAsync((short)ret.OsmSerie!, ret.OsmNum!.Value, smmNumRcl, pedido.PexPac, smmCod, dtExec);
      await _auditoria.IniciaQuery();
      await _unitOfWork.CommitAsync();
      await _auditoria.RealizaAuditoria();
    }

    // Enabled only by the "COL" setting read above; it shifts line execution dates and record
    // collection dates for the whole main OS.
    if (bDtAgdCol && ret.OsmNum > 0)
    {
      await _pedidoExameRepository.AtualizarSmmDthrExecColetaAsync(ret.OsmSerie.GetValueOrDefault(), ret.OsmNum!.Value);
      await _pedidoExameRepository.AjustarRclDthrColetaAsync(pedido.PexPac, ret.OsmSerie.GetValueOrDefault(), ret.OsmNum!.Value);
      await _auditoria.IniciaQuery();
      await _unitOfWork.CommitAsync();
      await _auditoria.RealizaAuditoria();
    }

    // With a sector set but no queue items, only the extra-professional loop below can add
    // entries.
    if (filaItems.Any() || !string.IsNullOrEmpty(pedido.StrCod))
    {
      var dtHoje = await _fusoHorario.ObterHoraUnidade();
      var (dtFilaIni, dtFilaFim) = await CalcularPeriodoFilaAsync();

      var iniFlePc   = await _ini.GetIni("CONSULT", "PEX_FLE_PC",   "N");
      var iniFleAuto = await _ini.GetIni("CONSULT", "PEX_FLE_AU",   "N");

      var psvJaProcessados = new HashSet<int>();
      foreach (var fila in filaItems)
      {
        // Each professional gets at most one entry, and a patient already queued for them inside
        // the window is skipped.
        if (psvJaProcessados.Contains(fila.PsvCod)) continue;
        if (await _pedidoExameRepository.VerificarPacienteNaFilaAsync(pedido.PexPac, fila.PsvCod, dtFilaIni, dtFilaFim)) continue;

        // New entries go after the highest order in the window, so a maximum of 7 puts the patient
        // at 8.
        var maxOrdem2 = await _pedidoExameRepository.BuscarMaxFleOrdemAsync(fila.PsvCod, dtFilaIni, dtFilaFim);

        var novaFle = new Fle
        {
          FleDthrChegada = dtHoje,
          FlePsvCod = fila.PsvCod,
          FleStrCod = pedido.StrCod ?? "",
          FlePacReg = pedido.PexPac,
          FleOrdem = maxOrdem2 + 1,
          FleStatus = "E",
          FleUsrLogin = _requestContext.ClaimSmart.Usuario,
          FleDthrReg = dtHoje,
          FleOsmSerie = ret.OsmSerie,
          FleOsmNum = ret.OsmNum,
          FleSmmNum = fila.SmmNum,
          FleProced = "PEX"
        };

        _pedidoExameRepository.AdicionarFle(novaFle);

        // These status updates run once per new entry, across the patient's entries in the window.
        if (iniFlePc == "S")
          await _pedidoExameRepository.AtualizarFleStatusProcAsync(pedido.PexPac, dtFilaIni, dtFilaFim);

        if (iniFleAuto == "S")
          await _pedidoExameRepository.AtualizarFleStatusTriagemAsync(pedido.PexPac, dtFilaIni, dtFilaFim);

        // A collection time later than now moves the entry's arrival time to that collection time.
        if (fila.DtExec > dtHoje && ret.OsmSerie > 0 && ret.OsmNum > 0)
          await _pedidoExameRepository.AtualizarFleDthrChegadaAsync(pedido.PexPac, (short)ret.OsmSerie!, ret.OsmNum!.Value, fila.SmmNum, fila.DtExec);

        psvJaProcessados.Add(fila.PsvCod);
      }

      // Adds entries for professionals of order items that do not generate an OS; these entries
      // carry no OS link.
      var filaPsvExtras = await _pedidoExameRepository.BuscarFilaPsvDistintosNaoGeraOsAsync(pedido.PexPac, pedido.PexDthr, pedido.StrCod ?? "");
      foreach (var psvCod in filaPsvExtras)
      {
        if (psvJaProcessados.Contains(psvCod)) continue;
        if (await _pedidoExameRepository.VerificarPacienteNaFilaAsync(pedido.PexPac, psvCod, dtFilaIni, dtFilaFim)) continue;

        var maxOrdem = await _pedidoExameRepository.BuscarMaxFleOrdemAsync(psvCod, dtFilaIni, dtFilaFim);

        var nova = new Fle
        {
          FleDthrChegada = dtHoje,
          FlePsvCod = psvCod,
          FleStrCod = pedido.StrCod ?? "",
          FlePacReg = pedido.PexPac,
          FleOrdem = maxOrdem + 1,
          FleStatus = "E",
          FleUsrLogin = _requestContext.ClaimSmart.Usuario,
          FleDthrReg = dtHoje,
          FleProced = "PEX"
        };

        _pedidoExameRepository.AdicionarFle(nova);
      }
      // One commit for all staged queue entries, and only when either source had candidates.
      if (filaItems.Any() || filaPsvExtras.Any())
      {
        await _auditoria.IniciaQuery();
        await _unitOfWork.CommitAsync();
        await _auditoria.RealizaAuditoria();
      }
    }

    // Protocols linked to this order's items: each one not already active gets an App row with an
    // "APP" counter id.
    List<(short? ExsPexHsp, string ExsTapCod, short? ExsPexOsmSerie, int? ExsPexOsmNum)> tapItems = await _pedidoExameRepository.GetExsGuidesAsync(pedido.PexPac, pedido.PexDthr);
    if (tapItems.Any())
    {
      var dtTapNow= await _fusoHorario.ObterHoraUnidade();
      bool desvinculaOsProtocolo = false;
      foreach (var tapItem in tapItems)
      {
        int? hspNumAtendApp = tapItem.ExsPexHsp is > 0 ? (int?)tapItem.ExsPexHsp.Value : null;
        if (await _pedidoExameRepository.ExisteProtocoloAtivoAsync(pedido.PexPac, hspNumAtendApp, tapItem.ExsTapCod!)) continue;

        var tapDuracao = await _pedidoExameRepository.BuscarTapDuracaoAsync(tapItem.ExsTapCod!);
        // Validity is now plus the protocol's duration in hours; no positive duration leaves it
        // unset.
        DateTime? dtValidTap = tapDuracao is > 0 ? dtTapNow.AddHours(tapDuracao.Value) : null;

        var appCtrl = await _contadorTabela.ObterContador("APP", 0);
        var appNovo = new App
        {
          AppId          = appCtrl,
          AppPacReg      = pedido.PexPac,
          AppHspNum      = hspNumAtendApp,
          AppTipo        = "A",
          AppTapCod      = tapItem.ExsTapCod,
          AppStatus      = "A",
          AppRegDthr     = dtTapNow,
          AppRegUsrLogin = _requestContext.ClaimSmart.Usuario,
          AppOsmSerie    = tapItem.ExsPexOsmSerie,
          AppOsmNum      = tapItem.ExsPexOsmNum
        };

        if (dtValidTap != null)
          appNovo.AppDthrValid = dtValidTap;

        _pedidoExameRepository.AdicionarApp(appNovo);
        desvinculaOsProtocolo = true;
      }
      if (desvinculaOsProtocolo)
      {
        await _auditoria.IniciaQuery();
        await _unitOfWork.CommitAsync();
        await _auditoria.RealizaAuditoria();
      }
    }

    // Only a main OS with exactly one line is checked. The category lookup always uses type "S",
    // whatever the line's own type is.
    if (ret.OsmSerie > 0 && ret.OsmNum > 0 && osm.itens != null && osm.itens.Count == 1)
    {
      var smmUnico = osm.itens.First();
      var smkCateg = await _pedidoExameRepository.BuscarCtfCategPorSmkAsync("S", smmUnico.SmmCod);
      if (smkCateg == "C")
      {
        var osmCalvo = await _pedidoExameRepository.BuscarOsmPorSerieNumAsync((short)ret.OsmSerie!, ret.OsmNum!.Value);
        if (osmCalvo != null)
        {
          osmCalvo.OsmTissTipoSaida = "3";
          _pedidoExameRepository.AtualizarOsm(osmCalvo);
          await _auditoria.IniciaQuery();
          await _unitOfWork.CommitAsync();
          await _auditoria.RealizaAuditoria();
        }
      }
    }

    // Detaches the saved main OS from the admission: the OS and all its lines lose their
    // admission, and the OS switches to attendance "ASS" with TISS type "07".
    if (desvinculaOs && ret.OsmSerie > 0 && ret.OsmNum > 0)
    {
      var osmVazio = await _pedidoExameRepository.BuscarOsmPorSerieNumAsync((short)ret.OsmSerie!, ret.OsmNum!.Value);
      if (osmVazio != null)
      {
        osmVazio.OsmHspNum = null;
        osmVazio.OsmAtend = "ASS";
        osmVazio.OsmTissTipoAtende = "07";
        _pedidoExameRepository.AtualizarOsm(osmVazio);
      }

      var smmsDaOs = await _pedidoExameRepository.BuscarSmmPorOsAsync((short)ret.OsmSerie!, ret.OsmNum!.Value);
      foreach (var smmOrfao in smmsDaOs)
      {
        smmOrfao.SmmHspNum = null;
        smmOrfao.SmmCthNum = null;
        _pedidoExameRepository.AtualizarSmm(smmOrfao);
      }

      await _auditoria.IniciaQuery();
      await _unitOfWork.CommitAsync();
      await _auditoria.RealizaAuditoria();
    }

    return ret;
  }

  /// <summary>
  /// Maps each order matching the DTO filter, adding the requester's name and the item list; an
  /// empty match returns an empty list.
  /// </summary>
  public async Task<List<DTOPedidoExame>> BuscarPedidoExameAsync(DTOPedidoExame pedido)
  {
    var pexs = await _pedidoExameRepository.BuscarPexFiltradoAsync(pedido);
    var pedidos = new List<DTOPedidoExame>();

    foreach (var pex in pexs)
    {
      var itemPedido = PexDTOPedidoExame.ToDto(pex);

      if (pex.PexMed != null)
        itemPedido.PexMedNome = await _pedidoExameRepository.BuscarPsvNomeAsync(pex.PexMed ?? 0);

      itemPedido.exss = await _pedidoExameRepository.BuscarItemExamesAsync(pex);

      pedidos.Add(itemPedido);
    }

    return pedidos;
  }

  public async Task<List<DTOExames>> BuscarExamesMarcacaoAsync(DTOExames exame)
  {
    return await _pedidoExameRepository.BuscarExamesMarcacaoAsync(exame);
  }

  /// <summary>
  /// A term made only of digits is first searched as a procedure code in the patient's convenio
  /// tables. With no hits, or a non-numeric term, it falls back to the name filter. Example:
  /// "12345" tries codes, "hemo" goes straight to names.
  /// </summary>
  public async Task<List<DTOExames>> BuscarExamesAsync(DTOExames exame, int? pacReg = null, short? hspNum = null)
  {
    var termo = exame.ExmNome?.Trim();
    DTOConvenio? convenio = pacReg is > 0
      ? await ObterConvenioDoPacienteAsync(pacReg!.Value, hspNum)
      : null;

    if (EhCodigoDeProcedimento(termo))
    {
      var porCodigo = await _pedidoExameRepository.BuscarExamesPorCodigoConvenioAsync(termo!, convenio?.CnvTab, convenio?.CnvBase);
      if (porCodigo.Count > 0) return porCodigo;
    }

    return await _pedidoExameRepository.BuscarExamesFiltradoAsync(exame);
  }

  public async Task<string?> BuscarCodigoConvenioExameAsync(decimal exmCod, int pacReg, short? hspNum)
  {
    var convenio = await ObterConvenioDoPacienteAsync(pacReg, hspNum);
    // Uses a fresh cache, so every call queries the repository.
    return await ObterCodigoConvenioDoExameAsync(exmCod, convenio, new Dictionary<decimal, string>());
  }

  private static bool EhCodigoDeProcedimento(string? termo)
  {
    // char.IsDigit also accepts non-ASCII decimal digits.
    return !string.IsNullOrWhiteSpace(termo) && termo.All(char.IsDigit);
  }

  /// <summary>
  /// Null is cached as well, so an exam without a code is not looked up again within the same
  /// cache. No convenio or a non-positive code gives null without any query.
  /// </summary>
  private async Task<string?> ObterCodigoConvenioDoExameAsync(decimal exmCod, DTOConvenio? convenio, IDictionary<decimal, string> cache)
  {
    if (convenio == null || exmCod <= 0) return null;
    if (cache.TryGetValue(exmCod, out var cached)) return cached;

    var exm = await _pedidoExameRepository.BuscarExmPorCodAsync(exmCod);
    var codigo = exm == null
      ? null
      : await _pedidoExameRepository.BuscarCodigoConvenioPorSmkAsync(exm.ExmSmkTipo, exm.ExmSmkCod, convenio.CnvTab, convenio.CnvTabm, convenio.CnvBase);

    cache[exmCod] = codigo;
    return codigo;
  }

  /// <summary>
  /// Returns null when the patient has no effective convenio code, which callers treat as "no
  /// convenio codes".
  /// </summary>
  private async Task<DTOConvenio?> ObterConvenioDoPacienteAsync(int pacReg, short? hspNum)
  {
    var convEf = await _convenioService.ObterConvenioEfetivoPacienteAsync(pacReg, hspNum);
    return string.IsNullOrWhiteSpace(convEf.CnvCod) ? null : await _convenioService.BuscarConvenioPorCodAsync(convEf.CnvCod);
  }

  /// <summary>
  /// Marks the order and its items deleted, cancels its OS, lines (value 0) and clinical records,
  /// and removes Gih rows, all in one commit. A missing order throws SmartErrorException before any
  /// change.
  /// </summary>
  public async Task<DTOPedidoExame> CancelarPedidoExameAsync(int pexPac, DateTime pexDthr, string motivoCancelamento)
  {
    var dtoPedidoExame = new DTOPedidoExame();

    var pex = await _pedidoExameRepository.BuscarPexPorChaveAsync(pexPac, pexDthr) ?? throw new SmartErrorException("O Pedido informado é inválido");

    var dtAgora = await _fusoHorario.ObterHoraUnidade();

    pex.PexDelLogica = "S";
    pex.PexDelMotivo = motivoCancelamento;
    pex.PexDelUsrLogin = _requestContext.ClaimSmart.Usuario;
    pex.PexDelDthr = dtAgora;

    _pedidoExameRepository.AtualizarPex(pex);

    if (pex.PexOsmSerie > 0 && pex.PexOsmNum > 0)
    {
      var osm = await _pedidoExameRepository.BuscarOsmPorSerieNumAsync(pex.PexOsmSerie!.Value, pex.PexOsmNum!.Value);
      if (osm != null)
      {
        osm.OsmStatus = "C";
        _pedidoExameRepository.AtualizarOsm(osm);
      }

      var listaSmm = await _pedidoExameRepository.BuscarSmmParaCancelamentoAsync(
          pex.PexOsmSerie!.Value, pex.PexOsmNum.Value);

      foreach (var itSmm in listaSmm)
      {
        itSmm.SmmExec = "C";
        itSmm.SmmSfat = "C";
        itSmm.SmmVlr = 0;
        itSmm.SmmMotivoCancela = motivoCancelamento;
        itSmm.SmmDthrAlter = dtAgora;
        itSmm.SmmRep = _requestContext.ClaimSmart.Usuario;
        _pedidoExameRepository.AtualizarSmm(itSmm);
      }

      var listaRcl = await _pedidoExameRepository.BuscarRclPorOsmAsync(
          pex.PexOsmSerie.Value, pex.PexOsmNum.Value);
      if (listaRcl != null)
      {
        foreach (var itRcl in listaRcl)
        {
          itRcl.RclStat = "C";
          itRcl.RclDelMotivo = motivoCancelamento;
          itRcl.RclDelUsrLogin = _requestContext.ClaimSmart.Usuario;
          itRcl.RclDelDthr = dtAgora;
          _pedidoExameRepository.AtualizarRcl(itRcl);
        }
      }
    }

    var listaExs = await _pedidoExameRepository.BuscarExsPorPexAsync(pexPac, pex.PexDthr);

    foreach (var itExs in listaExs)
    {
      itExs.ExsDelLogica = "S";
      itExs.ExsDelMotivo = motivoCancelamento;
      itExs.ExsDelUsrLogin = _requestContext.ClaimSmart.Usuario;
      itExs.ExsDelDthr = dtAgora;
      _pedidoExameRepository.AtualizarExs(itExs);
    }
    // An order with no OS passes serie and number 0 here.
    var gihRemocao = await _pedidoExameRepository.BuscarGihParaRemoverAsync(
        pex.PexOsmSerie.GetValueOrDefault(), pex.PexOsmNum.GetValueOrDefault());
    _pedidoExameRepository.RemoverGihRange(gihRemocao);
    // Unlike the save path, every staged change is committed together here.
    await PersistirComAuditoriaAsync();

    var retorno = await _pedidoExameRepository.BuscarPexPorChaveAsync(pexPac, pex.PexDthr);

    // Re-reads the order; if it is not found, only the key fields are returned.
    if (retorno != null)
      dtoPedidoExame = PexDTOPedidoExame.ToDto(retorno);
    else
    {
      dtoPedidoExame.PexPac = pexPac;
      dtoPedidoExame.PexDthr = pexDthr;
    }

    return dtoPedidoExame;
  }

  /// <summary>
  /// Builds the user's folder tree. Duplicate ids keep their first row, and a parent of null or 0
  /// marks a root. A folder whose parent is absent from the list is dropped. One pass is enough
  /// because children are added to shared objects already placed in the tree.
  /// </summary>
  public async Task<List<DTOPasta>> GetTreeDataAsync()
  {
    var entityList = await _pedidoExameRepository.BuscarPastasExamesAsync(_requestContext.ClaimSmart.Usuario);

    var forFolders = new List<DTOPasta>();
    var dictionary = new Dictionary<int, DTOPasta>();

    foreach (var res in entityList)
    {
      if (!dictionary.ContainsKey(res.FdlId))
      {
        dictionary[res.FdlId] = new DTOPasta
        {
          FdlId = res.FdlId,
          FdlNome = res.FdlNome,
          FdlIdPai = res.FdlPaiId
        };
      }
    }

    foreach (var folder in dictionary.Values)
    {
      if (folder.FdlIdPai == null || folder.FdlIdPai == 0)
      {
        forFolders.Add(folder);
      }
      else if (dictionary.ContainsKey(folder.FdlIdPai.Value))
      {
        dictionary[folder.FdlIdPai.Value].Children.Add(folder);
      }
    }

    return forFolders;
  }

  public async Task<List<DTOBusResumo>> BuscaIntervaloAsync()
  {
    return await _pedidoExameRepository.BuscarIntervalosAsync();
  }

  public async Task<List<ExmVar>> BuscarVariacoesExameAsync(decimal exmCod)
  {
    return await _pedidoExameRepository.BuscarVariacoesExameAsync(exmCod);
  }

  /// <summary>
  /// Copies fields onto stored items matched by exam code and item id, skips items that do not
  /// match, and commits once; returns the input unchanged.
  /// </summary>
  public async Task<DTOPedidoExame> VincularPexOrpAsync(DTOPedidoExame pedido)
  {
    foreach (var item in pedido.exss)
    {
      var exs = await _pedidoExameRepository.BuscarExsPorItemIdAsync(pedido.PexPac, pedido.PexDthr, item.ExsExmCod, item.ExsItemId);

      if (exs != null)
      {
        exs.ExsPedInt = item.ExsPedInt;
        exs.ExsQtde = item.ExsQtde;
        exs.ExsObs = item.ExsObs;
        exs.ExsIndUrg = item.ExsIndUrg;
        exs.ExsHorExec = item.ExsHorExec;
        exs.ExsOrpNum = item.ExsOrpNum;

        _pedidoExameRepository.AtualizarExs(exs);
      }
    }

    await PersistirComAuditoriaAsync();

    return pedido;
  }

  /// <summary>
  /// Deletes rows outright, but only for items with a positive patient id, committing after each
  /// removal; returns the input list.
  /// </summary>
  public async Task<List<DTOItemExame>> RemoverItemPexAsync(List<DTOItemExame> item)
  {
    foreach (var i in item)
    {
      if (i.ExsPexPac > 0)
      {
        var exs = await _pedidoExameRepository.BuscarExsPorChaveAsync(i.ExsPexPac, i.ExsPexDthr, i.ExsExmCod);
        if (exs != null)
        {
          _pedidoExameRepository.RemoverExs(exs);
          await PersistirComAuditoriaAsync();
        }
      }
    }
    return item;
  }

  /// <summary>
  /// The commit sequence used after each staged change: audit start, commit, audit record.
  /// </summary>
  private async Task PersistirComAuditoriaAsync()
  {
    await _auditoria.IniciaQuery();
    await _unitOfWork.CommitAsync();
    await _auditoria.RealizaAuditoria();
  }

  public async Task<DTORegistroClinico> BuscaRclPexAsync(DTOItemExame itemPedido)
  {
    // The item comes by order key and item id; the query filters on the order's service order and
    // the item.
    var pex = await _pedidoExameRepository.BuscarPexPorChaveAsync(itemPedido.ExsPexPac, itemPedido.ExsPexDthr);
    // An unlinked order sends serie 0 and a null number.
    itemPedido.OsmSerie = pex?.PexOsmSerie ?? 0;
    itemPedido.OsmNum = pex?.PexOsmNum;
    itemPedido.Item = itemPedido.ExsItemId.ToString();
    return await _pedidoExameRepository.BuscarRclPexAsync(itemPedido);
  }

  /// <summary>
  /// Lists the patient's orders in a date range as record summaries, filtering in memory by
  /// professional and specialty when those lists are non-empty. Internal items also get free-quota
  /// counts.
  /// </summary>
  public async Task<List<DTORegistrosPaciente>> ListarPexPacienteAsync(DTORclFiltro dtoRclFiltro)
  {
    var tipoServico = dtoRclFiltro.TipoServico.Select(x => x.Codigo).ToList();
    var tipoPrestador = dtoRclFiltro.Prestador.Select(x => x.Codigo).ToList();
    var tipoClassificacao = dtoRclFiltro.TipoClassificacao.Select(x => x.Codigo).ToList();
    var tipoEspecialidade = dtoRclFiltro.TipoEspecialidade.Select(x => x.Codigo).ToList();
    var tipoServReg = dtoRclFiltro.TipoServReg;

    var resultados = new List<DTORegistrosPaciente>();

    // Requesting "ATD" writes the SMK_ATEST setting into the filter's rclCod.
    if (tipoServico.Contains("ATD")) dtoRclFiltro.rclCod = await _ini.GetIni("CONSULT", "SMK_ATEST", "???");

    var dados = await _pedidoExameRepository.BuscarPexsComPsvAsync(
      dtoRclFiltro.rclPac, dtoRclFiltro.rclDthrInicio, dtoRclFiltro.rclDthrFim);

    if (tipoPrestador.Count > 0)
      dados = dados.Where(x => tipoPrestador.Contains(x.PsvCod)).ToList();

    if (tipoEspecialidade.Count > 0)
      dados = dados.Where(x => tipoEspecialidade.Contains(x.PsvCodCpe?.Trim())).ToList();

    foreach (var item in dados)
    {
      var rclResumo = PexDTORegistrosPaciente.ToDto(item.Pex);
      rclResumo.RclDthr = rclResumo.PexDthr!.Value;
      rclResumo.RclTipo = "PEX";
      rclResumo.SmkRot = "PEDIDO";
      rclResumo.PsvNome = item.PsvTitulacao + " " + item.PsvNome;
      rclResumo.PacReg = item.Pex.PexPac;

      var exames = await _pedidoExameRepository.BuscarExsComExmPorPexAsync(item.Pex.PexPac, item.Pex.PexDthr);

      var itemExames = new List<DTOItemExame>();

      foreach (var exame in exames)
      {
        var dtoItemExame = Mapper.RegistroClinico.ExsDTOItemExame.ToDto(exame.Exs);
        dtoItemExame.ExmNome = exame.Nome;

        var pexRcl = await _pedidoExameRepository.BuscarPexRclAsync(
            exame.Exs.ExsPexPac, exame.Exs.ExsPexDthr, exame.Exs.ExsItemId);
        dtoItemExame.ExsRclVinculo = (pexRcl != null);

        if (dtoItemExame.ExsPedInt == "S")
        {
          // The unit's time is fetched once per internal item, and quota data is set only when a
          // positive free quantity exists.
          var resGratContador = await _gratuidadeService.ObterContadorGratuidadeServico(
              exame.SmkRot, exame.SmkCod, item.Pex.PexPac, await _fusoHorario.ObterHoraUnidade());
          if (resGratContador.smkQtdFree is > 0)
          {
            dtoItemExame.SmkQtdFree = resGratContador.smkQtdFree;
            dtoItemExame.SmkQtdFreeUtilizada = resGratContador.smkQtdFreeUtilizada;
          }
        }

        itemExames.Add(dtoItemExame);
      }

      rclResumo.PexItem = itemExames;
      // Only items flagged "N" count as external; a null flag does not.
      rclResumo.TemExterno = itemExames.Any(x => x.ExsPedInt == "N");

      resultados.Add(rclResumo);
    }

    return resultados;
  }

  /// <summary>
  /// Delegates to the repository, which handles paging and the optional date range.
  /// </summary>
  public async Task<DTOHistoricoPedidoExamePaginado> ObterHistoricoPacientePaginadoAsync(int pacReg, int page, int pageSize, DateTime? dtIni, DateTime? dtFin)
  {
    return await _pedidoExameRepository.ObterHistoricoPacientePaginadoAsync(pacReg, page, pageSize, dtIni, dtFin);
  }
}
