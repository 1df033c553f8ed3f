/*
 * Configures and starts the web API. It reads the JWT settings and sets up bearer authentication.
 * It decrypts the database settings from environment variables to build one InfoBancoService and
 * the database contexts. It registers the infrastructure, services and repositories, all scoped to
 * the request unless marked otherwise. Then it builds the app, orders the middleware pipeline and
 * runs. Every registration must come before builder.Build(), and the order of the Use calls is the
 * order each request passes through them.
 */
using Microsoft.IdentityModel.Tokens;
using Oracle.ManagedDataAccess.Client;
using Smart.Api.Shared.Middleware;
using Smart.Application;
using Smart.Application.Constantes;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Interfaces.Services;
using Smart.Application.Extensions;
using Smart.Application.Services;
using Smart.Application.Services.Atendimento;
using Smart.Application.Services.Cadastros;
using Smart.Application.Services.Clinico;
using Smart.Application.Services.Clinico.RegistroClinico;
using Smart.Application.Services.Financeiro;
using Smart.Application.Services.Lab;
using Smart.Application.Services.Operacional;
using Smart.Application.Services.Sus;
using Smart.Application.ServiceUtil;
using Smart.Application.UTIL.Syncfusion;
using Smart.Infrastructure;
using Smart.Infrastructure.Extensao;
using Smart.Infrastructure.Integracao;
using Smart.Infrastructure.Metrics;
using Smart.Infrastructure.Persistence.Context;
using Smart.Infrastructure.Persistence.Repositories;
using Smart.Infrastructure.Persistence.Repositories.Clinico;
using Smart.Infrastructure.Persistence.Repositories.LabApoio;
using Smart.Infrastructure.Persistence.Uow;
using Smart.LaudoGen.Core.Extensions;
using Smart.Util;
using System.Text;

// Code pages (windows-1252) for the signature keys and the RTF, once for the whole program.
Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddControllers();

// Startup stops with InvalidOperationException when Jwt:Secret is missing, so the app never runs
// without a signing key; the key is the UTF-8 bytes of that string.
var jwtSecret = builder.Configuration["Jwt:Secret"] ?? throw new InvalidOperationException("Jwt:Secret não configurado.");
var key = Encoding.UTF8.GetBytes(jwtSecret);

builder.Services
    .AddAuthentication("Bearer")
    .AddJwtBearer(options =>
    {
        // A token is accepted only when its issuer, audience, expiry and signature all match;
        // issuer and audience come from Jwt:Issuer and Jwt:Audience, and the signature is checked
        // with the same symmetric key built from Jwt:Secret.
        options.TokenValidationParameters = new TokenValidationParameters
        {
            ValidateIssuer = true,
            ValidateAudience = true,
            ValidateLifetime = true,
            ValidateIssuerSigningKey = true,
            ValidIssuer = builder.Configuration["Jwt:Issuer"],
            ValidAudience = builder.Configuration["Jwt:Audience"],
            IssuerSigningKey = new SymmetricSecurityKey(key)
        };
    });

#region parametros do banco

// Each setting names an environment variable whose value is read and then decrypted.
string usaGateway = builder.Configuration["UsaGateway"];
// conexao is the single connection string used below to find the database name, to build the
// DbContexts and to fill InfoBancoService.
string conexao = UtilFormatarDados.Decrypt(VariaveisAmbiente.RecuperarInformacao(builder.Configuration["IdConexao"]));
string idTipoDb = UtilFormatarDados.Decrypt(VariaveisAmbiente.RecuperarInformacao(builder.Configuration["IdTipoDb"]));
string idTipoAmbiente = UtilFormatarDados.Decrypt(VariaveisAmbiente.RecuperarInformacao(builder.Configuration["IdTipoAmbiente"]));
// The prefix is read through the IdVersaoOracle key and is trimmed further down only when it has a
// value.
string idPrefixo = UtilFormatarDados.Decrypt(VariaveisAmbiente.RecuperarInformacao(builder.Configuration["IdVersaoOracle"]));

// A failure while reading VERSAO does not stop startup; Informacoes.Versao is then left as it was.
try
{
    // Informacoes.Versao is overwritten only when the variable has a non-empty value; the variable
    // is read again for the assignment.
    if (!string.IsNullOrEmpty(VariaveisAmbiente.RecuperarInformacao("VERSAO")))
    {
        Informacoes.Versao = VariaveisAmbiente.RecuperarInformacao("VERSAO");
    }
}
catch (Exception)
{
}

// The non-empty check leaves a null or empty prefix as it is and trims any other value.
if (!string.IsNullOrEmpty(idPrefixo)) { idPrefixo = idPrefixo.Trim(); }

// The name is picked by an exact, case-sensitive match on idTipoDb: "SQLSERVER" takes the catalog,
// "SQLITE" the data source, and anything else, "sqlserver" included, is parsed as an Oracle
// string.
string databaseName;
if (idTipoDb.Equals("SQLSERVER"))
{
    // For SQL Server the name is the Initial Catalog of the connection string; a malformed string
    // throws here and startup stops.
    databaseName = new System.Data.SqlClient.SqlConnectionStringBuilder(conexao).InitialCatalog;
}
else if (idTipoDb.Equals("SQLITE"))
{
    databaseName = new Microsoft.Data.Sqlite.SqliteConnectionStringBuilder(conexao).DataSource;
}
else
{
    // For Oracle the name is the connection's Data Source, meaning the alias or descriptor, not a
    // schema.
    databaseName = new OracleConnectionStringBuilder(conexao).DataSource;
}

// One object holds all the decrypted database settings and the derived name for the whole process.
var infoBanco = new InfoBancoService(conexao, idTipoDb, idTipoAmbiente, idPrefixo, databaseName, usaGateway);

// It is registered as a singleton instance, so every resolution gets this same object, which is
// also handed to QueryableExtensions below.
builder.Services.AddSingleton(infoBanco);
// The DbContext setup takes the same decrypted type, connection and prefix, so it has to run after
// they are resolved.
builder.Services.SetarContextoEmDbContextsDomain(idTipoDb, conexao, idPrefixo);
// This is static, one-time setup done at startup, before any request can use the query extensions.
QueryableExtensions.Configure(infoBanco);

#endregion

builder.Services.AddMemoryCache();
builder.Services.AddHttpClient();
builder.Services.AddSingleton(TimeProvider.System);
// Any class asking for Counter<int> gets this single counter, paciente_buscas_total with unit
// {buscas}, taken from the patient meter.
builder.Services.AddSingleton(ApplicationMetrics.PacienteMeter.CreateCounter<int>("paciente_buscas_total", "{buscas}", "Número total de consulta de pacientes realizadas."));
// PacienteMetrics is built on the same meter as the counter above, so both report under that
// meter.
builder.Services.AddSingleton<IPacienteMetrics>(sp => new PacienteMetrics(ApplicationMetrics.PacienteMeter));

// Scoped registrations give one instance per HTTP request, shared by everything resolved within
// that request.
builder.Services.AddScoped<IRequestContext, RequestContext>();
builder.Services.AddScoped<IRequestContextLabApoio, RequestContextLabApoio>();
builder.Services.AddScoped<IUnitOfWork, UnitOfWork>();
builder.Services.AddScoped<DatabaseSmart>();
builder.Services.AddScoped<DataBaseFuncaoAcesso>();
builder.Services.AddScoped<SmartDbContextFactory>();
builder.Services.AddScoped<Ini>();
// IIni resolves to the same scoped Ini instance as the concrete type, so both see the same state
// within a request.
builder.Services.AddScoped<IIni>(sp => sp.GetRequiredService<Ini>());
builder.Services.AddScoped<Tempo>();
builder.Services.AddScoped<SyncFusion>();
builder.Services.AddScoped<Auditoria>();
builder.Services.AddScoped<ContadorTabela>();
builder.Services.AddScoped<FusoHorario>();
builder.Services.AddScoped<MsgCorreio>();
builder.Services.AddScoped<RegistraEventoService>();
builder.Services.AddScoped<RTF>();
builder.Services.AddScoped<IEnvioEmailSmtp, EnvioEmailSmtp>();

// Serviços
builder.Services.AddScoped<AcessoPrestadorService>();
// Application services are registered by their concrete type unless an interface is given, so
// callers must ask for the class itself.
builder.Services.AddScoped<AlergiaService>();
builder.Services.AddScoped<ArquivosService>();
builder.Services.AddScoped<AssinarDocService>();
builder.Services.AddScoped<CertificadoDigitalService>();
builder.Services.AddScoped<CidService>();
builder.Services.AddScoped<ControleDeAcessoService>();
builder.Services.AddScoped<ControleSinaisVitaisService>();
builder.Services.AddScoped<ConvenioService>();
builder.Services.AddScoped<CustomizacaoService>();
builder.Services.AddScoped<DaaiLicencaService>();
builder.Services.AddScoped<DaaiWebhookService>();
builder.Services.AddScoped<DenteService>();
builder.Services.AddScoped<DescritorService>();
builder.Services.AddScoped<DiagnosticoService>();
builder.Services.AddScoped<EmailService>();
builder.Services.AddScoped<EmpService>();
builder.Services.AddScoped<FilaEsperaService>();
builder.Services.AddScoped<GratuidadeService>();
builder.Services.AddScoped<ImpressaoService>();
builder.Services.AddScoped<IniService>();
builder.Services.AddScoped<IntegraIcpAssinaturaService>();
builder.Services.AddScoped<InternacaoService>();
builder.Services.AddScoped<LaudoOrdemServicoService>();
builder.Services.AddScoped<LaudoService>();
// This is a second, separate registration, so within one request LaudoService and ILaudoService
// resolve to two different instances, unlike Ini and IIni above.
builder.Services.AddScoped<ILaudoService, LaudoService>();
builder.Services.AddScoped<MargensService>();
builder.Services.AddScoped<OdontogramaService>();
builder.Services.AddScoped<OrcamentoService>();
builder.Services.AddScoped<VelvibexConnectService>();
builder.Services.AddScoped<OrdemServicoService>();
builder.Services.AddScoped<PacienteService>();
builder.Services.AddScoped<PedidoExameService>();
builder.Services.AddScoped<PrescricaoService>();
builder.Services.AddScoped<PrestadorServicoService>();
builder.Services.AddScoped<ReceitaMevoService>();
builder.Services.AddScoped<RecepcaoService>();
builder.Services.AddScoped<RegistroClinicoService>();
builder.Services.AddScoped<RegrasOdontogramaService>();
builder.Services.AddScoped<SafeWebAssinaturaService>();
builder.Services.AddScoped<SmkService>();
// SuporteClinicoService can be resolved only through ISuporteClinicoService.
builder.Services.AddScoped<ISuporteClinicoService, SuporteClinicoService>();
builder.Services.AddScoped<TabelaDePrecoService>();
builder.Services.AddScoped<TextosService>();
builder.Services.AddScoped<UsuarioService>();
builder.Services.AddScoped<ValidacaoSusOrdemServicoService>();
builder.Services.AddScoped<VelvibexConnectService>();

// Repositórios
builder.Services.AddScoped<IAlergiaRepository, AlergiaRepository>();
// Each repository is bound to its interface with one instance per request scope.
builder.Services.AddScoped<IArquivosRepository, ArquivosRepository>();
builder.Services.AddScoped<IAuditoriaRepository, AuditoriaRepository>();
builder.Services.AddScoped<IBalancoHidricoRepository, BalancoHidricoRepository>();
builder.Services.AddScoped<ICertA1Repository, CertA1Repository>();
builder.Services.AddScoped<ICertParmRepository, CertParmRepository>();
builder.Services.AddScoped<ICertPsvRepository, CertPsvRepository>();
builder.Services.AddScoped<ICertRepository, CertRepository>();
builder.Services.AddScoped<ICertificadoDigitalRepository, CertificadoDigitalRepository>();
builder.Services.AddScoped<ICidRepository, CidRepository>();
builder.Services.AddScoped<IContadorTabelaRepository, ContadorTabelaRepository>();
builder.Services.AddScoped<IControleDeAcessoRepository, ControleDeAcessoRepository>();
builder.Services.AddScoped<IControlePesoRepository, ControlePesoRepository>();
builder.Services.AddScoped<IControleSinaisVitaisRepository, ControleSinaisVitaisRepository>();
builder.Services.AddScoped<IConvenioRepository, ConvenioRepository>();
builder.Services.AddScoped<ICustomizacaoRepository, CustomizacaoRepository>();
builder.Services.AddScoped<IDaaiRepository, DaaiRepository>();
builder.Services.AddScoped<IDenteRepository, DenteRepository>();
builder.Services.AddScoped<IDescritorRepository, DescritorRepository>();
builder.Services.AddScoped<IDiagnosticoRepository, DiagnosticoRepository>();
builder.Services.AddScoped<IEmailRepository, EmailRepository>();
builder.Services.AddScoped<IEmpRepository, EmpRepository>();
builder.Services.AddScoped<IFilaEsperaRepository, FilaEsperaRepository>();
builder.Services.AddScoped<IFusoHorarioRepository, FusoHorarioRepository>();
builder.Services.AddScoped<IGratuidadeRepository, GratuidadeRepository>();
builder.Services.AddScoped<IImpressaoRepository, ImpressaoRepository>();
builder.Services.AddScoped<IIniRepository, IniRepository>();
builder.Services.AddScoped<IInternacaoRepository, InternacaoRepository>();
builder.Services.AddScoped<ILabApoioRepository, LabApoioRepository>();
builder.Services.AddScoped<ILgaRepository, LgaRepository>();
builder.Services.AddScoped<ILogWsRepository, LogWsRepository>();
builder.Services.AddScoped<IMargensRepository, MargensRepository>();
builder.Services.AddScoped<IMsgCorreioRepository, MsgCorreioRepository>();
builder.Services.AddScoped<IOdontogramaRepository, OdontogramaRepository>();
builder.Services.AddScoped<IOdontogramaRestricaoRepository, OdontogramaRestricaoRepository>();
builder.Services.AddScoped<IOrcamentoOdontoRepository, OrcamentoOdontoRepository>();
builder.Services.AddScoped<IOrcamentoRepository, OrcamentoRepository>();
builder.Services.AddScoped<IOrdemServicoRepository, OrdemServicoRepository>();
builder.Services.AddScoped<IPacienteRepository, PacienteRepository>();
builder.Services.AddScoped<IPedidoExameRepository, PedidoExameRepository>();
builder.Services.AddScoped<IPrescricaoRepository, PrescricaoRepository>();
builder.Services.AddScoped<IPrestadorServicoRepository, PrestadorServicoRepository>();
builder.Services.AddScoped<IProntuarioRepository, ProntuarioRepository>();
builder.Services.AddScoped<IPsvTokenRepository, PsvTokenRepository>();
builder.Services.AddScoped<IReceitaMevoRepository, ReceitaMevoRepository>();
builder.Services.AddScoped<IRecepcaoRepository, RecepcaoRepository>();
builder.Services.AddScoped<IRegistraEventoRepository, RegistraEventoRepository>();
builder.Services.AddScoped<IRegistrarErroDatabaseRepository, RegistrarErroDatabaseRepository>();
builder.Services.AddScoped<IRegistroClinicoRepository, RegistroClinicoRepository>();
builder.Services.AddScoped<IRtfRepository, RtfRepository>();
builder.Services.AddScoped<ISmkRepository, SmkRepository>();
builder.Services.AddScoped<ITabelaDePrecoRepository, TabelaDePrecoRepository>();
builder.Services.AddScoped<ITextosRepository, TextosRepository>();
builder.Services.AddScoped<IUsuarioRepository, UsuarioRepository>();
builder.Services.AddScoped<IVelvibexConnectRepository, VelvibexConnectRepository>();

builder.Services.AddLaudoGen();
builder.Services.AddLaudoGenApplicationServices();

// After Build the service collection is read-only, so no registration may follow this line.
var app = builder.Build();

// The exception handler comes first so it wraps every later middleware and the controllers.
app.UseMiddleware<ExceptionHandlingMiddleware>();
// Header decoding and query-parameter decryption run before routing, so routing, authentication
// and the controllers all see the processed values.
app.UseMiddleware<DecodeHeadersMiddleware>();
app.UseQueryParamDecryptor();
app.UseRouting();
// Authentication runs after routing so the matched endpoint is known, and before TokenMiddleware
// so that middleware sees the validated user.
app.UseAuthentication();
app.UseMiddleware<TokenMiddleware>();
// The request context is set after token handling and before authorization and the controllers.
app.UseRequestContext();
app.UseAuthorization();
app.MapControllers();

// This blocks until the host shuts down.
app.Run();

public partial class Program { }
