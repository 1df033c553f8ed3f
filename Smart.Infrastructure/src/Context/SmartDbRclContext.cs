/*
 * Builds an Entity Framework Core context whose model changes with the database kind held in the
 * injected InfoBancoService's _tipoBanco. EF Core calls ConfigureConventions first, which adds one
 * convention for SQLSERVER only. It then calls OnModelCreating, which picks a binary column type
 * name, runs the same-named ModelBuilder extension for every entity set, and for ORACLE rewrites
 * table and column names in upper case. That service is the only state the two hooks share, so
 * _tipoBanco must be set before the model is first built.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.Extensions.DependencyInjection;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;
using System.Numerics;

namespace Smart.Infrastructure.Persistence.Context;

public class SmartDbRclContext : DbContext
{
    /// <summary>
    /// Read only while the model is built. EF Core normally caches the built model per context
    /// type, so unless the options replace the model cache key, the first instance's _tipoBanco
    /// shapes the model for the whole process.
    /// </summary>
    private readonly InfoBancoService _infoBancoService;
    /// <summary>
    /// Both arguments come from dependency injection, so InfoBancoService must be registered
    /// alongside the context.
    /// </summary>
    public SmartDbRclContext(DbContextOptions<SmartDbRclContext> options, InfoBancoService infoBancoService)
           : base(options)
    {
        _infoBancoService = infoBancoService;
    }
    /// <summary>
    /// The sets below are virtual so subclasses or test doubles can override them. Each entity
    /// type's mapping comes from the same-named Configure call in OnModelCreating, not from these
    /// properties.
    /// </summary>
    public virtual DbSet<Rcl> Rcls { get; set; }

    public virtual DbSet<Smk> Smks { get; set; }

    public virtual DbSet<Smm> Smms { get; set; }

    public virtual DbSet<Img> Imgs { get; set; }

    public virtual DbSet<Rcd> Rcds { get; set; }

    public virtual DbSet<Atr> Atrs { get; set; }

    public virtual DbSet<Lga> Lgas { get; set; }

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

    public virtual DbSet<Bus> Buss { get; set; }

    public virtual DbSet<Apl> Apls { get; set; }

    public virtual DbSet<Apm> Apms { get; set; }

    public virtual DbSet<Bul> Buls { get; set; }

    public virtual DbSet<Bun> Buns { get; set; }

    public virtual DbSet<Bvi> Bvis { get; set; }
    public virtual DbSet<Psc> Pscs { get; set; }

    public virtual DbSet<Bmo> Bmos { get; set; }

    public virtual DbSet<SmkFav> SmkFavs { get; set; }

    public virtual DbSet<Adp> Adps { get; set; }

    public virtual DbSet<AdpCid> AdpCids { get; set; }

    public virtual DbSet<SscSmkFree> SscSmkFrees { get; set; }

    public virtual DbSet<Ald> Alds { get; set; }

    public virtual DbSet<Rda> Rdas { get; set; }

    public virtual DbSet<Cax> Caxes { get; set; }

    public virtual DbSet<EnvEmail> EnvEmails { get; set; }

    public virtual DbSet<Tdp> Tdp { get; set; }

    public virtual DbSet<PexRcl> PexRcls { get; set; }
    public virtual DbSet<IniUsr> IniUsrs { get; set; }

    public virtual DbSet<NexoPsc> NexoPscs { get; set; }

    public virtual DbSet<NexoDoc> NexoDocs { get; set; }

    public virtual DbSet<NexoReceita> NexoReceitas { get; set; }

    public virtual DbSet<Asv> Asvs { get; set; }

    /// <summary>
    /// The mapping calls run first and the Oracle renaming last, so the renaming sees every table
    /// and column name those calls set.
    /// </summary>
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Any value of _tipoBanco other than exactly ORACLE keeps this default, including
        // SQLSERVER, null or lowercase oracle.
        var imageConfig = "image";
        // With the literal as the receiver, a null _tipoBanco gives false here instead of
        // throwing.
        if ("ORACLE".Equals(_infoBancoService._tipoBanco))
        {
            imageConfig = "LONG RAW";
        }

        // Each call applies one entity's mapping, such as keys, relations and explicit names,
        // which the later upper-casing then reads.
        modelBuilder.ConfigureRcd();
        modelBuilder.ConfigureRcl();
        modelBuilder.ConfigureLga();
        modelBuilder.ConfigureCfg();
        modelBuilder.ConfigureCnv();
        modelBuilder.ConfigureAgd();
        modelBuilder.ConfigureAgm();
        // The column type name goes to the four calls that take it (ImgRcl, Img, Lwdw and Ldw).
        // The other mappings are the same for every database kind.
        modelBuilder.ConfigureImgRcl(imageConfig);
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
        modelBuilder.ConfigureImg(imageConfig);
        modelBuilder.ConfigureStu();
        modelBuilder.ConfigureAtr();
        modelBuilder.ConfigureLdf();
        modelBuilder.ConfigureVdf();
        modelBuilder.ConfigureDsc();
        modelBuilder.ConfigureDic();
        modelBuilder.ConfigurePsv();
        modelBuilder.ConfigureLwdw(imageConfig);
        modelBuilder.ConfigureLdw(imageConfig);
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
        modelBuilder.ConfigurePexRcl();
        modelBuilder.ConfigureIniUsr();
        modelBuilder.ConfigureNexoPsc();
        modelBuilder.ConfigureNexoDoc();
        modelBuilder.ConfigureNexoReceita();
        modelBuilder.ConfigureAsv();


        // This pass must stay after every Configure call. A mapping call placed after it would
        // keep its mixed-case names on Oracle.
        if ("ORACLE".Equals(_infoBancoService._tipoBanco))
        {
            foreach (var entitytype in modelBuilder.Model.GetEntityTypes())
            {
                // For example, a table mapped as Rcl becomes RCL. The new name is stored before
                // the property loop, which depends on it.
                entitytype.SetTableName(entitytype.GetTableName().ToUpper());

                foreach (var property in entitytype.GetProperties())
                {
                    // The identifier is built from the already uppercased table name, with no
                    // schema, so column names are looked up for the renamed table.
                    var storeObjId = StoreObjectIdentifier.Table(entitytype.GetTableName(), null);
                    // Returns the name the mapping gave the property, whether explicit or by
                    // convention, for example CodRcl, which the next line turns into CODRCL.
                    var columnName = property.GetColumnName(ref storeObjId);
                    property.SetColumnName(columnName.ToUpper());
                }
            }
        }
    }

    /// <summary>
    /// EF Core calls this before OnModelCreating, and conventions added here act on every entity as
    /// the model is built. Unlike the checks in OnModelCreating, this call is made on _tipoBanco
    /// itself, so the field must not be null. The comparison is case-sensitive, so only the exact
    /// text SQLSERVER adds the convention.
    /// </summary>
    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        if (_infoBancoService._tipoBanco.Equals("SQLSERVER"))
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
    }
}
