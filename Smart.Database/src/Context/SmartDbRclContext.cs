/*
 * Builds an Entity Framework Core context whose database provider is chosen per HTTP request, from
 * a Unidade object stored in the request's Items under "unidade". OnConfiguring picks SQL Server
 * or Oracle and records the bank type, connection string and Oracle version in public fields.
 * OnModelCreating and ConfigureConventions then read the recorded bank type to choose the blob
 * column type, to upper-case Oracle table and column names, and to add a trigger convention for
 * SQL Server. So OnConfiguring must run before the model is built, or those fields stay null and
 * the non-Oracle defaults apply.
 */
using System.Reflection;
using Smart.Database.ModelBuilderExtensions;
using Smart.Database.Models;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Oracle.EntityFrameworkCore;
namespace Smart.Database.Context;
public class SmartDbRclContext : DbContext
{
    /// <summary>
    /// Gives OnConfiguring access to the current request, which is where the Unidade comes from.
    /// </summary>
    private readonly IHttpContextAccessor _httpContextAccessor;

    /// <summary>
    /// Filled at the end of OnConfiguring and null when no Unidade was found; _tipoBanco is the
    /// value the model-building methods compare against.
    /// </summary>
    public string? _connectionString;
    public string? _tipoBanco;
    public string? _versaoOracle;
    public SmartDbRclContext(DbContextOptions<SmartDbRclContext> options,
        IHttpContextAccessor httpContextAccessor)
        : base(options)
    {
        _httpContextAccessor = httpContextAccessor;
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // When the injected options already set a provider, the per-request choice is skipped and
        // the three fields are left null.
        if (!optionsBuilder.IsConfigured)
        {
            // 🔹 RECUPERA A UNIDADE DO REQUEST ATUAL
            var _unidadeAtual = _httpContextAccessor.HttpContext?.Items["unidade"] as Unidade;
            
            if (_unidadeAtual is not null)
            {
                // Must run before ConnectioString is read below, because that is the property both
                // provider branches use.
                _unidadeAtual.MontarConnectionString();

                // The comparison is exact and case-sensitive, so any other value, including null,
                // goes to the Oracle branch.
                if (_unidadeAtual.Tipobanco == "SQLSERVER")
                {
                    optionsBuilder.UseSqlServer(_unidadeAtual.ConnectioString);
                }
                else
                {
                    // Enum.TryParse ignores case here and also accepts a numeric string; if the
                    // version is empty or matches no OracleSQLCompatibility member, no provider is
                    // set in this method.
                    if (!string.IsNullOrEmpty(_unidadeAtual.Versaooracle) &&
                        Enum.TryParse(_unidadeAtual.Versaooracle, ignoreCase: true, out OracleSQLCompatibility compat))
                    {
                        optionsBuilder.UseOracle(_unidadeAtual.ConnectioString, opt =>
                            opt.UseOracleSQLCompatibility(compat));
                    }
                }
            }
            
            // These are assigned even when no provider was chosen above, so _tipoBanco can hold a
            // value while the options stay unconfigured.
            _connectionString = _unidadeAtual?.ConnectioString;
            _tipoBanco = _unidadeAtual?.Tipobanco;
            _versaoOracle = _unidadeAtual?.Versaooracle;
        }
    }

    /// <summary>
    /// Each property exposes one entity set of this context; when _tipoBanco is "ORACLE", their
    /// table and column names go through the upper-casing at the end of OnModelCreating.
    /// </summary>
    public virtual DbSet<Rcl> Rcls { get; set; }

    public virtual DbSet<Smk> Smks { get; set; }

    public virtual DbSet<Smm> Smms { get; set; }

    public virtual DbSet<Img> Imgs { get; set; }

    public virtual DbSet<Rcd> Rcds { get; set; }

    public virtual DbSet<Atr> Atrs { get; set; }

    public virtual DbSet<Ldf> Ldfs { get; set; }
    public virtual DbSet<Vdf> Vdfs { get; set; }
    public virtual DbSet<Dsc> Dscs { get; set; }
    public virtual DbSet<Dic> Dics { get; set; }
    public virtual DbSet<Lwdw> Lwdws { get; set; }
    public virtual DbSet<Ldw> Ldws { get; set; }
    public virtual DbSet<Psv> Psvs { get; set; }
    public virtual DbSet<Hab> Habs { get; set; }
    public virtual DbSet<Ctf> Ctfs { get; set; }
    public virtual DbSet<Hhs> Hhss { get; set; }
    public virtual DbSet<Str> Strs { get; set; }
    public virtual DbSet<Osm> Osms { get; set; }
    public virtual DbSet<Cfg> Cfgs { get; set; }
    public virtual DbSet<Agd> Agds { get; set; }
    public virtual DbSet<Agm> Agms { get; set; }
    public virtual DbSet<Cax> Caxs { get; set; }
    public virtual DbSet<ImgRcl> ImgRcls { get; set; }
    public virtual DbSet<Pac> Pacs { get; set; }
    public virtual DbSet<Usr> Usrs { get; set; }
    public virtual DbSet<Cnv> Cnvs { get; set; }
    public virtual DbSet<Fle> Fles { get; set; }
    public virtual DbSet<Mfl> Mfls { get; set; }
    public virtual DbSet<Pdc> Pdcs { get; set; }
    public virtual DbSet<Rfe> Rfes { get; set; }
    public virtual DbSet<Acs> Acs { get; set; }
    public virtual DbSet<Fnc> Fncs { get; set; }
    public virtual DbSet<Grp> Grps { get; set; }
    public virtual DbSet<Uaf> Uafs { get; set; }
    public virtual DbSet<Usg> Usgs { get; set; }
    public virtual DbSet<Loc> Locs { get; set; }
    public virtual DbSet<Hsp> Hsps { get; set; }
    public virtual DbSet<Stu> Stus { get; set; }
    public virtual DbSet<PsvTotem> PsvTotems { get; set; }
    public virtual DbSet<Fpc> Fpcs { get; set; }
    public virtual DbSet<Ipc> Ipcs { get; set; }
    public virtual DbSet<Cdg> Cdgs { get; set; }
    public virtual DbSet<Pex> Pexs { get; set; }
    public virtual DbSet<Exs> Exss { get; set; }
    public virtual DbSet<Exm> Exms { get; set; }
    public virtual DbSet<Bus> Buss { get; set; }
    public virtual DbSet<Apl> Apls { get; set; }
    public virtual DbSet<Apm> Apms { get; set; }
    public virtual DbSet<Bul> Buls { get; set; }
    public virtual DbSet<Bun> Buns { get; set; }
    public virtual DbSet<Bvi> Bvis { get; set; }
    public virtual DbSet<Psc> Pscs { get; set; }
    public virtual DbSet<Bmo> Bmos { get; set; }
    public virtual DbSet<SmkFav> SmkFavs { get; set; }
    public virtual DbSet<Adp> Adps { get; set; }
    public virtual DbSet<AdpCid> AdpCids { get; set; }
    /// <summary>
    /// The type comes from the Smart.Api.Models namespace, which is not imported, so it is written
    /// out in full.
    /// </summary>
    public virtual DbSet<Smart.Api.Models.SscSmkFree> SscSmkFrees { get; set; }
    public virtual DbSet<Ald> Alds { get; set; }
    public virtual DbSet<Rda> Rdas { get; set; }
    public virtual DbSet<Cax> Caxes { get; set; }
    public virtual DbSet<EnvEmail> EnvEmails { get; set; }
    public virtual DbSet<Tdp> Tdp { get; set; }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // "image" is the default for every bank type except an exact "ORACLE", which gets "LONG
        // RAW"; the value is passed only to the four Configure calls that take a parameter.
        var blobType = "image";
        if ("ORACLE".Equals(_tipoBanco))
        {
            blobType = "LONG RAW";
        }
        modelBuilder.ConfigureRcd();
        modelBuilder.ConfigureRcl();
        modelBuilder.ConfigureCfg();
        modelBuilder.ConfigureCnv();
        modelBuilder.ConfigureAgd();
        modelBuilder.ConfigureAgm();
        modelBuilder.ConfigureImgRcl(blobType);
        modelBuilder.ConfigureOsm();
        modelBuilder.ConfigurePac();
        modelBuilder.ConfigurePsv();
        modelBuilder.ConfigureSmk();
        modelBuilder.ConfigureSmm();
        modelBuilder.ConfigureUsr();
        modelBuilder.ConfigureFle();
        modelBuilder.ConfigureMfl();
        modelBuilder.ConfigurePdc();
        modelBuilder.ConfigureRfe();
        modelBuilder.ConfigureStr();
        modelBuilder.ConfigureAcs();
        modelBuilder.ConfigureFnc();
        modelBuilder.ConfigureGrp();
        modelBuilder.ConfigureUaf();
        modelBuilder.ConfigureUsg();
        modelBuilder.ConfigureLoc();
        modelBuilder.ConfigureImg(blobType);
        modelBuilder.ConfigureStu();
        modelBuilder.ConfigureAtr();
        modelBuilder.ConfigureLdf();
        modelBuilder.ConfigureVdf();
        modelBuilder.ConfigureDsc();
        modelBuilder.ConfigureDic();
        modelBuilder.ConfigurePsv();
        modelBuilder.ConfigureLwdw(blobType);
        modelBuilder.ConfigureLdw(blobType);
        modelBuilder.ConfigureHab();
        modelBuilder.ConfigureCtf();
        modelBuilder.ConfigureHhs();
        modelBuilder.ConfigureStr();
        modelBuilder.ConfigureCdg();
        modelBuilder.ConfigurePsvTotem();
        modelBuilder.ConfigureCtf();
        modelBuilder.ConfigureHsp();
        modelBuilder.ConfigureIpc();
        modelBuilder.ConfigureFpc();
        modelBuilder.ConfigurePex();
        modelBuilder.ConfigureExs();
        modelBuilder.ConfigureExm();
        modelBuilder.ConfigureApl();
        modelBuilder.ConfigureApm();
        modelBuilder.ConfigureBul();
        modelBuilder.ConfigureBun();
        modelBuilder.ConfigureBus();
        modelBuilder.ConfigureBvi();
        modelBuilder.ConfigurePsc();
        modelBuilder.ConfigureBmo();
        modelBuilder.ConfigureBus();
        modelBuilder.ConfigureSmkFav();
        modelBuilder.ConfigureAdp();
        modelBuilder.ConfigureAdpCid();
        modelBuilder.ConfigureSscSmkFree();
        modelBuilder.ConfigureAld();
        modelBuilder.ConfigureRda();
        modelBuilder.ConfigureCax();
        modelBuilder.ConfigureEnvEmail();
        modelBuilder.ConfigureTdp();
        
        // ✅ Convenção de UPPERCASE somente para bancos Oracle
        if ("ORACLE".Equals(_tipoBanco))
        {
            // Runs after all the Configure calls, so it also upper-cases names they set
            // explicitly; for example, table rcl with column nome becomes RCL with NOME.
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                // Nome da TABELA em maiúsculo
                entity.SetTableName(entity.GetTableName()!.ToUpper());

                // The table name was already upper-cased, so each column is looked up under that
                // new name, and the mapping is read for that store object.
                foreach (var property in entity.GetProperties())
                {
                    // Itera os nomes das colunas do objeto id da tabela e transforma em maiúsculo
                    // Os nomes são salvos em maiúsculo e o dapper não reconhece as propriedades
                    property.SetColumnName(property.GetColumnName(StoreObjectIdentifier.Table(entity.GetTableName()!)).ToUpper());
                }
            }
        }
    }
    
    // Permite avisar o EF que a transformação do migration adicionou uma trigger e não deve ser uma exceção
    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        // ConfigureConventions depends on _tipoBanco from OnConfiguring in the same way; with a
        // null or Oracle bank type, no convention is added.
        if ("SQLSERVER".Equals(_tipoBanco))
        {
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }
    }
}
