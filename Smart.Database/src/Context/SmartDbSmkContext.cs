/*
 * Builds an Entity Framework Core context whose database is picked per request: when no options
 * were supplied, OnConfiguring reads a Unidade object from the current HTTP context's Items and
 * connects to SQL Server or Oracle with its connection string. OnConfiguring also copies the
 * unit's connection string, database type and Oracle version into public fields. OnModelCreating
 * and ConfigureConventions read the database type field during model building to choose the image
 * column type, upper-case Oracle names and add a trigger convention for SQL Server. Model setup is
 * spread over many ModelBuilder extension calls.
 */
using System;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Oracle.EntityFrameworkCore;
using Smart.Database.ModelBuilderExtensions;
using Smart.Database.Models;

namespace Smart.Database.Context;

public partial class SmartDbSmkContext : DbContext
{
    /// <summary>
    /// Supplies the current request; it is read only in OnConfiguring to find the unit.
    /// </summary>
    private readonly IHttpContextAccessor _httpContextAccessor;
    /// <summary>
    /// Filled from the unit in OnConfiguring; null when options were configured outside or no unit
    /// was present.
    /// </summary>
    public string? _connectionString;
    /// <summary>
    /// Read by OnModelCreating and ConfigureConventions, so it must be set before the model is
    /// built.
    /// </summary>
    public string? _tipoBanco;

    public string? _versaoOracle;

    public SmartDbSmkContext(DbContextOptions<SmartDbSmkContext> options, IHttpContextAccessor httpContextAccessor)
    : base(options)
    {
        _httpContextAccessor = httpContextAccessor;
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // Options supplied at registration skip this block, and then all three public fields stay
        // null.
        if (!optionsBuilder.IsConfigured)
        {

            // A missing HttpContext, a missing "unidade" entry or an item of another type all give
            // null, and then no provider is set here.
            var unidade = _httpContextAccessor.HttpContext?.Items["unidade"] as Unidade;

            if (unidade != null)
            {
                // Called before the connection string is read; ConnectioString is used right after
                // it.
                unidade.MontarConnectionString();
                // The comparison is exact and case-sensitive, so "sqlserver", null or any other
                // value takes the Oracle branch.
                if (unidade.Tipobanco == "SQLSERVER")
                {
                    optionsBuilder.UseSqlServer(unidade.ConnectioString);
                }
                else
                {
                    var version = OracleSQLCompatibility.DatabaseVersion12;
                    // Versaooracle is parsed, ignoring case, to an OracleSQLCompatibility member.
                    // For example, "databaseversion12" becomes DatabaseVersion12. When it is empty
                    // or unrecognized, the starting level is kept.
                    if (string.IsNullOrEmpty(unidade.Versaooracle) || !Enum.TryParse<OracleSQLCompatibility>(unidade.Versaooracle, true, out version))
                    {
                        // A failed TryParse sets its out argument to the enum's default, so the
                        // level is set again here. When Versaooracle is empty, TryParse is never
                        // called and this assignment repeats the starting value.
                        version = OracleSQLCompatibility.DatabaseVersion12;
                    }
                    {

                        // The null-forgiving operator only silences the compiler; the connection
                        // string is passed as the unit built it.
                        optionsBuilder.UseOracle(unidade.ConnectioString!, opt =>
                        {
                            opt.UseOracleSQLCompatibility(version);

                        });
                    }



                }
            }

            // These run even without a unit, so a context with no unit ends up with null fields
            // and is modelled as SQL Server.
            _connectionString = unidade?.ConnectioString;
            _tipoBanco = unidade?.Tipobanco;
            _versaoOracle = unidade?.Versaooracle;
        }
    }


   



    public virtual DbSet<Smk> Smks { get; set; }

    public virtual DbSet<Psv> Psvs { get; set; }

    public virtual DbSet<SmkEmpTerc> SmkEmpTercs { get; set; }

    public virtual DbSet<Emp> Emps { get; set; }

    public virtual DbSet<Models.Str> Strs { get; set; }

    public virtual DbSet<EncLabExt> EncLabExts { get; set; }

    public virtual DbSet<EncLabExtSmk> EncLabExtSmks { get; set; }
    public virtual DbSet<Lwdw> Lwdws { get; set; }

    public virtual DbSet<Ioc> Iocs { get; set; }

    public virtual DbSet<Iop> Iops { get; set; }

    public virtual DbSet<Orp> Orps { get; set; }

    public virtual DbSet<Gcc> Gccs  { get; set; }

    public virtual DbSet<Pac> Pacs { get; set; }

    public virtual DbSet<Cnv> Cnvs { get; set; }

    public virtual DbSet<Leg> Legs { get; set; }

    public virtual DbSet<Pln> Plns { get; set; }

    public virtual DbSet<CnvLib> CnvLibs { get; set; }

    public virtual DbSet<Cid> Cids { get; set; }

    public virtual DbSet<Tdc> Tdcs { get; set; }

    public virtual DbSet<StrVal> StrVals { get; set; }

    public virtual DbSet<TdcMtv> TdcMtvs { get; set; }

    public virtual DbSet<CtrSs> CtrSss { get; set; }

    public virtual DbSet<CtrSsStr> CtrSsStrs { get; set; }

    public virtual DbSet<ClsPac> ClsPac { get; set; }

    public virtual DbSet<TipoSsGen> TipoSsGens { get; set; }

    public virtual DbSet<Usr> Usrs { get; set; }

    public virtual DbSet<Pex> Pexs { get; set; }

    public virtual DbSet<Exs> Exss { get; set; }

    public virtual DbSet<Exm> Exms { get; set; }

    public virtual DbSet<StatusPgtOrc> StatusPgtOrcs { get; set; }

    public virtual DbSet<Ctf> Ctf { get; set; }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {

        // "image" is the SQL Server binary type; the Oracle branch uses "LONG RAW" instead. The
        // chosen type is passed to ConfigureImgRcl and ConfigureImg.
        string imageType = "image";
        if ("ORACLE".Equals(_tipoBanco))
        {
            imageType = "LONG RAW";
        }



        modelBuilder.ConfigureRcd();

        modelBuilder.ConfigureRcl();

        modelBuilder.ConfigureCfg();

        modelBuilder.ConfigureCnv();

        modelBuilder.ConfigureAgd();

        modelBuilder.ConfigureAgm();

        modelBuilder.ConfigureImgRcl(imageType);

        modelBuilder.ConfigureOsm();

        modelBuilder.ConfigurePac();

        modelBuilder.ConfigureSmk();

        modelBuilder.ConfigureSmkEmpTerc();

        modelBuilder.ConfigureEmp();

        modelBuilder.ConfigureStr();

        modelBuilder.ConfigureEncLabExt();

        modelBuilder.ConfigureEncLabExtSmks();

        modelBuilder.ConfigurePsv();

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

        modelBuilder.ConfigureLwdw();

        modelBuilder.ConfigureIoc();

        modelBuilder.ConfigureIop();

        modelBuilder.ConfigureOrp();

        modelBuilder.ConfigureGcc();

        modelBuilder.ConfigureLeg();

        modelBuilder.ConfigurePln();

        modelBuilder.ConfigureCnvLib();

        modelBuilder.ConfigureCid();

        modelBuilder.ConfigureTdc();

        modelBuilder.ConfigureStrVal();

        modelBuilder.ConfigureTdcMtv();

        modelBuilder.ConfigureCtrSs();

        modelBuilder.ConfigureCtrSscStr();

        modelBuilder.ConfigureClsPac();

        modelBuilder.ConfigureTipoSSGen();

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

        modelBuilder.ConfigureCtf();


        // This pass runs after every Configure call, so names those calls set are also
        // upper-cased. For example, table "smk" with column "cd_smk" becomes "SMK" and "CD_SMK".
        if ("ORACLE".Equals(_tipoBanco))
        {
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {

                // Ajusta o nome da tabela para letras maiúsculas  
                entity.SetTableName(entity.GetTableName().ToUpper());

                // Ajusta o nome das colunas para letras maiúsculas  
                foreach (var property in entity.GetProperties())
                {
                    // The identifier is built from the table name after it was upper-cased, so it
                    // matches the table the column now belongs to.
                    var storeObjectIdentifier = Microsoft.EntityFrameworkCore.Metadata.StoreObjectIdentifier.Table(entity.GetTableName());
                    var columnName = property.GetColumnName(storeObjectIdentifier);
                    property.SetColumnName(columnName.ToUpper());
                }
            }
        }

    }


    /// <summary>
    /// Like OnModelCreating, this runs during model building and relies on OnConfiguring having
    /// already set _tipoBanco.
    /// </summary>
    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        // When _tipoBanco is null (no unit, or options supplied from outside) the convention is
        // not added. The trigger convention is added only for SQL Server.
        if ("SQLSERVER".Equals(_tipoBanco))
        {
            // The factory ignores the service provider it is given and creates a new convention
            // instance.
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());



        }
    }




}
