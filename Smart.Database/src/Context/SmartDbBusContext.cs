/*
 * An Entity Framework Core context whose database provider and connection are chosen per HTTP
 * request from a Unidade object stored in HttpContext.Items under "unidade". OnConfiguring reads
 * that object, picks SQL Server or Oracle (with an Oracle SQL compatibility level), and records
 * its choice in public fields. ConfigureConventions, which runs during model building after
 * configuration, reads the recorded database type. OnModelCreating applies the per-entity
 * configurations, passes them a provider-specific image column type, and upper-cases Oracle table
 * and column names. The per-request choice is skipped when the injected options already configure
 * a provider.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.Extensions.Configuration;
using Smart.Database;
using Microsoft.AspNetCore.Http;
using Smart.Database.Models;
using Smart.Database.ModelBuilderExtensions;
using Oracle.EntityFrameworkCore.Metadata;
using Oracle.EntityFrameworkCore.Infrastructure;

namespace Smart.Database.Context;

public class SmartDbBusContext : DbContext
{
    /// <summary>
    /// Read only in OnConfiguring, to find the Unidade that the current request carries.
    /// </summary>
    private readonly IHttpContextAccessor _httpContextAccessor;

    /// <summary>
    /// These three fields are set only when OnConfiguring finds a Unidade. Otherwise they stay
    /// null, and ConfigureConventions then adds no convention.
    /// </summary>
    public string _connectionString;
    public string _tipoBanco;

    /// <summary>
    /// Holds the raw Versaooracle string as stored on the Unidade, not the parsed compatibility
    /// value passed to UseOracle.
    /// </summary>
    public string _versaoOracle;


    public SmartDbBusContext(DbContextOptions<SmartDbBusContext> options, IHttpContextAccessor httpContextAccessor) : base(options)
    {
        this._httpContextAccessor = httpContextAccessor;
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // Options that already name a provider, such as ones built in tests or in startup code,
        // bypass the per-request selection entirely.
        if (!optionsBuilder.IsConfigured)
        {


            // The result is null when there is no HttpContext, when the item is missing, or when
            // the item is not a Unidade. In that case this method configures no provider.
            var unidade = _httpContextAccessor.HttpContext?.Items["unidade"] as Unidade;
            if (unidade != null)
            {

                // Called before ConnectioString and the other properties below are read, so it
                // must run first.
                unidade.MontarConnectionString();

                // The comparison is exact and case-sensitive. Any other value, including null or
                // "sqlserver", takes the Oracle branch.
                if (unidade.Tipobanco == "SQLSERVER")
                {
                    optionsBuilder.UseSqlServer(unidade.ConnectioString);
                }
                else
                {
                    // Defaults to the Oracle 11 compatibility level when Versaooracle is empty or
                    // does not parse.
                    var versaoOracle = OracleSQLCompatibility.DatabaseVersion11;

                    // The parse ignores case. For example, "databaseversion19" yields
                    // DatabaseVersion19, while an unknown name keeps DatabaseVersion11.
                    if (!string.IsNullOrEmpty(unidade.Versaooracle) &&
                        Enum.TryParse(unidade.Versaooracle, true, out OracleSQLCompatibility versaoLida))
                    {
                        versaoOracle = versaoLida;
                    }

                    optionsBuilder.UseOracle(unidade.ConnectioString, opt       // to configure the data provider options
                   => opt.UseOracleSQLCompatibility(versaoOracle));
                }

                _connectionString = unidade.ConnectioString;
                _tipoBanco = unidade.Tipobanco;
                _versaoOracle = unidade.Versaooracle;
            }

        }
    }






    /// <summary>
    /// EF Core discovers DbSet properties on a context and adds their entity types to the model.
    /// Most of these types also get explicit mappings from the Configure calls in OnModelCreating.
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
    public virtual DbSet<Apl> Apls { get; set; }
    public virtual DbSet<Apm> Apms { get; set; }
    public virtual DbSet<Bul> Buls { get; set; }
    public virtual DbSet<Bun> Buns { get; set; }
    public virtual DbSet<Bus> Buss { get; set; }
    public virtual DbSet<Bvi> Bvis { get; set; }

    public virtual DbSet<Psc> Pscs { get; set; }











    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {


        // "image" is the SQL Server type. It is passed to the ImgRcl, Img and Lwdw configurations
        // so their binary columns match the provider.
        string tipoImgBanco = "image";

        // The provider is chosen in OnConfiguring, which EF Core runs before the model is built, so
        // this check sees the current site's provider. Oracle gets LONG RAW for image
        // columns, while any other provider keeps the SQL Server "image" type.
        if (this.Database.IsOracle())
        {
            tipoImgBanco = "LONG RAW";
        }



        // Each call adds one entity's mapping to the shared modelBuilder. The Oracle renaming pass
        // below must come after all of them, so that it sees every final table and column name.
        RcdModelBuilderExtensions.ConfigureRcd(modelBuilder);
        RclModelBuilderExtensions.ConfigureRcl(modelBuilder);
        CfgModelBuilderExtensions.ConfigureCfg(modelBuilder);
        CnvModelBuilderExtensions.ConfigureCnv(modelBuilder);
        AgdModelBuilderExtensions.ConfigureAgd(modelBuilder);
        AgmModelBuilderExtensions.ConfigureAgm(modelBuilder);
        ImgRclModelBuilderExtensions.ConfigureImgRcl(modelBuilder, tipoImgBanco);
        OsmModelBuilderExtensions.ConfigureOsm(modelBuilder);
        PacModelBuilderExtensions.ConfigurePac(modelBuilder);

        PsvModelBuilderExtensions.ConfigurePsv(modelBuilder);
        SmkModelBuilderExtensions.ConfigureSmk(modelBuilder);
        SmmModelBuilderExtensions.ConfigureSmm(modelBuilder);
        UsrModelBuilderExtensions.ConfigureUsr(modelBuilder);

        FleModelBuilderExtensions.ConfigureFle(modelBuilder);
        MflModelBuilderExtensions.ConfigureMfl(modelBuilder);
        PdcModelBuilderExtensions.ConfigurePdc(modelBuilder);
        RfeModelBuilderExtensions.ConfigureRfe(modelBuilder);
        StrModelBuilderExtensions.ConfigureStr(modelBuilder);
        AcsModelBuilderExtensions.ConfigureAcs(modelBuilder);
        FncModelBuilderExtensions.ConfigureFnc(modelBuilder);
        GrpModelBuilderExtensions.ConfigureGrp(modelBuilder);
        UafModelBuilderExtensions.ConfigureUaf(modelBuilder);
        UsgModelBuilderExtensions.ConfigureUsg(modelBuilder);
        LocModelBuilderExtensions.ConfigureLoc(modelBuilder);
        ImgModelBuilderExtensions.ConfigureImg(modelBuilder, tipoImgBanco);
        StuModelBuilderExtensions.ConfigureStu(modelBuilder);
        AtrModelBuilderExtensions.ConfigureAtr(modelBuilder);
        LdfModelBuilderExtensions.ConfigureLdf(modelBuilder);
        VdfModelBuilderExtensions.ConfigureVdf(modelBuilder);
        DscModelBuilderExtensions.ConfigureDsc(modelBuilder);
        DicModelBuilderExtensions.ConfigureDic(modelBuilder);
        PsvModelBuilderExtensions.ConfigurePsv(modelBuilder);

        LwdwModelBuilderExtensions.ConfigureLwdw(modelBuilder, tipoImgBanco);

        HabModelBuilderExtensions.ConfigureHab(modelBuilder);

        CtfModelBuilderExtensions.ConfigureCtf(modelBuilder);
        HhsModelBuilderExtensions.ConfigureHhs(modelBuilder);

        StrModelBuilderExtensions.ConfigureStr(modelBuilder);
        CdgModelBuilderExtensions.ConfigureCdg(modelBuilder);
        PsvTotamModelBuilderExtensions.ConfigurePsvTotem(modelBuilder);
        CtfModelBuilderExtensions.ConfigureCtf(modelBuilder);
        HspModelBuilderExtensions.ConfigureHsp(modelBuilder);
        IpcModelBuilderExtensions.ConfigureIpc(modelBuilder);
        FpcModelBuilderExtensions.ConfigureFpc(modelBuilder);
        PexModelBuilderExtensions.ConfigurePex(modelBuilder);
        ExsModelBuilderExtensions.ConfigureExs(modelBuilder);
        ExmModelBuilderExtensions.ConfigureExm(modelBuilder);
        PscModelBuilderExtensions.ConfigurePsc(modelBuilder);
        AplModelBuilderExtensions.ConfigureApl(modelBuilder);
        ApmModelBuilderExtensions.ConfigureApm(modelBuilder);
        BulModelBuilderExtensions.ConfigureBul(modelBuilder);
        BunModelBuilderExtensions.ConfigureBun(modelBuilder);
        BusModelBuilderExtensions.ConfigureBus(modelBuilder);
        BviModelBuilderExtensions.ConfigureBvi(modelBuilder);
        PscModelBuilderExtensions.ConfigurePsc(modelBuilder);




        // EF Core quotes identifiers in the SQL it generates, so Oracle matches them
        // case-sensitively. Upper-casing them lets them match objects created with unquoted names,
        // which Oracle stores in upper case.
        if (this.Database.IsOracle())
        {
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                // For example, a table mapped as "Rcl" becomes "RCL".
                entity.SetTableName(entity.GetTableName().ToUpper());

                foreach (var property in entity.GetProperties())
                {
                    // The table identifier is built after the rename, so the lookup uses the new
                    // upper-case table name. A column such as "Descricao" then becomes
                    // "DESCRICAO".
                    var originalName = property.GetColumnName(StoreObjectIdentifier.Table(entity.GetTableName()));
                    property.SetColumnName(originalName.ToUpper());
                }
            }

        }
    }

    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        // _tipoBanco comes from OnConfiguring, which has already run by the time conventions are
        // configured. When no Unidade was found it is null, the check fails, and nothing is added.
        // The match is exact, like the one in OnConfiguring.
        if ("SQLSERVER".Equals(_tipoBanco))
        {
            // The factory receives the convention dependencies, which are ignored here. A new
            // instance is created for each model build.
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }
    }

}
