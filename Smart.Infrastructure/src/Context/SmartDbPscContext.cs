/*
 * Maps the application's entity types onto one database that may be Oracle or, going by the
 * provider checks, SQL Server, through an EF Core DbContext. The constructor stores an
 * InfoBancoService, whose _tipoBanco string is read during model building to pick
 * provider-specific choices. OnModelCreating chooses a binary column type, applies the per-entity
 * Configure extension methods, and for Oracle then upper-cases every table and column name.
 * ConfigureConventions adds an extra model convention only when the provider string is SQLSERVER.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;

namespace Smart.Infrastructure.Persistence.Context;

public class SmartDbPscContext : DbContext
{
    /// <summary>
    /// Read only during model building, in OnModelCreating and ConfigureConventions, where its
    /// _tipoBanco value decides the binary column type, the Oracle name casing and the SQL Server
    /// convention.
    /// </summary>
    private readonly InfoBancoService _infoBancoService;
    /// <summary>
    /// Both arguments come from the caller, typically dependency injection; options go to the base
    /// DbContext, and the service is kept for the provider checks below.
    /// </summary>
    public SmartDbPscContext(DbContextOptions<SmartDbPscContext> options, InfoBancoService infoBancoService
    ) : base(options)
    {
        _infoBancoService = infoBancoService;
    }
        
    /// <summary>
    /// Each set's table, key and column mapping comes from the matching Configure call in
    /// OnModelCreating rather than from this declaration.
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
    public virtual DbSet<Bus> Buss { get; set; }
    public virtual DbSet<Apl> Apls { get; set; }
    public virtual DbSet<Apm> Apms { get; set; }
    public virtual DbSet<Bul> Buls { get; set; }
    public virtual DbSet<Bun> Buns { get; set; }
    public virtual DbSet<Bvi> Bvis { get; set; }
    public virtual DbSet<Psc> Pscs { get; set; }
    public virtual DbSet<Bmo> Bmos { get; set; }
    public virtual DbSet<Emp> Emps { get; set; }
    public virtual DbSet<Gcc> Gccs { get; set; }
    public virtual DbSet<Cde> Cdes { get; set; }
    public virtual DbSet<Adp> Adps { get; set; }
    public virtual DbSet<AdpCid> AdpCids { get; set; }
    public virtual DbSet<Esq> Esqs { get; set; }
    public virtual DbSet<NexoPsc> NexoPscs { get; set; }
    public virtual DbSet<NexoDoc> NexoDocs { get; set; }
    public virtual DbSet<NexoReceita> NexoReceitas { get; set; }
    public virtual DbSet<IntBko> IntBko { get; set; }
    public virtual DbSet<Dpr> Dpr { get; set; }
    public virtual DbSet<Dpv> Dpv { get; set; }
    public virtual DbSet<Res> Res { get; set; }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // The column type for binary data defaults to image and becomes LONG RAW for Oracle; only
        // ConfigureImgRcl, ConfigureImg and ConfigureLwdw receive it.
        var dataType = "image";
        // The comparison is case-sensitive and called on the literal, so a null _tipoBanco or a
        // value such as "oracle" keeps the default type without throwing.
        if ("ORACLE".Equals(_infoBancoService._tipoBanco))
        {
            dataType = "LONG RAW";
        }

        // Each Configure call is an extension method on ModelBuilder that applies the mapping for
        // one entity type to the model.
        modelBuilder.ConfigureCde();
        modelBuilder.ConfigureGcc();
        modelBuilder.ConfigureEmp();
            
        // DEFINICAO DA IDENTIDADE PARA CADA ENTIDADE MAPEADA
        modelBuilder.ConfigureRcd();    
        modelBuilder.ConfigureRcl();
        modelBuilder.ConfigureCfg();
        modelBuilder.ConfigureCnv();
        modelBuilder.ConfigureAgd();
        modelBuilder.ConfigureAgm();

        // Passing the chosen dataType lets this mapping declare a binary column whose type suits
        // the active database.
        modelBuilder.ConfigureImgRcl(dataType);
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
        modelBuilder.ConfigureImg(dataType);
        modelBuilder.ConfigureStu();

        modelBuilder.ConfigureAtr();
        modelBuilder.ConfigureLdf();
        modelBuilder.ConfigureVdf();
        modelBuilder.ConfigureDsc();
        modelBuilder.ConfigureDic();
        modelBuilder.ConfigurePsv();
        modelBuilder.ConfigureLwdw(dataType);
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
        modelBuilder.ConfigureBmo();
        modelBuilder.ConfigureBus();
        modelBuilder.ConfigureAdp();
        modelBuilder.ConfigureAdpCid();
        modelBuilder.ConfigureEsq();

        //Configuração Database First do Nexo.
        modelBuilder.ConfigureNexoPsc();
        modelBuilder.ConfigureNexoDoc();
        modelBuilder.ConfigureNexoReceita();
            
        modelBuilder.ConfigureIntBko();
        modelBuilder.ConfigureDpr();
        modelBuilder.ConfigureDpv();

        modelBuilder.ConfigureRes();

        // This runs after every Configure call, so it upper-cases the final names those calls set,
        // not EF Core's defaults.
        if ("ORACLE".Equals(_infoBancoService._tipoBanco))
        {
            // Converte os nomes das tabelas para maiusculo - Oracle
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                // The table is renamed before its properties are visited, so the identifier built
                // below refers to the upper-cased table name, e.g. rcl becomes RCL.
                entity.SetTableName(entity.GetTableName().ToUpper());

                foreach (var prop in entity.GetProperties())
                { 
                    // Column names are looked up against a specific table identifier with no
                    // schema, because a property's column name is resolved per store object.
                    var tableId = StoreObjectIdentifier.Table(entity.GetTableName(), null);
                    var nomeCampo = prop.GetColumnName(tableId);
                    // Each column keeps its configured name in upper case, so a column named
                    // codigo becomes CODIGO.
                    prop.SetColumnName(nomeCampo.ToUpper());
                }
            }
        }
    }
    
    /// <summary>
    /// EF Core calls this before OnModelCreating, so a convention added here is in place while the
    /// Configure methods build the model.
    /// </summary>
    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        // Unlike the checks in OnModelCreating, Equals is called on _tipoBanco itself, so this
        // requires _tipoBanco to be non-null; any value other than exactly SQLSERVER adds nothing.
        if (_infoBancoService._tipoBanco.Equals("SQLSERVER"))
        { 
            // The factory lambda ignores the service provider argument it receives and creates a
            // new BlankTriggerAddingConvention.
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }
    }
}
