/*
 * Defines an EF Core context that exposes one DbSet per entity and builds its model from
 * per-entity ModelBuilder extension methods. The database kind read from the injected
 * InfoBancoService drives three provider-specific choices. It picks the store type passed to the
 * two image mappings. When it is ORACLE, an uppercase pass runs over every table and column name,
 * and when it is SQLSERVER, an extra convention is registered. EF Core calls ConfigureConventions
 * before OnModelCreating and by default caches the built model per context type, so the kind seen
 * at the first model build holds for every later instance.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;

namespace Smart.Infrastructure.Persistence.Context;

public class SmartDbAgendaContext : DbContext
{
    /// <summary>
    /// Only its _tipoBanco value is read, by both overrides, to choose provider-specific mapping.
    /// </summary>
    private readonly InfoBancoService _infoBancoService;

    /// <summary>
    /// Options carry the provider and connection, and infoBancoService must already hold the
    /// database kind when the model is first built, since both overrides read it then.
    /// </summary>
    public SmartDbAgendaContext(DbContextOptions<SmartDbAgendaContext> options, InfoBancoService infoBancoService)
        : base(options)
    {
        _infoBancoService = infoBancoService;
    }

    /// <summary>
    /// EF Core adds every entity type exposed by these sets to the model, whether or not one of the
    /// extension calls below configures it.
    /// </summary>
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
    public virtual DbSet<Emp> Emps { get; set; }
    public virtual DbSet<CtrSs> CtrSses { get; set; }
    public virtual DbSet<Asv> Asvs { get; set; }
    public virtual DbSet<Trp> Trps { get; set; }
    public virtual DbSet<Amg> Amgs { get; set; }
    public virtual DbSet<Agg> Aggs { get; set; }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Store type handed to the image mappings: "image" by default, "LONG RAW" only when the
        // kind is exactly "ORACLE"; the match is case-sensitive, so "oracle" keeps "image".
        var tipoNulo = "image";
        if ("ORACLE".Equals(_infoBancoService._tipoBanco))
        {
            tipoNulo = "LONG RAW";
        }
        // Each extension call adds the mapping for one entity; all of them run before the Oracle
        // pass so that pass sees the table and column names they set.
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
        // Only these two mappings take the store type chosen above.
        modelBuilder.ConfigureImgRcl(tipoNulo);
        modelBuilder.ConfigureImg(tipoNulo);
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

        // Runs after every mapping so that all configured names are rewritten; other providers
        // keep the names exactly as the mappings set them.
        if ("ORACLE".Equals(_infoBancoService._tipoBanco))
        {
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                // Replace table names
                entity.SetTableName(entity.GetTableName().ToUpper());

                // Replace column names            
                foreach (var property in entity.GetProperties())
                {
                    // The table name is read again after it was uppercased, so the column lookup
                    // targets the renamed table; for example table Customer with column Name
                    // becomes CUSTOMER and NAME.
                    property.SetColumnName(property.GetColumnName(StoreObjectIdentifier.Table(entity.GetTableName())).ToUpper());                    
                }
            }

        }
    }
    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        // Registered only for SQL Server; the factory ignores the service provider it receives and
        // builds a new convention instance when invoked.
        if (_infoBancoService._tipoBanco.Equals("SQLSERVER"))
        {
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }
    }
}
