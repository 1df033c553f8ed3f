/*
 * Entity Framework Core context whose model is built from the ModelBuilder extension methods and
 * then adjusted to the database kind held in the injected InfoBancoService's _tipoBanco. That
 * value drives three choices: the column type passed to the image configurations, whether every
 * table and column name is upper-cased after configuration, and whether the blank-trigger
 * convention is registered. EF Core calls both overrides when it first builds the model. By
 * default the built model is cached per context type, so later instances reuse the choices made
 * from the first instance's _tipoBanco.
 */
#nullable disable
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;

namespace Smart.Infrastructure.Persistence.Context;


public class SmartDbPedidoExameContext : DbContext
{

    private readonly InfoBancoService _infoBancoService;
    /// <summary>
    /// The typed options let this context share a container with other DbContext types. The service
    /// is kept only for the database-kind checks in OnModelCreating and ConfigureConventions.
    /// </summary>
    public SmartDbPedidoExameContext(DbContextOptions<SmartDbPedidoExameContext> options, InfoBancoService infoBancoService) : base(options) {
        _infoBancoService = infoBancoService;
    }

    public virtual DbSet<Pex> Pexs { get; set; }
    public virtual DbSet<Exs> Exss { get; set; }
    public virtual DbSet<Exm> Exms { get; set; }
    public virtual DbSet<Smk> Smks { get; set; }
    public virtual DbSet<Agd> Agds { get; set; }
    public virtual DbSet<Agm> Agms { get; set; }
    public virtual DbSet<Cnv> Cnvs { get; set; }
    public virtual DbSet<Osm> Osms { get; set; }
    public virtual DbSet<Pac> Pacs { get; set; }
    public virtual DbSet<Img> Imgs { get; set; }
    public virtual DbSet<ImgRcl> ImgRcls { get; set; }
    public virtual DbSet<Psv> Psvs { get; set; }
    public virtual DbSet<Rcl> Rcls { get; set; }
    public virtual DbSet<Rfe> Rfes { get; set; }
    public virtual DbSet<Smm> Smms { get; set; }
    public virtual DbSet<Str> Strs { get; set; }
    public virtual DbSet<Usr> Usrs { get; set; }
    public virtual DbSet<Usg> Usgs { get; set; }
    public virtual DbSet<Pdc> Pdcs { get; set; }
    public virtual DbSet<Acs> Acss { get; set; }
    public virtual DbSet<Cfg> Cfgs { get; set; }
    public virtual DbSet<Fnc> Fncs { get; set; }
    public virtual DbSet<Grp> Grps { get; set; }
    public virtual DbSet<Loc> Locs { get; set; }
    public virtual DbSet<Mfl> Mfls { get; set; }
    public virtual DbSet<Uaf> Uafs { get; set; }
    public virtual DbSet<Hab> Habs { get; set; }
    public virtual DbSet<Ctf> Ctfs { get; set; }

    public virtual DbSet<OdontoPex> OdontoPexes { get; set; }

    public virtual DbSet<Gih> Gihs { get; set; }
    public virtual DbSet<FdiExm> FdiExms { get; set; }
    public virtual DbSet<Exf> Exfs { get; set; }
    public virtual DbSet<Msg> Msg { get; set; }
    public virtual DbSet<Npp> Npp { get; set; }
    public virtual DbSet<Stu> Stu { get; set; }
    public virtual DbSet<PexRcl> PexRcls { get; set; }
    /// <summary>
    /// Applies every entity configuration first, then runs an Oracle-only renaming pass over the
    /// finished model.
    /// </summary>
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Column type handed to ConfigureImg and ConfigureImgRcl: "image" by default, "LONG RAW"
        // when _tipoBanco is exactly "ORACLE". The comparison is ordinal and case-sensitive, so
        // "oracle" or a null value keeps "image".
        var tipoImg = "image";
        if ("ORACLE".Equals(_infoBancoService._tipoBanco))
        {
        tipoImg = "LONG RAW"; 
        }

        modelBuilder.ConfigurePex();
        modelBuilder.ConfigureExs();
        modelBuilder.ConfigureExm();
        modelBuilder.ConfigureSmk();
        modelBuilder.ConfigureAgd();
        modelBuilder.ConfigureAgm();
        modelBuilder.ConfigureCnv();
        modelBuilder.ConfigureOsm();
        modelBuilder.ConfigurePsv();
        modelBuilder.ConfigurePac();
        modelBuilder.ConfigureImg(tipoImg);
        modelBuilder.ConfigureImgRcl(tipoImg);
        modelBuilder.ConfigureRcl();
        modelBuilder.ConfigureRfe();
        modelBuilder.ConfigureSmm();
        modelBuilder.ConfigureStr();
        modelBuilder.ConfigureUsr();
        modelBuilder.ConfigureUsg();
        modelBuilder.ConfigurePdc();
        modelBuilder.ConfigureAcs();
        modelBuilder.ConfigureCfg();
        modelBuilder.ConfigureFnc();
        modelBuilder.ConfigureGrp();
        modelBuilder.ConfigureLoc();
        modelBuilder.ConfigureMfl();
        modelBuilder.ConfigureUaf();
        modelBuilder.ConfigureHab();
        modelBuilder.ConfigureCtf();
        modelBuilder.ConfigureOdontoPex();
        modelBuilder.ConfigureGih();
        modelBuilder.ConfigureFdiExm();
        modelBuilder.ConfigureExf();
        modelBuilder.ConfigureMsg();
        modelBuilder.ConfigureNppp();
        modelBuilder.ConfigureStu();
        modelBuilder.ConfigurePexRcl();


        // Runs after all Configure calls so it acts on the model they built. Each table name is
        // upper-cased, e.g. abc becomes ABC, and then each of its column names is upper-cased too,
        // e.g. cd_abc becomes CD_ABC.
        if ("ORACLE".Equals(_infoBancoService._tipoBanco))
        {
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {	
                entity.SetTableName(entity.GetTableName().ToUpper());

                foreach (var property in entity.GetProperties())
                {
                    // Rebuilt for each property from the table name that was just upper-cased, so
                    // the column lookup targets the renamed table.
                    var storeObjectIdentifier = StoreObjectIdentifier.Table(entity.GetTableName(), null);
                    var columnName = property.GetColumnName(storeObjectIdentifier);
                    property.SetColumnName(columnName.ToUpper());
                }
            }
        }
    }
    
    /// <summary>
    /// Adds the blank-trigger convention only when _tipoBanco is exactly "SQLSERVER". Unlike the
    /// checks in OnModelCreating, Equals is called on _tipoBanco itself, so a null value throws
    /// NullReferenceException here.
    /// </summary>
    protected override void ConfigureConventions(
        ModelConfigurationBuilder configurationBuilder)
    {
      if (_infoBancoService._tipoBanco.Equals("SQLSERVER"))
      {
        configurationBuilder.Conventions
         .Add(_ => new BlankTriggerAddingConvention());
      }
    }
}
