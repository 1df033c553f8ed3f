/*
 * Entity Framework Core context with its own wider set of entities, built the same way as the
 * other context. Each entity's mapping comes from a ModelBuilder extension method, and the
 * database kind in the injected InfoBancoService's _tipoBanco picks the image column type, the
 * Oracle upper-casing pass and the SQL Server trigger convention. The Configure calls are not
 * limited to the types exposed as DbSet properties, and the Oracle pass walks every entity type
 * the finished model holds. EF Core invokes both overrides when it first builds the model, which
 * by default is cached per context type.
 */
#nullable disable
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;

namespace Smart.Infrastructure.Persistence.Context;

public class SmartDbSmkContext : DbContext
{

    private readonly InfoBancoService _infoBancoService;
    /// <summary>
    /// The generic options type keeps this context's registration separate from other contexts. The
    /// service is read only in the two overrides below.
    /// </summary>
    public SmartDbSmkContext(DbContextOptions<SmartDbSmkContext> options, InfoBancoService infoBancoService) : base(options) {
        _infoBancoService = infoBancoService;
    }

    public virtual DbSet<Smk> Smks { get; set; }
    public virtual DbSet<Psv> Psvs { get; set; }
    public virtual DbSet<SmkEmpTerc> SmkEmpTercs { get; set; }
    public virtual DbSet<Emp> Emps { get; set; }
    public virtual DbSet<Str> Strs { get; set; }
    public virtual DbSet<EncLabExt> EncLabExts { get; set; }
    public virtual DbSet<EncLabExtSmk> EncLabExtSmks { get; set; }
    public virtual DbSet<Lwdw> Lwdws { get; set; }
    public virtual DbSet<Ioc> Iocs { get; set; }
    public virtual DbSet<Iop> Iops { get; set; }
    public virtual DbSet<Orp> Orps { get; set; }
    public virtual DbSet<Gcc> Gccs { get; set; }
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


    /// <summary>
    /// Order matters only in the final step: every Configure call must finish before the Oracle
    /// renaming pass reads the model.
    /// </summary>
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
         
        // "LONG RAW" is used only when _tipoBanco equals "ORACLE" exactly, since the comparison is
        // case-sensitive. Any other value, including null, leaves "image". The result reaches the
        // model through ConfigureImgRcl and ConfigureImg.
        var tipoImg = "image";
        if ("ORACLE".Equals(_infoBancoService._tipoBanco))
        {
            tipoImg = "LONG RAW";
        }

        modelBuilder.ConfigureRcd();
        modelBuilder.ConfigureRcl();
        modelBuilder.ConfigureCfg();
        modelBuilder.ConfigureCnv();
        modelBuilder.ConfigureAgd();
        modelBuilder.ConfigureAgm();
        modelBuilder.ConfigureImgRcl(tipoImg);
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
        modelBuilder.ConfigureImg(tipoImg);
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


        // Walks all entity types, including any added by configurations with no matching DbSet
        // here. Each table name is upper-cased, e.g. abc to ABC, and then its columns are
        // upper-cased, e.g. cd_abc to CD_ABC.
        if ("ORACLE".Equals(_infoBancoService._tipoBanco))
        {
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {	
                entity.SetTableName(entity.GetTableName().ToUpper());

                foreach (var property in entity.GetProperties())
                {
                    // Built after SetTableName, so each column is resolved against the upper-cased
                    // table name rather than the configured one.
                    var storeObjectIdentifier = StoreObjectIdentifier.Table(entity.GetTableName(), null);
                    var columnName = property.GetColumnName(storeObjectIdentifier);
                    property.SetColumnName(columnName.ToUpper());
                }
            }
        }
    }
    
    /// <summary>
    /// Registers BlankTriggerAddingConvention only for an exact "SQLSERVER" value; for "ORACLE" or
    /// anything else no convention is added. Because Equals is invoked on _tipoBanco itself, this
    /// method needs it to be non-null, while OnModelCreating tolerates null.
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
