/*
 * Binds an Entity Framework Core context to the database described by the Unidade that the current
 * HTTP request carries in its Items under "unidade". OnConfiguring runs before the model is built.
 * It picks SQL Server or Oracle from that Unidade and copies the connection string, database type
 * and Oracle version into public fields. OnModelCreating and ConfigureConventions then read the
 * stored type. They use it to choose the image column type, to upper-case table and column names
 * on Oracle, and to add a trigger convention on SQL Server. When the options come in already
 * configured, or no Unidade is found, the type stays null, so the model gets the "image" type,
 * keeps its names as set and gets no trigger convention.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Smart.Database.Models;
using System.Runtime.CompilerServices;
using Oracle.EntityFrameworkCore.Metadata;
using Smart.Database.ModelBuilderExtensions;

namespace Smart.Database.Context;

public partial class SmartDbOrpContext : DbContext
{
    /// <summary>
    /// Used only in OnConfiguring, to reach the current request's Items.
    /// </summary>
    private readonly IHttpContextAccessor _httpContextAccessor;

    /// <summary>
    /// Filled by OnConfiguring and read by OnModelCreating and ConfigureConventions. They are
    /// public, so code holding the context can read them once it has been configured.
    /// </summary>
    public string _connectionString;
    public string _tipoBanco;
    public string _versaoOracle;

    public SmartDbOrpContext(DbContextOptions<SmartDbOrpContext> options, IHttpContextAccessor httpContextAccessor)
        : base(options)
    {
        _httpContextAccessor = httpContextAccessor;

    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // Skipped when the options passed in already name a provider; the three fields below are
        // then never assigned and stay null.
        if (!optionsBuilder.IsConfigured)
        {
            // Outside a request HttpContext is null and the null-conditional gives a null Unidade;
            // an item that is not a Unidade also gives null through the as cast.
            var unidade = _httpContextAccessor.HttpContext?.Items["unidade"] as Unidade;

            if (unidade != null)
            {
                // Called before ConnectioString is read, both for the provider below and for the
                // field copy after this block.
                unidade.MontarConnectionString();

                // Exact, case-sensitive match: any other value, including a lower-case spelling or
                // null, falls through to the Oracle branch.
                if (unidade.Tipobanco == "SQLSERVER")
                {
                    optionsBuilder.UseSqlServer(unidade.ConnectioString);
                }
                else
                {
                    // Oracle is set up only when Versaooracle names an OracleSQLCompatibility
                    // member, matched ignoring case; an empty or unknown version leaves no
                    // provider configured here.
                    if (!string.IsNullOrEmpty(unidade.Versaooracle) && Enum.TryParse(unidade.Versaooracle, true, out OracleSQLCompatibility parsedVersion))
                    {
                        optionsBuilder.UseOracle(unidade.ConnectioString, opt => opt.UseOracleSQLCompatibility(parsedVersion));
                    }
                }
            }

            // Runs whether or not a Unidade was found, so a missing Unidade sets all three fields
            // to null.
            _connectionString = unidade?.ConnectioString;
            _tipoBanco = unidade?.Tipobanco;
            _versaoOracle = unidade?.Versaooracle;

        }
    }


    public virtual DbSet<Smk> Smks { get; set; }

    public virtual DbSet<Ioc> Iocs { get; set; }

    public virtual DbSet<Iop> Iops { get; set; }

    public virtual DbSet<Orp> Orps { get; set; }

    public virtual DbSet<Gcc> Gccs { get; set; }

    public virtual DbSet<Pac> Pacs { get; set; }

    public virtual DbSet<Str> Strs { get; set; }

    public virtual DbSet<Cnv> Cnvs { get; set; }

    public virtual DbSet<Leg> Legs { get; set; }

    public virtual DbSet<Pln> Plns { get; set; }

    public virtual DbSet<CnvLib> CnvLibs { get; set; }

    public virtual DbSet<Cid> Cids { get; set; }

    public virtual DbSet<Tdc> Tdcs { get; set; }

    public virtual DbSet<StrVal> StrVals { get; set; }

    public virtual DbSet<EncLabExt> EncLabExts { get; set; }

    public virtual DbSet<EncLabExtSmk> EncLabExtSmks { get; set; }

    public virtual DbSet<Psv> Psvs { get; set; }

    public virtual DbSet<TdcMtv> TdcMtvs { get; set; }

    public virtual DbSet<Emp> Emps { get; set; }

    public virtual DbSet<CtrSs> CtrSss { get; set; }

    public virtual DbSet<CtrSsStr> CtrSsStrs { get; set; }

    public virtual DbSet<ClsPac> ClsPac { get; set; }

    public virtual DbSet<TipoSsGen> TipoSsGens { get; set; }

    public virtual DbSet<Usr> Usrs { get; set; }

    public virtual DbSet<Pex> Pexs { get; set; }

    public virtual DbSet<Exs> Exss { get; set; }

    public virtual DbSet<Exm> Exms { get; set; }

    public virtual DbSet<StatusPgtOrc> StatusPgtOrcs { get; set; }

    public virtual DbSet<Agm> Agms { get; set; }


    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Passed to ConfigureImgRcl and ConfigureImg. Only the exact value "ORACLE" switches it,
        // so a null or any other type keeps "image".
        string imageType = "image";     //Padrão SQL-Server

        if ("ORACLE".Equals(_tipoBanco))
        {
            imageType = "LONG RAW";     //Padrão Oracle
        }

        // The upper-casing below runs only after every Configure call has finished, so table and
        // column names these calls set are upper-cased too.
        modelBuilder.ConfigureSmk();
        modelBuilder.ConfigureIoc();
        modelBuilder.ConfigureIop();
        modelBuilder.ConfigureOrp();
        modelBuilder.ConfigureGcc();
        modelBuilder.ConfigurePac();
        modelBuilder.ConfigureStr();
        modelBuilder.ConfigureCnv();
        modelBuilder.ConfigureLeg();
        modelBuilder.ConfigurePln();
        modelBuilder.ConfigureCnvLib();
        modelBuilder.ConfigureCid();
        modelBuilder.ConfigureTdc();
        modelBuilder.ConfigureStrVal();
        modelBuilder.ConfigureEncLabExt();
        modelBuilder.ConfigureEncLabExtSmks();
        modelBuilder.ConfigurePsv();
        modelBuilder.ConfigureTdcMtv();
        modelBuilder.ConfigureEmp();
        modelBuilder.ConfigureCtrSs();
        modelBuilder.ConfigureCtrSscStr();
        modelBuilder.ConfigureClsPac();
        modelBuilder.ConfigureUsr();
        modelBuilder.ConfigureTipoSSGen();
        modelBuilder.ConfigureAgd();
        modelBuilder.ConfigureAgm();

        modelBuilder.ConfigureCfg();
        modelBuilder.ConfigureImgRcl(imageType);
        modelBuilder.ConfigureOsm();
        modelBuilder.ConfigurePsv();
        modelBuilder.ConfigureRcl();
        modelBuilder.ConfigureRcd();
        modelBuilder.ConfigureSmm();
        modelBuilder.ConfigureUsr();
        modelBuilder.ConfigureFle();
        modelBuilder.ConfigureMfl();
        modelBuilder.ConfigurePdc();
        modelBuilder.ConfigureRfe();
        modelBuilder.ConfigureAcs();
        modelBuilder.ConfigureFnc();
        modelBuilder.ConfigureGrp();
        modelBuilder.ConfigureUaf();
        modelBuilder.ConfigureUsg();
        modelBuilder.ConfigureLoc();
        modelBuilder.ConfigureImg(imageType);
        modelBuilder.ConfigureStu();
        modelBuilder.ConfigurePsvTotem();
        modelBuilder.ConfigureCtf();
        modelBuilder.ConfigureAtr();
        modelBuilder.ConfigureLdf();
        modelBuilder.ConfigureVdf();
        modelBuilder.ConfigureDsc();
        modelBuilder.ConfigureDic();
        modelBuilder.ConfigurePex();
        modelBuilder.ConfigureExm();
        modelBuilder.ConfigureExs();
        modelBuilder.ConfigureStatusPgtOrc();


        // Covers every entity type now in the model, for example a table abc with column xyz
        // becomes ABC with column XYZ.
        if ("ORACLE".Equals(_tipoBanco))
        {
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                entity.SetTableName(entity.GetTableName().ToUpper());

                foreach (var property in entity.GetProperties())
                {
                    // The lookup uses the table name just set, so the store object matches the
                    // entity's current mapping and the stored column name is found.
                    string storeObjectId = property.GetColumnName(StoreObjectIdentifier.Table(entity.GetTableName()));    //Padrão Oracle

                    storeObjectId = storeObjectId.ToUpper();
                    property.SetColumnName(storeObjectId);
                }
            }




        }

    }

    //Inclui a Trigger em cada entidade do model
    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        // Only the exact value "SQLSERVER" adds BlankTriggerAddingConvention, through a factory
        // that ignores its argument; Oracle contexts and contexts with a null type get no such
        // convention.
        if ("SQLSERVER".Equals(_tipoBanco))
        {
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }
    }
}
