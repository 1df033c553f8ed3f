/*
 * Creates clinical-record headers (Rcl) and their per-field detail rows (Rcd) from submitted form
 * data, and creates and fills Rda rows tied to a transcription id. NovoRclFormulario inserts the
 * header once per patient, type, code and timestamp. GravarDadosFormulario requires that header to
 * exist: it parses the form JSON through formatarDadosRecebidos, updates or adds Rcd rows,
 * rebuilds the header text with formatarParaRclTxt, stamps dates and users, and may open a service
 * order through BLLOs. Each method opens its own context from _smartDbRclContext. Most saves sit
 * between _auditoria.IniciaQuery and RealizaAuditoria.
 */
using Smart.Business.Extensao;
using Smart.Database.Context;
using Smart.Database.Models;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.DependencyInjection;
using Smart.Business.Auditoria;
using Smart.Business.DTO;
using Microsoft.EntityFrameworkCore;
using Microsoft.IdentityModel.Tokens;
using Smart.Business.DTO.RCL;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Text.Json;
using Smart.Business.BLL.BLLTabelaDePrecoSest;
using Syncfusion.EJ2.DocumentEditor;
using Smart.Business.DTO.RegistroClinico;
using Smart.Business.DTO.FollowUp;
using Smart.Business.DTO.OrdemDeServico;
using Smart.Business.BLL.OrdemDeServico;
using Smart.Business.DTO.DoctorAssistant;
using Microsoft.Extensions.Configuration;

namespace Smart.Business.BLL.RegistroClinico;

public partial class BLLRegistroClinico : BLL
{
    /// <summary>
    /// Inserts a header only when the patient is known and the timestamp is not in the unit's
    /// future. A second call with the same patient, type, code and timestamp returns without error
    /// and changes nothing.
    /// </summary>
    private void NovoRclFormulario(int rclPac, string rclTpCod, string rclCod, DateTime rclDth, int psvcod, Int16 hspnum, string rclBloqueio)
    {

        using var _SmartDbRcl = _smartDbRclContext.CreateDbContext();

        if (rclPac == 0)
            throw new SmartWarningException("Paciente não identificado.[PAC04]");

        DateTime data = _fusoHorario.ObterHoraUnidade();

        // The check is strict, so a timestamp equal to the unit's current time passes. For
        // example, with unit time 10:00, a value of 10:00 is accepted and 10:01 throws.
        if (rclDth > data)
        {
            throw new SmartWarningException("A Data/Hora do Registro clínico não pode ser superior que a atual");
        }

        // Only the count matters here. Projecting to RclPac keeps the query to a single column.
        var rcls = _SmartDbRcl.Rcls.Where(x => x.RclPac == rclPac && x.RclTpcod == rclTpCod && x.RclCod == rclCod && x.RclDthr == rclDth).Select(x => x.RclPac).ToList();

        if (rcls.Count > 0)
            return;

        Rcl rcl = new Rcl();


        // A zero or negative hospital number leaves RclHsp at its default instead of storing the
        // value.
        if (hspnum > 0)
            rcl.RclHsp = hspnum;
        rcl.RclCod = rclCod;
        rcl.RclPac = rclPac;
        rcl.RclDthr = rclDth;
        rcl.RclTpcod = rclTpCod;
        rcl.RclMed = psvcod;
        rcl.RclStat = "A";
        // The collection date starts equal to the record timestamp. The "N" and empty-string
        // values below are the header's starting flags.
        rcl.RclDtColeta = rclDth;
        rcl.RclCcihIndCultura = "N";
        rcl.RclIndLab = "N";
        rcl.RclIndComplexidade = "N";
        rcl.RclEnviadoCspar = "N";
        rcl.RclAguardandoAprovacao = "N";
        rcl.RclJustifRetroativa = "";
        rcl.RclCopia = "N";
        rcl.RclCopiaDesc = "";
        rcl.RclCopiaJustif = "";
        // The offset and registration time both come from the unit's clock, not the server's UTC
        // clock.
        rcl.RclUtcDigit = _tempo.GetUtcOffset(data);
        rcl.RclBloqueio = rclBloqueio;
        rcl.RclDthrReg = data;

        _auditoria.IniciaQuery();

        _SmartDbRcl.Rcls.Add(rcl);

        _SmartDbRcl.SaveChanges();

        _auditoria.RealizaAuditoria();


    }

    /// <summary>
    /// Saves form values into the header identified by registroClinico, which must already exist,
    /// for example one created by NovoRclFormulario. Returns "OK" once all saves finish; any
    /// earlier failure surfaces as an exception.
    /// </summary>
    private async Task<string> GravarDadosFormulario(DTORegistroClinico registroClinico, string usrLogin, string dados)
    {

        // Becomes the quantity of the single item on the generated service order.
        int bcc = 1; // Bcc qdo for obeservaçao e prozDoenca

        using var _SmartDbRcl = _smartDbRclContext.CreateDbContext();

        if (registroClinico.RclPac == 0)
            throw new SmartErrorException("Paciente não identificado.[PAC02]");

        // Passing null options uses System.Text.Json defaults, so property names must match
        // DtoDadosRecebidosFormulario exactly, including case.
        var dt = JsonSerializer.Deserialize<List<DtoDadosRecebidosFormulario>>(dados, (JsonSerializerOptions)null);

        var datas = formatarDadosRecebidos(dt);


        var rcl = _SmartDbRcl.Rcls.Where(x => x.RclPac == registroClinico.RclPac &&
                        x.RclDthr == registroClinico.RclDthr &&
                        x.RclTpcod == registroClinico.RclTpcod &&
                        x.RclCod == registroClinico.RclCod).FirstOrDefault();

        if (rcl == null)
        {
            throw new Exception("Registro clinico não encontrado.");
        }

        List<Rcd> rcdsAlterados = new List<Rcd>();
        List<Rcd> rcdsNovos = new List<Rcd>();

        // Each parsed row receives the header's key and is matched to a stored row by descriptor
        // code and attribute number. A match has its value and unit overwritten, and the unit
        // becomes an empty string because formatarDadosRecebidos sets it that way. No match means
        // the row is added as new. This runs one query per field.
        foreach (var item in datas)
        {
            item.RcdRclPac = registroClinico.RclPac;
            item.RcdRclTpcod = registroClinico.RclTpcod;
            item.RcdRclCod = registroClinico.RclCod;
            item.RcdRclDthr = registroClinico.RclDthr;

            var rcl_recebido = _SmartDbRcl.Rcds.Where(x => x.RcdRclPac == registroClinico.RclPac &&
                            x.RcdRclTpcod == registroClinico.RclTpcod &&
                            x.RcdRclCod == registroClinico.RclCod &&
                            x.RcdRclDthr == registroClinico.RclDthr &&
                            x.RcdDscCod == item.RcdDscCod &&
                            x.RcdAtrNum == item.RcdAtrNum).FirstOrDefault();
            if (rcl_recebido != null)
            {
                rcl_recebido.RcdUnid = item.RcdUnid;
                rcl_recebido.RcdValor = item.RcdValor;

                _SmartDbRcl.Update(rcl_recebido);
                rcdsAlterados.Add(rcl_recebido);
            }
            else
            {
                // Added rows are only tracked at this point. They are written by a later
                // SaveChanges.
                _SmartDbRcl.Add(item);
                rcdsNovos.Add(item);
            }
        }

        // This query reads the database, so the rows added above are not returned. New fields
        // reach the text only through rcdsNovos, which keeps them from appearing twice.
        var originais = _SmartDbRcl.Rcds.Where(x => x.RcdRclPac == registroClinico.RclPac
            && x.RcdRclTpcod == registroClinico.RclTpcod
            && x.RcdRclCod == registroClinico.RclCod
            && x.RcdRclDthr == registroClinico.RclDthr).ToList();

        // Stored fields come first, in query order, followed by the new ones.
        string RclTxt = formatarParaRclTxt(originais, rcdsAlterados, rcdsNovos);

        rcl.RclTxt = RclTxt;

        var data = _fusoHorario.ObterHoraUnidade();
        string utcOffSet = _tempo.GetUtcOffset(_fusoHorario.ObterHoraUnidade());

        DateTime dataUtc = DateTime.UtcNow;

        rcl.RclStat = registroClinico.RclStat;

        int? cabAt = rcl.RclHsp;

        // cabAt is nullable, and a null compares as not greater than zero. An order is linked only
        // for released ("L") headers that carry a hospital number, and the first matching Osm
        // wins.
        if (cabAt > 0 && rcl.RclStat == "L")
        {
            var requisicao = await _SmartDbRcl.Osms.Where(x => x.OsmPac == rcl.RclPac && x.OsmHspNum == rcl.RclHsp).AsNoTracking().FirstOrDefaultAsync();

            if (requisicao != null)
            {
                rcl.RclOsmSerie = requisicao.OsmSerie;
                rcl.RclOsm = requisicao.OsmNum;
            }
        }

        // These blank-only defaults keep values from earlier saves. The date stamps below are
        // overwritten on every save.
        if (rcl.RclUtcDigit == null || rcl.RclUtcDigit == "") rcl.RclUtcDigit = utcOffSet;
        if (rcl.RclDthrRegUtc == null || rcl.RclDthrRegUtc == "") rcl.RclDthrRegUtc = utcOffSet;
        if (rcl.RclUtc == null || rcl.RclUtc == "") rcl.RclUtc = utcOffSet;
        // Only RclUtcIso uses the UTC clock. The other stamps use the unit's time.
        rcl.RclUtcIso = _tempo.FormatarData(dataUtc, "yyyy-MM-dd HH:mm:ss.fff").ToString("yyyy-MM-dd HH:mm:ss.fff");
        rcl.RclDthrReg = _tempo.FormatarData(data, "yyyy-MM-dd HH:mm:ss.fff");
        rcl.RclDthrAtual = _tempo.FormatarData(data, "yyyy-MM-dd HH:mm:ss.fff");
        rcl.RclDthrLib = _tempo.FormatarData(data, "yyyy-MM-dd HH:mm:ss.fff");
        rcl.RclDthrDigit = _tempo.FormatarData(data, "yyyy-MM-dd HH:mm:ss.fff");
        if (rcl.RclUsrLoginLib == null || rcl.RclUsrLoginLib == "") rcl.RclUsrLoginLib = usrLogin;
        if (rcl.RclUsrLoginDigit == null || rcl.RclUsrLoginDigit == "") rcl.RclUsrLoginDigit = usrLogin;
        if (rcl.RclUsrLogin == null || rcl.RclUsrLogin == "") rcl.RclUsrLogin = usrLogin;
        if (rcl.RclIndVeraoDigit == null || rcl.RclIndVeraoDigit == "") rcl.RclIndVeraoDigit = "N";
        if (rcl.RclDthrRegIndVerao == null || rcl.RclDthrRegIndVerao == "") rcl.RclDthrRegIndVerao = "N";
        if (rcl.RclIndVerao == null || rcl.RclIndVerao == "") rcl.RclIndVerao = "N";
        if (rcl.RclResult == null || rcl.RclResult == "") rcl.RclResult = "N";
        if (rcl.RclVlrResult == null || rcl.RclVlrResult == "") rcl.RclVlrResult = "Inconclusivo";
        if (rcl.RclVias == null) rcl.RclVias = 0;
        if (rcl.RclConclusao == null || rcl.RclConclusao == "") rcl.RclConclusao = "?";
        if (rcl.RclIndAparelho == null || rcl.RclIndAparelho == "") rcl.RclIndAparelho = "N";


        string usr_codigo = claim.Usuario;

        // The requesting professional comes from the logged user's row. When UsrPsv is null, med
        // stays 0.
        var usrPsv = _SmartDbRcl.Usrs.Where(x => x.UsrLogin == usr_codigo).ToList().FirstOrDefault().UsrPsv;

        int med = 0;
        if (usrPsv != null)
            med = usrPsv.Value;

        // The type and code definition decides whether saving also opens a service order.
        var registro_clinico = _SmartDbRcl.Smks.Where(s => s.SmkCod == rcl.RclCod && s.SmkTipo == rcl.RclTpcod).FirstOrDefault();

        var now = _fusoHorario.ObterHoraUnidade();


        // When the flag is "S", builds a one-item order for the patient, priced at the contract
        // default, saves it through BLLOs.Gravar, and then stores the returned order number,
        // series and item number on the header.
        if (registro_clinico.SmkIndGeraOsRcl != null && registro_clinico.SmkIndGeraOsRcl == "S")
        {
            var paciente = _SmartDbRcl.Pacs.Where(p => p.PacReg == registroClinico.RclPac).FirstOrDefault();

            var _blltabpreco = _serviceProvider.GetRequiredService<BLLTabelaDePreco>();
            var bllos = _serviceProvider.GetRequiredService<BLLOs>();

            // The unit is set on the pricing service before ObterValorPadraoContrato is called
            // below.
            _blltabpreco.strStrCodUnidade = this.claim.Setor;
            _blltabpreco.strCodUnidade = this.claim.Setor;


            DTONovaOs novaOsDto = new DTONovaOs();
            novaOsDto.OsmPac = registroClinico.RclPac;
            novaOsDto.OsmDthr = now;
            novaOsDto.OsmMreq = med;
            novaOsDto.OsmAtend = "ASS";
            novaOsDto.OsmStr = claim.Setor;
            novaOsDto.OsmCnv = paciente.PacCnv;
            novaOsDto.OsmHspNum = rcl.RclHsp == null ? null : (int?)rcl.RclHsp;

            DTONovaSmm dtoItemOs = new DTONovaSmm();
            dtoItemOs.SmmTpcod = registroClinico.RclTpcod;
            dtoItemOs.SmmCod = registroClinico.RclCod;
            dtoItemOs.SmmNum = 1;
            dtoItemOs.SmmQt = bcc;
            dtoItemOs.SmmExec = "A";
            dtoItemOs.SmmSfat = "A";
            dtoItemOs.SmmStr = this.claim.Setor;
            dtoItemOs.SmmRep = claim.Usuario;
            dtoItemOs.SmmMed = med;
            dtoItemOs.SmmVlr = (float?)_blltabpreco.ObterValorPadraoContrato(registroClinico.RclPac, registroClinico.RclTpcod, registroClinico.RclCod).valor;

            novaOsDto.itens = new List<DTONovaSmm>();

            novaOsDto.itens.Add(dtoItemOs);


            DTONovaOs newOs = await bllos.Gravar(novaOsDto);

            rcl.RclOsm = newOs.OsmNum;
            rcl.RclOsmSerie = newOs.OsmSerie;
            // The order was built with exactly one item, so index 0 is that item.
            rcl.RclSmm = newOs.itens[0].SmmNum;
            _auditoria.IniciaQuery();
            // This save also writes the pending Rcd changes and header fields, this time under
            // audit. The save at the end then only covers headers whose type does not generate an
            // order.
            _SmartDbRcl.SaveChanges();

            _auditoria.RealizaAuditoria();
        }

        _SmartDbRcl.SaveChanges();

        return "OK";
    }

    /// <summary>
    /// Derives the two key numbers from each field name, and each value from the field's depois.
    /// For example, "F#D12_5X_9" becomes "F_D12_5X_9" and splits into F, D12, 5X, 9. After the last
    /// segment is dropped, "5X" loses its last character to give attribute 5, and "D12" loses its
    /// first to give descriptor 12. Names with fewer than three segments, or non-numeric
    /// remainders, throw.
    /// </summary>
    public List<Rcd> formatarDadosRecebidos(List<DtoDadosRecebidosFormulario> dados)
    {

        List<Rcd> retornoFormatado = new List<Rcd>();

        foreach (var item in dados)
        {


            if (item.campo.Contains("#"))
            {
                item.campo = item.campo.Replace("#", "_");
            }



            var campoSeparados = item.campo.Split('_').ToList();


            campoSeparados.RemoveAt(campoSeparados.Count - 1);


            string ultimoCampo = campoSeparados[campoSeparados.Count - 1];
            string atrNumRemovido = ultimoCampo.Substring(0, ultimoCampo.Length - 1);

            string penUltimoCampo = campoSeparados[campoSeparados.Count - 2];
            penUltimoCampo = penUltimoCampo.Substring(1);

            retornoFormatado.Add(new Rcd()
            {

                RcdDscCod = int.Parse(penUltimoCampo),
                RcdAtrNum = Convert.ToInt16(atrNumRemovido),
                RcdValor = item.depois,
                RcdUnid = string.Empty

            });


        }
        return retornoFormatado;

    }




    /// <summary>
    /// Serialises each field as "@#descriptor@attribute&amp;value". Descriptor 12, attribute 5 and
    /// value "abc" give "@#12@5&amp;abc". A stored row whose full key appears in alterados takes
    /// the altered row's value.
    /// </summary>
    public string formatarParaRclTxt(List<Rcd> originais, List<Rcd> alterados, List<Rcd> novos)
    {
        string formatado = string.Empty;

        foreach (var item in originais)
        {

            bool Alterado = false;

            foreach (var filho in alterados)
            {
                if (item.RcdRclPac == filho.RcdRclPac &&
                            item.RcdRclTpcod == filho.RcdRclTpcod &&
                            item.RcdRclCod == filho.RcdRclCod &&
                            item.RcdRclDthr == filho.RcdRclDthr &&
                            item.RcdDscCod == filho.RcdDscCod &&
                            item.RcdAtrNum == filho.RcdAtrNum)
                {
                    Alterado = true;

                    formatado += $"@#{filho.RcdDscCod}@{filho.RcdAtrNum}&{filho.RcdValor}";
                    break;
                }
            }

            if (!Alterado)
            {
                formatado += $"@#{item.RcdDscCod}@{item.RcdAtrNum}&{item.RcdValor}";
            }




        }

        // New fields are appended after all stored ones, in the order they were parsed.
        foreach (var item in novos)
        {
            formatado += $"@#{item.RcdDscCod}@{item.RcdAtrNum}&{item.RcdValor}";
        }


        return formatado;

    }

    
    /// <summary>
    /// Opens an Rda row linking the clinical record to a transcription id. The id comes from the
    /// "RDA" table counter, and the row is marked with RdaReportProcessado "N".
    /// </summary>
    private void NovoRDA(DTORegistroClinico rcl)
    {
        using var _SmartDbRcl = _smartDbRclContext.CreateDbContext();


        Rda rda = new Rda();

        rda.RdaRclPac = rcl.RclPac;
        rda.RdaRclTpcod = rcl.RclTpcod;
        rda.RdaRclCod = rcl.RclCod;
        rda.RdaRclDthr = rcl.RclDthr;
        rda.RdaTranscrId = rcl.RdaTranscrId;
        rda.RdaReportProcessado = "N";
        rda.RdaId = _contadorTabela.ObterContador("RDA", 0);
        _auditoria.IniciaQuery();
        _SmartDbRcl.Rdas.Add(rda);
        _SmartDbRcl.SaveChanges();

        _auditoria.RealizaAuditoria();
    }

    /// <summary>
    /// Locates the Rda by the webhook's transcription id and stores the report content serialised
    /// as JSON. Throws when no row carries that id.
    /// </summary>
    private void AtualizarRda(DTODAAIWebhook dtoWh)
    {
        using var _SmartDbRcl = _smartDbRclContext.CreateDbContext();

        Rda rda = _SmartDbRcl.Rdas.Where(x => x.RdaTranscrId == dtoWh.Id).FirstOrDefault();

        if (rda == null)
            throw new SmartErrorException("Registro cliníco vinculado a transcrição não encontrado");

        string jsonReport = JsonSerializer.Serialize(dtoWh.Report.Content);

        rda.RdaReport = jsonReport;
        _auditoria.IniciaQuery();
        _SmartDbRcl.Rdas.Update(rda);
        _SmartDbRcl.SaveChanges();

        _auditoria.RealizaAuditoria();
    }
}
