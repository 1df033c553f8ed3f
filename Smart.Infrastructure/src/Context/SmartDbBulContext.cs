/*
 * Two Entity Framework Core contexts map the domain entities to one of two database kinds, chosen
 * by the _tipoBanco value on the injected InfoBancoService. Each context applies mappings through
 * ModelBuilder extension methods. When that value is "ORACLE", the model is then rewritten so that
 * every table and column name is upper case. The larger context also passes a database-specific
 * binary column type to the mappings that need one. When the value is "SQLSERVER", a custom
 * convention is registered before the model is built.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;
using System;

namespace Smart.Infrastructure.Persistence.Context;

public class SmartDbBulContext : DbContext
{
    /// <summary>
    /// Only _tipoBanco is read from this service; it picks the binary column type, the name casing
    /// and the extra convention.
    /// </summary>
    private readonly InfoBancoService _infoBancoService;
    public SmartDbBulContext(DbContextOptions<SmartDbBulContext> options, InfoBancoService infoBancoService)
        : base(options)
    {
        _infoBancoService = infoBancoService;
    }
    /// <summary>
    /// Each set exposes one entity type; its table and column mapping come from the matching
    /// Configure extension called in OnModelCreating.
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
    public virtual DbSet<Bvi> Bvis { get; set; }
    public virtual DbSet<Psc> Pscs { get; set; }


    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // "image" is the SQL Server binary column type. Oracle needs "LONG RAW" instead. The
        // chosen name goes to the three mappings that take a type argument: ImgRcl, Img and Lwdw.
        var imageType = "image";
        // The comparison is ordinal and case-sensitive, so "oracle" or a null _tipoBanco keeps the
        // "image" type.
        if ("ORACLE".Equals(_infoBancoService._tipoBanco))
        {
            imageType = "LONG RAW";
        }

        // These calls only register mappings; the Oracle rename below must run after all of them
        // so it sees every entity and the names they set.
        modelBuilder.ConfigureRcd();
        modelBuilder.ConfigureRcl();
        modelBuilder.ConfigureCfg();
        modelBuilder.ConfigureCnv();
        modelBuilder.ConfigureAgd();
        modelBuilder.ConfigureAgm();
        modelBuilder.ConfigureImgRcl(imageType);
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

        modelBuilder.ConfigureImg(imageType);
        modelBuilder.ConfigureStu();

        modelBuilder.ConfigureAtr();
        modelBuilder.ConfigureLdf();
        modelBuilder.ConfigureVdf();
        modelBuilder.ConfigureDsc();
        modelBuilder.ConfigureDic();
        modelBuilder.ConfigurePsv();
        modelBuilder.ConfigureLwdw(imageType);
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

        // Upper-casing is needed because Oracle folds unquoted identifiers to upper case, while EF
        // Core quotes the names it generates, so mixed-case names would not match tables created
        // without quotes.
        if ("ORACLE".Equals(_infoBancoService._tipoBanco))
        {


            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                // For example, a table mapped as "Pac" becomes "PAC".
                entity.SetTableName(entity.GetTableName().ToUpper());

                foreach (var property in entity.GetProperties())
                {
                    // The column is looked up against the table name just upper-cased, with no
                    // schema, so the name found belongs to the renamed table; "IdPac" would become
                    // "IDPAC".
                    var columnName = property.GetColumnName(StoreObjectIdentifier.Table(entity.GetTableName(), null));
                    property.SetColumnName(columnName.ToUpper());
                }
            }
        }
    }
    /// <summary>
    /// EF Core calls this before OnModelCreating, so the convention is already in place while the
    /// mappings run.
    /// </summary>
    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        // Unlike the Oracle checks, this calls Equals on _tipoBanco itself, so a null value throws
        // here instead of being treated as a non-match.
        if (_infoBancoService._tipoBanco.Equals("SQLSERVER"))
        {
            // The factory ignores the service provider it is given and creates a fresh convention.
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }

    }


    
}

/// <summary>
/// Separate context for the Cid and Cdf entities, using the same database-type rules as
/// SmartDbBulContext but without a binary column type.
/// </summary>
public class SmartDbCidContext : DbContext
{
    private readonly InfoBancoService _infoBancoService;
    public SmartDbCidContext(DbContextOptions<SmartDbCidContext> options, InfoBancoService infoBancoService)
        : base(options)
    {
        _infoBancoService = infoBancoService;
    }
    public virtual DbSet<Cid> Cids { get; set; }
    public virtual DbSet<Cdf> Cdfs { get; set; }



    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.ConfigureCid();
        modelBuilder.ConfigureCdf();

        // Same Oracle upper-casing as in SmartDbBulContext, and it must also follow the two
        // Configure calls above.
        if ("ORACLE".Equals(_infoBancoService._tipoBanco))
        {
            foreach (var entity in modelBuilder.Model.GetEntityTypes()) {
                entity.SetTableName(entity.GetTableName().ToUpper());

                foreach (var property in entity.GetProperties())
                {
                    // The column is read using the already upper-cased table name before it is
                    // itself upper-cased.
                    var columnName = property.GetColumnName(StoreObjectIdentifier.Table(entity.GetTableName(), null)); property.SetColumnName(columnName.ToUpper());
                }
            }
        }
    }

    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        // As in SmartDbBulContext, a null _tipoBanco throws here, and only the exact string
        // "SQLSERVER" adds the convention.
        if (_infoBancoService._tipoBanco.Equals("SQLSERVER"))
        {
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }

    }


}
