/*
 * Builds an EF Core context whose database provider is chosen per HTTP request from a Unidade
 * object stored in HttpContext.Items under "unidade". OnConfiguring calls MontarConnectionString
 * on it and connects to SQL Server or Oracle. It then copies the connection string, database type
 * and Oracle version into public fields. OnModelCreating and ConfigureConventions read the
 * database type from those fields, so OnConfiguring must run first. On Oracle every table and
 * column name is upper-cased and image columns use LONG RAW; on SQL Server an extra convention is
 * added. A nested cache key factory keeps one built model per database type.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using System;
using Smart.Database.Models;
using Smart.Database.ModelBuilderExtensions;
using System.Data.SqlClient;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace Smart.Database.Context;

public class SmartDbControleAcessoContext : DbContext
{
    private readonly IHttpContextAccessor _httpContextAccessor;
    /// <summary>
    /// Filled from the request's Unidade in OnConfiguring. They stay null when the options were
    /// already configured or no Unidade was found, and a null _tipoBanco then takes neither the
    /// Oracle nor the SQL Server path when the model is built.
    /// </summary>
    public string _connectionString;
    public string _tipoBanco;
    public string _versaoOracle;
    public SmartDbControleAcessoContext(DbContextOptions<SmartDbControleAcessoContext> options, IHttpContextAccessor httpContextAccessor)
        : base(options)
    {
        _httpContextAccessor = httpContextAccessor;
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        if (!optionsBuilder.IsConfigured)
        {
            // Swaps in the factory defined at the end of this class so that the model cache is
            // keyed by database type as well; this happens only when the options were not
            // configured elsewhere.
            optionsBuilder.ReplaceService<IModelCacheKeyFactory, TipoBancoModelCacheKeyFactory>();

            // Null when there is no current HttpContext or the item is not a Unidade; no provider
            // is then set here.
            var unidade = _httpContextAccessor.HttpContext?.Items["unidade"] as Unidade;

            if (unidade != null)
            {
                // Called before either branch below reads ConnectioString.
                unidade.MontarConnectionString();

                // Exact, case-sensitive match: any other value, including null, selects Oracle.
                if (unidade.Tipobanco == "SQLSERVER")
                {
                    optionsBuilder.UseSqlServer(unidade.ConnectioString);
            }
                else
                {
                    // Default used for the compatibility level. It is replaced only when
                    // Versaooracle names an OracleSQLCompatibility member, matched ignoring case.
                    OracleSQLCompatibility oracleSQLCompatibility = OracleSQLCompatibility.DatabaseVersion19;
                    if (!string.IsNullOrEmpty(unidade.Versaooracle)
                        && Enum.TryParse(unidade.Versaooracle, ignoreCase: true, out OracleSQLCompatibility versaoLida))
                    {
                        oracleSQLCompatibility = versaoLida;
                    }
                    optionsBuilder.UseOracle(
                        unidade.ConnectioString,
                        opt => opt.UseOracleSQLCompatibility(oracleSQLCompatibility));
                }
            }

            // Assigned even when unidade is null, which leaves all three null; model building and
            // the cache key factory read _tipoBanco from here.
            _connectionString = unidade?.ConnectioString;
            _tipoBanco = unidade?.Tipobanco;
            _versaoOracle = unidade?.Versaooracle;
        }
    }

    public virtual DbSet<Acs> Acs { get; set; }

    public virtual DbSet<Usr> Usrs { get; set; }

    public virtual DbSet<Uaf> Uafs { get; set; }

    public virtual DbSet<Fnc> Fncs { get; set; }

    public virtual DbSet<Grp> Grps { get; set; }

    public virtual DbSet<Usg> Usgs { get; set; }

    public virtual DbSet<Cfg> Cfgs { get; set; }

    public virtual DbSet<Agd> Agds { get; set; }

    public virtual DbSet<Agm> Agms { get; set; }

    public virtual DbSet<Cax> Caxs { get; set; }

    public virtual DbSet<ImgRcl> ImgRcls { get; set; }

    public virtual DbSet<Osm> Osms { get; set; }

    public virtual DbSet<Pac> Pacs { get; set; }

    public virtual DbSet<Psv> Psvs { get; set; }

    public virtual DbSet<Rcl> Rcls { get; set; }

    public virtual DbSet<Smk> Smks { get; set; }

    public virtual DbSet<Smm> Smms { get; set; }

    public virtual DbSet<Cnv> Cnvs { get; set; }

    public virtual DbSet<Fle> Fles { get; set; }

    public virtual DbSet<Mfl> Mfls { get; set; }

    public virtual DbSet<Pdc> Pdcs { get; set; }

    public virtual DbSet<Rfe> Rfes { get; set; }

    public virtual DbSet<Str> Strs { get; set; }

    public virtual DbSet<Loc> Locs { get; set; }

    public virtual DbSet<Img> Imgs { get; set; }

    public virtual DbSet<Stu> Stus { get; set; }

    public virtual DbSet<PsvTotem> PsvTotems { get; set; }

    public virtual DbSet<Ctf> Ctfs { get; set; }

    public virtual DbSet<Rcd> Rcds { get; set; }

    public virtual DbSet<Atr> Atrs { get; set; }

    public virtual DbSet<Ldf> Ldfs { get; set; }

    public virtual DbSet<Vdf> Vdfs { get; set; }

    public virtual DbSet<Dsc> Dscs { get; set; }

    public virtual DbSet<Dic> Dics { get; set; }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Store type handed to ConfigureImgRcl and ConfigureImg: "image" unless the database type
        // is exactly "ORACLE".
        string tipoJoinTableculaPacImg = "image";

        if ("ORACLE".Equals(_tipoBanco))
        {
            tipoJoinTableculaPacImg = "LONG RAW";
        }

        //Tabelas EF

        modelBuilder.ConfigureCfg();
        modelBuilder.ConfigureCnv();
        modelBuilder.ConfigureAgd();
        modelBuilder.ConfigureAgm();
        modelBuilder.ConfigureImgRcl(tipoJoinTableculaPacImg);
        modelBuilder.ConfigureOsm();
        modelBuilder.ConfigurePac();
        modelBuilder.ConfigurePsv();
        modelBuilder.ConfigureRcl();
        modelBuilder.ConfigureRcd();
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
        modelBuilder.ConfigureImg(tipoJoinTableculaPacImg);
        modelBuilder.ConfigureStu();
        modelBuilder.ConfigurePsvTotem();
        modelBuilder.ConfigureCtf();
        modelBuilder.ConfigureAtr();
        modelBuilder.ConfigureLdf();
        modelBuilder.ConfigureVdf();
        modelBuilder.ConfigureDsc();
        modelBuilder.ConfigureDic();

        // EF Core caches the built model per context type and database type, so each database
        // type gets its own upper-casing and conventions.
        if ("ORACLE".Equals(_tipoBanco))
        {
            // Runs after every Configure call, so the renaming covers all mapped entities; each
            // name is upper-cased, for example "Nome" becomes "NOME".
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                entity.SetTableName(entity.GetTableName()!.ToUpper());
                foreach (var property in entity.GetProperties())
                {
                    // Built from the table name already upper-cased above, so each column name is
                    // looked up for the renamed table.
                    var tableObjectIdentifier = Microsoft.EntityFrameworkCore.Metadata
                        .StoreObjectIdentifier.Table(entity.GetTableName()!);
                    property.SetColumnName(property.GetColumnName(tableObjectIdentifier)!.ToUpper());
                }
            }
        }
    }
    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        // Only an exact "SQLSERVER" adds the convention, and Oracle or null add none. This runs
        // during model building, after OnConfiguring has set _tipoBanco.
        if ("SQLSERVER".Equals(_tipoBanco))
        {
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }
    }

    /// <summary>
    /// Value tuples compare by their items, so contexts of this class with the same _tipoBanco and
    /// design-time flag share one built model, while "ORACLE", "SQLSERVER" and null each get their
    /// own. Any other context type falls back to a key made of its type and the design-time flag.
    /// </summary>
    private sealed class TipoBancoModelCacheKeyFactory : IModelCacheKeyFactory
    {
        public object Create(DbContext context, bool designTime)
            => context is SmartDbControleAcessoContext ctx
                ? (context.GetType(), ctx._tipoBanco, designTime)
                : (object)(context.GetType(), designTime);
    }
}
