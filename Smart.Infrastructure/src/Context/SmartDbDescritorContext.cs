/*
 * Defines an Entity Framework Core context that exposes the descriptor tables as DbSet properties
 * and builds their model by calling one ModelBuilder extension per entity. An InfoBancoService
 * passed to the constructor supplies a database type string, and the model-building code reads it
 * in two places. ConfigureConventions, which EF Core runs before OnModelCreating, uses it to add
 * an extra convention when the value is "SQLSERVER". OnModelCreating uses it to pick the type
 * string for the image mappings and, when the value is "ORACLE", to upper-case every table and
 * column name once all entities are configured.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;
using System;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.Extensions.Caching.Memory;

namespace Smart.Infrastructure.Persistence.Context;

public class SmartDbDescritorContext : DbContext
{

    /// <summary>
    /// Source of _tipoBanco, the value that selects the provider-specific model settings below;
    /// this class only reads it.
    /// </summary>
    private readonly InfoBancoService _infoBancoService;
    /// <summary>
    /// The options are typed to this context, so dependency injection can tell them apart from the
    /// options of other contexts such as SmartDbLcsContext.
    /// </summary>
    public SmartDbDescritorContext(DbContextOptions<SmartDbDescritorContext> options, InfoBancoService infoBancoService) : base(options)
    {
        _infoBancoService = infoBancoService;
    }

    /// <summary>
    /// The sets are virtual so they can be overridden, for example by a test double; their mappings
    /// come from the Configure calls in OnModelCreating rather than from these declarations.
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
    
    public virtual DbSet<Dente> Dentes { get; set; }
    public virtual DbSet<Face> Faces { get; set; }
    public virtual DbSet<OdontoDente> OdontoDentes { get; set; }
    public virtual DbSet<Odonto> Odontos { get; set; }
    public virtual DbSet<DenteGrupo> DenteGrupos { get; set; }
    public virtual DbSet<DenteSextante> DenteSextantes { get; set; }
    public virtual DbSet<DenteTipo> DenteTipos { get; set; }
    public virtual DbSet<OdontoDenteFace> OdontoDenteFaces { get; set; }
    public virtual DbSet<OdontoSituacao> OdontoSituacaos { get; set; }
    public virtual DbSet<DenteArcada> DenteArcada { get; set; }
    public virtual DbSet<DenteHemiarco> DenteHemiarcos { get; set; }
    
    public virtual DbSet<Ogp> Ogps { get; set; }
    public virtual DbSet<OgpArcada> OgpArcada { get; set; }
    public virtual DbSet<OgpDente> OgpDentes { get; set; }
    public virtual DbSet<OgpDenteHemiarco> OgpDenteHemiarcos { get; set; }
    public virtual DbSet<OgpDenteSextante> OgpDenteSextantes { get; set; }
    public virtual DbSet<OgpSmk> OgpSmks { get; set; }
    
    public virtual DbSet<OdontoPlano> OdontoPlanos { get; set; }
    public virtual DbSet<OdontoArcada> OdontoArcadas { get; set; }
    public virtual DbSet<OdontoHemiarco> OdontoHemiarcos { get; set; }
    public virtual DbSet<OdontoSextante> OdontoSextantes { get; set; }
    public virtual DbSet<OdontoRaiz> OdontoRaizs { get; set; }
    
    
    public virtual DbSet<OdontoArcada> OdontoArcada { get; set; }
    public virtual DbSet<OdontoPlanoDenteFace> OdontoPlanoDenteFaces { get; set; }
    
    public virtual DbSet<Hsp> Hsps { get; set; }
    public virtual DbSet<Hab> Habs { get; set; }

    public virtual DbSet<RtcLan> RtcLans { get; set; }
    public virtual DbSet<RestricaoSmk1> RestricaoSmk1s { get; set; }
    public virtual DbSet<RestricaoSmk2> RestricaoSmk2s { get; set; }
    
    public virtual DbSet<RtcConju> RtcConjus { get; set; }
    public virtual DbSet<RtcConjuPrt> RtcConjuPrts { get; set; }
    public virtual DbSet<RtcConjuSmk> RtcConjuSmks { get; set; }

    public virtual DbSet<OdontoLocal> OdontoLocals { get; set; }

    public virtual DbSet<Cab> Cabs { get; set; }
    
    public virtual DbSet<Bro> Bros { get; set; }
    public virtual DbSet<RclRet> RclRets { get; set; }
    public virtual DbSet<RetCab> RetCabs { get; set; }
    
    public virtual DbSet<Ldf> Ldfs { get; set; }
    public virtual DbSet<Dsc> Dscs { get; set; }
    public virtual DbSet<Dic> Dics { get; set; }
    
    public virtual DbSet<Atr> Atrs { get; set; }
    public virtual DbSet<Dce> Dces { get; set; }
    
    public virtual DbSet<Met> Mets { get; set; }
    public virtual DbSet<Ref> Refs { get; set; }
    
    public virtual DbSet<Ppl> Ppls { get; set; }
    /// <summary>
    /// The per-entity configurations run first and the ORACLE renaming runs last, because the
    /// renaming reads the names those calls set. If it ran earlier, a later configuration could set
    /// a mixed-case name again.
    /// </summary>
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // The default type string for the image mappings. Any database type other than exactly
        // "ORACLE" keeps "image".
        string imageType = "image";
        // The literal is the receiver, so a null _tipoBanco compares false here instead of
        // throwing.
        if ("ORACLE".Equals(_infoBancoService._tipoBanco))
        {
            imageType = "LONG RAW";
        }
        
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
        
        // These two are the only calls that take the type string, so only their mappings change
        // with the database type.
        modelBuilder.ConfigureImgRcl(imageType);
        modelBuilder.ConfigureImg(imageType);
        
        modelBuilder.ConfigureOdonto();
        modelBuilder.ConfigureDente();
        modelBuilder.ConfigureDenteGrupo();
        modelBuilder.ConfigureDenteSextante();
        modelBuilder.ConfigureDenteTipo();
        modelBuilder.ConfigureFace();
        modelBuilder.ConfigureOdontoDente();
        modelBuilder.ConfigureOdontoRaiz();
        modelBuilder.ConfigureOdontoDenteFace();
        modelBuilder.ConfigureOdontoSituacao();
        modelBuilder.ConfigureDenteArcada();
        modelBuilder.ConfigureDenteHemiarco();
        
        modelBuilder.ConfigureOgp();
        modelBuilder.ConfigureOgpArcada();
        modelBuilder.ConfigureOgpDente();
        modelBuilder.ConfigureOgpDenteHemiarco();
        modelBuilder.ConfigureOgpDenteSextante();
        modelBuilder.ConfigureOgpSmk();
        
        modelBuilder.ConfigureOdontoPlano();
        modelBuilder.ConfigureOdontoArcada();
        modelBuilder.ConfigureOdontoHemiarco();
        modelBuilder.ConfigureOdontoSextante();
        modelBuilder.ConfigureOdontoPlanoDenteFace();
        
        modelBuilder.ConfigureHsp();
        modelBuilder.ConfigureHab();
        
        modelBuilder.ConfigureRtc();
        modelBuilder.ConfigureRtcConju();
        modelBuilder.ConfigureRtcConjuSmk();
        modelBuilder.ConfigureRtcConjuPrt();
        modelBuilder.ConfigureRestricaoSmk1();
        modelBuilder.ConfigureRestricaoSmk2();
        
        modelBuilder.ConfigureOdontoLocal();
        
        modelBuilder.ConfigureCab();
        
        modelBuilder.ConfigureBro();
        modelBuilder.ConfigureRclRet();
        modelBuilder.ConfigureRetCab();

        modelBuilder.ConfigureLdf();
        modelBuilder.ConfigureDsc();
        modelBuilder.ConfigureDic();
        
        modelBuilder.ConfigureAtr();
        modelBuilder.ConfigureDce();
        
        modelBuilder.ConfigureMet();
        
        modelBuilder.ConfigureRef();
        
        modelBuilder.ConfigurePpl();

        // This repeats the test above so the renaming applies only to "ORACLE". It walks every
        // entity type registered in the model, not only those that have a DbSet here.
        if ("ORACLE".Equals(_infoBancoService._tipoBanco))
        {
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                // The table is renamed before its columns, so the StoreObjectIdentifier built
                // below already names the upper-cased table; for example, "Abc" becomes "ABC", and
                // the column names are then resolved for "ABC".
                entity.SetTableName(entity.GetTableName().ToUpper()); //ORACLE é case sensitive

                foreach (var property in entity.GetProperties())
                {
                    // Força o nome da coluna para maiúsculas
                    var columnName = property.GetColumnName(
                        StoreObjectIdentifier.Table(entity.GetTableName()));
                    // The column name is resolved for that specific table, so both an explicitly
                    // configured name and the default property-based name are caught; for example,
                    // "Xyz" becomes "XYZ".
                    property.SetColumnName(columnName.ToUpper());
                }
            }
        }
    }

    /// <summary>
    /// EF Core calls this before OnModelCreating, so a convention added here is active while the
    /// Configure calls build the model.
    /// </summary>
    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        // Any value other than exactly "SQLSERVER", including "ORACLE", adds no convention and
        // leaves the defaults unchanged.
        if (_infoBancoService._tipoBanco.Equals("SQLSERVER"))
        {
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }
    }
}
