/*
 * Chooses a database provider for each HTTP request and builds the entity model to match.
 * OnConfiguring takes a Unidade from HttpContext.Items["unidade"], builds its connection string,
 * and picks SQL Server or Oracle (with an optional compatibility level). It then copies the
 * connection string, database type and Oracle version into public fields. ConfigureConventions and
 * OnModelCreating read _tipoBanco later to add a SQL Server convention, choose the binary column
 * type, and upper-case Oracle table and column names. Entity mapping is handed to one ModelBuilder
 * extension method per entity group.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Oracle.EntityFrameworkCore.Infrastructure;
using Smart.Database.Models;
using Smart.Database.Conventions;
using Smart.Database.ModelBuilderExtensions;
using System;

namespace Smart.Database.Context;

public partial class SmartDbOdontoContext : DbContext
{
    /// <summary>
    /// Used only in OnConfiguring, to reach the current request's Items dictionary.
    /// </summary>
    private readonly IHttpContextAccessor _httpContextAccessor;

    /// <summary>
    /// Stays null unless OnConfiguring finds a unidade, including when options passed to the
    /// constructor already configured a provider.
    /// </summary>
    public string _connectionString;

    /// <summary>
    /// Only the exact strings "SQLSERVER" and "ORACLE" change behaviour elsewhere; comparisons are
    /// ordinal and case-sensitive.
    /// </summary>
    public string _tipoBanco;

    public string _versaoOracle;
    
      /// <summary>
      /// Options may already carry a provider; in that case OnConfiguring leaves every field unset.
      /// </summary>
      public SmartDbOdontoContext(DbContextOptions<SmartDbOdontoContext> options, IHttpContextAccessor httpContextAccessor)
              : base(options)
      {
          _httpContextAccessor = httpContextAccessor;
      }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // IsConfigured is true once any provider has been chosen, so options from dependency
        // injection take precedence over the per-request unidade.
        if (!optionsBuilder.IsConfigured)
        {


            // Outside a request HttpContext is null, and a missing or differently typed item gives
            // null; either way no provider is configured here.
            Unidade? unidade = _httpContextAccessor.HttpContext?.Items["unidade"] as Unidade;

            if (unidade != null)
            {
                // Must run before ConnectioString is read in both provider branches below.
                unidade.MontarConnectionString();
             
                // Any other value, including null or "sqlserver" in lower case, falls through to
                // the Oracle provider.
                if (unidade.Tipobanco == "SQLSERVER")
                {
                    optionsBuilder.UseSqlServer(unidade.ConnectioString);
                }

                else
                {
                    OracleSQLCompatibility oracleSQLCompatibility;
                    // A null or empty version skips the compatibility setting and reaches the
                    // plain UseOracle fallback.
                    if (!string.IsNullOrEmpty(unidade.Versaooracle))
                    {
                        // The version text is matched to an OracleSQLCompatibility member by name,
                        // ignoring case. The compatibility setting is applied only when that match succeeds.
                        if (Enum.TryParse(unidade.Versaooracle, true, out oracleSQLCompatibility))
                        {
                            // Enum.TryParse also accepts numeric text, so a version written as
                            // digits parses whether or not it names a defined member.
                            optionsBuilder.UseOracle(unidade.ConnectioString, opt =>
                            {
                                opt.UseOracleSQLCompatibility(oracleSQLCompatibility);
                            });
                        }
                    }
                    // True only after the call with compatibility above succeeded. An empty, null
                    // or unparsable version therefore configures Oracle without a compatibility
                    // level.
                    if (!optionsBuilder.IsConfigured)
                    {
                        optionsBuilder.UseOracle(unidade.ConnectioString);
                    }
                }

                // These fields are set after UseSqlServer or UseOracle was called
                // above.
                _connectionString = unidade.ConnectioString;
                // For example, Tipobanco "oracle" in lower case gets the Oracle provider above,
                // yet OnModelCreating's case-sensitive check leaves names unchanged and keeps the
                // "image" column type.
                _tipoBanco = unidade.Tipobanco;
                _versaoOracle = unidade.Versaooracle;
            }

        }
    }

    /// <summary>
    /// The DbSet properties give query access to the mapped entities; their table and column
    /// mapping comes from the Configure calls in OnModelCreating.
    /// </summary>
    public virtual DbSet<Cfg> Cfgs { get; set; }

    public virtual DbSet<Agd> Agds { get; set; }

    public virtual DbSet<Agm> Agms { get; set; }
    /// <summary>
    /// Caxes below is a second property over the same Cax entity type; both reach the same entity.
    /// </summary>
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

    public virtual DbSet<OdontoHistoricoDente> OdontoHistoricoDentes { get; set; }

    public virtual DbSet<DenteArcada> DenteArcada { get; set; }
    public virtual DbSet<DenteHemiarco> DenteHemiarcos { get; set; }
    public virtual DbSet<Ogp> Ogps { get; set; }
    public virtual DbSet<OgpArcada> OgpArcada { get; set; }
    public virtual DbSet<OgpDente> OgpDentes { get; set; }
    public virtual DbSet<OgpDenteHemiarco> OgpDenteHemiarcos { get; set; }
    public virtual DbSet<OgpDenteSextante> OgpDenteSextantes { get; set; }
    public virtual DbSet<OgpSmk> OgpSmks { get; set; }

    public virtual DbSet<OdontoPlano> OdontoPlanos { get; set; }
    /// <summary>
    /// OdontoArcada below exposes the same entity type as this property.
    /// </summary>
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

    public virtual DbSet<OdontoPlanoRcl> OdontoPlanoRcls { get; set; }
    
    public virtual DbSet<Ioc> Iocs { get; set; }
    public virtual DbSet<Iop> Iops { get; set; }
    public virtual DbSet<Orp> Orps { get; set; }
    public virtual DbSet<Rcd> Rcds { get; set; }
    public virtual DbSet<SmkPsvFav> SmkPsvFavs { get; set; }
    
    public virtual DbSet<Cdg> Cdgs { get; set; }
    public virtual DbSet<Csmk> Csmks { get; set; }
    public virtual DbSet<Cax> Caxes { get; set; }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Column type name passed to the three image-bearing configurations (Cdg, ImgRcl, Img):
        // "image" by default, "LONG RAW" when _tipoBanco is exactly "ORACLE".
        var IMAGE = "image";

        if ("ORACLE".Equals(_tipoBanco))
        {
            IMAGE = "LONG RAW";
        }

        // Each call maps one entity or group onto modelBuilder; the Oracle renaming loop at the
        // end depends on all of them having run first.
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

        modelBuilder.ConfigureCdg(IMAGE);

        modelBuilder.ConfigureAcs();

        modelBuilder.ConfigureFnc();

        modelBuilder.ConfigureGrp();

        modelBuilder.ConfigureUaf();

        modelBuilder.ConfigureUsg();

        modelBuilder.ConfigureLoc();

        modelBuilder.ConfigureStu();

        modelBuilder.ConfigurePsvTotem();

        modelBuilder.ConfigureCtf();

        modelBuilder.ConfigureImgRcl(IMAGE);

        modelBuilder.ConfigureImg(IMAGE);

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

        modelBuilder.ConfigureOdontoHistoricoDente();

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

        modelBuilder.ConfigureOdontoPlanoRcl();
        
        modelBuilder.ConfigureOrp();

        modelBuilder.ConfigureIop();
        
        modelBuilder.ConfigureIoc();

        modelBuilder.ConfigureRcd();

        modelBuilder.ConfigureSmkPsvFav();

        modelBuilder.ConfigureCsmk();
        
        modelBuilder.ConfigureCax();

        // Runs after every Configure call so the names it rewrites are the final configured ones.
        if ("ORACLE".Equals(_tipoBanco))
        {
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                // The table name is upper-cased first, because the column lookup below builds its
                // StoreObjectIdentifier from this new name.
                entity.SetTableName(entity.GetTableName().ToUpper());

                foreach (var property in entity.GetProperties())
                {
                    // Columns are read for the table store object (schema null) and upper-cased.
                    // For a hypothetical table "pac" with column "nome", the result is table "PAC"
                    // and column "NOME".
                    property.SetColumnName(property.GetColumnName( Microsoft.EntityFrameworkCore.Metadata.StoreObjectIdentifier.Table(entity.GetTableName(), null) ).ToUpper());
                }
            }
        }
    }

    /// <summary>
    /// Called while the model is being built, after OnConfiguring, so _tipoBanco already holds the
    /// unidade's type when one was found.
    /// </summary>
    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        if ("SQLSERVER".Equals(_tipoBanco))
        {
            // Registered only when _tipoBanco is exactly "SQLSERVER"; the factory ignores the
            // service argument it receives.
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }
    }
}
