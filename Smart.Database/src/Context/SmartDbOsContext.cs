/*
 * Binds an Entity Framework Core context to the database given by the Unidade found in the current
 * HTTP request's Items under "unidade". OnConfiguring runs first. It selects SQL Server or Oracle
 * and keeps the connection string, type and Oracle version in public fields. OnModelCreating and
 * ConfigureConventions use the kept type for the image column type, for upper-cased Oracle table
 * and column names, and for a trigger convention on SQL Server. If the options are already
 * configured or no Unidade is present, the type is null and the model gets the SQL Server image
 * type with no renaming and no trigger convention.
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

public partial class SmartDbOsContext : DbContext
{
    /// <summary>
    /// Read only in OnConfiguring, to fetch the Unidade stored for the current request.
    /// </summary>
    private readonly IHttpContextAccessor _httpContextAccessor;

    /// <summary>
    /// Assigned in OnConfiguring, or left null when the options were already configured; the
    /// model-building overrides branch on _tipoBanco.
    /// </summary>
    public string _connectionString;
    public string _tipoBanco;
    public string _versaoOracle;

    public SmartDbOsContext(DbContextOptions<SmartDbOsContext> options, IHttpContextAccessor httpContextAccessor)
        : base(options)
    {
        _httpContextAccessor = httpContextAccessor;

    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // Options that already carry a provider skip this whole block, so the fields keep their
        // null defaults.
        if (!optionsBuilder.IsConfigured)
        {
            // A null HttpContext, or an item that is not a Unidade, yields null here.
            var unidade = _httpContextAccessor.HttpContext?.Items["unidade"] as Unidade;

            if (unidade != null)
            {
                // Must run before ConnectioString is read below.
                unidade.MontarConnectionString();

                // Case-sensitive; anything but "SQLSERVER", null included, takes the Oracle path.
                if (unidade.Tipobanco == "SQLSERVER")
                {
                    optionsBuilder.UseSqlServer(unidade.ConnectioString);
                }
                else
                {
                    // Without a version that parses, ignoring case, to an OracleSQLCompatibility
                    // member, no provider is configured in this method.
                    if (!string.IsNullOrEmpty(unidade.Versaooracle) && Enum.TryParse(unidade.Versaooracle, true, out OracleSQLCompatibility parsedVersion))
                    {
                        optionsBuilder.UseOracle(unidade.ConnectioString, opt => opt.UseOracleSQLCompatibility(parsedVersion));
                    }
                }
            }

            // Also runs when no Unidade was found, setting all three fields to null.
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

    public virtual DbSet<Hsp> Hsps { get; set; }

    public virtual DbSet<Img> Imgs { get; set; }

    public virtual DbSet<Stu> Stus { get; set; }

    public virtual DbSet<PsvTotem> PsvTotems { get; set; }

    public virtual DbSet<Ctf> Ctfs { get; set; }

    public virtual DbSet<Fpc> Fpcs { get; set; }

    public virtual DbSet<Ipc> Ipcs { get; set; }



    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Image column type for ConfigureImgRcl, ConfigureCax and ConfigureImg: "image" on SQL
        // Server, "LONG RAW" on Oracle.
        string imageType = "image";     //Padrão SQL-Server

        // Only the exact string "ORACLE" matches; null or other values leave "image".
        if ("ORACLE".Equals(_tipoBanco))
        {
            imageType = "LONG RAW";     //Padrão Oracle
        }

        // These calls all finish before the Oracle renaming below, so names they assign get
        // upper-cased as well.
        modelBuilder.ConfigureCfg();
        modelBuilder.ConfigureCnv();
        modelBuilder.ConfigureAgd();
        modelBuilder.ConfigureAgm();
        modelBuilder.ConfigureImgRcl(imageType);
        modelBuilder.ConfigureCax(imageType);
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
        modelBuilder.ConfigureImg(imageType);
        modelBuilder.ConfigureHsp();
        modelBuilder.ConfigureIpc();
        modelBuilder.ConfigureFpc();

        // Table names are upper-cased first, then each property's column name for that table, e.g.
        // table abc and column xyz become ABC and XYZ.
        if ("ORACLE".Equals(_tipoBanco))
        {
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                entity.SetTableName(entity.GetTableName().ToUpper());

                foreach (var property in entity.GetProperties())
                {
                    // Built from the already upper-cased table name, so the column lookup targets
                    // the entity's current table mapping.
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
        // The trigger convention is registered only for the exact value "SQLSERVER"; Oracle and
        // null types add none.
        if ("SQLSERVER".Equals(_tipoBanco))
        {
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }
    }
}
