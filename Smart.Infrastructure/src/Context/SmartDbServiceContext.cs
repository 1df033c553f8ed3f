/*
 * Maps the domain entities to a relational database through Entity Framework Core, and adjusts
 * that mapping to the database type reported by the injected InfoBancoService. Each DbSet exposes
 * one entity for queries and saving. OnModelCreating picks a binary column type, hands it to the
 * configure extensions that take it, runs every configure call, and for Oracle rewrites all table
 * and column names to upper case at the end. ConfigureConventions reads the same service to add a
 * convention only for SQL Server.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;
using Smart.Util;

namespace Smart.Infrastructure.Persistence.Context;

public class SmartDbServiceContext : DbContext
{ 
    /// <summary>
    /// Supplies the database type through its _tipoBanco field, which both overrides read. It is
    /// dereferenced with the null-forgiving operator there, so model building requires a non-null
    /// service.
    /// </summary>
    private readonly InfoBancoService? _infoBancoService;
    
    /// <summary>
    /// The options are typed to this context so that dependency injection can tell them apart from
    /// the options of any other context.
    /// </summary>
    public SmartDbServiceContext(DbContextOptions<SmartDbServiceContext> options, InfoBancoService? infoBancoService) : base(options)
    {
        _infoBancoService = infoBancoService;
    }

    /// <summary>
    /// The sets are virtual so that test doubles or proxy types can override them.
    /// </summary>
    public virtual DbSet<Emp> Emps { get; set; }

    public virtual DbSet<CtrSsStr> CtrSsStrs { get; set; }

    public virtual DbSet<CtrSs> CtrSss { get; set; }

    public virtual DbSet<Str> Strs { get; set; }

    public virtual DbSet<Err> Errs { get; set; }

    public virtual DbSet<Cnt> Cnts { get; set; }
    public virtual DbSet<Rcl> Rcls { get; set; }
    public virtual DbSet<Smk> Smks {  get; set; }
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
    
    public virtual DbSet<Cdg> Cdgs { get; set; }
    public virtual DbSet<SmkFav> SmkFavs { get; set; }
    public virtual DbSet<Adp> Adps { get; set; }
    public virtual DbSet<AdpCid> AdpCids { get; set; }

    public virtual DbSet<SscSmkFree> SscSmkFrees { get; set; }
    public virtual DbSet<Ald> Alds { get; set; }
    public virtual DbSet<Rda> Rdas { get; set; }
    public virtual DbSet<Cax> Caxes { get; set; }

    public virtual DbSet<EnvEmail> EnvEmails { get; set; }
    public virtual DbSet<Tdp> Tdp { get; set; }

     
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        
        // Default binary column store type, as used by SQL Server. It is only passed to the
        // configure calls that take a column type argument.
        string? _defaultColumn = "image";

        // string.Equals here is ordinal and case-sensitive, so only the exact text "ORACLE"
        // matches. A lowercase "oracle" keeps the SQL Server type.
        if ("ORACLE".Equals(_infoBancoService!._tipoBanco))
        {
            _defaultColumn = "LONG RAW";
        }
        
        // Each extension adds the mapping for one entity to the same builder. Later calls can
        // overwrite settings that earlier calls made for the same entity.
        modelBuilder.ConfigureEmp();        
        modelBuilder.ConfigureCtrSscStr();
        modelBuilder.ConfigureCtrSs();
        modelBuilder.ConfigureErr(_defaultColumn);
        modelBuilder.ConfigureCnt();
        modelBuilder.ConfigureRcd();
        modelBuilder.ConfigureRcl();
        modelBuilder.ConfigureCfg();
        modelBuilder.ConfigureCnv();
        modelBuilder.ConfigureAgd();
        modelBuilder.ConfigureAgm();
        modelBuilder.ConfigureImgRcl(_defaultColumn);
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
        modelBuilder.ConfigureImg(_defaultColumn);
        modelBuilder.ConfigureStu();
        
        modelBuilder.ConfigureAtr();
        modelBuilder.ConfigureLdf();
        modelBuilder.ConfigureVdf();
        modelBuilder.ConfigureDsc();
        modelBuilder.ConfigureDic();
        modelBuilder.ConfigurePsv();
        modelBuilder.ConfigureLwdw(_defaultColumn);
        modelBuilder.ConfigureLdw(_defaultColumn);
        modelBuilder.ConfigureHab();
        
        modelBuilder.ConfigureCtf();
        modelBuilder.ConfigureHhs();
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
        
        modelBuilder.ConfigureMsg();
        
        
        
        
        // The renaming must come after every configure call, so that it sees the final table and
        // column names those calls set.
        if ("ORACLE".Equals(_infoBancoService!._tipoBanco))
        {
            
            // Oracle folds unquoted identifiers to upper case, while EF Core quotes the names it
            // emits. Upper-casing the model lets the quoted names match objects that were created
            // without quotes.
            foreach (var table in modelBuilder.Model.GetEntityTypes())
            {
                // ToUpper uses the current culture. For example, a table name "ab_cd" becomes
                // "AB_CD".
                table.SetTableName(table.GetTableName()!.ToUpper());

                foreach (var property in table.GetProperties())
                {
                    // The column name is resolved against the table name that was just
                    // upper-cased, so the lookup uses the renamed store object. A column "cd_x" on
                    // that table becomes "CD_X".
                    property.SetColumnName(property.GetColumnName(StoreObjectIdentifier.Table(table.GetTableName()!)).ToUpper());
                }
            }

        }
    }
    
    /// <summary>
    /// EF Core calls this before OnModelCreating, so the convention set below is already in force
    /// while the entities are being configured.
    /// </summary>
    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        // The comparison is ordinal and case-sensitive. Any other value, including "ORACLE", adds
        // no convention.
        if(_infoBancoService!._tipoBanco.Equals("SQLSERVER")){
            // The factory ignores its service-provider argument and creates a fresh convention
            // instance each time the convention set is built.
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }
        
    }


}
