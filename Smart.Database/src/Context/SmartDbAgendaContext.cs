/*
 * Builds an Entity Framework Core context whose database provider is chosen per HTTP request from
 * a Unidade object stored in HttpContext.Items["unidade"]. OnConfiguring builds that unit's
 * connection string, picks SQL Server or Oracle, and copies the connection string, bank type and
 * Oracle version into public fields. OnModelCreating and ConfigureConventions then read
 * _tipoBanco, so they depend on OnConfiguring having run first on the same instance.
 * QueryableExtensions.GetFirst reads these fields too. Entity mappings come from ModelBuilder
 * extension methods, and for Oracle the model gets upper-case table and column names and a
 * different binary column type.
 */
namespace Smart.Database.Context;

using Smart.Database.ModelBuilderExtensions;
using Smart.Database.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.Http;
using System;
using Oracle.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;

public class SmartDbAgendaContext : DbContext
{

    /// <summary>
    /// Used only in OnConfiguring; when no HttpContext is current, the null-conditional access
    /// yields a null unit and no provider is set there.
    /// </summary>
    private readonly IHttpContextAccessor _httpContextAccessor;
    /// <summary>
    /// Public so model setup and the dynamic access in GetFirst can read them; all three stay null
    /// when no unit is found or the options arrive already configured.
    /// </summary>
    public string _connectionString;
    public string _tipoBanco;
    public string _versaoOracle;

    public SmartDbAgendaContext(DbContextOptions<SmartDbAgendaContext> options, IHttpContextAccessor httpContextAccessor)
    : base(options)
    {
        _httpContextAccessor = httpContextAccessor;
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {

        // Options that already carry a provider skip the per-unit setup entirely, so the three
        // fields are never assigned in that case.
        if (!optionsBuilder.IsConfigured)
        {
            var unidade = _httpContextAccessor.HttpContext?.Items["unidade"] as Unidade;

            if (unidade != null)
            {

                // Runs before ConnectioString is read, both for the provider calls below and for
                // the value copied into _connectionString.
                unidade.MontarConnectionString();

                // Exact, case-sensitive match; any other value, including null or lower-case text,
                // takes the Oracle path.
                if (unidade.Tipobanco == "SQLSERVER")
                {
                    optionsBuilder.UseSqlServer(unidade.ConnectioString);
                }
                else
                {
                    OracleSQLCompatibility oracleSQLCompatibility;
                    // Enum.TryParse ignores case here. When the version is empty or does not
                    // parse, neither UseOracle nor UseSqlServer is called, so this method
                    // configures no provider.
                    if (!String.IsNullOrEmpty(unidade.Versaooracle) && Enum.TryParse(unidade.Versaooracle, true, out oracleSQLCompatibility))
                    {

                        optionsBuilder.UseOracle(unidade.ConnectioString, opt =>
                        {
                            opt.UseOracleSQLCompatibility(oracleSQLCompatibility);
                        });

                    }
                }
            }

            // Assigned after the provider branch whatever its outcome, so model building sees the
            // unit's values even when no provider was set.
            _connectionString = unidade?.ConnectioString;
            _tipoBanco = unidade?.Tipobanco;
            _versaoOracle = unidade?.Versaooracle;
                  
        }

    }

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
    public virtual DbSet<Usr> Usrs { get; set; }

    public virtual DbSet<Cnv> Cnvs { get; set; }
    public virtual DbSet<Fle> Fles { get; set; }
    public virtual DbSet<Mfl> Mfls { get; set; }
    public virtual DbSet<Pdc> Pdcs { get; set; }
    public virtual DbSet<Rfe> Rfes { get; set; }
    public virtual DbSet<Str> Strs { get; set; }
    public virtual DbSet<Acs> Acs { get; set; }
    public virtual DbSet<Fnc> Fncs { get; set; }
    public virtual DbSet<Grp> Grps { get; set; }
    public virtual DbSet<Uaf> Uafs { get; set; }
    public virtual DbSet<Usg> Usgs { get; set; }
    public virtual DbSet<Loc> Locs { get; set; }
    public virtual DbSet<Img> Imgs { get; set; }
    public virtual DbSet<Stu> Stus { get; set; }
    public virtual DbSet<PsvTotem> PsvTotems { get; set; }
    public virtual DbSet<Ctf> Ctfs { get; set; }
    public virtual DbSet<ClsPac> ClsPac { get; set; }
    public virtual DbSet<TipoSsGen> TipoSsGens { get; set; }

    public virtual DbSet<Pln> Pln { get; set; }

    public virtual DbSet<Gcc> Gcc { get; set; }
    public virtual DbSet<Csmk> Csmk { get; set; }

    public virtual DbSet<PconnectEndpoint> PconnectEndpoint { get; set; }

    public virtual DbSet<Emp> Emps {get;set;}
    public virtual DbSet<CtrSs> CtrSses {get;set;}

    public virtual DbSet<Asv> Asvs {get;set;}


    public virtual DbSet<Trp> Trps {get;set;}

    public virtual DbSet<Amg> Amgs {get; set;}
    public virtual DbSet<Agg> Aggs {get;set;}


    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {

        // "image" is the SQL Server binary column type and "LONG RAW" the Oracle one; only
        // ConfigureImgRcl and ConfigureImg receive it.
        string propertyTypeReplace = "image";
        // A null _tipoBanco keeps the SQL Server defaults: "image" here and no upper-casing below.
        if ("ORACLE".Equals(_tipoBanco))
        {
            propertyTypeReplace = "LONG RAW";
        }

        modelBuilder.ConfigureCfg();
        modelBuilder.ConfigureCnv();
        modelBuilder.ConfigureAgd();
        modelBuilder.ConfigureAgm();
        modelBuilder.ConfigureOsm();
        modelBuilder.ConfigurePac();
        modelBuilder.ConfigurePsv();
        modelBuilder.ConfigureRcl();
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
        modelBuilder.ConfigureStu();
        modelBuilder.ConfigurePsvTotem();
        modelBuilder.ConfigureCtf();
        modelBuilder.ConfigureImgRcl(propertyTypeReplace);
        modelBuilder.ConfigureImg(propertyTypeReplace);
        modelBuilder.ConfigureClsPac();
        modelBuilder.ConfigureTipoSSGen();
        modelBuilder.ConfigureGcc();
        modelBuilder.ConfigurePln();
        modelBuilder.ConfigureCsmk();
        modelBuilder.ConfigurePconnectEndpoint();
        modelBuilder.ConfigureEmp();
        modelBuilder.ConfigureCtrSs();
        modelBuilder.ConfigureAsv();
        modelBuilder.ConfigureTrp();
        modelBuilder.ConfigureAmg();
        modelBuilder.ConfigureAgg();

        

        // Runs after every Configure call so it sees the final names they set; for example, a
        // table mapped as "agd" becomes "AGD", and each of its columns is upper-cased the same
        // way.
        if ("ORACLE".Equals(_tipoBanco))
        {
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                // The table name is set first, so the column lookup below builds its
                // StoreObjectIdentifier from the upper-cased name.
                entity.SetTableName(entity.GetTableName()?.ToUpper());

                foreach (var property in entity.GetProperties())
                {
                    property.SetColumnName(property.GetColumnName(StoreObjectIdentifier.Table(entity.GetTableName())).ToUpper());
                }
            }
        }

    }

    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {

        // Compared case-sensitively. When _tipoBanco is null (no unit, or options supplied from
        // outside) the convention is not added.
        if ("SQLSERVER".Equals(_tipoBanco))
        {
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }

    }
}
