/*
 * An Entity Framework Core context whose database provider and model depend on the current HTTP
 * request. OnConfiguring reads a Unidade from the request items, builds its connection string, and
 * selects SQL Server or Oracle. It then copies the connection string, database type and Oracle
 * version into public fields. EF Core runs OnConfiguring before it builds the model, so
 * OnModelCreating and ConfigureConventions can read those fields. The database type sets the blob
 * column type, uppercases Oracle table and column names, and adds a convention for SQL Server.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.AspNetCore.Http;
using System.Data.SqlClient;
using Oracle.ManagedDataAccess.Client;
using Smart.Database.ModelBuilderExtensions;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Smart.Api.Models;

namespace Smart.Database.Context;

public class SmartDbServiceContext : DbContext
{

    /// <summary>
    /// Gives OnConfiguring access to the current request's Items, where the Unidade is looked up.
    /// </summary>
    private readonly IHttpContextAccessor _httpContextAccessor;
    /// <summary>
    /// These three fields are filled only when OnConfiguring finds a Unidade, and otherwise stay
    /// null. With null, OnModelCreating keeps the "image" blob type and original names, and
    /// ConfigureConventions adds nothing.
    /// </summary>
    public string _connectionString;
    public string _tipoBanco;
    public string _versaoOracle;

    public SmartDbServiceContext(DbContextOptions<SmartDbServiceContext> options, IHttpContextAccessor httpContextAccessor)
        : base(options)
    {
        _httpContextAccessor = httpContextAccessor;
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // If the constructor options already chose a provider, the request lookup is skipped
        // entirely and the fields stay null.
        if (!optionsBuilder.IsConfigured)
        {
            // With no active request (HttpContext null), or an item that is not a Unidade, unidade
            // is null and nothing is configured here.
            Unidade unidade = _httpContextAccessor.HttpContext?.Items["unidade"] as Unidade;
            if (unidade != null)
            {
                // Runs before ConnectioString is read below, so whatever it assigns is what both
                // providers and _connectionString receive.
                unidade.MontarConnectionString();
                // Exact, case-sensitive match; any other value, including null or "sqlserver",
                // falls to the Oracle branch.
                if (unidade.Tipobanco == "SQLSERVER")
                {
                    optionsBuilder.UseSqlServer(unidade.ConnectioString);
                }
                else
                {
                    OracleSQLCompatibility versaoOracle;
                    // The version is parsed ignoring case. If it is empty or does not parse,
                    // UseOracle is never called and the options get no provider, though the fields
                    // below are still set.
                    if (!string.IsNullOrEmpty(unidade.Versaooracle) && Enum.TryParse<OracleSQLCompatibility>(unidade.Versaooracle, true, out versaoOracle))
                    {
                        optionsBuilder.UseOracle(unidade.ConnectioString, opt => opt.UseOracleSQLCompatibility(versaoOracle));
                    }
                }
                // Stored after the provider choice so that model building and conventions, which
                // run later, see the same database type.
                _connectionString = unidade.ConnectioString;
                _tipoBanco = unidade.Tipobanco;
                _versaoOracle = unidade.Versaooracle;
            }
        }
    }

    public virtual DbSet<Emp> Emps { get; set; }
    public virtual DbSet<CtrSsStr> CtrSsStrs { get; set; }
    public virtual DbSet<CtrSs> CtrSss { get; set; }
    public virtual DbSet<Str> Strs { get; set; }
    public virtual DbSet<Err> Errs { get; set; }
    public virtual DbSet<Cnt> Cnts { get; set; }
    public virtual DbSet<Rcl> Rcls { get; set; }
    public virtual DbSet<Smk> Smks { get; set; }
    public virtual DbSet<Smm> Smms { get; set; }
    public virtual DbSet<Img> Imgs { get; set; }
    public virtual DbSet<Rcd> Rcds { get; set; }
    public virtual DbSet<Atr> Atrs { get; set; }
    public virtual DbSet<Ldf> Ldfs { get; set; }
    public virtual DbSet<Vdf> Vdfs { get; set; }
    public virtual DbSet<Dsc> Dscs {get; set;}
    public virtual DbSet<Dic> Dics {get; set;}
    public virtual DbSet<Lwdw> Lwdws { get; set; }
    public virtual DbSet<Ldw> Ldws {get; set;}
    public virtual DbSet<Psv> Psvs { get; set; }
    public virtual DbSet<Hab> Habs { get; set; }
    public virtual DbSet<Ctf> Ctfs { get; set; }
    public virtual DbSet<Hhs> Hhss { get; set; }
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
    public virtual DbSet<SscSmkFree> SscSmkFrees { get; set; }
    public virtual DbSet<Ald> Alds { get; set; }
    public virtual DbSet<Rda> Rdas { get; set; }
    /// <summary>
    /// Caxes exposes the same entity type Cax as Caxs above, so both sets query the same table.
    /// </summary>
    public virtual DbSet<Cax> Caxes { get; set; }
    public virtual DbSet<EnvEmail> EnvEmails { get; set; }
    public virtual DbSet<Tdp> Tdp { get; set; }
    

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // SQL Server type by default. Only an exact "ORACLE" switches it, and the value goes to
        // the Configure methods that take a blob type.
        string blobType = "image";

        if ("ORACLE".Equals(_tipoBanco))
        {
            blobType = "LONG RAW";
        }

        // Extension methods from Smart.Database.ModelBuilderExtensions, each mapping one entity.
        // The Oracle renaming below runs after all of them, so it applies on top of any names they
        // set.
        modelBuilder.ConfigureEmp();
        modelBuilder.ConfigureCtrSscStr();
        modelBuilder.ConfigureCtrSs();
        modelBuilder.ConfigureErr(blobType);
        modelBuilder.ConfigureCnt();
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


        // Oracle branch: every table and column name is uppercased. For example, a table "emp"
        // with column "nome" becomes "EMP" with "NOME". The same "ORACLE" check as above, so a
        // null type skips it.
        if ("ORACLE".Equals(_tipoBanco))
        {
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                // The table is renamed first, so the next lookup must use the new name.
                entity.SetTableName(entity.GetTableName().ToUpper());

                foreach (var property in entity.GetProperties())
                {
                    // The column name is resolved against the table under its already-uppercased
                    // name, which matches the rename just made. SetColumnName then stores the
                    // uppercased result as that property's column.
                    var columnName = property.GetColumnName(StoreObjectIdentifier.Table(entity.GetTableName()));
                    property.SetColumnName(columnName.ToUpper());
                }
            }
        }
    }
    /// <summary>
    /// Runs after OnConfiguring, so _tipoBanco is already known here.
    /// </summary>
    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        // BlankTriggerAddingConvention is added only when the type is exactly "SQLSERVER". Oracle
        // or a missing Unidade gets no extra convention.
        if ("SQLSERVER".Equals(_tipoBanco))
        {
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }
    }
}
