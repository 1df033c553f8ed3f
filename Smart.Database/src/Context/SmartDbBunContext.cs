/*
 * Builds an Entity Framework Core context whose database provider is chosen per HTTP request from
 * a Unidade object stored in HttpContext.Items under "unidade". OnConfiguring runs first: unless
 * options were already configured, it sets up SQL Server or Oracle and copies the unit's
 * connection string, database type and Oracle version into public fields. ConfigureConventions
 * then reads _tipoBanco from those fields. OnModelCreating reads the static RclModel.TIPOBANCO
 * instead, using it to pick the binary column type and to uppercase Oracle table and column names.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;
using Microsoft.AspNetCore.Http;
using Smart.Database.ModelBuilderExtensions;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;

namespace Smart.Database.Context;

public class SmartDbBunContext : DbContext
{
    private readonly IHttpContextAccessor _httpContextAccessor;
    /// <summary>
    /// Filled by OnConfiguring. All three fields stay null when no unit is found or when options
    /// arrived preconfigured.
    /// </summary>
    public string _connectionString;
    public string _tipoBanco;
    public string _versaoOracle;
    /// <summary>
    /// The accessor is the only route to the per-request unit, so no provider is chosen outside an
    /// HTTP request unless the injected options already carry one.
    /// </summary>
    public SmartDbBunContext(DbContextOptions<SmartDbBunContext> options, IHttpContextAccessor httpContextAccessor)
        : base(options)
    {
        _httpContextAccessor = httpContextAccessor;
    }
    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        
        // Options passed in through the constructor that already name a provider skip the whole
        // unit lookup, and the public fields are then never assigned.
        if (!optionsBuilder.IsConfigured)
        {
            // A missing HttpContext or an item that is not a Unidade leaves unidade null, so no
            // provider is configured here.
            var unidade = _httpContextAccessor.HttpContext?.Items["unidade"] as Unidade;
            if (unidade != null)
            {
                // Must run before ConnectioString is read, because both provider branches below
                // pass that property straight to the provider.
                unidade.MontarConnectionString();
                // The comparison is exact and case-sensitive, so any other value, including null
                // or "sqlserver", falls into the Oracle branch.
                if(unidade.Tipobanco == "SQLSERVER"){
                    optionsBuilder.UseSqlServer(unidade.ConnectioString);
                }else{
                    OracleSQLCompatibility versao;
                    // Oracle is configured only when Versaooracle names an OracleSQLCompatibility
                    // member, matched ignoring case. An empty or unmatched version leaves the
                    // builder without a provider.
                    if(!string.IsNullOrEmpty(unidade.Versaooracle) && Enum.TryParse(unidade.Versaooracle, true, out versao)){
                        optionsBuilder.UseOracle(unidade.ConnectioString, opt =>
                        {
                            opt.UseOracleSQLCompatibility(versao);
                        });
                    }
                }
            }
            // Assigned even when unidade is null, so the fields then hold null rather than keeping
            // earlier values.
            _connectionString = unidade?.ConnectioString;
            _tipoBanco = unidade?.Tipobanco;
            _versaoOracle = unidade?.Versaooracle;
        }
    }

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
    public virtual DbSet<Bvi> Bvis { get; set; }
    public virtual DbSet<Psc> Pscs { get; set; }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // The SQL Server default "image" becomes "LONG RAW" for Oracle and is passed to the
        // Configure calls for ImgRcl, Img and Lwdw. The choice follows the static
        // RclModel.TIPOBANCO, not this instance's _tipoBanco.
        string tipoImagem = "image";

        if (RclModel.TIPOBANCO.Equals("ORACLE"))
        {
            tipoImagem = "LONG RAW";
        }

         // Each Configure call is an extension on ModelBuilder that applies the mapping for one
         // entity.
         modelBuilder.ConfigureRcd();
         modelBuilder.ConfigureRcl();
         modelBuilder.ConfigureCfg();
         modelBuilder.ConfigureCnv();
         modelBuilder.ConfigureAgd();
         modelBuilder.ConfigureAgm();
         modelBuilder.ConfigureImgRcl(tipoImagem);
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
         modelBuilder.ConfigureImg(tipoImagem);
         modelBuilder.ConfigureStu();
         modelBuilder.ConfigureAtr();
         modelBuilder.ConfigureLdf();
         modelBuilder.ConfigureVdf();
         modelBuilder.ConfigureDsc();
         modelBuilder.ConfigureDic();
         modelBuilder.ConfigurePsv();
         modelBuilder.ConfigureLwdw(tipoImagem);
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
         modelBuilder.ConfigurePsc();
         modelBuilder.ConfigureApl();
         modelBuilder.ConfigureApm();
         modelBuilder.ConfigureBul();
         modelBuilder.ConfigureBun();
         modelBuilder.ConfigureBus();
         modelBuilder.ConfigureBvi();
         modelBuilder.ConfigurePsc();
       // Runs after every Configure call so that it rewrites the final names. For example, table
       // "Rcl" becomes "RCL" and column "Codigo" becomes "CODIGO".
       if (RclModel.TIPOBANCO.Equals("ORACLE"))
        {
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {

                
                entity.SetTableName(entity.GetTableName().ToUpper());  // Mapeia para maiúsculas

                foreach (var property in entity.GetProperties())
                {
                    // Built from the table name just uppercased above, so each column is looked up
                    // under the new table identifier.
                    var storeObjectIdentifier = StoreObjectIdentifier.Table(entity.GetTableName());
                    var columnName = property.GetColumnName(storeObjectIdentifier);
                    property.SetColumnName(columnName.ToUpper());  // Nome das colunas
                }
            }
        }
    }

    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        // Depends on _tipoBanco having been set by OnConfiguring. A null or Oracle value leaves
        // the conventions unchanged, and the check is case-sensitive.
        if("SQLSERVER".Equals(_tipoBanco)){
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }
    }
}
