/*
 * Runs the API's printing, e-mail, text-template, signing, dictation-licence and webhook routes
 * end to end through the host that SmartApiFactory builds. Each test seeds rows with Banco, calls
 * a route through the authenticated client from Cliente, then checks the HTTP answer and the rows
 * left in the database. Printed PDFs come back as base64, and TextoDoPdf reads them into plain
 * words. E-mail goes to a local netDumbster server, and signing and dictation go to local HTTP
 * servers that record what they receive; configuration rows point at all of them. Every test in
 * the class shares one factory and one database, so seeds use distinct keys, check for existing
 * rows first, or delete configuration rows before rewriting them.
 */
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using netDumbster.smtp;
using Smart.Application.DTO.AssinaturaDigital;
using Smart.Application.DTO.Impressao;
using Smart.Application.Services.Cadastros;
using Smart.Application.Services.Clinico;
using Smart.Application.UTIL;
using Smart.CertificadoNuvem;
using Smart.LicencaDitado;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using UglyToad.PdfPig;

namespace BackEnd.Tests;

/// <summary>
/// Smart.Api's printing, e-mail, text templates, digital signature, dictation licence and webhook,
/// through the real program on the SQLite stand-in.
/// </summary>
[Collection("Programas")]
public class ApiDocumentosTests : IClassFixture<SmartApiFactory>
{
    /// <summary>
    /// The patient the constructor seeds and most tests reuse. It is a const because InlineData
    /// attributes pass it as an argument.
    /// </summary>
    private const int Paciente = 1301;
    private const int Orcamento = 1301;
    /// <summary>
    /// ConfigurarDaai links the ADMIN user to this provider. The dictation tests expect this CPF to
    /// be the one the configuration reports and the licence server receives.
    /// </summary>
    private const int PrestadorDitado = 1501;
    private const string CpfDitado = "12345678909";

    private readonly SmartApiFactory _factory;

    /// <summary>
    /// xUnit builds a new instance for every test while the fixture and its database live for the
    /// whole class. The seed must therefore run more than once without adding a second row with the
    /// same key.
    /// </summary>
    public ApiDocumentosTests(SmartApiFactory factory)
    {
        _factory = factory;
        Banco(db =>
        {
            // Returning 0 skips the insert on every run after the first. Banco needs a result, so
            // the lambda returns the count of saved rows.
            if (db.Pacs.Any(p => p.PacReg == Paciente))
                return 0;
            // The e-mail address matters to the e-mail test, which sends without an explicit
            // address and expects this one as the recipient.
            db.Pacs.Add(new Pac { PacReg = Paciente, PacNome = "MARIA TESTE", PacSexo = "F", PacNasc = new DateTime(1980, 5, 1), PacDreg = new DateTime(2025, 1, 1), PacEmail = "maria@teste.local" });
            return db.SaveChanges();
        });
    }

    // ---- Printing, e-mail, text templates ----

    [Fact]
    public async Task Impressao_Orcamento_GeraPdfComItensESubtotalMenosDesconto()
    {
        // The quote has two items, 2 × 25 = 50 and 1 × 15 = 15, so a subtotal of 65, and a
        // discount of 10, so a total of 55. This seed has no existence check, so the quote key can
        // be inserted only once per fixture.
        Banco(db =>
        {
            db.Orps.Add(new Orp { OrpNum = Orcamento, OrpPacReg = Paciente, OrpDthr = new DateTime(2026, 1, 10, 9, 0, 0), OrpIdade = 45, OrpCnvCod = "PAR", OrpUsrLogin = "ADMIN", OrpPsvSolic = 1, OrpValDesc = 10 });
            db.Iops.Add(new Iop { IopOrpNum = Orcamento, IopNum = 1, IopSmkTipo = "S", IopSmkCod = "HEMO", IopQtde = 2, IopValor = 25 });
            db.Iops.Add(new Iop { IopOrpNum = Orcamento, IopNum = 2, IopSmkTipo = "S", IopSmkCod = "GLI", IopQtde = 1, IopValor = 15 });
            return db.SaveChanges();
        });

        // The route takes the record type and its key in the JSON body. strCod picks the sector
        // whose layout is used.
        var resposta = await Cliente().PostAsync("/Impressao", Json(new { tipoRegistro = "ORP", orpNum = Orcamento, strCod = "001" }));

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        var texto = TextoDoPdf(json.RootElement.GetProperty("base64").GetString());
        // The item rows store only the codes HEMO and GLI, so the full exam names in the PDF must
        // be resolved from those codes by the print.
        Assert.Contains("MARIA TESTE", texto);
        Assert.Contains("HEMOGRAMA", texto);
        Assert.Contains("GLICOSE", texto);
        // ToString("N2") uses the test process's current culture. The assertion matches only if
        // the print formats numbers the same way.
        Assert.Contains(65m.ToString("N2"), texto);
        // 65 − 10 = 55: the printed total is the subtotal minus OrpValDesc.
        Assert.Contains(55m.ToString("N2"), texto);
    }

    /// <summary>A quote prints for a patient with no birth date and without a requesting professional.</summary>
    [Fact]
    public async Task Impressao_Orcamento_SemNascimentoNemSolicitante()
    {
        Banco(db =>
        {
            // The patient has no PacNasc, and the quote has no OrpPsvSolic and no OrpIdade. The
            // print has to cope with all three being empty.
            db.Pacs.Add(new Pac { PacReg = 1302, PacNome = "JOAO SEM NASCIMENTO", PacSexo = "M", PacDreg = new DateTime(2025, 1, 1) });
            db.Orps.Add(new Orp { OrpNum = 1302, OrpPacReg = 1302, OrpDthr = new DateTime(2026, 1, 10, 9, 0, 0), OrpCnvCod = "PAR", OrpUsrLogin = "ADMIN" });
            return db.SaveChanges();
        });

        var resposta = await Cliente().PostAsync("/Impressao", Json(new { tipoRegistro = "ORP", orpNum = 1302, strCod = "001" }));

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        Assert.Contains("JOAO SEM NASCIMENTO", TextoDoPdf(json.RootElement.GetProperty("base64").GetString()));
    }

    /// <summary>
    /// An unknown record type answers 200 with the error only in the body. A known type whose
    /// record is missing answers the custom status 491.
    /// </summary>
    [Theory]
    [InlineData("XYZ", 200, "ERRO - Documento não encontrado")]
    [InlineData("ORP", 491, "Orçamento especificado não foi encontrado")]
    public async Task Impressao_DocumentoInexistente(string tipo, int status, string mensagem)
    {
        // No quote with number 999999 is ever seeded, so the ORP case always misses.
        var resposta = await Cliente().PostAsync("/Impressao", Json(new { tipoRegistro = tipo, orpNum = 999999, strCod = "001" }));

        Assert.Equal(status, (int)resposta.StatusCode);
        Assert.Contains(mensagem, await resposta.Content.ReadAsStringAsync());
    }

    /// <summary>The exam order's print option picks the internal ("I", with the exam code) or the external ("E") items.</summary>
    [Theory]
    [InlineData("I", "HEMO - 1 HEMOGRAMA COMPLETO", "RAIO X")]
    [InlineData("E", "RAIO X", "HEMOGRAMA COMPLETO")]
    public async Task Impressao_PedidoDeExame_ImprimeOsItensDaOpcao(string opcao, string impresso, string omitido)
    {
        // Both theory cases use the same order key, so the Any check keeps the second case from
        // inserting the same rows again.
        var dthr = new DateTime(2026, 1, 11, 10, 0, 0);
        Banco(db =>
        {
            if (db.Pexs.Any(p => p.PexPac == Paciente && p.PexDthr == dthr))
                return 0;
            db.Pexs.Add(new Pex { PexPac = Paciente, PexDthr = dthr, PexDthrAgenda = dthr });
            // Two exams that differ in ExsPedInt below: the first item is marked "S" and the
            // second "N". The option sent in the request chooses which of them is printed.
            db.Exms.Add(new Exm { ExmCod = 1301, ExmOrdem = 1, ExmNome = "HEMOGRAMA COMPLETO", ExmSmkCod = "HEMO", ExmTipo = "L" });
            db.Exms.Add(new Exm { ExmCod = 1302, ExmOrdem = 2, ExmNome = "RAIO X", ExmSmkCod = "RX", ExmTipo = "I" });
            db.Exss.Add(new Exs { ExsPexPac = Paciente, ExsPexDthr = dthr, ExsExmCod = 1301, ExsItemId = 1, ExsPedInt = "S", ExsQtde = 1 });
            db.Exss.Add(new Exs { ExsPexPac = Paciente, ExsPexDthr = dthr, ExsExmCod = 1302, ExsItemId = 2, ExsPedInt = "N", ExsQtde = 1 });
            return db.SaveChanges();
        });

        // opcoes.tipoImpressaoPedido carries the "I" or "E" choice. The order is addressed by
        // patient and date-time, its composite key.
        var resposta = await Cliente().PostAsync("/Impressao", Json(new { tipoRegistro = "PEX", pexPac = Paciente, pexDthr = dthr, strCod = "001", opcoes = new { tipoImpressaoPedido = opcao } }));

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        var texto = TextoDoPdf(json.RootElement.GetProperty("base64").GetString());
        // For "I" the expected line puts the exam's SMK code before the name, so only a full match
        // of that line proves the internal layout was used.
        Assert.Contains(impresso, texto);
        Assert.DoesNotContain(omitido, texto);
    }

    /// <summary>A CPF stored with punctuation prints in the header's CPF field instead of failing the print.</summary>
    [Fact]
    public async Task Impressao_PedidoDeExame_CpfComPontuacaoNoCabecalho()
    {
        // This date-time repeats in another test, but the patient 1313 differs, so the order keys
        // do not collide.
        var dthr = new DateTime(2026, 1, 12, 10, 0, 0);
        Banco(db =>
        {
            // The CPF is stored already punctuated, the case this test covers; the header must
            // print it as stored.
            db.Pacs.Add(new Pac { PacReg = 1313, PacNome = "JOANA CPF", PacSexo = "F", PacNasc = new DateTime(1980, 5, 1), PacDreg = new DateTime(2025, 1, 1), PacNumcpf = "123.456.789-09" });
            db.Pexs.Add(new Pex { PexPac = 1313, PexDthr = dthr, PexDthrAgenda = dthr });
            db.Exms.Add(new Exm { ExmCod = 1313, ExmOrdem = 1, ExmNome = "GLICEMIA 13", ExmSmkCod = "GLI", ExmTipo = "L" });
            db.Exss.Add(new Exs { ExsPexPac = 1313, ExsPexDthr = dthr, ExsExmCod = 1313, ExsItemId = 1, ExsPedInt = "S", ExsQtde = 1 });
            // A header row for sector "013" only, so the request below picks it. Its RTF body
            // holds a form field named CPF, which the print fills from the patient.
            db.Cabs.Add(new Cab { CabTipo = "PEX", CabStrCod = "013", CabBanda = "C", CabNome = "PEDIDO 13", CabTexto = "{\\rtf1\\ansi CPF: " + CampoRtf("CPF") + "\\par}" });
            return db.SaveChanges();
        });

        var resposta = await Cliente().PostAsync("/Impressao", Json(new { tipoRegistro = "PEX", pexPac = 1313, pexDthr = dthr, strCod = "013" }));

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        Assert.Contains("123.456.789-09", TextoDoPdf(json.RootElement.GetProperty("base64").GetString()));
    }

    /// <summary>The special-control prescription shows the unit's name and, in the CNES field, its CNES code.</summary>
    [Fact]
    public async Task Impressao_ReceitaControleEspecial_CnesDaUnidade()
    {
        // The company carries the CNES code; sector 316 reaches it through StrEmpCod, and the
        // request names that sector.
        Banco(db =>
        {
            db.Emps.Add(new Emp { EmpCod = 1316, EmpRazSoc = "CLINICA 1316", EmpNomeFantasia = "CLINICA 1316", EmpStatus = "A", EmpCnes = "7654321" });
            db.Strs.Add(new Str { StrCod = "316", StrNome = "UNIDADE 316", StrResp = 1, StrEmpCod = 1316, StrCodorg = "316", StrStatus = "A" });
            db.Adps.Add(new Adp { AdpTipo = "A", AdpCod = "REP1316", AdpNome = "REPOUSO 1316", AdpStatus = "A" });
            // The prescription (Apm) number 16 is linked by PscApm to one item row; the Psc row
            // points at the repouso entry added above through PscTip and PscAdp.
            db.Apms.Add(new Apm { ApmPac = Paciente, ApmHsp = 0, ApmNum = 16, ApmMed = 1, ApmDthr = new DateTime(2026, 3, 4, 8, 0, 0) });
            db.Pscs.Add(new Psc { PscPac = Paciente, PscHsp = 0, PscNum = 16, PscApm = 16, PscTip = "A", PscAdp = "REP1316", PscMed = 1, PscDhini = new DateTime(2026, 3, 4, 8, 0, 0) });
            return db.SaveChanges();
        });

        // The REC record is addressed by patient, ApmHsp and ApmNum. The receitaControleEspecial
        // option selects the special-control layout.
        var resposta = await Cliente().PostAsync("/Impressao", Json(new { tipoRegistro = "REC", apmPac = Paciente, apmHsp = 0, apmNum = 16, strCod = "316", opcoes = new { receitaControleEspecial = true } }));

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        var texto = TextoDoPdf(json.RootElement.GetProperty("base64").GetString());
        // Expects the company's name followed by its EmpCnes value. This works because TextoDoPdf
        // joins the words of a page in order with single spaces.
        Assert.Contains("Unidade: CLINICA 1316 CNES: 7654321", texto);
    }

    /// <summary>A descriptor attribute field ("@descriptor#attribute") in the header prints the attribute's default text.</summary>
    [Fact]
    public async Task Impressao_PedidoDeExame_CampoDeAtributoNoCabecalho()
    {
        // Same date-time as the CPF test but the seeded patient, so the key differs. This seed is
        // not guarded and runs once per fixture.
        var dthr = new DateTime(2026, 1, 12, 10, 0, 0);
        Banco(db =>
        {
            db.Pexs.Add(new Pex { PexPac = Paciente, PexDthr = dthr, PexDthrAgenda = dthr });
            db.Exms.Add(new Exm { ExmCod = 1314, ExmOrdem = 1, ExmNome = "GLICEMIA 14", ExmSmkCod = "GLI", ExmTipo = "L" });
            db.Exss.Add(new Exs { ExsPexPac = Paciente, ExsPexDthr = dthr, ExsExmCod = 1314, ExsItemId = 1, ExsPedInt = "S", ExsQtde = 1 });
            // Attribute 1 of descriptor 1314, of type "V", with default text in AtrForm. The field
            // name "@1314#01V" below carries that descriptor number, the attribute number with two
            // digits, and the type.
            db.Atrs.Add(new Atr { AtrDsc = 1314, AtrNum = 1, AtrRot = "PREPARO", AtrTipo = "V", AtrForm = "JEJUM DE 8 HORAS" });
            db.Cabs.Add(new Cab { CabTipo = "PEX", CabStrCod = "014", CabBanda = "C", CabNome = "PEDIDO 14", CabTexto = "{\\rtf1\\ansi Preparo: " + CampoRtf("@1314#01V") + "\\par}" });
            return db.SaveChanges();
        });

        var resposta = await Cliente().PostAsync("/Impressao", Json(new { tipoRegistro = "PEX", pexPac = Paciente, pexDthr = dthr, strCod = "014" }));

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        // The default text from AtrForm appears, so the field was resolved to the attribute rather
        // than printed by its name.
        Assert.Contains("JEJUM DE 8 HORAS", TextoDoPdf(json.RootElement.GetProperty("base64").GetString()));
    }

    /// <summary>
    /// The report's margins come from the paper of the sector's header (sector 999 without an
    /// order); the certificate service (CONSULT/SMK_ATEST) keeps the document's own.
    /// </summary>
    [Fact]
    public async Task Impressao_Margens_DoPapelDoCabecalhoDoSetorOuDoProprioAtestado()
    {
        // Paper 1301 gives margins 500/600/700/800 and a width of 14800. Only the header of sector
        // 999 and type LDO uses it, through CabPplId.
        Banco(db =>
        {
            db.Ppls.Add(new Ppl { PplId = 1301, PplLargura = 14800, PplAltura = 21000, PplMEsq = 500, PplMDir = 600, PplMSup = 700, PplMInf = 800 });
            db.Cabs.Add(new Cab { CabTipo = "LDO", CabStrCod = "999", CabBanda = "C", CabNome = "CABECALHO 13", CabTexto = "{\\rtf1\\ansi cabecalho}", CabPplId = 1301 });
            // Marks ATEST13 as the certificate service through CONSULT/SMK_ATEST. A report with
            // that code keeps its own margins.
            db.Inis.Add(new Ini { IniIngCod = "CONSULT", IniCod = "SMK_ATEST", IniValor = "ATEST13" });
            return db.SaveChanges();
        });
        var cliente = Cliente();

        // HEMO is not the certificate service, so the margins come from the paper: origin PPL,
        // left 500, bottom 800, width 14800.
        using var papel = JsonDocument.Parse(await cliente.GetStringAsync("/Impressao/margens?rclCod=HEMO&tipoLaudo=03"));
        // ATEST13 matches the SMK_ATEST value, so the answer reports origin DOCUMENTO with
        // preservarDoDocumento set.
        using var atestado = JsonDocument.Parse(await cliente.GetStringAsync("/Impressao/margens?rclCod=ATEST13&tipoLaudo=03"));

        Assert.Equal("PPL", papel.RootElement.GetProperty("origem").GetString());
        Assert.Equal(500, papel.RootElement.GetProperty("margemEsquerda").GetInt32());
        Assert.Equal(800, papel.RootElement.GetProperty("margemInferior").GetInt32());
        Assert.Equal(14800, papel.RootElement.GetProperty("larguraPapel").GetInt32());
        Assert.Equal("DOCUMENTO", atestado.RootElement.GetProperty("origem").GetString());
        Assert.True(atestado.RootElement.GetProperty("preservarDoDocumento").GetBoolean());
    }

    /// <summary>
    /// A corrected record prints the header and footer stored with its own latest correction, not
    /// those of another record of the patient saved at the same time with a later correction.
    /// Asked of DescritorService itself: the print routes hand it only prescriptions and exam orders.
    /// </summary>
    [Fact]
    public async Task Impressao_CabecalhoDaCorrecao_DoProprioRegistro()
    {
        // Two records of the same patient share this date-time and differ only in RclCod. A lookup
        // that ignored the code could pick the other correction's header.
        var dthr = new DateTime(2026, 1, 13, 10, 0, 0);
        Banco(db =>
        {
            db.Rcls.Add(new Rcl { RclPac = Paciente, RclTpcod = "S", RclCod = "HEMO", RclDthr = dthr, RclStat = "L", RclMed = 1 });
            db.Rcls.Add(new Rcl { RclPac = Paciente, RclTpcod = "S", RclCod = "GLI", RclDthr = dthr, RclStat = "L", RclMed = 1 });
            // Each record gets its own correction number, 1301 for HEMO and 1302 for GLI. Each
            // correction stores a header row ("C") and a footer row ("R").
            db.RclRets.Add(new RclRet { RetNum = 1301, RetRclPac = Paciente, RetRclTpcod = "S", RetRclCod = "HEMO", RetRclDthr = dthr });
            db.RclRets.Add(new RclRet { RetNum = 1302, RetRclPac = Paciente, RetRclTpcod = "S", RetRclCod = "GLI", RetRclDthr = dthr });
            db.RetCabs.Add(new RetCab { CabRetNum = 1301, CabTipo = "C", CabRte = "CABECALHO HEMO" });
            db.RetCabs.Add(new RetCab { CabRetNum = 1301, CabTipo = "R", CabRte = "RODAPE HEMO" });
            db.RetCabs.Add(new RetCab { CabRetNum = 1302, CabTipo = "C", CabRte = "CABECALHO GLI" });
            db.RetCabs.Add(new RetCab { CabRetNum = 1302, CabTipo = "R", CabRte = "RODAPE GLI" });
            return db.SaveChanges();
        });
        // The service is resolved inside a scope that is disposed when the test ends, so scoped
        // dependencies are not taken from the root provider.
        using var scope = _factory.Services.CreateScope();

        var impressao = await scope.ServiceProvider.GetRequiredService<DescritorService>().BuscaCabecalhoAsync(
            new DTOImpressao { RclPac = Paciente, RclTpcod = "S", RclCod = "HEMO", RclDthr = dthr });

        // The HEMO record's header and footer come back, not those of the GLI record saved at the
        // same time.
        Assert.Equal("CABECALHO HEMO", impressao.regCab);
        Assert.Equal("RODAPE HEMO", impressao.regRod);
    }

    [Fact]
    public async Task Textos_ListaSemCorpoEObtemOTextoComOsDadosDoPaciente()
    {
        Banco(db =>
        {
            // Two templates in sector 001 with different types. The list for type L must return
            // only the first.
            db.Cabs.Add(new Cab { CabTipo = "L", CabStrCod = "001", CabBanda = "C", CabNome = "ATESTADO 13", CabTexto = "{\\rtf1\\ansi Paciente: " + CampoRtf("PACIENTE") + "\\par}" });
            db.Cabs.Add(new Cab { CabTipo = "R", CabStrCod = "001", CabBanda = "C", CabNome = "OUTRO 13", CabTexto = "{\\rtf1\\ansi outro}" });
            return db.SaveChanges();
        });
        var cliente = Cliente();

        var lista = await cliente.GetAsync("/Textos?tipo=L&setor=001");
        // CabNome is URL-encoded ("%20" for the space). pacReg names the patient whose data fills
        // the template's PACIENTE field.
        var texto = await cliente.GetAsync("/Textos/obtertextopaciente?tipo=L&setor=001&CabNome=ATESTADO%2013&pacReg=" + Paciente);

        Assert.Equal(HttpStatusCode.OK, lista.StatusCode);
        using var jsonLista = JsonDocument.Parse(await lista.Content.ReadAsStringAsync());
        var item = Assert.Single(jsonLista.RootElement.EnumerateArray());
        Assert.Equal("ATESTADO 13", item.GetProperty("cabNome").GetString());
        // The list leaves out the template body and returns an empty string for it.
        Assert.Equal("", item.GetProperty("cabTexto").GetString());

        Assert.Equal(HttpStatusCode.OK, texto.StatusCode);
        using var jsonTexto = JsonDocument.Parse(await texto.Content.ReadAsStringAsync());
        // The single-template route returns the filled text converted into a JSON document with a
        // "sections" property, not the stored RTF.
        var sfdt = jsonTexto.RootElement.GetProperty("cabTexto").GetString();
        Assert.Contains("MARIA TESTE", sfdt);
        Assert.Contains("\"sections\"", sfdt);
    }

    /// <summary>
    /// An unknown template name with an existing patient gives 491. An existing template with an
    /// unknown patient gives 490.
    /// </summary>
    [Theory]
    [InlineData("NAO EXISTE", Paciente, 491, "Texto não encontrado.")]
    [InlineData("ATESTADO 13B", 999999, 490, "Paciente não encontrado.")]
    public async Task Textos_ObterTextoSemTextoOuPaciente_Recusa(string nome, int pacReg, int status, string mensagem)
    {
        Banco(db =>
        {
            // Guarded because both theory cases run against the same database. When nothing was
            // added, SaveChanges returns 0.
            if (!db.Cabs.Any(c => c.CabNome == "ATESTADO 13B"))
                db.Cabs.Add(new Cab { CabTipo = "A", CabStrCod = "001", CabBanda = "C", CabNome = "ATESTADO 13B", CabTexto = "{\\rtf1\\ansi x}" });
            return db.SaveChanges();
        });

        // EscapeDataString keeps the spaces in the template names valid in the query string.
        var resposta = await Cliente().GetAsync($"/Textos/obtertextopaciente?tipo=A&setor=001&CabNome={Uri.EscapeDataString(nome)}&pacReg={pacReg}");

        Assert.Equal(status, (int)resposta.StatusCode);
        Assert.Contains(mensagem, await resposta.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task Email_EnviaODocumentoAoEmailDoPacientePeloSmtpEGuardaORegistro()
    {
        // The SMTP server listens on a free local port for this test only. The using disposes it
        // when the test ends.
        using var smtp = SimpleSmtpServer.Start(Maquina.PortaLivre());
        ConfigurarSmtp(smtp.Configuration.Port.ToString());
        // Only the base64 bytes are sent. The route attaches them as given and does not need a
        // quote 7 to exist.
        var pdf = Convert.ToBase64String(Encoding.ASCII.GetBytes("%PDF-1.4 documento de teste"));

        // No email parameter is given, so the message must go to the patient's stored PacEmail.
        var resposta = await Cliente().PostAsync($"/Email?paciente={Paciente}", Json(new { tipoRegistro = "ORP", orpNum = 7, strCod = "001", pdfBase64 = pdf }));

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        // The route answers with the bare JSON literal true.
        Assert.Equal("true", await resposta.Content.ReadAsStringAsync());
        var email = Assert.Single(smtp.ReceivedEmail);
        Assert.Equal("maria@teste.local", email.ToAddresses.Single().Address);
        Assert.Equal("Proposta Orçamentária", email.Subject);
        // The body quotes the quote number taken from the request (orpNum 7).
        Assert.Contains(email.MessageParts, p => p.BodyData.Contains("proposta orçamentária nº7", StringComparison.OrdinalIgnoreCase));
        // The send is logged in EnvEmails with status "EN", the recipient, and the same base64
        // that was sent.
        var registro = Banco(db => db.EnvEmails.AsNoTracking().Single(e => e.EnvEmailRclPac == Paciente && e.EnvEmailSubject == "Proposta Orçamentária"));
        Assert.Equal("EN", registro.EnvEmailStatus);
        Assert.Equal("maria@teste.local", registro.EnvEmailTo);
        Assert.Equal(pdf, registro.EnvEmailLaudo);
    }

    /// <summary>A stored attachment replaces the document: its own extension names the file and its document type the subject.</summary>
    [Fact]
    public async Task Email_ComAnexoGuardado_EnviaOArquivoAosEnderecosInformados()
    {
        using var smtp = SimpleSmtpServer.Start(Maquina.PortaLivre());
        ConfigurarSmtp(smtp.Configuration.Port.ToString());
        var arquivo = Encoding.ASCII.GetBytes("imagem do exame");
        Banco(db =>
        {
            // The document type's TdpDescr becomes the subject after "Anexo - ".
            db.Tdps.Add(new Tdp { TdpCod = "LX13", TdpDescr = "LAUDO EXTERNO" });
            // The stored image's ImgExtensao, "jpg", names the attachment anexo.jpg.
            db.Imgs.Add(new Img { ImgCod = 1301, ImgNome = "exame", ImgImagem = arquivo, ImgExtensao = "jpg", ImgTipoDoc = "LX13", ImgUsrLoginReg = "ADMIN" });
            return db.SaveChanges();
        });

        // The email parameter repeats, and each address becomes a recipient. The body has no
        // pdfBase64, so the attachment comes from imgCod alone.
        var resposta = await Cliente().PostAsync($"/Email?paciente={Paciente}&email=a@teste.local&email=b@teste.local&imgCod=1301", Json(new { tipoRegistro = "REC", strCod = "001" }));

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        var email = Assert.Single(smtp.ReceivedEmail);
        // The addresses are sorted so the check does not depend on the order of the recipient
        // list.
        Assert.Equal(new[] { "a@teste.local", "b@teste.local" }, email.ToAddresses.Select(a => a.Address).OrderBy(a => a));
        Assert.Equal("Anexo - LAUDO EXTERNO", email.Subject);
        Assert.Contains(email.MessageParts, p => p.HeaderData.Contains("anexo.jpg"));
    }

    /// <summary>A stored attachment sent with no record type at all.</summary>
    [Fact]
    public async Task Email_SoOAnexoGuardadoSemTipoDeRegistro_Envia()
    {
        using var smtp = SimpleSmtpServer.Start(Maquina.PortaLivre());
        ConfigurarSmtp(smtp.Configuration.Port.ToString());
        Banco(db =>
        {
            // No ImgTipoDoc here, so there is no document type to build a subject from.
            db.Imgs.Add(new Img { ImgCod = 1302, ImgNome = "avulso", ImgImagem = Encoding.ASCII.GetBytes("arquivo avulso"), ImgExtensao = "png", ImgUsrLoginReg = "ADMIN" });
            return db.SaveChanges();
        });

        // The body gives only the sector; the record type is absent.
        var resposta = await Cliente().PostAsync($"/Email?paciente={Paciente}&email=c@teste.local&imgCod=1302", Json(new { strCod = "001" }));

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        Assert.Contains(Assert.Single(smtp.ReceivedEmail).MessageParts, p => p.HeaderData.Contains("anexo.png"));
    }

    /// <summary>A send that can't go out leaves no log row.</summary>
    [Theory]
    [InlineData(0, "x@teste.local", "2525", 490, "Paciente não informado")]
    [InlineData(999999, "", "2525", 490, "Nenhum e-mail válido")]
    [InlineData(Paciente, "x@teste.local", "", 491, "SMART/SMTP_PORT")]
    public async Task Email_SemPacienteDestinatarioOuPortaSmtp_RecusaSemGravar(int paciente, string email, string porta, int status, string mensagem)
    {
        // An empty port writes an empty SMTP_PORT, the third case. No SMTP server runs in this
        // test, so every case has to be refused with its own message.
        ConfigurarSmtp(porta);
        // Counting the log rows before and after shows that a refused send writes nothing.
        int antes = Banco(db => db.EnvEmails.Count());

        // An empty email becomes "email=" in the query. In the second case, patient 999999 does
        // not exist, so no address is left to send to.
        var resposta = await Cliente().PostAsync($"/Email?paciente={paciente}&email={Uri.EscapeDataString(email)}",
            Json(new { tipoRegistro = "REC", strCod = "001", pdfBase64 = "JVBERg==" }));

        Assert.Equal(status, (int)resposta.StatusCode);
        Assert.Contains(mensagem, await resposta.Content.ReadAsStringAsync());
        Assert.Equal(antes, Banco(db => db.EnvEmails.Count()));
    }

    // ---- Digital signature ----

    /// <summary>A record counts as signed only when it links a signed document (series and number above 0).</summary>
    [Theory]
    [InlineData(1, null, null, false)]
    [InlineData(2, 126, 0, false)]
    [InlineData(3, 126, 3, true)]
    public async Task CertificarDigital_VerificaAssinaturaDoRegistro(int minuto, int? serie, int? numero, bool assinado)
    {
        // The minute differs per case, so each case inserts its own record key for the same
        // patient, type and code.
        var dthr = new DateTime(2026, 2, 1, 10, minuto, 0);
        Banco(db =>
        {
            // Null series and number, a number of 0, and a number above 0. Only the last case
            // counts as signed.
            db.Rcls.Add(new Rcl { RclPac = Paciente, RclTpcod = "S", RclCod = "HEMO", RclDthr = dthr, RclMed = 1, RclCdgSerie = serie, RclCdgNum = numero });
            return db.SaveChanges();
        });

        var resposta = await Cliente().PostAsync("/CertificarDigital/verificar-assinatura", Json(new { rclPac = Paciente, rclTpcod = "S", rclCod = "HEMO", rclDthr = dthr }));

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        // The body is the bare JSON boolean.
        Assert.Equal(assinado ? "true" : "false", await resposta.Content.ReadAsStringAsync());
    }

    /// <summary>
    /// assinar-laudo: the token is checked at the cloud-certificate service first (a wrong one is refused); once
    /// released, the prescription is printed and signed with the provider's A1 certificate, stored
    /// as a CDG document and the prescription marked as signed.
    /// </summary>
    [Fact]
    public async Task CertificarDigital_AssinaReceitaComCertificadoA1AposLiberarOToken()
    {
        const int prestador = 1403;
        const string cpf = "52998224725";
        // The local certificate server releases only token "654321" for this CPF.
        using var servidorCertificado = new ServidorCertificadoNuvem(Maquina.PortaLivre(), new Dictionary<string, string> { [cpf] = "654321" });
        using var chave = RSA.Create(2048);
        // A self-signed 2048-bit RSA certificate whose subject carries the provider's name and CPF
        // after a colon. Its validity starts a day back, so it is already valid when the signing
        // runs.
        using var certificado = new CertificateRequest("CN=DR A1:" + cpf, chave, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
            .CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
        Banco(db =>
        {
            db.Psvs.Add(new Psv { PsvCod = prestador, PsvNome = "DR A1", PsvCpf = cpf });
            db.CertPsvs.Add(new CertPsv { CertPsvPsvCod = prestador, CertPsvCertId = 4, CertPsvAtivo = "S" });
            // The PFX and its password are stored encrypted with CertA1Crypto. The PFX is exported
            // with the same password that is stored, so the program can open it.
            db.CertA1s.Add(new CertA1
            {
                CertA1Id = prestador, CertA1PsvCod = prestador, CertA1NomeArquivo = "a1", CertA1ExtensaoArquivo = "pfx", CertA1Identificador = cpf,
                CertA1Arquivo = CertA1Crypto.EncryptBytes(certificado.Export(X509ContentType.Pfx, "senha-a1")),
                CertA1Senha = CertA1Crypto.EncryptTexto("senha-a1")
            });
            db.Apms.Add(new Apm { ApmPac = Paciente, ApmHsp = 1, ApmNum = 14, ApmMed = prestador, ApmDthr = new DateTime(2026, 3, 1, 8, 0, 0) });
            // Other tests rewrite these rows on the shared database. They are removed first so
            // that only this test's addresses remain.
            db.Inis.RemoveRange(db.Inis.Where(i => i.IniIngCod == "OCUP" && i.IniCod.StartsWith("CERT_")));
            db.Inis.Add(new Ini { IniIngCod = "OCUP", IniCod = "CERT_WS", IniValor = servidorCertificado.Endereco });
            db.Inis.Add(new Ini { IniIngCod = "OCUP", IniCod = "CERT_REST", IniValor = servidorCertificado.Endereco + "rest" });
            db.Inis.Add(new Ini { IniIngCod = "OCUP", IniCod = "CERT_APPID", IniValor = "smart" });
            return db.SaveChanges();
        });
        // The same prescription body is sent twice, first with the wrong token and then with the
        // right one.
        var receita = new { tipoRegistro = "REC", apmPac = Paciente, apmHsp = 1, apmNum = 14, apmDthr = new DateTime(2026, 3, 1, 8, 0, 0), strCod = "001" };
        string rota = $"/CertificarDigital/assinar-laudo?psvCod={prestador}&usrLogin=ADMIN&rclTipo=REC&token=";

        // The wrong token must be refused with 490 before anything is signed, so the second call
        // starts from an unsigned prescription.
        var recusada = await Cliente().PostAsync(rota + "000000", Json(receita));
        var assinada = await Cliente().PostAsync(rota + "654321", Json(receita));

        Assert.Equal(490, (int)recusada.StatusCode);
        Assert.Contains("Senha incorreta", await recusada.Content.ReadAsStringAsync());
        Assert.Equal(HttpStatusCode.OK, assinada.StatusCode);
        using var json = JsonDocument.Parse(await assinada.Content.ReadAsStringAsync());
        // The response's cdgNum finds the stored document, and its title must be PRESCRICAO.
        int numero = json.RootElement.GetProperty("cdgNum").GetInt32();
        var cdg = Banco(db => db.Cdgs.AsNoTracking().Single(c => c.CdgNum == numero && c.CdgTitulo == "PRESCRICAO"));
        Assert.Equal("[Certificado Digital A1]", cdg.CdgAssInfo);
        Assert.Equal(Paciente, cdg.CdgPacReg);
        // The stored CdgTexto is base64 of the signed file. ValidarAssinatura checks it with an
        // empty set of names; the service is built with three null arguments because only this
        // check is used.
        Assert.Equal(DTOValidacaoAssinatura.StatusValida, new AssinarDocService(null, null, null).ValidarAssinatura(Convert.FromBase64String(cdg.CdgTexto), new HashSet<string>()).Status);
        var apm = Banco(db => db.Apms.AsNoTracking().Single(a => a.ApmPac == Paciente && a.ApmNum == 14));
        // The prescription is marked "S" and points at the stored document's series and number.
        Assert.Equal("S", apm.ApmIndAss);
        Assert.Equal((cdg.CdgSerie, cdg.CdgNum), (apm.ApmCdgSerie, apm.ApmCdgNum));
    }

    /// <summary>
    /// assinar-laudo with the cloud certificate: once the token is released, an upload the REST
    /// address refuses stops the signing with its own error instead of sending the error text on
    /// as the document's hash.
    /// </summary>
    [Fact]
    public async Task CertificarDigital_UploadRecusado_ParaSemPedirAssinatura()
    {
        const int prestador = 1405;
        const string cpf = "39053344705";
        using var servidorCertificado = new ServidorCertificadoNuvem(Maquina.PortaLivre(), new Dictionary<string, string> { [cpf] = "445566" });
        // The REST address points at a ServidorLicencaDitado, which records each request and
        // refuses this upload.
        using var servidorRecusa = new ServidorLicencaDitado(Maquina.PortaLivre());
        Banco(db =>
        {
            db.Psvs.Add(new Psv { PsvCod = prestador, PsvNome = "DR NUVEM", PsvCpf = cpf });
            db.CertPsvs.Add(new CertPsv { CertPsvPsvCod = prestador, CertPsvCertId = 3, CertPsvAtivo = "S" });
            db.Apms.Add(new Apm { ApmPac = Paciente, ApmHsp = 1, ApmNum = 16, ApmMed = prestador, ApmDthr = new DateTime(2026, 3, 3, 8, 0, 0) });
            db.Inis.RemoveRange(db.Inis.Where(i => i.IniIngCod == "OCUP" && i.IniCod.StartsWith("CERT_")));
            db.Inis.AddRange(new Ini { IniIngCod = "OCUP", IniCod = "CERT_WS", IniValor = servidorCertificado.Endereco },
                new Ini { IniIngCod = "OCUP", IniCod = "CERT_REST", IniValor = servidorRecusa.Endereco + "rest" },
                new Ini { IniIngCod = "OCUP", IniCod = "CERT_APPID", IniValor = "smart" });
            return db.SaveChanges();
        });

        var resposta = await Cliente().PostAsync($"/CertificarDigital/assinar-laudo?psvCod={prestador}&usrLogin=ADMIN&rclTipo=REC&token=445566",
            Json(new { tipoRegistro = "REC", apmPac = Paciente, apmHsp = 1, apmNum = 16, apmDthr = new DateTime(2026, 3, 3, 8, 0, 0), strCod = "001" }));

        // The signing stops with 491 and its own message.
        Assert.Equal(491, (int)resposta.StatusCode);
        Assert.Contains("Falha ao realizar assinatura", await resposta.Content.ReadAsStringAsync());
        // Exactly one request reached the refusing server, at /rest, so nothing more was sent
        // after the refused upload.
        Assert.Equal("/rest", Assert.Single(servidorRecusa.Recebidos).Caminho);
    }

    /// <summary>The cloud-certificate token check needs its addresses and the provider's CPF before any call goes out.</summary>
    [Theory]
    [InlineData(false, "12345678909", "Parâmetros de assinatura do Certillion não configurados")]
    [InlineData(true, null, "CPF do prestador não cadastrado")]
    public async Task CertificarDigital_ValidarTokenSemConfiguracaoOuCpf_Responde490(bool configurado, string cpf, string mensagem)
    {
        // Each case has its own provider code, so the Psv inserts do not collide.
        int prestador = configurado ? 1402 : 1401;
        Banco(db =>
        {
            db.Psvs.Add(new Psv { PsvCod = prestador, PsvNome = "DR ASSINA", PsvCpf = cpf });
            db.Inis.RemoveRange(db.Inis.Where(i => i.IniIngCod == "OCUP" && i.IniCod.StartsWith("CERT_")));
            // In the configured case the three addresses exist but are only stored. The expected
            // refusal for the missing CPF has to come before any call to them.
            if (configurado)
                foreach (var cod in new[] { "CERT_WS", "CERT_REST", "CERT_APPID" })
                    db.Inis.Add(new Ini { IniIngCod = "OCUP", IniCod = cod, IniValor = "http://127.0.0.1:9/" + cod });
            return db.SaveChanges();
        });
        var cliente = Cliente();
        // This route reads the login from a request header rather than from the query.
        cliente.DefaultRequestHeaders.Add("usrLogin", "ADMIN");

        var resposta = await cliente.PostAsync("/CertificarDigital/validar-token", Json(new { psvCod = prestador }));

        Assert.Equal(490, (int)resposta.StatusCode);
        Assert.Contains(mensagem, await resposta.Content.ReadAsStringAsync());
    }

    /// <summary>
    /// The first signing after a start writes the document's key in code page 1252, which the
    /// program registers at its start; with a certifier whose signing is not implemented (CertSign)
    /// the call then ends at that certifier's own answer. The registration is process-wide and
    /// earlier tests here make it on the way, so this runs the program in a process of its own, on
    /// this fixture's database.
    /// </summary>
    [Fact]
    public async Task CertificarDigital_PrimeiraAssinaturaAposIniciar_GeraAChaveDoDocumento()
    {
        const int prestador = 1404;
        const string cpf = "11144477735";
        using var servidorCertificado = new ServidorCertificadoNuvem(Maquina.PortaLivre(), new Dictionary<string, string> { [cpf] = "112233" });
        Banco(db =>
        {
            db.Psvs.Add(new Psv { PsvCod = prestador, PsvNome = "DR PRIMEIRA", PsvCpf = cpf });
            db.CertPsvs.Add(new CertPsv { CertPsvPsvCod = prestador, CertPsvCertId = 2, CertPsvAtivo = "S" });
            db.Apms.Add(new Apm { ApmPac = Paciente, ApmHsp = 1, ApmNum = 15, ApmMed = prestador, ApmDthr = new DateTime(2026, 3, 2, 8, 0, 0) });
            db.Inis.RemoveRange(db.Inis.Where(i => i.IniIngCod == "OCUP" && i.IniCod.StartsWith("CERT_")));
            foreach (var (cod, valor) in new[] { ("CERT_WS", servidorCertificado.Endereco), ("CERT_REST", servidorCertificado.Endereco + "rest"), ("CERT_APPID", "smart") })
                db.Inis.Add(new Ini { IniIngCod = "OCUP", IniCod = cod, IniValor = valor });
            return db.SaveChanges();
        });
        // A free port for the separate program, so it does not clash with the in-process host.
        var endereco = $"http://127.0.0.1:{Maquina.PortaLivre()}";
        // The program starts from the Smart.Api project folder found from Maquina.Raiz(). It runs
        // the Smart.Api.dll copied into the test's output directory, with --urls set to the chosen
        // address.
        var inicio = new System.Diagnostics.ProcessStartInfo("dotnet") { RedirectStandardOutput = true, WorkingDirectory = Path.Combine(Maquina.Raiz(), "Smart.Api") };
        foreach (var argumento in new[] { Path.Combine(AppContext.BaseDirectory, "Smart.Api.dll"), "--urls", endereco })
            inicio.ArgumentList.Add(argumento);
        // The child process gets this fixture's connection string, so it reads the rows seeded
        // above.
        inicio.Environment["SMART_CONEXAO"] = Banco(db => db.Database.GetConnectionString());
        using var programa = System.Diagnostics.Process.Start(inicio);
        // Reading the redirected output asynchronously drains the pipe, so the child does not
        // block when the buffer fills.
        programa.BeginOutputReadLine();
        try
        {
            using var cliente = new HttpClient { BaseAddress = new Uri(endereco) };
            // The in-process client's Authorization header is reused, so the separate program
            // accepts the same credentials.
            cliente.DefaultRequestHeaders.Authorization = Cliente().DefaultRequestHeaders.Authorization;
            // Waits until /Versao answers before sending the signing request.
            await Iniciado(cliente, programa);

            var resposta = await cliente.PostAsync($"/CertificarDigital/assinar-laudo?psvCod={prestador}&usrLogin=ADMIN&rclTipo=REC&token=112233",
                Json(new { tipoRegistro = "REC", apmPac = Paciente, apmHsp = 1, apmNum = 15, apmDthr = new DateTime(2026, 3, 2, 8, 0, 0), strCod = "001" }));

            // The call reaches the certifier's own "not implemented" answer (490). Ending there
            // shows the document key was written without failing.
            Assert.Equal(490, (int)resposta.StatusCode);
            Assert.Contains("Assinatura via CertSign ainda n", await resposta.Content.ReadAsStringAsync());
        }
        finally
        {
            // Kill(true) ends the whole process tree, and WaitForExit makes sure it is gone. Both
            // run in finally, so a failed assertion does not leave the program running.
            programa.Kill(true);
            programa.WaitForExit();
        }
    }

    // ---- Dictation licence and webhook ----

    [Fact]
    public async Task Daai_LicencaRecusadaPeloServidor_PendenciasSeguemGuardadas()
    {
        // The local licence server refuses what it receives and records each path and body.
        using var servidor = new ServidorLicencaDitado(Maquina.PortaLivre());
        ConfigurarDaai(servidor.Endereco);
        var cliente = Cliente();

        var configuracao = await cliente.GetAsync("/Daai/verificar-configuracao");
        // The pending entry holds connection id 77 and procedure CONSULTA. It must survive the
        // refused licence.
        var pendencia = await cliente.PostAsync($"/Daai/adicionar-pendencia?cpf={CpfDitado}&idConexao=77&procedimento=CONSULTA&duracao=30&status=OK", null);
        var licenca = await cliente.PostAsync($"/Daai/validar-licenca?cpf={CpfDitado}", null);

        using var jsonConfiguracao = JsonDocument.Parse(await configuracao.Content.ReadAsStringAsync());
        // The configuration counts as set, and the professional's CPF comes from the provider
        // linked to ADMIN by ConfigurarDaai.
        Assert.True(jsonConfiguracao.RootElement.GetProperty("configurado").GetBoolean());
        Assert.Equal(CpfDitado, jsonConfiguracao.RootElement.GetProperty("cpfProfissional").GetString());
        Assert.Equal(HttpStatusCode.OK, pendencia.StatusCode);
        Assert.Equal(HttpStatusCode.OK, licenca.StatusCode);
        using var jsonLicenca = JsonDocument.Parse(await licenca.Content.ReadAsStringAsync());
        // A refused licence still answers 200; the refusal is in sucesso and mensagemErro.
        Assert.False(jsonLicenca.RootElement.GetProperty("sucesso").GetBoolean());
        Assert.Contains("Licença recusada", jsonLicenca.RootElement.GetProperty("mensagemErro").GetString());
        // Exactly one request, to the DaaiCfgUrla path, carrying the CPF and the pending
        // procedure.
        var (caminho, corpo) = Assert.Single(servidor.Recebidos);
        Assert.Equal("/auth", caminho);
        Assert.Contains(CpfDitado, corpo);
        Assert.Contains("CONSULTA", corpo);
        // The pending row is still stored with its connection id after the refusal.
        Assert.Equal(77, Banco(db => db.DaaiPnds.AsNoTracking().Single(p => p.DaaiPndPsvCpf == CpfDitado).DaaiPndApiId));
    }

    [Theory]
    [InlineData("registrar-uso", "&procedimento=CONSULTA&profissional=X&duracao=30&status=OK")]
    [InlineData("liberar-licenca", "")]
    public async Task Daai_UsoRecusadoPeloServidor_Responde490(string rota, string parametros)
    {
        using var servidor = new ServidorLicencaDitado(Maquina.PortaLivre());
        ConfigurarDaai(servidor.Endereco);

        // Both routes send to the registration address (DaaiCfgUrlr). When the server refuses,
        // both answer 490 with the same message.
        var resposta = await Cliente().PostAsync($"/Daai/{rota}?cpf={CpfDitado}&idConexao=5&token=t{parametros}", null);

        Assert.Equal(490, (int)resposta.StatusCode);
        Assert.Contains("Erro ao registrar uso DAAI", await resposta.Content.ReadAsStringAsync());
        Assert.Equal("/reg", Assert.Single(servidor.Recebidos).Caminho);
    }

    [Fact]
    public async Task Webhook_SemToken_GuardaORelatorioNaTranscricao()
    {
        Banco(db =>
        {
            // The transcription starts as processed ("S"), so the test can see the webhook reset
            // it.
            db.Rdas.Add(new Rda { RdaId = 1501, RdaRclPac = Paciente, RdaTranscrId = "consulta-1501", RdaReportProcessado = "S" });
            return db.SaveChanges();
        });
        var corpo = "{\"data\":{\"id\":\"consulta-1501\",\"report\":\"texto ditado\"}}";

        // The plain factory client carries no Authorization header, so the route must accept calls
        // without a token.
        var resposta = await _factory.CreateClient().PostAsync("/Webhook", new StringContent(corpo, Encoding.UTF8, "application/json"));

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        var rda = Banco(db => db.Rdas.AsNoTracking().Single(r => r.RdaId == 1501));
        // The whole request body is stored as the report, not just data.report, and the processed
        // flag returns to "N".
        Assert.Equal(corpo, rda.RdaReport);
        Assert.Equal("N", rda.RdaReportProcessado);
    }

    [Theory]
    [InlineData("{\"data\":{}}", "campo data.id não encontrado")]
    [InlineData("{\"data\":{\"id\":\"\"}}", "data.id vazio")]
    [InlineData("{\"data\":{\"id\":\"desconhecida\"}}", "Transcrição não encontrada")]
    public async Task Webhook_SemTranscricaoValida_Responde490(string corpo, string mensagem)
    {
        var resposta = await _factory.CreateClient().PostAsync("/Webhook", new StringContent(corpo, Encoding.UTF8, "application/json"));

        Assert.Equal(490, (int)resposta.StatusCode);
        Assert.Contains(mensagem, await resposta.Content.ReadAsStringAsync());
    }

    // ---- helpers ----

    private void ConfigurarSmtp(string porta)
    {
        Banco(db =>
        {
            // Saved before the new rows are added, so the old SMTP_ rows are deleted in the
            // database before rows with the same codes go in.
            db.Inis.RemoveRange(db.Inis.Where(i => i.IniIngCod == "SMART" && i.IniCod.StartsWith("SMTP_")));
            db.SaveChanges();
            // SMTP_SSL "N" matches the plain local server. The port is written as given, so an
            // empty string leaves SMTP_PORT empty.
            foreach (var (cod, valor) in new[] { ("SMTP_HOST", "127.0.0.1"), ("SMTP_PORT", porta), ("SMTP_SSL", "N"), ("SMTP_FROM", "clinica@teste.local") })
                db.Inis.Add(new Ini { IniIngCod = "SMART", IniCod = cod, IniValor = valor });
            return db.SaveChanges();
        });
    }

    private void ConfigurarDaai(string endereco)
    {
        Banco(db =>
        {
            // Replaces every dictation configuration row. Its addresses end in "auth" and "reg",
            // the paths the dictation tests expect.
            db.DaaiCfgs.RemoveRange(db.DaaiCfgs);
            db.DaaiCfgs.Add(new DaaiCfg { DaaiCfgApikey = "chave-15", DaaiCfgUrla = endereco + "auth", DaaiCfgUrlr = endereco + "reg" });
            if (!db.Psvs.Any(p => p.PsvCod == PrestadorDitado))
                db.Psvs.Add(new Psv { PsvCod = PrestadorDitado, PsvNome = "DR DITADO", PsvCpf = CpfDitado });
            // Linking ADMIN to the provider is what gives the dictation routes its CPF.
            db.Usrs.Single(u => u.UsrLogin == "ADMIN").UsrPsv = PrestadorDitado;
            db.SaveChanges();
            // Sets the column on every cfg row. The number of updated rows is returned as Banco's
            // result.
            return db.Database.ExecuteSqlInterpolated($"UPDATE cfg SET cfg_clt_cod_mw20 = {15}");
        });
    }

    /// <summary>
    /// Builds an RTF FORMTEXT field whose name and shown result are both nome. The print looks the
    /// field up by that name.
    /// </summary>
    private static string CampoRtf(string nome) =>
        "{\\field{\\*\\fldinst{ FORMTEXT}{\\formfield{\\fftype0\\fftypetxt0{\\ffname " + nome + "}}}}{\\fldrslt " + nome + "}}";

    /// <summary>
    /// Words on a page are joined with single spaces and pages with newlines. A multi-word phrase
    /// matches only when its words sit in order on one page.
    /// </summary>
    private static string TextoDoPdf(string base64)
    {
        using var pdf = PdfDocument.Open(Convert.FromBase64String(base64));
        return string.Join("\n", pdf.GetPages().Select(p => string.Join(" ", p.GetWords().Select(w => w.Text))));
    }

    /// <summary>Waits until the started program answers /Versao.</summary>
    private static async Task Iniciado(HttpClient cliente, System.Diagnostics.Process programa)
    {
        // 240 tries with 250 ms between them gives the 60 s the failure message states.
        for (var tentativa = 0; tentativa < 240; tentativa++)
        {
            // If the child has already exited, the test fails at once instead of polling for the
            // full minute.
            Assert.False(programa.HasExited, "Smart.Api parou ao iniciar.");
            try
            {
                if ((await cliente.GetAsync("/Versao")).IsSuccessStatusCode)
                    return;
            }
            catch (HttpRequestException)
            {
            }
            await Task.Delay(250);
        }
        Assert.Fail("Smart.Api não respondeu em 60 s.");
    }

    /// <summary>
    /// Anonymous objects keep their lower-case property names. System.Text.Json writes DateTime
    /// values in ISO 8601.
    /// </summary>
    private static StringContent Json(object corpo) => new(JsonSerializer.Serialize(corpo), Encoding.UTF8, "application/json");

    /// <summary>
    /// A client signed in as ADMIN for sector 001, as most routes here require.
    /// </summary>
    private HttpClient Cliente() => _factory.Cliente("ADMIN", "001");

    private T Banco<T>(Func<SmartDbContext, T> consulta) => _factory.Banco(consulta);
}
