/*
 * Defines the Entity Framework Core context for the listed entity sets, and adjusts its model to
 * the database kind named in InfoBancoService._tipoBanco. EF Core calls ConfigureConventions
 * before OnModelCreating, and both read the same injected field. OnModelCreating applies one
 * configuration extension method per entity, picks a binary type string that differs for Oracle,
 * and then, for Oracle only, rewrites every mapped table and column name to upper case. For SQL
 * Server, an extra model-building convention is registered.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;

namespace Smart.Infrastructure.Persistence.Context;

public class SmartDbBusContext : DbContext
{
    /// <summary>
    /// Only _tipoBanco is read from this service. Its comparisons against "ORACLE" and "SQLSERVER"
    /// are ordinal and case-sensitive, so a value such as "Oracle" matches neither branch.
    /// </summary>
    private readonly InfoBancoService _infoBancoService;
    /// <summary>
    /// Taking the generic DbContextOptions of this type lets dependency injection resolve the
    /// options registered for this specific context.
    /// </summary>
    public SmartDbBusContext(DbContextOptions<SmartDbBusContext> options, InfoBancoService infoBancoService)
    : base(options)
    {
        _infoBancoService = infoBancoService;
    }

    /// <summary>
    /// Each set is virtual, so a derived context or test double can override it.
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
        // The string chosen here is passed only to ConfigureImgRcl, ConfigureImg and
        // ConfigureLwdw, the calls below that take a type argument.
        var imgType = "image";
        if ("ORACLE".Equals(_infoBancoService._tipoBanco)) imgType = "LONG RAW";

        // These calls all act on the same ModelBuilder, so a later call can change settings an
        // earlier one made for the same entity.
        modelBuilder.ConfigureRcd();
        modelBuilder.ConfigureRcl();
        modelBuilder.ConfigureCfg();
        modelBuilder.ConfigureCnv();
        modelBuilder.ConfigureAgd();
        modelBuilder.ConfigureAgm();
        modelBuilder.ConfigureImgRcl(imgType);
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
        modelBuilder.ConfigureImg(imgType);
        modelBuilder.ConfigureStu();
        modelBuilder.ConfigureAtr();
        modelBuilder.ConfigureLdf();
        modelBuilder.ConfigureVdf();
        modelBuilder.ConfigureDsc();
        modelBuilder.ConfigureDic();
        modelBuilder.ConfigurePsv();
        modelBuilder.ConfigureLwdw(imgType);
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


        // This runs after every Configure call, so the upper-case names replace whatever names
        // those calls set. For example, a table configured as "tb_item" becomes "TB_ITEM", and its
        // column "id" becomes "ID".
        if ("ORACLE".Equals(_infoBancoService._tipoBanco))
        {
            // Iterates every entity type in the model, including types added through relationships
            // rather than through a DbSet.
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                entity.SetTableName(entity.GetTableName().ToUpper());

                foreach (var property in entity.GetProperties())
                {
                    // The column name is recomputed from the property's current mapping, so any
                    // name set explicitly in a Configure call is upper-cased too.
                    property.SetColumnName(property.GetColumnName().ToUpper());
                }
            }
        }
    }

    /// <summary>
    /// Unlike the checks in OnModelCreating, this calls Equals on the field itself, so a null
    /// _tipoBanco throws here while the model is being built.
    /// </summary>
    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        if (_infoBancoService._tipoBanco.Equals("SQLSERVER"))
        {
            // The factory ignores its service-provider argument and creates a new convention
            // instance. The convention applies only when the kind is "SQLSERVER" and takes part in
            // building the model that OnModelCreating then configures.
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }
    }

}
