/*
 * Configures an EF Core context per request from the Unidade found in
 * HttpContext.Items["unidade"]. It chooses SQL Server for an exact "SQLSERVER" type and Oracle
 * otherwise, and copies the connection string, database type and Oracle version into public
 * fields. OnModelCreating and ConfigureConventions read those fields, so OnConfiguring must run
 * before the model is built. On Oracle the table and column names are upper-cased after all entity
 * configuration; on SQL Server an extra convention is added. Compared with the access-control
 * context it also maps Hsp and Cax and keeps EF Core's default model cache key factory.
 */
using System;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Database.Models;
using Smart.Database.ModelBuilderExtensions;

namespace Smart.Database.Context;

public class SmartDbConvenioContext : DbContext
{
    private readonly IHttpContextAccessor _httpContextAccessor;
    /// <summary>
    /// Set in OnConfiguring from the request's Unidade. They are null when the options came
    /// preconfigured or no Unidade was present, and a null _tipoBanco takes neither
    /// database-specific branch below.
    /// </summary>
    public string _connectionString;
    public string _tipoBanco;
    public string _versaoOracle;

    public SmartDbConvenioContext(DbContextOptions<SmartDbConvenioContext> options, IHttpContextAccessor httpContextAccessor)
        : base(options)
    {
        _httpContextAccessor = httpContextAccessor;
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        if (!optionsBuilder.IsConfigured)
        {
            // Null without a current HttpContext or when the item is not a Unidade; no provider is
            // then configured here.
            var unidade = _httpContextAccessor.HttpContext?.Items["unidade"] as Unidade;
            
            if (unidade != null)
            {
                // Called before either branch below reads ConnectioString.
                unidade.MontarConnectionString();

                // Case-sensitive: every other value, null included, goes to the Oracle branch.
                if (unidade.Tipobanco == "SQLSERVER")
                {
                    optionsBuilder.UseSqlServer(unidade.ConnectioString);
                    
                }else
                {
                    // Versaooracle is parsed, ignoring case, to an OracleSQLCompatibility member.
                    // When it is empty or does not parse, DatabaseVersion19 is used.
                    OracleSQLCompatibility oracleSQLCompatibility = OracleSQLCompatibility.DatabaseVersion19;
                    // Enum.TryParse writes default(OracleSQLCompatibility) into the variable when
                    // it fails, so DatabaseVersion19 has to be assigned again afterwards.
                    if (string.IsNullOrEmpty(unidade.Versaooracle) 
                        || !Enum.TryParse(unidade.Versaooracle, ignoreCase: true, out oracleSQLCompatibility))
                    {
                        oracleSQLCompatibility = OracleSQLCompatibility.DatabaseVersion19;
                    }
                    optionsBuilder.UseOracle(
                        unidade.ConnectioString,
                        opt => opt.UseOracleSQLCompatibility(oracleSQLCompatibility));
                }
            }

            // Assigned even when unidade is null; OnModelCreating and ConfigureConventions read
            // _tipoBanco from here.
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

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Store type for image columns, passed to ConfigureImgRcl, ConfigureCax and ConfigureImg.
        // "LONG RAW" is used on Oracle.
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
        modelBuilder.ConfigureCax(tipoJoinTableculaPacImg);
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
        modelBuilder.ConfigureImg(tipoJoinTableculaPacImg);
        modelBuilder.ConfigureHsp();

        // Runs after every Configure call, so the renaming covers all mapped entities; each name
        // is upper-cased, for example "Nome" becomes "NOME".
        if ("ORACLE".Equals(_tipoBanco))
        {
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                entity.SetTableName(entity.GetTableName()!.ToUpper());
                foreach (var property in entity.GetProperties())
                {
                    // Uses the table name already upper-cased above, so columns are resolved for
                    // the renamed table.
                    var tableObjectIdentifier = Microsoft.EntityFrameworkCore.Metadata
                        .StoreObjectIdentifier.Table(entity.GetTableName()!);
                    property.SetColumnName(property.GetColumnName(tableObjectIdentifier)!.ToUpper());
                }
            }
        }
    }
    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        // Only an exact "SQLSERVER" adds the convention. It runs during model building, after
        // OnConfiguring has set _tipoBanco.
        if ("SQLSERVER".Equals(_tipoBanco))
        {
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }
    }
}
