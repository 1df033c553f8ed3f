/*
 * Configures and starts the SmartLab Apoio web API. It registers controllers, JWT bearer
 * authentication and a database setup built from encrypted configuration values. It then adds a
 * long list of scoped services and repositories, along with metrics, an in-memory cache,
 * report-generation services and Swagger. Connection data goes from configuration keys through
 * VariaveisAmbiente.RecuperarInformacao and UtilFormatarDados.Decrypt into a single
 * InfoBancoService instance and the DbContext setup. After Build, the pipeline order matters:
 * authentication fills the user before RequestContextMiddleware and authorization run.
 */
using Microsoft.IdentityModel.Tokens;
using Microsoft.OpenApi.Models;
using Smart.Application;
using Constantes = Smart.Application.Constantes;
using Ini = Smart.Application.ServiceUtil.Ini;
using Smart.Application.DTO.Usuario;
using Smart.Application.Extensions;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Services;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Services.Atendimento;
using Smart.Application.Services.Cadastros;
using Smart.Application.Services.Clinico;
using Smart.Application.Services.Clinico.RegistroClinico;
using Smart.Application.Services.Financeiro;
using Smart.Application.Services.Operacional;
using Smart.Application.Services.Sus;
using Smart.Application.ServiceUtil;
using Smart.Application.Services.SmartLabApoio;
using Smart.Application.UTIL.Syncfusion;
using Smart.Domain.Entities;
using Smart.Infrastructure;
using Smart.Infrastructure.Extensao;
using Smart.Infrastructure.Integracao;
using Smart.Infrastructure.Metrics;
using Smart.Infrastructure.Persistence.Context;
using Smart.Infrastructure.Persistence.Repositories;
using Smart.Infrastructure.Persistence.Repositories.Clinico;
using Smart.Infrastructure.Persistence.Uow;
using Smart.LaudoGen.Core.Extensions;
using System.Text;
using SmartLabApoio.Api.Middleware;
using Smart.Util;
using System.Diagnostics.Metrics;
using Oracle.ManagedDataAccess.Client;
using Smart.Infrastructure.Persistence.Repositories.LabApoio;

internal class Program
{
    /// <summary>
    /// Sets up every service, builds the host, then blocks in app.Run until the host shuts down.
    /// </summary>
    private static void Main(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);

        builder.Services.AddControllers();
        builder.Services.AddEndpointsApiExplorer();

        // A missing Jwt:Secret stops startup here, before any other service is registered.
        var jwtSecret = builder.Configuration["Jwt:Secret"] ?? throw new InvalidOperationException("Jwt:Secret não configurado.");
        // The UTF-8 bytes of the secret become the symmetric signing key, so tokens validate only
        // if they were signed with exactly these bytes.
        var key = Encoding.UTF8.GetBytes(jwtSecret);

        builder.Services
            .AddAuthentication("Bearer")
            .AddJwtBearer(options =>
            {
                // All four checks are on: a token is rejected if its issuer or audience differs
                // from Jwt:Issuer or Jwt:Audience, if it is expired, or if its signature does not
                // match the key.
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

        string conexao = string.Empty;
        string idTipoDb = string.Empty;
        string idTipoAmbiente = string.Empty;
        string idPrefixo = string.Empty;
        string databaseName = string.Empty;
        string UsaGateway = "N";
        UsaGateway = builder.Configuration["UsaGateway"];
        // None of these configuration values is used directly: each is passed to
        // VariaveisAmbiente.RecuperarInformacao, and that result is decrypted below.
        string idConexao = builder.Configuration["IdConexao"];
        string tipoDb = builder.Configuration["IdTipoDb"];
        string idTipoAmb = builder.Configuration["IdTipoAmbiente"];
        string idVersaoOracle = builder.Configuration["IdVersaoOracle"];

        // Each setting follows the same two steps: look up the value for the configured name, then
        // decrypt it.
        string conexaoConvertida = Smart.Infrastructure.VariaveisAmbiente.RecuperarInformacao(idConexao);
        conexao = UtilFormatarDados.Decrypt(conexaoConvertida);
        string databaseTipoDBConvertida = Smart.Infrastructure.VariaveisAmbiente.RecuperarInformacao(tipoDb);
        idTipoDb = UtilFormatarDados.Decrypt(databaseTipoDBConvertida);
        string databaseTipoAmbienteConvertida = Smart.Infrastructure.VariaveisAmbiente.RecuperarInformacao(idTipoAmb);
        idTipoAmbiente = UtilFormatarDados.Decrypt(databaseTipoAmbienteConvertida);
        string databaseIdVersaoOracleConvertida = Smart.Infrastructure.VariaveisAmbiente.RecuperarInformacao(idVersaoOracle);
        // The value found through IdVersaoOracle is stored in idPrefixo; after trimming, it is
        // passed as the prefix to InfoBancoService and SetarContextoEmDbContextsDomain.
        idPrefixo = UtilFormatarDados.Decrypt(databaseIdVersaoOracleConvertida);

        // Any exception from reading VERSAO is swallowed, so startup goes on and
        // Constantes.Informacoes.Versao keeps whatever value it had before.
        try
        {
            if (!string.IsNullOrEmpty(Smart.Infrastructure.VariaveisAmbiente.RecuperarInformacao("VERSAO"))) 
            { 
                Constantes.Informacoes.Versao = Smart.Infrastructure.VariaveisAmbiente.RecuperarInformacao("VERSAO"); 
            }
        }
        catch (Exception ex)
        {
        }

        // Trimming is skipped for null or empty values, so those pass through unchanged.
        if (!string.IsNullOrEmpty(idPrefixo)) { idPrefixo = idPrefixo.Trim(); }
        // Only the exact decrypted value "SQLSERVER" selects the SQL Server parser and "SQLITE" the
        // SQLite one; any other value, including a different casing, is parsed as an Oracle
        // connection string.
        if (idTipoDb.Equals("SQLSERVER"))
        {
            // For SQL Server the database name is the Initial Catalog of the connection string; a
            // malformed string throws here and stops startup.
            System.Data.SqlClient.SqlConnectionStringBuilder sqlServerBuilder = new System.Data.SqlClient.SqlConnectionStringBuilder(conexao);
            databaseName = sqlServerBuilder.InitialCatalog;
        }
        else if (idTipoDb.Equals("SQLITE"))
        {
            // For SQLite the Data Source, which is the database file, is used as the database
            // name.
            databaseName = new Microsoft.Data.Sqlite.SqliteConnectionStringBuilder(conexao).DataSource;
        }
        else
        {
            // For Oracle the Data Source (an alias or connect descriptor) serves as the database
            // name.
            var master = new OracleConnectionStringBuilder(conexao);
            databaseName = master.DataSource;
        }

        // Built once, and the same instance is registered as a singleton next, so every scope sees
        // the same connection settings.
        var infoBanco = new InfoBancoService(conexao,
            idTipoDb, idTipoAmbiente, idPrefixo, databaseName, UsaGateway);

        builder.Services.AddSingleton(infoBanco);
        builder.Services.AddScoped<DatabaseSmart>();
        builder.Services.AddScoped<DataBaseFuncaoAcesso>();
        builder.Services.SetarContextoEmDbContextsDomain(idTipoDb, conexao, idPrefixo);
        // Ini is registered under its own type, and IIni forwards to it, so within one scope both
        // resolve to the same Ini instance.
        builder.Services.AddScoped<Ini>();
        builder.Services.AddScoped<IIni>(sp => sp.GetRequiredService<Ini>());

        #endregion

        // This Meter singleton is a separate object from ApplicationMetrics.PacienteMeter, which
        // the counter and PacienteMetrics below are built from.
        builder.Services.AddSingleton(new Meter("Smart.Infrastructure"));
        // The Counter<int> is created once at startup and shared as a singleton by anything that
        // injects Counter<int>.
        builder.Services.AddSingleton(ApplicationMetrics.PacienteMeter.CreateCounter<int>("paciente_buscas_total", "{buscas}", "Número total de consulta de pacientes realizadas."));
        // ILaudoService and the concrete LaudoService registered further down are separate service
        // types, so a scope that asks for both gets two different instances.
        builder.Services.AddScoped<ILaudoService, LaudoService>();

        builder.Services.AddSingleton<PacienteMetrics>(sp =>
        {
            return new PacienteMetrics(ApplicationMetrics.PacienteMeter);
        });

        // Forwards to the PacienteMetrics singleton, so both types resolve to one shared object.
        builder.Services.AddSingleton<IPacienteMetrics>(sp => sp.GetRequiredService<PacienteMetrics>());
        builder.Services.AddScoped<SmartDbContextFactory>();
        builder.Services.AddScoped<IUnitOfWork, UnitOfWork>();

        // This singleton IMemoryCache registration comes before AddMemoryCache further down; the
        // later call adds IMemoryCache only when none exists yet, so this singleton registration is
        // the one resolved.
        builder.Services.AddSingleton<Microsoft.Extensions.Caching.Memory.IMemoryCache, Microsoft.Extensions.Caching.Memory.MemoryCache>();
        // Makes IHttpContextAccessor resolvable for the scoped services that follow.
        builder.Services.AddHttpContextAccessor();
        //Injeção de dependência para RequestContext
        builder.Services.AddScoped<IRequestContext, RequestContext>();
        builder.Services.AddScoped<IRequestContextLabApoio, RequestContextLabApoio>();

        // Injeção de dependência para serviços
        builder.Services.AddScoped<LabApoioService>();

        // OrcamentoService and IOrcamentoRepository are registered again further down, with the
        // same implementations. A single resolve uses the last entry, so behaviour is the same,
        // but IEnumerable resolution returns one instance per entry.
        builder.Services.AddScoped<OrcamentoService>();
        builder.Services.AddScoped<IOrcamentoRepository, OrcamentoRepository>();
        builder.Services.AddScoped<ILabApoioRepository, LabApoioRepository>();

        builder.Services.AddScoped<TabelaDePrecoService>();
        builder.Services.AddScoped<ITabelaDePrecoRepository, TabelaDePrecoRepository>();

        // injeção do usuário autenticado
        builder.Services.AddScoped<ClaimsSmart>();
        builder.Services.AddScoped<FilaEsperaService>();
        builder.Services.AddScoped<AcessoPrestadorService>();
        builder.Services.AddScoped<IFilaEsperaRepository, FilaEsperaRepository>();
        builder.Services.AddScoped<IRtfRepository, RtfRepository>();
        // ConexaoBanco and the other concrete types registered without an interface are injected
        // by their own type.
        builder.Services.AddScoped<ConexaoBanco>();
        builder.Services.AddScoped<SmartDbCaxContext>();
        builder.Services.AddScoped<FusoHorario>();
        builder.Services.AddScoped<IFusoHorarioRepository, FusoHorarioRepository>();
        builder.Services.AddScoped<ContadorTabela>();
        builder.Services.AddScoped<IContadorTabelaRepository, ContadorTabelaRepository>();

        builder.Services.AddScoped<IIniRepository, IniRepository>();
        builder.Services.AddScoped<IniService>();
        // SmartDbCaxContext was already registered above with the same lifetime; the repeat adds a
        // second, identical entry.
        builder.Services.AddScoped<SmartDbCaxContext>();
        builder.Services.AddScoped<Auditoria>();
        builder.Services.AddScoped<IAuditoriaRepository, AuditoriaRepository>();

        builder.Services.AddScoped<PrestadorServicoService>();
        builder.Services.AddScoped<IPrestadorServicoRepository, PrestadorServicoRepository>();
        builder.Services.AddScoped<PacienteService>();
        builder.Services.AddScoped<IPacienteRepository, PacienteRepository>();
        builder.Services.AddScoped<RecepcaoService>();
        builder.Services.AddScoped<IRecepcaoRepository, RecepcaoRepository>();
        builder.Services.AddScoped<ConvenioService>();
        builder.Services.AddScoped<IConvenioRepository, ConvenioRepository>();
        builder.Services.AddScoped<LaudoOrdemServicoService>();
        builder.Services.AddScoped<OrdemServicoService>();
        builder.Services.AddScoped<IOrdemServicoRepository, OrdemServicoRepository>();
        builder.Services.AddScoped<SmkService>();
        builder.Services.AddScoped<IEnvioEmailSmtp, EnvioEmailSmtp>();
        builder.Services.AddScoped<ISmkRepository, SmkRepository>();
        builder.Services.AddScoped<ControleDeAcessoService>();
        builder.Services.AddScoped<IControleDeAcessoRepository, ControleDeAcessoRepository>();
        builder.Services.AddScoped<Tempo>();
        // TabelaDePrecoService and ITabelaDePrecoRepository are repeats of earlier registrations
        // with the same implementations.
        builder.Services.AddScoped<TabelaDePrecoService>();
        builder.Services.AddScoped<ITabelaDePrecoRepository, TabelaDePrecoRepository>();
        builder.Services.AddScoped<ValidacaoSusOrdemServicoService>();

        builder.Services.AddScoped<RegistroClinicoService>();
        builder.Services.AddScoped<IRegistroClinicoRepository, RegistroClinicoRepository>();
        builder.Services.AddScoped<ILgaRepository, LgaRepository>();
        builder.Services.AddScoped<DescritorService>();
        builder.Services.AddScoped<IDescritorRepository, DescritorRepository>();

        builder.Services.AddScoped<LaudoService>();
        builder.Services.AddScoped<ILaudoRepository, LaudoRepository>();
        builder.Services.AddScoped<OrcamentoService>();
        builder.Services.AddScoped<IOrcamentoRepository, OrcamentoRepository>();

        builder.Services.AddScoped<LogWsService>();
        builder.Services.AddScoped<ILogWsRepository, LogWsRepository>();
        builder.Services.AddScoped<VelvibexConnectService>();
        builder.Services.AddScoped<IVelvibexConnectRepository, VelvibexConnectRepository>();

        builder.Services.AddScoped<IOrcamentoOdontoRepository, OrcamentoOdontoRepository>();

        builder.Services.AddScoped<OdontogramaService>();
        builder.Services.AddScoped<IOdontogramaRepository, OdontogramaRepository>();

        builder.Services.AddScoped<RegrasOdontogramaService>();
        builder.Services.AddScoped<ICidRepository, CidRepository>();
        builder.Services.AddScoped<CidService>();
        builder.Services.AddScoped<IOdontogramaRestricaoRepository, OdontogramaRestricaoRepository>();
        builder.Services.AddScoped<AuthService>();
        builder.Services.AddScoped<IAuthRepository, AuthRepository>();
        builder.Services.AddScoped<AlergiaService>();
        builder.Services.AddScoped<IAlergiaRepository, AlergiaRepository>();

        builder.Services.AddScoped<PrescricaoService>();
        builder.Services.AddScoped<IPrescricaoRepository, PrescricaoRepository>();

        builder.Services.AddScoped<GratuidadeService>();
        builder.Services.AddScoped<IGratuidadeRepository, GratuidadeRepository>();

        builder.Services.AddScoped<SuporteClinicoService>();
        // As with LaudoService, the concrete SuporteClinicoService and ISuporteClinicoService are
        // distinct registrations, so each yields its own instance within a scope.
        builder.Services.AddScoped<ISuporteClinicoService, SuporteClinicoService>();

        // The full namespace chooses the ProntuarioRepository in
        // Smart.Infrastructure.Persistence.Repositories.
        builder.Services.AddScoped<Smart.Infrastructure.Persistence.Repositories.ProntuarioRepository>();
        builder.Services.AddScoped<IProntuarioRepository, Smart.Infrastructure.Persistence.Repositories.ProntuarioRepository>();

        builder.Services.AddMemoryCache();

        // Inject Usuário Auth
        builder.Services.Configure<DTOJwtSettings>(builder.Configuration.GetSection("Jwt"));

        // These four service/repository pairs repeat the registrations just above with identical
        // implementations and lifetimes, so a single resolve behaves the same; only enumerating a
        // service returns the extra entries.
        builder.Services.AddScoped<AlergiaService>();
        builder.Services.AddScoped<IAlergiaRepository, AlergiaRepository>();

        builder.Services.AddScoped<PrescricaoService>();
        builder.Services.AddScoped<IPrescricaoRepository, PrescricaoRepository>();

        builder.Services.AddScoped<GratuidadeService>();
        builder.Services.AddScoped<IGratuidadeRepository, GratuidadeRepository>();

        builder.Services.AddScoped<SuporteClinicoService>();
        builder.Services.AddScoped<ISuporteClinicoService, SuporteClinicoService>();

        // The LaudoGen extension calls bring in that library's own registrations after the
        // application's services.
        builder.Services.AddScoped<SyncFusion>();
        builder.Services.AddLaudoGen();
        builder.Services.AddLaudoGenApplicationServices();

        // SWAGGER

        builder.Services.AddSwaggerGen(c =>
        {
            // The document name "v1" must match the "v1/swagger.json" path given to the UI below,
            // or the UI cannot find the document.
            c.SwaggerDoc("v1", new OpenApiInfo { Title = "SmartLab Apoio API", Version = "v1", Description = "API do SmartLab Apoio" });

            // Declared as an API-key header scheme named "Bearer", so the UI sends the typed text
            // as the Authorization header exactly as entered; that is why the description asks for
            // the "Bearer" prefix.
            c.AddSecurityDefinition("Bearer", new OpenApiSecurityScheme
            {
                Description = "Digite: Bearer {seu token}",
                Name = "Authorization",
                In = ParameterLocation.Header,
                Type = SecuritySchemeType.ApiKey,
                Scheme = "bearer",
                BearerFormat = "JWT"
            });
            // The reference Id must equal the name used in AddSecurityDefinition; the empty array
            // means no scopes, and the requirement applies to every operation in the document.
            c.AddSecurityRequirement(new OpenApiSecurityRequirement()
            {
                {
                    new OpenApiSecurityScheme
                    {
                        Reference = new OpenApiReference
                        {
                            Type = ReferenceType.SecurityScheme,
                            Id = "Bearer"
                        }
                    },
                    new string[] { }
                }
            });
        });

        // Registrations are fixed from here on; services cannot be added after Build.
        var app = builder.Build();

        // Placed before UseSwagger and UseSwaggerUI, so whatever this middleware does to a request
        // happens before the Swagger document or UI is served.
        app.UseSwaggerAuthorized();

        // SWAGGER
        app.UseSwagger();
        app.UseSwaggerUI(c =>
        {
            c.SwaggerEndpoint("v1/swagger.json", "SmartLab Apoio API v1");
        });

        // The root URL redirects to the Swagger UI, keeping PathBase so the redirect still works
        // under a virtual directory; ExcludeFromDescription keeps this route out of the generated
        // document.
        app.MapGet("/", (HttpContext ctx) => Results.Redirect($"{ctx.Request.PathBase}/swagger")).ExcludeFromDescription();
        app.UseHttpsRedirection();
        // UseAuthentication must come before RequestContextMiddleware so that HttpContext.User
        // already holds the token's claims when the middleware runs.
        app.UseAuthentication();
        app.UseMiddleware<RequestContextMiddleware>();

        // Authorization runs after the request context is set and before the controller endpoints
        // are executed.
        app.UseAuthorization();
        app.MapControllers();
        app.Run();
    }
}
