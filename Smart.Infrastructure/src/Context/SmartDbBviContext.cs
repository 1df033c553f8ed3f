/*
 * Defines the EF Core context for the entity sets listed below and adapts its model to the
 * database kind held in the injected InfoBancoService. ConfigureConventions runs first and adds an
 * extra convention only for "SQLSERVER". OnModelCreating then picks a binary column type, applies
 * each entity's mapping through the ModelBuilder extension methods, and for "ORACLE" upper-cases
 * every table and column name. EF Core caches the built model per context type by default, so the
 * database kind seen when the first instance builds the model is the one later instances reuse.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;
using System;

namespace Smart.Infrastructure.Persistence.Context;
public class SmartDbBviContext: DbContext
{
    /// <summary>
    /// Only its _tipoBanco value is read. It is compared with the literals "ORACLE" and "SQLSERVER"
    /// using case-sensitive string Equals.
    /// </summary>
    private readonly InfoBancoService _infoBancoService;

    public SmartDbBviContext(DbContextOptions<SmartDbBviContext> options, InfoBancoService infoBancoService)
        : base(options)
    {
        _infoBancoService = infoBancoService;
    }

    /// <summary>
    /// Each DbSet exposes one entity type for queries. Table, column and key mappings come from the
    /// Configure calls in OnModelCreating, not from these properties.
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
        
        // This binary column type is passed to the configurations that take it. "image" is the SQL
        // Server binary type and is kept for any _tipoBanco other than "ORACLE", including null.
        string TipoColunaBlob = "image";
        if ("ORACLE".Equals(_infoBancoService._tipoBanco))
        {
            TipoColunaBlob = "LONG RAW";
        }

        // Each extension method maps one entity on the shared builder. ConfigureImgRcl,
        // ConfigureImg and ConfigureLwdw also receive TipoColunaBlob for their binary columns.
        modelBuilder.ConfigureRcd();
        modelBuilder.ConfigureRcl();
        modelBuilder.ConfigureCfg();
        modelBuilder.ConfigureCnv();
        modelBuilder.ConfigureAgd();
        modelBuilder.ConfigureAgm();
        modelBuilder.ConfigureImgRcl(TipoColunaBlob);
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
        modelBuilder.ConfigureImg(TipoColunaBlob);
        modelBuilder.ConfigureStu();
        modelBuilder.ConfigureAtr();
        modelBuilder.ConfigureLdf();
        modelBuilder.ConfigureVdf();
        modelBuilder.ConfigureDsc();
        modelBuilder.ConfigureDic();
        modelBuilder.ConfigurePsv();
        modelBuilder.ConfigureLwdw(TipoColunaBlob);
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

        // This runs after every Configure call, so upper-casing sees the final table and column
        // names, including any set explicitly in the extensions.
        if ("ORACLE".Equals(_infoBancoService._tipoBanco))
        {
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                // The table is renamed before its properties are visited, so the
                // StoreObjectIdentifier built below refers to the new name. For example, a table
                // mapped as Rcl_Exemplo becomes RCL_EXEMPLO, and its column Nome becomes NOME.
                entity.SetTableName(entity.GetTableName().ToUpper());
                foreach (var property in entity.GetProperties())
                {
                    var storeObjectIdentifier = StoreObjectIdentifier.Table(entity.GetTableName());
                    // GetColumnName takes the table identifier, so it returns the column name as
                    // mapped to this table, which is then written back in upper case.
                    var columnName = property.GetColumnName(storeObjectIdentifier);
                    property.SetColumnName(columnName.ToUpper());
                }
            }
        }
    }

    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        // EF Core calls this before OnModelCreating. Here Equals is invoked on _tipoBanco itself,
        // so a null value throws, whereas the "ORACLE".Equals checks in OnModelCreating simply
        // return false for null.
        if (_infoBancoService._tipoBanco.Equals("SQLSERVER"))
        {
            // The factory adds a new BlankTriggerAddingConvention to the convention set used when
            // this model is built.
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }
    }
}
